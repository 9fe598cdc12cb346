/*
 * Situations a movable UI element is positioned for. nullSituation is the zero default; the others
 * pair a screen with an achievements or login state.
 */
namespace Assets.Scripts.GUI.UIMovableElements.UIMovableElementData
{
    public enum SituationType
    {
        nullSituation,
        MapSceneBottomWithAchievements,
        MapSceneBottomWithoutAchievements,
        PopupSettingsLoggedIn,
        PopupSettingsLoggedOut,
        PopupSettingsFirstLoginHappened,
        PopupSettingsFirstLoginNotHappened
    }
}
