/*
 * Shows the player's own avatar on the map only while not logged in to the server, and animates it
 * from the previous level's spot to the highest opened level. Map events set the shared fields:
 * `_movementFlag` and the start and end positions request a move, and `_startLevel` requests a
 * level start. `Update` interpolates the position each frame. Once the avatar has arrived,
 * `Update` consumes `_startLevel` by asking `AvatarManager` for the frame popup, and starts the
 * level through `MapManager` when no popup is shown. The avatar, login and progress events only
 * refresh the frame, the texture and the snapped position.
 */
namespace Assets.Scripts.Map.UI
{
    using System;

    using Assets.Scripts.Configuration;
    using Assets.Scripts.GUI.Managers;
    using Assets.Scripts.GUI.Popups;
    using Assets.Scripts.Map.Class;
    using Assets.Scripts.Map.Constants;
    using Assets.Scripts.Map.Manager;
    using Assets.Scripts.Progress.User;
    using Assets.Scripts.Server;
    using Assets.Scripts.Shared;

    using UnityEngine;

    public class UIAvatarOffline : HelperSubscribe
    {
        /// <summary>
        /// Speed in local units per second for the interpolation in `Update`; for example, a
        /// 400-unit path between two levels takes 400 / 200 = 2 seconds.
        /// </summary>
        private const float Speed = 200f;

        private UITexture _frame;

        private float _journeyLength;
        /// <summary>
        /// True while an animated move is requested; `Update` clears it on the first frame the
        /// avatar sits at `_posEnd` or is not moving.
        /// </summary>
        private bool _movementFlag;
        private Vector3 _posEnd;
        private Vector3 _posStart;
        /// <summary>
        /// Pending level start, set by the restart and next-level events; `Update` consumes it
        /// exactly once, after movement has finished.
        /// </summary>
        private bool _startLevel;
        /// <summary>
        /// `Time.time` at which the current move began; together with `_journeyLength` it gives the
        /// fraction of the path covered.
        /// </summary>
        private float _startTime;

        private UITexture _texture;

        /// <summary>
        /// Hides the frame sprite and the avatar texture for logged-in players, and loads the
        /// chosen avatar or, when none is set, the first default texture.
        /// </summary>
        public override void Init()
        {
            _texture = GetComponentInChildren<UITexture>();
            gameObject.GetComponent<UISprite>().enabled = !ServerTools.Instance.IsLogged;
            gameObject.GetComponentInChildren<UITexture>().enabled = !ServerTools.Instance.IsLogged;
            _texture.mainTexture = !string.IsNullOrEmpty(UserStorage.Instance.UserAvatar) ? Resources.Load<Texture>("Textures/UI/GameScene/HUD/" + UserStorage.Instance.UserAvatar) : Resources.Load<Texture>("Textures/UI/GameScene/HUD/" + Strings.AvatarTexture[0]);
        }

        public override void Subscribe()
        {
            MapManager.Instance.EventMapStartNextLevel += EventMapStartNextLevel;
            MapManager.Instance.EventMapRestartLevel += EventMapRestartLevel;
            MapManager.Instance.EventMapMoveAvatar += EventMapMoveAvatars;

            ServerTools.Instance.LoginStateChanged += SetAvatar;
            MapManager.Instance.ProgressSetAvater += SetAvatar;
            UserStorage.Instance.UserAvatarChanged += SetAvatar;

            AvatarManager.Instance.ProgressSetAvater += VisibleAvatar;
        }

        public override void Unsubscribe()
        {
            MapManager.Instance.EventMapStartNextLevel -= EventMapStartNextLevel;
            MapManager.Instance.EventMapRestartLevel -= EventMapRestartLevel;
            MapManager.Instance.EventMapMoveAvatar -= EventMapMoveAvatars;

            ServerTools.Instance.LoginStateChanged -= SetAvatar;
            MapManager.Instance.ProgressSetAvater -= SetAvatar;
            UserStorage.Instance.UserAvatarChanged -= SetAvatar;

            AvatarManager.Instance.ProgressSetAvater -= VisibleAvatar;
        }

        /// <summary>
        /// Places the avatar instantly, with no animation, at the highest opened level plus that
        /// level's first avatar offset, after refreshing the frame and texture.
        /// </summary>
        private void SetAvatar()
        {
            SetTexture();

            var level = Progress.Levels.LevelsStorage.Instance.MaxOpenedLevel;
            var avatarPositions = HelperLevel.GetAvatarPositions(level);
            transform.localPosition = MapManager.Instance.LevelPosition[level] + avatarPositions[0];
        }

        /// <summary>
        /// Re-evaluates visibility against the login state when `AvatarManager` reports a progress
        /// avatar change, then refreshes the frame and texture.
        /// </summary>
        private void VisibleAvatar()
        {
            gameObject.GetComponent<UISprite>().enabled = !ServerTools.Instance.IsLogged;
            gameObject.GetComponentInChildren<UITexture>().enabled = !ServerTools.Instance.IsLogged;

            SetTexture();
        }

        /// <summary>
        /// Sets up a move from the previous level's first avatar slot to the current highest
        /// level's slot, and restarts the timing from now.
        /// </summary>
        private void MovePlayerAvater()
        {
            SetTexture();

            // At level 0 or below there is no previous level to walk from, so start and end
            // collapse onto the current position and `Update` treats the move as already done.
            if (Progress.Levels.LevelsStorage.Instance.MaxOpenedLevel <= 0)
            {
                _posStart = _posEnd = transform.localPosition;
                return;
            }

            var level = Progress.Levels.LevelsStorage.Instance.MaxOpenedLevel;
            _posEnd = MapManager.Instance.LevelPosition[Progress.Levels.LevelsStorage.Instance.MaxOpenedLevel]
                        + HelperLevel.GetAvatarPositions(level)[0];
            _posStart = MapManager.Instance.LevelPosition[Progress.Levels.LevelsStorage.Instance.MaxOpenedLevel - 1]
                        + HelperLevel.GetAvatarPositions(level - 1)[0];
            _startTime = Time.time;
            _journeyLength = Vector3.Distance(_posStart, _posEnd);

            _movementFlag = true;
        }

        private void Update()
        {
            // While any popup is open, both movement and the level start wait. Timing comes from
            // `Time.time`, so time spent behind a popup still counts and the avatar jumps further
            // along when it resumes.
            if (UIManager.Instance.IsOpenedPopups)
            {
                return;
            }

            // `Vector3.Lerp` clamps its fraction to the 0–1 range, so once `fracJourney` reaches 1
            // the position lands exactly on `_posEnd` and control falls to the else branch.
            if (_movementFlag && transform.localPosition != _posEnd)
            {
                var distCovered = (Time.time - _startTime) * Speed;
                var fracJourney = distCovered / _journeyLength;
                transform.localPosition = Vector3.Lerp(_posStart, _posEnd, fracJourney);
            }
            else
            {
                _movementFlag = false;
                // This branch also runs on every idle frame, so with no pending start the frame
                // popup is requested with `false` each time.
                if (!_startLevel)
                {
                    AvatarManager.Instance.ShowPopupFrameAvatar(false);
                }
                else
                {
                    // Cleared before the popup call so the level start is attempted only once;
                    // when `ShowPopupFrameAvatar(true)` returns `false`, the level starts right
                    // away.
                    _startLevel = false;
                    if (!AvatarManager.Instance.ShowPopupFrameAvatar(true))
                    {
                        StartCoroutine(MapManager.Instance.DoStartLevel());
                    }
                }
            }
        }


        private void EventMapMoveAvatars()
        {
            // Logged-in players get no offline avatar movement.
            if (ServerTools.Instance.IsLogged)
            {
                return;
            }

            MovePlayerAvater();
            _movementFlag = true;
        }

        private void EventMapRestartLevel()
        {
            if (ServerTools.Instance.IsLogged)
            {
                return;
            }

            // No move is requested, so the next idle `Update` goes straight to the level-start
            // branch.
            _startLevel = true;
        }

        private void EventMapStartNextLevel()
        {
            if (ServerTools.Instance.IsLogged)
            {
                return;
            }

            MovePlayerAvater();
            // Setting both flags makes the level start wait until the avatar has walked to the new
            // level.
            _movementFlag = true;
            _startLevel = true;
        }


        /// <summary>
        /// Frame sprite name and size come from `AvatarManager` for the player's current frame; the
        /// texture child is repositioned to fit that frame.
        /// </summary>
        private void SetTexture()
        {
            var sprite = gameObject.GetComponent<UISprite>();

            var frame = AvatarManager.Instance.GetFrameToPlayer();
            var type = AvatarManager.Instance.GetFrameTypeByName(frame);
            var size = AvatarManager.Instance.GetFrameSizeByType(type);

            sprite.spriteName = frame;
            sprite.width = (int)size.x;
            sprite.height = (int)size.y;

            _texture.gameObject.transform.localPosition = AvatarManager.Instance.GetPosition();
            _texture.mainTexture = !string.IsNullOrEmpty(UserStorage.Instance.UserAvatar) ? Resources.Load<Texture>(Strings.TexturesPath + UserStorage.Instance.UserAvatar) : Resources.Load<Texture>(Strings.TexturesPath + Strings.AvatarTexture[0]);
        }
    }
}
