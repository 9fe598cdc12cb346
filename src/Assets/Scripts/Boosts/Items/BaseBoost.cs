using Assets.Scripts.Interfaces;
using Assets.Scripts.Server.SynchronizedValues;

namespace Assets.Scripts.Boosts.Items
{
    /// <summary>
    /// One kind of boost the player owns and how many of it, kept in step with the game server.
    /// Stored as JSON: {"type":0,"amount":3,"difference":1}, the amount being the value the server
    /// last confirmed and the difference the change made since.
    /// </summary>
    public abstract class BaseBoost : IJSONSupported
    {
        #region Constants

        private const string JsonStringType = "type";
        private const string JsonStringAmount = "amount";
        private const string JsonStringDifference = "difference";

        #endregion

        #region Constructors

        protected BaseBoost(BoostType type, int amount)
        {
            Type = type;
            Amount = new SynchronizedIntValue(0, amount);
        }

        protected BaseBoost(JSONObject obj)
        {
            InitFromJSON(obj);
        }

        #endregion

        #region Properties

        public BoostType Type { get; private set; }

        public SynchronizedIntValue Amount { get; private set; }

        #endregion

        #region IJSONSupported

        public JSONObject ConvertToJSON()
        {
            var result = new JSONObject();
            result.AddField(JsonStringType, (int) Type);
            result.AddField(JsonStringAmount, Amount.SynchronizedValue);
            result.AddField(JsonStringDifference, Amount.DifferenceValue);
            return result;
        }

        /// <summary>
        /// A missing amount or difference reads as 0.
        /// </summary>
        public bool InitFromJSON(JSONObject obj)
        {
            var type = (int) BoostType.Unknown;
            var amount = 0;
            var difference = 0;
            obj.GetField(ref type, JsonStringType, null);
            obj.GetField(ref amount, JsonStringAmount, null);
            obj.GetField(ref difference, JsonStringDifference, null);

            Type = (BoostType) type;
            Amount = new SynchronizedIntValue(amount, difference);
            return true;
        }

        #endregion
    }
}
