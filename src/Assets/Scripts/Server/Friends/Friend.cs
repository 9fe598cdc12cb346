namespace Assets.Scripts.Server.Friends
{
    /// <summary>
    /// A friend of the signed-in player as the game server lists it: one who plays the game, or an
    /// invitee (IsInvite) who can be invited to it.
    /// </summary>
    public class Friend
    {
        public Friend(string id, string name, string url, bool isInvite)
        {
            Id = id;
            Name = name;
            Url = url;
            IsInvite = isInvite;
        }

        public string Id { get; private set; }
        public string Name { get; private set; }

        /// <summary>
        /// Address of the friend's picture; empty when the server has none.
        /// </summary>
        public string Url { get; private set; }

        public bool IsInvite { get; private set; }
    }
}
