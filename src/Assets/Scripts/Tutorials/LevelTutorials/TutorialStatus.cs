/*
 * Tutorial statuses with explicit values; Progress is 2, after Finished at 1.
 */
namespace Assets.Scripts.Tutorials.LevelTutorials
{
    public enum TutorialStatus
    {
        Started = 0,
        Finished = 1,
        Progress = 2
    }
}
