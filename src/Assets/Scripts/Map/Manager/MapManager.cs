/*
 * Keeps the map scene's view of level progress: the level to focus (LastPlayLevel), the current
 * daily-event level, and lookups from level number to icon and position. Initialize subscribes to
 * level-storage and daily-event updates, then computes the daily-event level and rebuilds icon
 * states from the scene object named "Levels". InitMap turns navigation arguments into a focus
 * level and an ordered series of events (scroll, set avatar, move avatar, restart, start next) for
 * other map components to handle. InitMap also sets Delay, which the DoStartLevel coroutine waits
 * out before it picks the video-ad offer, loadout or buy-energy popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Map.Constants;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server.DailyEvent;
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Storage;
using Assets.Scripts.Server;

using Assets.Scripts.Server.HiddenTreasure;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.Navigation.Scenes.Map;
using Assets.Scripts.Navigation.Scenes.VideoAd;
using UnityEngine;

namespace Assets.Scripts.Map.Manager
{
    public class MapManager : UnitySingleton<MapManager>
    {
        /// <summary>
        /// Within InitMap, LastPlayLevel is assigned before every raise of this event, so handlers
        /// can scroll to it.
        /// </summary>
        public event Action ProgressScroll;
        public event Action EventMapMoveAvatar;
        public event Action EventMapRestartLevel;
        public event Action EventMapStartNextLevel;
        /// <summary>
        /// In InitMap's no-arguments and restart paths this is raised before LastPlayLevel takes
        /// its new value, so handlers there see the previous value (LastPlayedLevel in the restart
        /// case).
        /// </summary>
        public event Action ProgressSetAvater;

        /// <summary>
        /// InitStateMap replaces this with a new dictionary each time it runs. It is keyed by the
        /// level number that HelperLevel derives from each icon's parent transform, so a reference
        /// to an older instance is not updated.
        /// </summary>
        public Dictionary<int, UIIconMap> LevelMapsList { get; private set; }
        /// <summary>
        /// Same keys as LevelMapsList; each value is the localPosition of the "lt_" transform whose
        /// array index equals the level number.
        /// </summary>
        public Dictionary<int, Vector3> LevelPosition { get; private set; }
        public GameObject Levels { get; private set; }

        public int LastPlayLevel;
        /// <summary>
        /// Seconds that DoStartLevel waits: 0.5 after a newly opened level, otherwise 0. InitMap's
        /// early no-arguments return leaves the previous value.
        /// </summary>
        private float Delay;

        /// <summary>
        /// Stays -1 until a daily-event level qualifies. GetCurrentDailyEventLevel only overwrites
        /// it, so it keeps the last level found when none qualifies later.
        /// </summary>
        public int CurrentDailyEventLevel = -1;
        /// <summary>
        /// InitDailyEventLevel rebuilds this from event levels whose number equals
        /// CurrentDailyEventLevel. It is empty when the manager is inactive or no event is
        /// available.
        /// </summary>
        public List<int> DailyEventLevels;

        public void Initialize()
        {
            // Both subscriptions are removed in OnDestroy.
            LevelsStorage.Instance.UpdatedTypeLevel += LevelUpdater;
            
            DailyEventManager.Instance.Updated += InitDailyEventLevel;

            GetCurrentDailyEventLevel();
            InitDailyEventLevel();
            SetStateMap();
        }

        #region Init Level position from Map

        public void InitMap(Assets.Scripts.Navigation.Scenes.NavigationArgs args)
        {
            UnitySingleton<AvatarManager>.Instance.Init();
            var mapArgs = args as MapNavigationArgs;
            // Without map arguments or a last played level, the avatar is set, the highest opened
            // level from LevelsStorage becomes the focus and the map scrolls there.
            if (mapArgs == null || mapArgs.LastPlayedLevel == null)
            {
                OnProgressSetAvater();
                LastPlayLevel = LevelsStorage.Instance.MaxOpenedLevel;
                OnScrollMap();
                return;
            }
            LastPlayLevel = mapArgs.LastPlayedLevel.Value;
            Delay = mapArgs.IsNewLevelOpened ? 0.5f : 0f;

            // When both levels are known, a newly opened level means scroll then start-next;
            // otherwise set avatar, scroll, then restart. Example: LastPlayedLevel 7, LevelToStart
            // 8, IsNewLevelOpened true gives Delay 0.5 and LastPlayLevel 8, then scroll and
            // start-next for 8.
            if (mapArgs.LastPlayedLevel != null && mapArgs.LevelToStart != null)
            {
                if (mapArgs.IsNewLevelOpened)
                {
                    LastPlayLevel = mapArgs.LevelToStart.Value;
                    OnScrollMap();
                    OnMapStartNextLevel(mapArgs.LevelToStart.Value);
                }
                else
                {
                    OnProgressSetAvater();
                    LastPlayLevel = mapArgs.LevelToStart.Value;
                    OnScrollMap();
                    OnMapRestartLevel(mapArgs.LevelToStart.Value);
                }
                return;
            }
            // With only a last played level, a newly opened level moves the avatar there after
            // scrolling. Otherwise control falls through to the default path below.
            if (mapArgs.LastPlayedLevel != null && mapArgs.LevelToStart == null)
            {
                if (mapArgs.IsNewLevelOpened)
                {
                    LastPlayLevel = mapArgs.LastPlayedLevel.Value;
                    OnScrollMap();
                    OnMapMoveAvatar(mapArgs.LastPlayedLevel.Value);
                    return;
                }
            }
            // Default path, e.g. LastPlayedLevel 7 with IsNewLevelOpened false: LastPlayLevel
            // stays 7, and scroll is raised before set-avatar, the reverse of the no-arguments
            // order.
            OnScrollMap();
            OnProgressSetAvater();
        }

        /// <summary>
        /// Walks DailyEvent.Levels in array order and takes the first level that is available and
        /// not finished. IsFinished is read through .Value, so each level needs it set. Nothing
        /// changes when no event is available.
        /// </summary>
        private void GetCurrentDailyEventLevel()
        {
            if (!DailyEventManager.Instance.DailyEventAvailable)
                return;

            for (int i = 0; i < DailyEventManager.Instance.DailyEvent.Levels.Length; i++)
            {
                if (DailyEventManager.Instance.DailyEvent.Levels[i].IsFinished.Value || !DailyEventManager.Instance.DailyEvent.Levels[i].IsAvailable)
                {
                    continue;
                }
                CurrentDailyEventLevel = DailyEventManager.Instance.DailyEvent.Levels[i].LevelNumber;
                return;
            }

        }

        private void InitDailyEventLevel()
        {
            GetCurrentDailyEventLevel();

            DailyEventLevels = new List<int>();
            // Levels are collected only when the DailyEventManager component is active and enabled
            // and an event is available; otherwise the list stays empty.
            if (DailyEventManager.Instance.isActiveAndEnabled)
            {
                if (DailyEventManager.Instance.DailyEventAvailable)
                {
                    foreach (var eventLevel in DailyEventManager.Instance.DailyEvent.Levels)
                    {
                        if (eventLevel.LevelNumber == CurrentDailyEventLevel)
                        {
                            DailyEventLevels.Add(eventLevel.LevelNumber);
                        }
                    }
                }
            }

            SetStateMap();
        }

        private void OnScrollMap()
        {
            OnProgressScroll();
        }

        /// <summary>
        /// Each of these three helpers repeats the LastPlayLevel assignment, flags AvatarManager to
        /// show its popup, then raises its own event.
        /// </summary>
        private void OnMapMoveAvatar(int lastPlayLevel)
        {
            LastPlayLevel = lastPlayLevel;
            UnitySingleton<AvatarManager>.Instance.IsNeedShowAvatarPopup = true;
            OnEventMapMoveAvatar();
        }

        private void OnMapStartNextLevel(int levelToStart)
        {
            LastPlayLevel = levelToStart;
            UnitySingleton<AvatarManager>.Instance.IsNeedShowAvatarPopup = true;
            OnEventMapStartNextLevel();
        }

        private void OnMapRestartLevel(int levelToStart)
        {
            LastPlayLevel = levelToStart;
            UnitySingleton<AvatarManager>.Instance.IsNeedShowAvatarPopup = true;
            OnEventMapRestartLevel();
        }

        #endregion

        #region Init Level states from avatar

        /// <summary>
        /// Level 0 is handled apart: it is initialised, marked through SetCurrentLevel(false) once
        /// MaxOpenedLevel is above 0, and initialised again when finished. Levels 1 to
        /// ConstLevel.LevelsCount - 1 are then initialised in order.
        /// </summary>
        private void SetStateMap()
        {
            Levels = GameObject.Find("Levels");
            if (Levels == null)
                return;
            InitStateMap();

            var levelStorage = LevelsStorage.Instance;
            LevelMapsList[0].Init();
            if (levelStorage.MaxOpenedLevel > 0)
                LevelMapsList[0].SetCurrentLevel(false);
            if (levelStorage.LevelsProgress[0].IsFinished)
                LevelMapsList[0].Init();
            // Every level number below LevelsCount must be a key in LevelMapsList, or the indexer
            // throws KeyNotFoundException. For example, LevelsCount 3 initialises keys 1 and 2.
            for (var i = 1; i < ConstLevel.LevelsCount; i++)
            {
                LevelMapsList[i].Init();
            }
        }

        /// <summary>
        /// LevelsStorage raises this with a level number. The whole lookup is rebuilt, but only
        /// level i is reinitialised, and not at all when that level is finished.
        /// </summary>
        private void LevelUpdater(int i)
        {
            Levels = GameObject.Find("Levels");
            if (Levels == null)
                return;
            InitStateMap();

            if (LevelsStorage.Instance.LevelsProgress[i].IsFinished)
            {
                return;
            }
            LevelMapsList[i].Init();
        }

        private void InitStateMap()
        {
            var transforms = GetComponentsByTypeAndNamePart<Transform>(Levels, "lt_");
            LevelMapsList = new Dictionary<int, UIIconMap>();
            LevelPosition = new Dictionary<int, Vector3>();
            // Each matching transform contributes the first UIIconMap on itself or its children.
            // Dictionary.Add throws ArgumentException when two icons resolve to the same level
            // number.
            foreach (var iconMap in transforms.Select(element => element.gameObject.GetComponentInChildren<UIIconMap>()))
            {
                var lvl = HelperLevel.GetLevelNumber(iconMap.transform.parent);
                LevelMapsList.Add(lvl, iconMap);
                LevelPosition.Add(lvl, transforms[lvl].localPosition);
            }           
        }

        /// <summary>
        /// GetComponentsInChildren includes obj itself and, by default, only active objects. The
        /// filter is a case-sensitive substring match, so "lt_" may appear anywhere in the name.
        /// </summary>
        private static T[] GetComponentsByTypeAndNamePart<T>(GameObject obj, string namepart) where T : Component
        {
            return obj.GetComponentsInChildren<T>()
                .Where(s => s.name.Contains(namepart))
                .ToArray();
        }

        #endregion

        /// <summary>
        /// Coroutine, so it runs through StartCoroutine. After Delay, positive energy opens the
        /// video-ad offer when an ad is both available and due, and otherwise the loadout popup.
        /// Zero or less energy opens the buy-energy popup and logs the shortfall.
        /// </summary>
        public IEnumerator DoStartLevel()
        {
            yield return new WaitForSeconds(Delay);
            if (UserStorage.Instance.Energy.TotalValue > 0)
            {
                var videoAdAvailable = UnitySingleton<PlatformServices.PlatformServices>.Instance.AdColonyV4VCAvailable();
                DebugLogger.Log("videoAdAvailable = " + videoAdAvailable);

                var needShowVideoAd = UnitySingleton<PlatformServices.PlatformServices>.Instance.NeedShowVideoAd();
                DebugLogger.Log("needShowVideoAd = " + needShowVideoAd);

                if (videoAdAvailable && needShowVideoAd)
                {
                    PlatformServices.PlatformServices.Instance.ResetLevelCompleteCounter();
                    var rewardAmount = UnitySingleton<PlatformServices.PlatformServices>.Instance.GetAdColonyRewardAmount();

                    var popup = UIManager.Instance.CreateNewUIElement<PopupVideoAd>(UIElementType.PopupVideoAd, true, false);
                    popup.Initialize(VideoAdPopupType.Offer, rewardAmount, LastPlayLevel);
                }
                else
                {
                    var popup = UIManager.Instance.CreateNewUIElement<PopupLoadOut>(UIElementType.PopupLoadOut, true, false);
                    popup.Initialize(LastPlayLevel, false);
                }
            }
            else
            {
                var popupBuyEnergy = UIManager.Instance.CreateNewUIElement<PopupBuyEnergy>(UIElementType.PopupBuyEnergy, true, false);
                popupBuyEnergy.Initialize(LastPlayLevel);
                PlatformServices.PlatformServices.instance.LogNotEnoughScreenPresented(NotEnoughType.Energy, LastPlayLevel);
            }
        }
        

        #region Events

        public void OnProgressScroll()
        {
            // Copying the delegate to a local before the null check means a handler removed
            // between check and call cannot cause a NullReferenceException. The other raisers
            // follow the same pattern.
            var handler = ProgressScroll;
            if (handler != null) handler();
        }

        private void OnEventMapMoveAvatar()
        {
            var handler = EventMapMoveAvatar;
            if (handler != null) handler();
        }

        private void OnEventMapRestartLevel()
        {
            var handler = EventMapRestartLevel;
            if (handler != null) handler();
        }

        private void OnEventMapStartNextLevel()
        {
            var handler = EventMapStartNextLevel;
            if (handler != null) handler();
        }

        private void OnProgressSetAvater()
        {
            var handler = ProgressSetAvater;
            if (handler != null) handler();
        }

        #endregion

        public void OnDestroy()
        {

            LevelsStorage.Instance.UpdatedTypeLevel -= LevelUpdater;
            
            DailyEventManager.Instance.Updated -= InitDailyEventLevel;
        }       
    }
}
