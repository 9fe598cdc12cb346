/*
 * Defines tutorial kinds and the UI elements a tutorial can refer to, with None as zero.
 */
namespace Assets.Scripts.Tutorials.Data
{
    public enum TutorialType
    {
        Game = 0,
        BuyBoostTutorial
    }

    public enum TutorialElement
    {
        None = 0,
        Cell,
        Score,
        Moves,
        Target,
        Health,
        Dragon,
        /// <summary>
        /// Boost1 to Boost4 are separate members, valued 7 to 10.
        /// </summary>
        Boost1,
        Boost2,
        Boost3,
        Boost4,
        OkButton,
        Grid,
        LoadoutBoost1,
        LoadoutBoost2,
        LoadoutBoost3,
        BoostOffer1,
        BoostOffer2,
        BoostOffer3,
        LoadoutPlayButton
    }
}
