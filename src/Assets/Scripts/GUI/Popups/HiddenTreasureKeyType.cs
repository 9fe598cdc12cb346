/*
 * Key tiers Bronze, Silver and Gold. Unknow is last, so the zero default is Bronze.
 */
namespace  Assets.Scripts.GUI.Popups
{
    public enum HiddenTreasureKeyType
    {
        Bronze,
        Silver,
        Gold,
        Unknow
    }
}
