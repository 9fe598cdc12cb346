using System;

namespace Assets.Scripts.Server.SynchronizedValues
{
    /// <summary>
    /// A whole-number value kept in step with the game server. SynchronizedValue is the last value
    /// the server confirmed, DifferenceValue the change made here since then, and TotalValue, their
    /// sum, is what the player has.
    /// </summary>
    public class SynchronizedIntValue
    {
        #region Events

        /// <summary>
        /// Raised after every Modify and Synchronize.
        /// </summary>
        public event Action Changed;

        #endregion

        #region Constructors

        public SynchronizedIntValue(int synchronizedValue, int differenceValue)
        {
            SynchronizedValue = synchronizedValue;
            DifferenceValue = differenceValue;
        }

        #endregion

        #region Properties

        public int SynchronizedValue { get; private set; }

        public int DifferenceValue { get; private set; }

        public int TotalValue
        {
            get { return SynchronizedValue + DifferenceValue; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds delta (negative to take away) to the part the server has not seen yet.
        /// </summary>
        public void Modify(int delta)
        {
            DifferenceValue += delta;
            OnChanged();
        }

        /// <summary>
        /// Takes the server's value. sentDifference is the DifferenceValue that went with the
        /// request, so a change made while the request was on its way is kept: with 3 sent, 1 more
        /// added meanwhile and 10 answered, TotalValue is 11.
        /// </summary>
        public void Synchronize(int synchronizedValue, int sentDifference)
        {
            SynchronizedValue = synchronizedValue;
            DifferenceValue -= sentDifference;
            OnChanged();
        }

        #endregion

        #region Private Methods

        private void OnChanged()
        {
            var handler = Changed;
            if (handler != null)
            {
                handler();
            }
        }

        #endregion
    }
}
