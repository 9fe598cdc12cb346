namespace Assets.Scripts.Server.SynchronizedValues
{
    /// <summary>
    /// One value of a synchronizing request: the difference sent with it and the value the server
    /// answered, ready for SynchronizedIntValue.Synchronize.
    /// </summary>
    internal class SynchronizedIntRequestData
    {
        public SynchronizedIntRequestData(int sentDifference)
        {
            SentDifference = sentDifference;
        }

        public int SentDifference { get; private set; }

        /// <summary>
        /// The server's value; the parser sets it from the answer.
        /// </summary>
        public int Value { get; set; }
    }
}
