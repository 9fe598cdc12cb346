/*
 * Enumerates achievement kinds with explicit values 0 to 25. Unknow sits at 0, so it is also the
 * default value of an unset field. The explicit numbers keep each member's value fixed even if the
 * declaration order changes.
 */
namespace Assets.Scripts.Achievements
{
    public enum AchievementType
    {
        Unknow = 0,
        HungryDragon = 1,
        BigHungryDragon = 2,
        SuperBigHungryDragon = 3,
        DragonNovice = 4,
        DragonVeteran = 5,
        DragonTamer = 6,
        DragonMaster = 7,
        Defeater = 8,
        FireworksExpert = 9,
        RainbowConnoisseur = 10,
        DiggingWithSpoon = 11,
        DiggingWithShovel = 12,
        DiggingWithTractor = 13,
        DiggingWithDrill = 14,
        DropItLikeItsHot = 15,
        Archer = 16,
        SlimeBuster = 17,
        Lockpicker = 18,
        MasterMatcher = 19,
        Dragtastic = 20,
        Awesome = 21,
        Wizardry = 22,
        EnjoyerOfDragons = 23,
        HeroOfDragons = 24,
        LeaderOfDragons = 25        
    }
    
}
