/*
 * Lists scene kinds; Undefined is zero, hence the default value.
 */
namespace Assets.Scripts.Navigation.Scenes
{
    public enum SceneType
    {
        Undefined,
        Map,
        LoadOut,
        Game,
        LoseWin,
        VideoAd,
        DailyEvent
    }
}
