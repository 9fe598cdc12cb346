/*
 * Two level limit kinds; Time is zero and Moves is one.
 */
namespace Assets.Scripts.Shared
{
    public enum LevelRestrictionsEnum
    {
        Time = 0, //Seconds 
        Moves //Counts
    }

}
