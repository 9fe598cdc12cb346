/*
 * Two video-ad popup kinds: Offer is zero, Reward is one.
 */
namespace Assets.Scripts.Navigation.Scenes.VideoAd
{
    public enum VideoAdPopupType
    {
        Offer,
        Reward
    }
}
