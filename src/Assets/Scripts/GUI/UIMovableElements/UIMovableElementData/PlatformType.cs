/*
 * Platform keys for UI element positions; unknown is the zero default, and all is an extra member.
 */
namespace Assets.Scripts.GUI.UIMovableElements.UIMovableElementData
{
    public enum PlatformType
    {
        unknown,
        editor,
        googleplay,
        ios,
        amazon,
        nook,
        wp8,
        bb10,
        all
    }
}
