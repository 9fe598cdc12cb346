/*
 * Connects the achievements system to the GameCircle client through AGSClient. Initialize
 * instantiates the manager prefab from Resources and starts the client. When the service is ready,
 * the handler requests the server's achievement list and pushes local completions the server
 * lacks. It then copies the server's unlocked flag and point value into AchievementsStorage, and
 * only after that marks itself initialized. Every initialization failure reports through
 * OnInitializeComplete with true and a message. Later progress updates reach the server only while
 * the service is ready; otherwise they are logged and dropped, though the local achievement is
 * still updated.
 */
using Assets.Scripts.Achievements.Items;
using UnityEngine;

namespace Assets.Scripts.Achievements.Platforms
{
    internal class GooglePlayAchievementsHandler : AbstractAchievementsHandler
    {
        public GooglePlayAchievementsHandler() { }

        public override void Initialize()
        {
            GameObject gameCircleClientGO = Resources.Load("Prefabs/GameCircle/AmazonGameCircleManager") as GameObject;
            GameObject go = (GameObject)MonoBehaviour.Instantiate(gameCircleClientGO);

            bool useCloud = false;
            bool enablePopUps = true;
            bool enableAchievements = false;

            // Subscribing before Init means a ready or not-ready result raised by Init already has
            // a handler.
            SubscribeToInitializationEvents();
            AGSClient.Init(useCloud, enablePopUps, enableAchievements);
        }

        public override void ShowAchievementsPopup()
        {
            AGSAchievementsClient.ShowAchievementsOverlay();
        }

        public override void UpdateAchievementProgress(AchievementType type, int currentValue)
        {
            // Popups are switched off during the server sync and switched back on here, so only
            // updates made after the sync can show a popup.
            AGSClient.SetPopUpEnabled(true);

            BaseAchievement achievement = AchievementsStorage.Instance.GetAchievementByType(type);
            if (!achievement.IsComplete)
            {
                achievement.UpdateProgress(currentValue);             
                    // As in the editor handler, accumulative achievements send every update and
                    // non-accumulative ones send only the update that completes them.
                    if (achievement.IsAccumulative || (!achievement.IsAccumulative && achievement.IsComplete))
                    {

                        // This percent value is sent to the server on the same scale as the 100.0f
                        // pushed for local completions during the sync.
                        float progress = achievement.GetProgressInPercent();
                        string id = achievement.Id;

                        if (AGSClient.IsServiceReady())
                        {
                            Debug.Log("Update : Service Is Ready");
                            SubscribeToUpdateAchievementsEvents();
                            AGSAchievementsClient.UpdateAchievementProgress(id, progress);
                        }
                        else
                        {
                            Debug.Log("Update : Service Is Not Ready");
                        }
                    }                
            }
        }

        #region Initialize Service

        private void ServiceReadyHandler()
        {
            Debug.Log("ServiceReadyHandler_1");
            // Both initialization handlers are removed first, so a later ready or not-ready event
            // no longer reaches this handler.
            UnsubscribeFromInitializationEvents();
            Debug.Log("ServiceReadyHandler_2");
            // The completion handler is attached before RequestAchievements so that the response
            // has a receiver.
            SubscribeToRequestAchievementsEvents();
            Debug.Log("ServiceReadyHandler_3");
            AGSAchievementsClient.RequestAchievements();
            Debug.Log("ServiceReadyHandler_4");
        }

        /// <summary>
        /// Initialization failure is logged and reported through OnInitializeComplete.
        /// </summary>
        private void ServiceNotReadyHandler(string error)
        {
            Debug.Log("ServiceNotReadyHandler_1" + error);
            UnsubscribeFromInitializationEvents();
            Debug.Log("ServiceNotReadyHandler_2");
            OnInitializeComplete(true, error);
        }

        private void SubscribeToInitializationEvents()
        {
            AGSClient.ServiceReadyEvent += ServiceReadyHandler;
            AGSClient.ServiceNotReadyEvent += ServiceNotReadyHandler;
        }

        private void UnsubscribeFromInitializationEvents()
        {
            AGSClient.ServiceReadyEvent -= ServiceReadyHandler;
            AGSClient.ServiceNotReadyEvent -= ServiceNotReadyHandler;
        }

        #endregion

        #region Request Achievements Worker

        private void RequestAchievementsCompleted(AGSRequestAchievementsResponse response)
        {
            // On error, IsInitialize is left unset and the server's message is passed on.
            if (response.IsError())
            {
                OnInitializeComplete(true, response.error);
                Debug.Log("RequestAchievementsError = " + response.error);
            }
            else
            {
                System.Collections.Generic.List<AGSAchievement> achievementList = response.achievements;

                Debug.Log("achievementList count : " + achievementList.Count);
                // Popups stay off while missing completions are pushed below, so the sync shows
                // none.
                AGSClient.SetPopUpEnabled(false);

                if (achievementList.Count > 0)
                {
                    foreach (AGSAchievement achievement in achievementList)
                    {
                        string id = achievement.id;
                        bool isUnlocked = achievement.isUnlocked;
                        int points = achievement.pointValue;
                        float progress = achievement.progress;

                        AchievementType type = AchievementsHelper.GetAchievementTypeById(id);
                        Debug.Log("type = " + type.ToString());
                        Debug.Log("id = " + id);

                        // Ids the helper cannot map are skipped and not stored.
                        if (type == AchievementType.Unknow)
                        {
                            Debug.Log("continue");
                            continue;
                        }

                        Debug.Log("process id : " + id);
                        BaseAchievement localAchievement = AchievementsStorage.Instance.GetAchievementByType(type);
                        if (localAchievement != null)
                        {
                            // Example: an achievement that is complete locally but still locked on
                            // the server is sent as 100 percent.
                            if (localAchievement.IsComplete && !isUnlocked)
                            {
                                Debug.Log("set achievement " + id + " complete on GameCircle server :");
                                AGSAchievementsClient.UpdateAchievementProgress(id, 100.0f);
                            }
                        }

                        // Every mapped id is stored with the server's unlocked flag and point
                        // value, whether or not it was pushed above.
                        AchievementsStorage.Instance.UpdateAchievementInfo(type, id, isUnlocked, points);
                    }

                    // Initialization succeeds only when the server returned at least one
                    // achievement; an empty list is treated as a failure.
                    IsInitialize = true;
                    OnInitializeComplete(false, string.Empty);
                }
                else
                {
                    OnInitializeComplete(true, "The number of achievements is zero");
                }          
            }

            // This runs on every path, so the completion handler is detached once each request is
            // answered.
            UnsubscribeFromRequestAchievementsEvents();
        }

        private void SubscribeToRequestAchievementsEvents()
        {
            AGSAchievementsClient.RequestAchievementsCompleted += RequestAchievementsCompleted;
        }

        private void UnsubscribeFromRequestAchievementsEvents()
        {
            AGSAchievementsClient.RequestAchievementsCompleted -= RequestAchievementsCompleted;
        }

        #endregion

        #region Update Achievements Worker

        private void UpdateAchievementCompleted(AGSUpdateAchievementResponse response)
        {
            // Update results are only logged; no local state changes on success or failure.
            if (response.IsError())
            {
                Debug.Log("UpdateAchievementError = " + response.error);
            }
            else
            {
                Debug.Log("UpdateAchievementCompleted");
            }
        }

        private void SubscribeToUpdateAchievementsEvents()
        {
            AGSAchievementsClient.UpdateAchievementCompleted += UpdateAchievementCompleted;
        }

        private void UnsubscribeFromUpdateAchievementsEvents()
        {
            AGSAchievementsClient.UpdateAchievementCompleted -= UpdateAchievementCompleted;
        }

        #endregion
    }
}
