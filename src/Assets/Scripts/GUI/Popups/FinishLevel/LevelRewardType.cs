/*
 * Kinds of reward for finishing a level: gems, XCoins or energy.
 */
namespace Assets.Scripts.GUI.Popups.FinishLevel
{
    public enum LevelRewardType
    {
        Gems,
        XCoins,
        Energy
    }
}
