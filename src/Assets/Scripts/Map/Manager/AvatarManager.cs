/*
 * Places the player's avatar and friends' avatars on the level map, and maps the player's progress
 * to an avatar frame tier with its name, size and reward. Init creates the collections, subscribes
 * to map, login and rating events, and draws frame markers beyond the highest opened level. When
 * the user is logged in, it also builds avatars from the cached total rating, grouped by level.
 * Login changes and rating updates destroy every avatar and rebuild them. The map's move, restart
 * and start events set shared fields that Update reads each frame to slide the player's avatar
 * from one level to the next, then show an avatar popup or start the level. PlayerPrefs keys
 * remember which frame popups were already shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Configuration;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.Map.Class;
using Assets.Scripts.Map.Constants;
using Assets.Scripts.Map.UI;
using Assets.Scripts.Navigation;
using Assets.Scripts.Navigation.Scenes;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server;
using Assets.Scripts.Server.Rating;
using Assets.Scripts.Server.UserRewards;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Map.Manager
{
    /// <summary>
    /// Init must run before MoveLevelAvatars or any event handler, because it creates the
    /// collections they read.
    /// </summary>
    public class AvatarManager : UnitySingleton<AvatarManager>
    {
        /// <summary>
        /// Slide speed in local map units per second. With 0.5 s elapsed the avatar has covered 100
        /// units, so on a 400-unit journey Update lerps at fraction 0.25.
        /// </summary>
        private const float Speed = 200f;
        /// <summary>
        /// Avatar slots per level used by SetFakeAvatars; SetAvatarInLevel caps instead by the
        /// length of the position array from HelperLevel.
        /// </summary>
        public const int MaxAvatar = 5;

        /// <summary>
        /// PlayerPrefs key: a value of 0, or no value, means the Introducing popup has not been
        /// shown yet; ShowPopupFrameAvatar writes 1.
        /// </summary>
        public const string NeedShowFirstTimePopupFrameAvatar = "NeedShowFirstTimePopupFrameAvatar";
        /// <summary>
        /// PlayerPrefs key holding the integer FramesType value last compared by
        /// ShowNextPopupFrameAvatar; the first-time popup writes 1 here.
        /// </summary>
        public const string LastShowPopupFrameAvatar = "LastShowPopupFrameAvatar";

        /// <summary>
        /// Kind of popup passed to PopupAvatar.Init; the code here uses Introducing and
        /// Congratulations.
        /// </summary>
        public enum TypePopupAvatar
        {
            Congratulations,
            Introducing,
            KeepPlaying,
            Reward
        }

        /// <summary>
        /// Raised through OnProgressSetAvater after avatars are built or destroyed, so listeners
        /// can refresh.
        /// </summary>
        public event Action ProgressSetAvater;

        /// <summary>
        /// Frame markers added by SetMapAvatarFrame, which calls OnAvatarDestroy on each non-null
        /// entry before drawing new ones.
        /// </summary>
        private IList<UIAvatarFrame> _avatarFrames;
        /// <summary>
        /// Reassigned for each level inside SetAvatarInLevel. The same list object is stored in
        /// _levelAvatars, so after a build it holds the last level's avatars.
        /// </summary>
        private List<GameObject> _friendAvatars;
        private float _journeyLength;
        /// <summary>
        /// Avatar objects keyed by level number. When the ranking has the player's level, that list
        /// holds the player's avatar in slot 0.
        /// </summary>
        private Dictionary<int, List<GameObject>> _levelAvatars;
        /// <summary>
        /// Level the player's avatar belongs to: MaxOpenedLevel when built, MaxOpenedLevel - 1 once
        /// a move begins.
        /// </summary>
        private int _levelUserAvatar;
        /// <summary>
        /// While set, and while the avatar has not reached _posEnd, Update keeps sliding; Update
        /// clears it once the slide ends.
        /// </summary>
        private bool _movementFlag;
        /// <summary>
        /// Slide end point in the local space of MapManager.Levels, computed by MovePlayerAvater.
        /// </summary>
        private Vector3 _posEnd;
        /// <summary>
        /// Slide start point, in the same local space as _posEnd.
        /// </summary>
        private Vector3 _posStart;
        /// <summary>
        /// Requests a level start after any slide. Update clears it, then shows a popup or starts
        /// the level directly.
        /// </summary>
        private bool _startLevel;
        /// <summary>
        /// Time.time when the slide began; Update measures elapsed seconds from here.
        /// </summary>
        private float _startTime;
        private GameObject _userAvatar;

        /// <summary>
        /// Gate for both popup methods. Each sets it back to false after opening a popup, so one
        /// setting yields at most one popup.
        /// </summary>
        public bool IsNeedShowAvatarPopup { get; set; }

        /// <summary>
        /// Fills every level from 0 to 159 that has no entry yet with MaxAvatar avatars. Each
        /// carries the logged-in user's id and name, so ServerTools.Instance.User must be set, and
        /// HelperLevel must return at least five positions per level.
        /// </summary>
        private void SetFakeAvatars()
        {
            for (var i = 0; i < 160; i++)
            {
                // Levels already built from the rating are skipped, which also keeps
                // Dictionary.Add from throwing on a duplicate key.
                if (_levelAvatars.ContainsKey(i))
                    continue;
                var friendAvatars = new List<GameObject>();

                for (var j = 0; j < MaxAvatar; j++)
                {
                    friendAvatars.Add(SetFriendOnThisLevel(
                        new RatingData(ServerTools.Instance.User.Id, ServerTools.Instance.User.Name),
                        i, HelperLevel.GetAvatarPositions(i)[j], j, false));
                }

                _levelAvatars.Add(i, friendAvatars);
            }
        }
        
        /// <summary>
        /// Detaches from the singletons' events, so they stop calling handlers on this destroyed
        /// object.
        /// </summary>
        private void OnDestroy()
        {
            Unsubscribe();
        }

        public void Init()
        {
            // Every call starts with empty collections. Subscribe then appends handlers, so
            // calling Init twice would register each handler twice.
            _avatarFrames = new List<UIAvatarFrame>();
            _friendAvatars = new List<GameObject>();
            _levelAvatars = new Dictionary<int, List<GameObject>>();

            Subscribe();
            // Frame markers are drawn even when logged out; only the avatars need a login.
            SetMapAvatarFrame();

            if (!ServerTools.Instance.IsLogged)
            {
                return;
            }

            SetAvatars();
        }

        private void Subscribe()
        {
            // Map events only set the slide and start fields; the work happens later in Update.
            MapManager.Instance.EventMapStartNextLevel += EventMapStartNextLevel;
            MapManager.Instance.EventMapRestartLevel += EventMapRestartLevel;
            MapManager.Instance.EventMapMoveAvatar += EventMapMoveAvatars;

            // Login changes and rating updates both lead to a full rebuild through
            // LoginStateChanged.
            ServerTools.Instance.LoginStateChanged += LoginStateChanged;
            RatingCache.Instance.TotalRatingUpdated += RatingUpdated;
        }

        private void Unsubscribe()
        {
            MapManager.Instance.EventMapStartNextLevel -= EventMapStartNextLevel;
            MapManager.Instance.EventMapRestartLevel -= EventMapRestartLevel;
            MapManager.Instance.EventMapMoveAvatar -= EventMapMoveAvatars;

            ServerTools.Instance.LoginStateChanged -= LoginStateChanged;
            RatingCache.Instance.TotalRatingUpdated -= RatingUpdated;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a level with no entry. Each avatar receives the group
        /// size so it can lay itself out for that many neighbours.
        /// </summary>
        public void MoveLevelAvatars(int level)
        {
            var friendAvatars = _levelAvatars[level];
            foreach (var ava in friendAvatars)
            {
                ava.GetComponentInChildren<UIAvatarOnline>().SetOpenPosition(friendAvatars.Count);
            }
        }

        private void SetAvatars()
        {
            // Avatars exist only on the map scene, so other scenes leave the collections
            // untouched.
            if (NavigationService.CurrentSceneType != SceneType.Map)
                return;
            // Stored before the login check, so the level is recorded even when no avatar is
            // created.
            _levelUserAvatar = LevelsStorage.Instance.MaxOpenedLevel;

            if (!ServerTools.Instance.IsLogged)
            {
                return;
            }

            // set avatar of user
            _userAvatar = SetFriendOnThisLevel(
                new RatingData(ServerTools.Instance.User.Id, ServerTools.Instance.User.Name),
                _levelUserAvatar, HelperLevel.GetAvatarPositions(_levelUserAvatar)[0], 0, true);

            // The player's avatar, in slot 0 at MaxOpenedLevel, is created first. If the ranking
            // is null, the method returns before friend avatars, the event and the frame redraw.
            var ranking = RatingCache.Instance.TotalRating;
            if (ranking == null)
                return;
            //строит позиции аватарок на картах    
            foreach (var list in ranking)
            {
                // Key is the level number and Value the ratings of users on it. Each pair fills
                // one _levelAvatars entry.
                SetAvatarInLevel(list.Value, list.Key);
            }

            // Listeners are notified first, then the frame markers are redrawn against the current
            // MaxOpenedLevel.
            OnProgressSetAvater();
            SetMapAvatarFrame();
        }

        /// <summary>
        /// Example: 5 positions, the player on this level, and 6 ratings including the player. Slot
        /// 0 gets the player, the player's rating is skipped, four friends fill slots 1 to 4, and
        /// the last friend hits the break.
        /// </summary>
        private void SetAvatarInLevel(IList<RatingData> users, int level)
        {
            var positions = HelperLevel.GetAvatarPositions(level);
            _friendAvatars = new List<GameObject>();

            var i = 0;
            // add avatar of user
            if (level == _levelUserAvatar)
            {
                // _userAvatar joins a list only when the ranking contains the player's level;
                // otherwise it is placed on the map but sits in no list.
                _friendAvatars.Add(_userAvatar);
                i++;
            }

            foreach (var id in users)
            {
                // The player's own entry is skipped because the player's avatar is already placed,
                // or belongs to another level.
                if (ServerTools.Instance.User.Id == id.UserId)
                    continue;
                if (i >= positions.Length)
                    break;
                var newAvatar = SetFriendOnThisLevel(id, level, positions[i], i, false);
                // A failed instantiation consumes no slot, so the next friend takes the same
                // position.
                if (newAvatar == null)
                    continue;
                _friendAvatars.Add(newAvatar);
                i++;
            }
            // Add throws if the level already has an entry, which is why rebuilds go through
            // OnDestroyAvatar first.
            _levelAvatars.Add(level, _friendAvatars);
        }

        private GameObject SetFriendOnThisLevel(RatingData user, int lvl, Vector3 position, int i, bool isUser)
        {
            // The prefab is renamed before Instantiate, so the clone carries the "Av_" level name
            // that Unity copies from it.
            var prefab = HelperLevel.CreateAvatarObject(ConstLevel.MapObject.FriendAvatar);
            prefab.name = "Av_" + lvl;
            var newAvatar = Instantiate(prefab);

            // A null result is passed back; SetAvatarInLevel skips it.
            if (newAvatar == null)
                return null;
            // Parented under MapManager.Levels so the localPosition set below is relative to the
            // level map.
            newAvatar.transform.parent = MapManager.Instance.Levels.transform;
            newAvatar.transform.localScale = new Vector3(60, 60, 60);

            var ava = newAvatar.GetComponentInChildren<UIAvatarOnline>();
            ava.Position = i;
            ava.Id = user.UserId;
            ava.Level = lvl;
            ava.IsUser = isUser;
            // Position, id, level and IsUser are assigned before Init, so Init sees them.
            ava.Init();

            // World level anchor plus the slot offset from HelperLevel, for example
            // LevelPosition[7] plus positions[2] for the third slot on level 7.
            newAvatar.transform.localPosition = MapManager.Instance.LevelPosition[lvl] + position;

            return newAvatar;
        }

        private void LoginStateChanged()
        {
            // Both branches destroy all avatars and raise ProgressSetAvater. When SetAvatars
            // reaches its end, the logged-in branch raises the event twice.
            if (ServerTools.Instance.IsLogged)
            {
                OnDestroyAvatar();
                SetAvatars();
                OnProgressSetAvater();
            }
            else
            {
                OnDestroyAvatar();
                OnProgressSetAvater();
            }
        }

        private void Update()
        {
            // While any popup is open, nothing moves and no popup or level start is attempted.
            // Time.time keeps running, so the lerp fraction jumps ahead when the popup closes.
            if (UIManager.Instance.IsOpenedPopups) 
                return;
            
            // The slide continues until the avatar's local position equals _posEnd. Vector3.Lerp
            // clamps the fraction to 1, so after overshooting, the next frame sees equality and
            // falls through to the else branch.
            if (_movementFlag && _userAvatar.transform.localPosition != _posEnd)
            {
                // Elapsed seconds times Speed gives units covered; dividing by the journey length
                // gives the lerp fraction.
                var distCovered = (Time.time - _startTime)*Speed;
                var fracJourney = distCovered/_journeyLength;

                if (_userAvatar != null)
                {
                    _userAvatar.transform.localPosition = Vector3.Lerp(_posStart, _posEnd, fracJourney);
                }
            }
            else
            {
                // This branch runs every idle frame, so ShowPopupFrameAvatar(false) is polled each
                // frame and IsNeedShowAvatarPopup alone prevents repeats.
                _movementFlag = false;

                if (!_startLevel)
                {
                    ShowPopupFrameAvatar(false);
                }
                else //на самом деле стартанул новый уровень
                {
                    // Cleared before showing anything, so the level start happens once and not on
                    // every later frame.
                    _startLevel = false;
                    if (!ShowPopupFrameAvatar(true))
                    {
                        // No popup opened, so the level starts now; when a popup does open,
                        // OnCloseAvatarPopup starts it on close.
                        StartCoroutine(MapManager.Instance.DoStartLevel());
                    }
                }
            }
        }

        private void OnDestroyAvatar()
        {
            // The player's avatar is destroyed by its own field, then every object in every level
            // list.
            Destroy(_userAvatar);
            foreach (var friendAvatar in _levelAvatars.SelectMany(friendAvatar => friendAvatar.Value))
            {
                Destroy(friendAvatar);
            }
            // A fresh dictionary lets SetAvatarInLevel add the same levels again without
            // duplicate-key errors.
            _levelAvatars = new Dictionary<int, List<GameObject>>();
        }
        
        /// <summary>
        /// The rating payload is ignored; the rebuild reads RatingCache again through SetAvatars.
        /// </summary>
        private void RatingUpdated(TotalRatingData obj)
        {
            LoginStateChanged();
        }
        
        // При МЕДЛЕННОМ прохождении уровня
        private void EventMapMoveAvatars()
        {
            // Slides the avatar without requesting a level start, so when the slide ends Update
            // only polls for a popup.
            if (!ServerTools.Instance.IsLogged)
                return;
            MovePlayerAvater();
            _movementFlag = true;
        }

        // При РЕСТАРТЕ уровня при прохождении уровня
        private void EventMapRestartLevel()
        {
            // Only requests the start. With no slide running, the next unblocked Update frame goes
            // straight to the popup-or-start branch.
            if (!ServerTools.Instance.IsLogged)
                return;

            _startLevel = true;
        }

        // Показать МГНОВЕННО отдвинутый уровень
        private void EventMapStartNextLevel()
        {
            if (!ServerTools.Instance.IsLogged)
                return;

            // Slides and requests a start, so the level begins after the avatar arrives and any
            // popup closes.
            MovePlayerAvater();
            _movementFlag = true;
            _startLevel = true;
        }

        /// <summary>
        /// Computes the slide from slot 0 of the previous level to slot 0 of MaxOpenedLevel. For
        /// MaxOpenedLevel 12 it runs from LevelPosition[11] to LevelPosition[12], each plus its
        /// first avatar offset. It only moves the avatar visually; _levelAvatars lists are not
        /// changed.
        /// </summary>
        private void MovePlayerAvater()
        {
            if (!ServerTools.Instance.IsLogged)
                return;

            // The avatar is treated as still on the level it is leaving.
            _levelUserAvatar = LevelsStorage.Instance.MaxOpenedLevel - 1;

            _posEnd = MapManager.Instance.LevelPosition[LevelsStorage.Instance.MaxOpenedLevel] + HelperLevel.GetAvatarPositions(LevelsStorage.Instance.MaxOpenedLevel)[0];
            _posStart = MapManager.Instance.LevelPosition[LevelsStorage.Instance.MaxOpenedLevel - 1] + HelperLevel.GetAvatarPositions(LevelsStorage.Instance.MaxOpenedLevel - 1)[0];

            _startTime = Time.time;
            // Update divides by this length, so the start and end points must differ for a finite
            // fraction.
            _journeyLength = Vector3.Distance(_posStart, _posEnd);
        }

        public void OnProgressSetAvater()
        {
            // Copying to a local means a handler removed between the null check and the call
            // cannot cause a NullReferenceException.
            var handler = ProgressSetAvater;
            if (handler != null) 
                handler();
        }

        /// <summary>
        /// Returns true only when a popup was opened; that popup's close callback then starts the
        /// level when startNextLevel is true.
        /// </summary>
        public bool ShowPopupFrameAvatar(bool startNextLevel)
        {
            if (!IsNeedShowAvatarPopup)
            {
                return false;
            }

            // The first-time Introducing popup needs an unset flag and a MaxOpenedLevel from the
            // Ivy threshold up to, but not including, 10. Otherwise the tier-change check runs.
            if (PlayerPrefs.GetInt(NeedShowFirstTimePopupFrameAvatar, 0) == 0
                && LevelsStorage.Instance.MaxOpenedLevel >= Strings.GetLevelFrames(FramesType.Ivy) && LevelsStorage.Instance.MaxOpenedLevel < 10)
            {
                var popup = UIManager.Instance.CreateNewUIElement<PopupAvatar>(UIElementType.PopupAvatar, true);
                popup.Init(TypePopupAvatar.Introducing, startNextLevel, OnCloseAvatarPopup);
                // Both keys are written before the popup can close, so a restart will not show the
                // Introducing popup again.
                PlayerPrefs.SetInt(NeedShowFirstTimePopupFrameAvatar, 1);
                PlayerPrefs.SetInt(LastShowPopupFrameAvatar, 1);
                PlayerPrefs.Save();

                IsNeedShowAvatarPopup = false;
                return true;
            }
            else if (ShowNextPopupFrameAvatar(startNextLevel))
            {
                return true;
            }

            return false;
        }

        private bool ShowNextPopupFrameAvatar(bool startNextLevel)
        {
            if (!IsNeedShowAvatarPopup)
            {
                return false;
            }
            // A missing key reads as 0 and is compared against the integer value of the current
            // tier.
            var lastFrameType = PlayerPrefs.GetInt(LastShowPopupFrameAvatar, 0);
            var currentFrameType = (int) GetFramesType(LevelsStorage.Instance.MaxOpenedLevel);

            // A popup appears only when the tier differs from the stored one. The new tier is
            // stored first, so the same tier never triggers twice.
            if (lastFrameType != currentFrameType)
            {
                PlayerPrefs.SetInt(LastShowPopupFrameAvatar, currentFrameType);
                PlayerPrefs.Save();

                var popup =
                    UIManager.Instance.CreateNewUIElement<PopupAvatar>(UIElementType.PopupAvatar, true);
                popup.Init(TypePopupAvatar.Congratulations, startNextLevel, OnCloseAvatarPopup);

                IsNeedShowAvatarPopup = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Callback given to PopupAvatar; it starts the level only when the popup was opened with
        /// startNextLevel true.
        /// </summary>
        private void OnCloseAvatarPopup(bool startNextLevel)
        {
            if(startNextLevel)
            {
                StartCoroutine(MapManager.Instance.DoStartLevel());
            }
        }

        /// <summary>
        /// A frame chosen by the user wins. Otherwise the frame for the player's current tier is
        /// used, with "frame_avatar" for the Default tier.
        /// </summary>
        public string GetFrameToPlayer()
        {
            if (UserStorage.Instance.FrameAvatar != null)
            {
                return UserStorage.Instance.FrameAvatar;
            }

            var framename = "frame_avatar";
            var type = GetFramesType(LevelsStorage.Instance.MaxOpenedLevel);
            if (type != FramesType.Default)
            {
                framename = Strings.GetUriFrameAvatars(type);
            }

            return framename;
        }

        /// <summary>
        /// Same tier lookup as GetFrameToPlayer, but for any level number and ignoring the user's
        /// chosen frame.
        /// </summary>
        public string GetLastAvailableAvatarByLevelNumber(int number)
        {
            var framename = "frame_avatar";
            var type = GetFramesType(number);
            if (type != FramesType.Default)
            {
                framename = Strings.GetUriFrameAvatars(type);
            }

            return framename;
            
        }

        /// <summary>
        /// Case-sensitive match of the names returned by GetFrameNameByType. Any unlisted name,
        /// including null, yields Default.
        /// </summary>
        public FramesType GetFrameTypeByName(string name)
        {
            switch(name)  
            {  
                case "frame_avatar":  return FramesType.Default;
                case "FrameEvil": return FramesType.Bat;
                case "FrameDragon": return FramesType.Dragon;
                case "FrameEgypt": return FramesType.Egypt;
                case "FrameFisher": return FramesType.Fishes;
                case "FrameFlame": return FramesType.Flame;
                case "FrameHorns": return FramesType.Horns;
                case "FrameIce": return FramesType.Ice;
                case "FrameIvy": return FramesType.Ivy; 
                case "FrameMaya": return FramesType.Maya;
                case "FrameLeaves": return FramesType.Oak;
                case "FrameoldWooden": return FramesType.OldWood;
                case "FrameSee": return FramesType.Sea;
                case "FrameTopic": return FramesType.Tropic;
                default:  return FramesType.Default;
            }
        }

        /// <summary>
        /// Inverse of GetFrameTypeByName; unlisted enum values map to "frame_avatar".
        /// </summary>
        public string GetFrameNameByType(FramesType type)
        {
            switch (type)
            {
                case FramesType.Default: return "frame_avatar";
                case FramesType.Bat: return "FrameEvil";
                case FramesType.Dragon: return "FrameDragon";
                case FramesType.Egypt: return "FrameEgypt";
                case FramesType.Fishes: return "FrameFisher";
                case FramesType.Flame: return "FrameFlame";
                case FramesType.Horns: return "FrameHorns";
                case FramesType.Ice: return "FrameIce";
                case FramesType.Ivy: return "FrameIvy";
                case FramesType.Maya: return "FrameMaya";
                case FramesType.Oak: return "FrameLeaves";
                case FramesType.OldWood: return "FrameoldWooden";
                case FramesType.Sea: return "FrameSee";
                case FramesType.Tropic: return "FrameTopic";
                default: return "frame_avatar";
            }
        }

        /// <summary>
        /// Every tier listed here is drawn at 55x55; Default and any other value at 42x42.
        /// </summary>
        public Vector2 GetFrameSizeByType(FramesType type)
        {
            switch (type)
            {
                case FramesType.Ivy:
                case FramesType.Sea:
                case FramesType.Dragon:
                case FramesType.Flame:
                case FramesType.Ice:
                case FramesType.Oak:
                case FramesType.OldWood:
                case FramesType.Fishes:
                case FramesType.Bat:
                case FramesType.Tropic:
                case FramesType.Horns:
                case FramesType.Maya:
                case FramesType.Egypt:
                    return new Vector2(55, 55);
                default:
                    return new Vector2(42, 42);
            }
        }

        /// <summary>
        /// Returns the origin on every call.
        /// </summary>
        public Vector3 GetPosition()
        {
            return new Vector3(0, 0, 0);
        }

        /// <summary>
        /// Gives the same result as GetFrameSizeByType for the tier of the player's MaxOpenedLevel.
        /// </summary>
        public Vector2 GetFrameSize()
        {
            var frameSize = new Vector2(42, 42);
            var type = GetFramesType(LevelsStorage.Instance.MaxOpenedLevel);
            switch (type)
            {
                case FramesType.Ivy:
                case FramesType.Sea:
                case FramesType.Dragon:
                case FramesType.Flame:
                case FramesType.Ice:
                case FramesType.Oak:
                case FramesType.OldWood:
                case FramesType.Fishes:
                case FramesType.Bat:
                case FramesType.Tropic:
                case FramesType.Horns:
                case FramesType.Maya:
                case FramesType.Egypt:
                    frameSize = new Vector2(55, 55);
                    break;
            }
            return frameSize;
        }

        /// <summary>
        /// One booster plus gems for the player's current tier. Gems rise by one per case in this
        /// order, from 2 for Ivy to 14 for Egypt. Default returns an empty list.
        /// </summary>
        public IList<UserReward> GetReward()
        {
            var type = GetFramesType(LevelsStorage.Instance.MaxOpenedLevel);
            var reward = new List<UserReward>();
            switch (type)
            {
                case FramesType.Ivy:
                    reward.Add(new UserReward(RewardType.BoostBomb,1));
                    reward.Add(new UserReward(RewardType.Gems, 2));
                    break;
                case FramesType.Sea:
                    reward.Add(new UserReward(RewardType.BoostArrow, 1));
                    reward.Add(new UserReward(RewardType.Gems, 3));
                    break;
                case FramesType.Dragon:
                    reward.Add(new UserReward(RewardType.BoostPrism, 1));
                    reward.Add(new UserReward(RewardType.Gems, 4));
                    break;
                case FramesType.Flame:
                    reward.Add(new UserReward(RewardType.BoostFeedDragonling, 1));
                    reward.Add(new UserReward(RewardType.Gems, 5));
                    break;
                case FramesType.Ice:
                    reward.Add(new UserReward(RewardType.BoostClearDragon, 1));
                    reward.Add(new UserReward(RewardType.Gems, 6));
                    break;
                case FramesType.Oak:
                    reward.Add(new UserReward(RewardType.BoostOpenPrison, 1));
                    reward.Add(new UserReward(RewardType.Gems, 7));
                    break;
                case FramesType.OldWood:
                    reward.Add(new UserReward(RewardType.BoostPrism, 1));
                    reward.Add(new UserReward(RewardType.Gems, 8));
                    break;
                case FramesType.Fishes:
                    reward.Add(new UserReward(RewardType.BoostArrow, 1));
                    reward.Add(new UserReward(RewardType.Gems, 9));
                    break;
                case FramesType.Bat:
                    reward.Add(new UserReward(RewardType.BoostBomb, 1));
                    reward.Add(new UserReward(RewardType.Gems, 10));
                    break;
                case FramesType.Tropic:
                    reward.Add(new UserReward(RewardType.BoostOpenPrison, 1));
                    reward.Add(new UserReward(RewardType.Gems, 11));
                    break;
                case FramesType.Horns:
                    reward.Add(new UserReward(RewardType.BoostOpenPrison, 1));
                    reward.Add(new UserReward(RewardType.Gems, 12));
                    break;
                case FramesType.Maya:
                    reward.Add(new UserReward(RewardType.BoostFeedDragonling, 1));
                    reward.Add(new UserReward(RewardType.Gems, 13));
                    break;
                case FramesType.Egypt:
                    reward.Add(new UserReward(RewardType.BoostBomb, 1));
                    reward.Add(new UserReward(RewardType.Gems, 14));
                    break;
            }
            return reward;
        }

        /// <summary>
        /// Each passed threshold overwrites the previous result, so the last tier in this order
        /// whose threshold the level reaches wins. A level reaching the Ivy and Sea thresholds but
        /// not the later ones gives Sea; below Ivy it gives Default.
        /// </summary>
        public FramesType GetFramesType(int level)
        {
            var type = FramesType.Default;
            if (level >= Strings.GetLevelFrames(FramesType.Ivy))
            {
                type = FramesType.Ivy;
            }
            if (level >= Strings.GetLevelFrames(FramesType.Sea))
            {
                type = FramesType.Sea;
            }
            if (level >= Strings.GetLevelFrames(FramesType.Dragon))
            {
                type = FramesType.Dragon;
            }
            if (level >= Strings.GetLevelFrames(FramesType.Flame))
            {
                type = FramesType.Flame;
            }
            if (level >= Strings.GetLevelFrames(FramesType.Ice))
            {
                type = FramesType.Ice;
            }
            if (level >= Strings.GetLevelFrames(FramesType.Oak))
            {
                type = FramesType.Oak;
            }
            if (level >= Strings.GetLevelFrames(FramesType.OldWood))
            {
                type = FramesType.OldWood;
            }
            if (level >= Strings.GetLevelFrames(FramesType.Fishes))
            {
                type = FramesType.Fishes;
            }
            if (level >= Strings.GetLevelFrames(FramesType.Bat))
            {
                type = FramesType.Bat;
            }
            if (level >= Strings.GetLevelFrames(FramesType.Tropic))
            {
                type = FramesType.Tropic;
            }
            if (level >= Strings.GetLevelFrames(FramesType.Horns))
            {
                type = FramesType.Horns;
            }
            if (level >= Strings.GetLevelFrames(FramesType.Maya))
            {
                type = FramesType.Maya;
            }
            if (level >= Strings.GetLevelFrames(FramesType.Egypt))
            {
                type = FramesType.Egypt;
            }
            return type;
        }

        /// <summary>
        /// Default is always first. Each tier whose threshold the highest opened level reaches is
        /// then appended in the same order as GetFramesType, so the list holds every earned frame,
        /// not only the current one.
        /// </summary>
        public List<string> GetAllAvailableFrames()
        {
            var allframes = new List<string>();
            var maxOpenLevel = LevelsStorage.Instance.MaxOpenedLevel;

            allframes.Add((Strings.GetUriFrameAvatars(FramesType.Default)));
            if (maxOpenLevel >= Strings.GetLevelFrames(FramesType.Ivy))
            {
                allframes.Add(Strings.GetUriFrameAvatars(FramesType.Ivy));
            }
            if (maxOpenLevel >= Strings.GetLevelFrames(FramesType.Sea))
            {
                allframes.Add(Strings.GetUriFrameAvatars(FramesType.Sea));
            }
            if (maxOpenLevel >= Strings.GetLevelFrames(FramesType.Dragon))
            {
                allframes.Add(Strings.GetUriFrameAvatars(FramesType.Dragon));
            }
            if (maxOpenLevel >= Strings.GetLevelFrames(FramesType.Flame))
            {
                allframes.Add(Strings.GetUriFrameAvatars(FramesType.Flame));
            }
            if (maxOpenLevel >= Strings.GetLevelFrames(FramesType.Ice))
            {
                allframes.Add(Strings.GetUriFrameAvatars(FramesType.Ice));
            }
            if (maxOpenLevel >= Strings.GetLevelFrames(FramesType.Oak))
            {
                allframes.Add(Strings.GetUriFrameAvatars(FramesType.Oak));
            }
            if (maxOpenLevel >= Strings.GetLevelFrames(FramesType.OldWood))
            {
                allframes.Add(Strings.GetUriFrameAvatars(FramesType.OldWood));
            }
            if (maxOpenLevel >= Strings.GetLevelFrames(FramesType.Fishes))
            {
                allframes.Add(Strings.GetUriFrameAvatars(FramesType.Fishes));
            }
            if (maxOpenLevel >= Strings.GetLevelFrames(FramesType.Bat))
            {
                allframes.Add(Strings.GetUriFrameAvatars(FramesType.Bat));
            }
            if (maxOpenLevel >= Strings.GetLevelFrames(FramesType.Tropic))
            {
                allframes.Add(Strings.GetUriFrameAvatars(FramesType.Tropic));
            }
            if (maxOpenLevel >= Strings.GetLevelFrames(FramesType.Horns))
            {
                allframes.Add(Strings.GetUriFrameAvatars(FramesType.Horns));
            }
            if (maxOpenLevel >= Strings.GetLevelFrames(FramesType.Maya))
            {
                allframes.Add(Strings.GetUriFrameAvatars(FramesType.Maya));
            }
            if (maxOpenLevel >= Strings.GetLevelFrames(FramesType.Egypt))
            {
                allframes.Add(Strings.GetUriFrameAvatars(FramesType.Egypt));
            }
            return allframes;
        }

        private void SetMapAvatarFrame()
        {
            // Old markers are told to destroy themselves before new ones are drawn.
            foreach (var mapFrame in _avatarFrames)
            {
                if (mapFrame != null)
                    mapFrame.OnAvatarDestroy();
            }

            // нарисовать рамки за уровнями
            foreach (var frame in Strings.GetFramesAvatars())
            {
                // Each entry maps a frame name to the level where that frame is unlocked.
                var lvl = frame.Value;
                var frameName = frame.Key;
                // levels limit
                if (lvl > ConstLevel.LevelsCount) continue;
                // no frames for open levels
                if (lvl <= LevelsStorage.Instance.MaxOpenedLevel)
                    continue;

                // frame for avatar
                var objframe = HelperLevel.CreateAvatarObject(ConstLevel.MapObject.FrameAvatar);
                if (objframe != null)
                {
                    objframe.name = "frame_avatar" + lvl;
                    // The clone takes the "frame_avatar" plus level name assigned to the prefab
                    // just above.
                    var frameLevel = Instantiate(objframe);
                    if (frameLevel != null)
                    {
                        frameLevel.transform.parent = MapManager.Instance.Levels.transform;
                        // Scale 1.5 applies relative to MapManager.Levels, the new parent.
                        frameLevel.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

                        var mapframe = frameLevel.GetComponentInChildren<UIAvatarFrame>();
                        mapframe.Init(lvl, frameName);
                        // The marker is placed at the previous level's position plus an offset
                        // from HelperLevel, so it sits on the path just before the unlocking
                        // level.
                        frameLevel.transform.localPosition = MapManager.Instance.LevelPosition[lvl-1] + HelperLevel.GetUnPublishFramePosition(lvl);

                        // Kept so the next call can remove this marker.
                        _avatarFrames.Add(mapframe);
                    }
                }
            }
        }
    }
}
