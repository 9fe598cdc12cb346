namespace Assets.Scripts.Server.SynchronizedValues
{
    /// <summary>
    /// A yes-or-no state of the player's, such as banner ads being removed, as last confirmed.
    /// </summary>
    public class SynchronizedBoolValue
    {
        public SynchronizedBoolValue(bool value)
        {
            Value = value;
        }

        public bool Value { get; private set; }

        public void Synchronize(bool value)
        {
            Value = value;
        }
    }
}
