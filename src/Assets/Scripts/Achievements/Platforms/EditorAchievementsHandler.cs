/*
 * Editor implementation of the achievements handler. Initialize writes a fixed list of achievement
 * ids into AchievementsStorage, each mapped to its type and stored as not complete with the same
 * value 10. It then saves the storage and reports successful initialization at once. Progress
 * updates change the stored achievement and only log the percent and id, and the popup does
 * nothing.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Achievements.Items;
using UnityEngine;

namespace Assets.Scripts.Achievements.Platforms
{
    internal class EditorAchievementsHandler : AbstractAchievementsHandler
    {
        public EditorAchievementsHandler() { }

        public override void Initialize()
        {          
                string[] achievementIds = new string[]
                {
                    "2_gems",
                    "3_gems",
                    "4_gems",
                    "digging_with_a_spoon",
                    "digging_with_a_shovel",
                    "digging_with_a_tractor",
                    "digging_with_a_drill",
                    "dragtastic",
                    "awesome",
                    "wizardry",
                    "dragon_novice",
                    "dragon_veteran",
                    "dragon_tamer",
                    "dragon_master",
                    "enjoyer_of_dragons",
                    "hero_of_dragons",
                    "leader_of_dragons",
                    "defeater",
                    "master_matcher",
                    "lockpicker",
                    "slime_buster",
                    "fireworks_expert",
                    "rainbow_connisseur",
                    "drop_it_like_its_hot",
                    "archer",
                };

                foreach (string id in achievementIds)
                {
                    int progress = 10;
                    bool isComplete = false;

                    AchievementType type = AchievementsHelper.GetAchievementTypeById(id);                   
                    // The value 10 goes into the slot where GooglePlayAchievementsHandler passes
                    // each server achievement's point value.
                    AchievementsStorage.Instance.UpdateAchievementInfo(type, id, isComplete, progress);
                }

                AchievementsStorage.Instance.Save();

            // Completed here directly, without the five second wait in Init.
            IsInitialize = true;
            // Passing false with an empty message is the success signal; the platform handler
            // passes true with an error text on failure.
            OnInitializeComplete(false, string.Empty);
        }

        private IEnumerator Init()
        {
            yield return new WaitForSeconds(5.0f);
            IsInitialize = true;
            OnInitializeComplete(false, string.Empty);
        }

        public override void ShowAchievementsPopup() { }

        public override void UpdateAchievementProgress(AchievementType type, int currentValue)
        {
            BaseAchievement achievement = AchievementsStorage.Instance.GetAchievementByType(type);
            // Completed achievements are left alone, so repeat reports after completion have no
            // effect.
            if (!achievement.IsComplete)
            {
                achievement.UpdateProgress(currentValue);
                // The test reduces to accumulative or now complete: an accumulative achievement
                // logs every update, while a non-accumulative one logs only on the update that
                // completes it.
                if (achievement.IsAccumulative || (!achievement.IsAccumulative && achievement.IsComplete)) 
                {
                    float progress = achievement.GetProgressInPercent();
                    string id = achievement.Id;

                    Debug.Log("=====================================================================");
                    Debug.Log("UpdateAchievementProgress");
                    Debug.Log("Progress : " + progress);
                    Debug.Log("Id : " + id);
                    Debug.Log("=====================================================================");
                }
            }
        }
    }
}
