/*
 * Lists screens where a native ad can be placed.
 */
namespace Assets.Scripts.PubNative
{
    public enum PubNativeAdLocation
    {
        PauseScreen,
        RestartScreen,
        FailScreen,
        GameHud
    }
}
