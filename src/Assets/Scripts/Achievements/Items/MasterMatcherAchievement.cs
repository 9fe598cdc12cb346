/*
 * Judges a single move by the objects being tracked when a track starts. If that list holds at
 * least 15 objects, the Gem-group objects among them are counted. The count is reported at track
 * stop if it is at least 15.
 */
using System.Collections.Generic;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Achievements.Items
{
    internal class MasterMatcherAchievement : BaseAchievement
    {
        public MasterMatcherAchievement(string id, float currentProgress, bool isComplete, int reward)
            : base(id, currentProgress, isComplete, reward)
        {
            Type = AchievementType.MasterMatcher;
            IsAccumulative = false;
            CurrentValue = 0;
            TargetValue = 15;
        }

        protected override void OnCellSupervisorChanged(object sender, BaseGameObjectEventArgs e)
        {
            if (!IsComplete)
            {
                if (e.Info == "Track Start Work Event")
                {
                    CurrentValue = 0;

                    List<BaseGameObject> objectsOnMove = ObjectTracker.Instance.TrackListOfGameObjects;
                    // A list shorter than 15 cannot hold 15 gems, so counting is skipped and
                    // CurrentValue stays 0. Example: 16 tracked objects with 14 gems give 14,
                    // which is not reported.
                    if (objectsOnMove.Count >= TargetValue)
                    {
                        foreach (BaseGameObject gameObject in objectsOnMove)
                        {
                            if (gameObject.ObjectGroup == ObjectGroupEnum.Gem)
                            {
                                CurrentValue++;
                            }
                        }
                    }            
                }

                if (e.Info == "Track Stop Work Event")
                {
                    if (CurrentValue >= TargetValue)
                    {
                        AchievementsManager.Instance.UpdateAchievement(Type, CurrentValue);
                    }
                }
            }
        }
    }
}
