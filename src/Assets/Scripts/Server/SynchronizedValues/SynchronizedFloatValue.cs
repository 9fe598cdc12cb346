using System;

namespace Assets.Scripts.Server.SynchronizedValues
{
    /// <summary>
    /// A value with a fractional part, such as money spent, kept in step with the game server in
    /// the same way as SynchronizedIntValue.
    /// </summary>
    public class SynchronizedFloatValue
    {
        #region Events

        /// <summary>
        /// Raised after every Modify and Synchronize.
        /// </summary>
        public event Action Changed;

        #endregion

        #region Constructors

        public SynchronizedFloatValue(float synchronizedValue, float differenceValue)
        {
            SynchronizedValue = synchronizedValue;
            DifferenceValue = differenceValue;
        }

        #endregion

        #region Properties

        public float SynchronizedValue { get; private set; }

        public float DifferenceValue { get; private set; }

        public float TotalValue
        {
            get { return SynchronizedValue + DifferenceValue; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds delta (negative to take away) to the part the server has not seen yet.
        /// </summary>
        public void Modify(float delta)
        {
            DifferenceValue += delta;
            OnChanged();
        }

        /// <summary>
        /// Takes the server's value; sentDifference is the DifferenceValue that went with the
        /// request, so a change made while the request was on its way is kept.
        /// </summary>
        public void Synchronize(float synchronizedValue, float sentDifference)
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
