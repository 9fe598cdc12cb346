/*
 * Defines label parameter kinds, localized label roles and target platforms, Common being the zero
 * platform value.
 */
namespace Assets.Scripts.Localization
{
    public enum UILabelParameterType
    {
        FontSize,
        PositionX,
        PositionY,
        Width,
        Height
    }

    public enum UILocalizedLabelType
    {
        None,
        Header,
        Subtitle,
        InfoText,
        Button,
        FriendName,
        Number
    }

    public enum Platform
    {
        Common,
        Ios,
        Android
    }
}
