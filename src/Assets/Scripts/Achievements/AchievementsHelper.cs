/*
 * Turns the string ids reported by an achievement service into the game's AchievementType values
 * through one fixed lookup table, so the rest of the game works only with the enum.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Achievements
{
    /// <summary>
    /// Maps the achievement ids of the achievement services to the game's achievement types.
    /// </summary>
    public static class AchievementsHelper
    {
        /// <summary>
        /// Keys are compared exactly and case-sensitively by the default string comparer. Each of
        /// the 25 ids maps to a different type, and the table is built once when the class is first
        /// used and only read afterwards.
        /// </summary>
        private static readonly Dictionary<string, AchievementType> _achievementTypes = new Dictionary<string, AchievementType>
        {
            {"2_gems", AchievementType.HungryDragon},
            {"3_gems", AchievementType.BigHungryDragon},
            {"4_gems", AchievementType.SuperBigHungryDragon},
            {"digging_with_a_spoon", AchievementType.DiggingWithSpoon},
            {"digging_with_a_shovel", AchievementType.DiggingWithShovel},
            {"digging_with_a_tractor", AchievementType.DiggingWithTractor},
            {"digging_with_a_drill", AchievementType.DiggingWithDrill},
            {"dragtastic", AchievementType.Dragtastic},
            {"awesome", AchievementType.Awesome},
            {"wizardry", AchievementType.Wizardry},
            {"dragon_novice", AchievementType.DragonNovice},
            {"dragon_veteran", AchievementType.DragonVeteran},
            {"dragon_tamer", AchievementType.DragonTamer},
            {"dragon_master", AchievementType.DragonMaster},
            {"enjoyer_of_dragons", AchievementType.EnjoyerOfDragons},
            {"hero_of_dragons", AchievementType.HeroOfDragons},
            {"leader_of_dragons", AchievementType.LeaderOfDragons},
            {"defeater", AchievementType.Defeater},
            {"master_matcher", AchievementType.MasterMatcher},
            {"lockpicker", AchievementType.Lockpicker},
            {"slime_buster", AchievementType.SlimeBuster},
            {"fireworks_expert", AchievementType.FireworksExpert},
            {"rainbow_connisseur", AchievementType.RainbowConnoisseur},
            {"drop_it_like_its_hot", AchievementType.DropItLikeItsHot},
            {"archer", AchievementType.Archer}
        };

        /// <summary>
        /// An id that no type has gives Unknow.
        /// </summary>
        public static AchievementType GetAchievementTypeById(string id)
        {
            AchievementType type;
            // The null test comes first because Dictionary.TryGetValue throws
            // ArgumentNullException for a null key. With it, a null id falls through to Unknow
            // like any id missing from the table, for example "5_gems".
            if (id != null && _achievementTypes.TryGetValue(id, out type))
            {
                return type;
            }

            return AchievementType.Unknow;
        }
    }
}
