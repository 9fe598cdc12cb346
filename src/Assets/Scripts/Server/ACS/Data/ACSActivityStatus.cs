/*
 * Player activity statuses; Unknown is zero, the default.
 */
namespace Assets.Scripts.Server.ACS.Data
{
    internal enum ACSActivityStatus
    {
        Unknown,
        Active,
        Cold,
        Returning
    }
}
