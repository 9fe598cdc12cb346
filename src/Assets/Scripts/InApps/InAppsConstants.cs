/*
 * Defines an in-app status, whose None is the last member, and in-app product kinds numbered from
 * None at zero.
 */
namespace Assets.Scripts.InApps
{

    internal enum InAppStatus
    {
        InProgress,
        Success,
        Failed,
        None
    }


    public enum InAppType
    {
        None = 0,
        Moves, //1
        Time, //2
        Health, //3
        Energy, //4
        NoAllAds = 5,
        NoBannerAds,
        NoFullScreenAds,
        NoVideoAds
    };
}
