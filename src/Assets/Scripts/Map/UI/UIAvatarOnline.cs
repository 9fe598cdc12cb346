/*
 * Draws one avatar, either the player's or a friend's, on a level marker, and can briefly fan it
 * out from its stacked slot and back. `Init` chooses the frame and a placeholder texture, then
 * requests the picture for `Id` from `FacebookImageCacheManager`, with `UpdateTexture` as the late
 * callback. `SetOpenPosition` starts a cycle that `Update` drives in three phases: move the parent
 * out, wait in the `Pause` coroutine, then move back. `_mflag`, `_isVisible` and
 * `_isStartCorutine` track which phase is running.
 */
namespace Assets.Scripts.Map.UI
{
    using System.Collections;
    using Assets.Scripts.Configuration;
    using Assets.Scripts.Map.Class;
    using Assets.Scripts.Map.Constants;
    using Assets.Scripts.Map.Manager;
    using Assets.Scripts.Progress.Levels;
    using Assets.Scripts.Progress.User;
    using Assets.Scripts.Server;
    using Assets.Scripts.Server.FacebookImageCacheManager;
    using Assets.Scripts.Shared;
    using UnityEngine;

    public class UIAvatarOnline : MonoBehaviour
    {
        /// <summary>
        /// Local units per second for both the outward and return moves; a 50-unit offset takes 0.5
        /// seconds.
        /// </summary>
        private const float Speed = 100f;

        private UITexture _render;
        private UISprite _parentRender;
        private Vector3 _posEnd;
        private Vector3 _posStart;

        /// <summary>
        /// Marks the avatar shown for the player's own progress; such avatars notify
        /// `AvatarManager` when a picture arrives.
        /// </summary>
        public bool IsUser;
        private float _startTime;
        private float _journeyLength;
        private bool _mflag;
        /// <summary>
        /// Guards `Pause` so the coroutine starts only once per outward trip.
        /// </summary>
        private bool _isStartCorutine;
        /// <summary>
        /// Number of avatars on this level, last given to `SetOpenPosition`; it lengthens the
        /// pause.
        /// </summary>
        private int _countAvatarsInCurrentLevel;

        public string Id = string.Empty;
        private bool _isVisible = true;

        /// <summary>
        /// Stack slot of this avatar on its level; it sets draw depth, fan-out offset and pause
        /// length.
        /// </summary>
        public int Position { get; set; }

        /// <summary>
        /// Level index whose marker position and avatar offsets place this avatar; it is only
        /// readable inside the class.
        /// </summary>
        public int Level
        {
            private get;
            set;
        }

        public void Init()
        {
            // Without an id nothing is set up, so `_render` and `_parentRender` stay null and
            // `SetIcon` and `UpdateTexture` return early.
            if (Id.Length <= 0)
            {
                return;
            }

            _render = GetComponent<UITexture>();
            _parentRender = transform.parent.GetComponent<UISprite>();

            // Depth falls as `Position` rises, so earlier slots draw on top: slot 0 gets depth 5,
            // slot 2 gets depth 3.
            _render.depth = 5 - Position;
            _parentRender.depth = 5 - Position;

            if (IsUser)
            {
                // The logged-in player's own id gets the frame the player chose; any other id on a
                // user avatar gets the default frame.
                if (IsMyAvatar(Id))
                {
                    UpdateMyAvatarFrame();
                }
                else
                {
                    UpdateFriendAvatarFrame();
                }

                gameObject.transform.localPosition = AvatarManager.Instance.GetPosition();

                _render.mainTexture = !string.IsNullOrEmpty(UserStorage.Instance.UserAvatar)
                    ? Resources.Load<Texture>(Strings.TexturesPath + UserStorage.Instance.UserAvatar)
                    : Resources.Load<Texture>(Strings.TexturesPath + Strings.AvatarTexture[0]);
            }
            else
            {
                // Non-user avatars start with a texture chosen by `HelperLevel` from the stored
                // gender, until the cached picture replaces it.
                _render.mainTexture = HelperLevel.LoadTextureAvatar(UserStorage.Instance.Gender);
            }

            _parentRender.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

            _parentRender.enabled = true;
            _render.enabled = true;

            SetIcon();

            UserStorage.Instance.UserAvatarChanged += UpdateAvatarFrame;
        }

        /// <summary>
        /// Callback from the image cache once the picture for `Id` is ready; it is ignored when
        /// `Init` returned early.
        /// </summary>
        private void UpdateTexture(Texture avatar)
        {
            if (_render == null || _parentRender == null)
            {
                return;
            }

            _render.mainTexture = avatar;

            // `AvatarManager` is told only for user avatars, and only when a real texture arrived.
            if (IsUser && avatar != null)
            {
                AvatarManager.Instance.OnProgressSetAvater();
            }
        }

        /// <summary>
        /// Runs on every avatar change, but only the player's own avatar updates its frame.
        /// </summary>
        private void UpdateAvatarFrame()
        {
            if (IsMyAvatar(Id))
            {
                UpdateMyAvatarFrame();
            }
        }

        private void UpdateMyAvatarFrame()
        {
            var frame = AvatarManager.Instance.GetFrameToPlayer();
            var type = AvatarManager.Instance.GetFrameTypeByName(frame);
            var size = AvatarManager.Instance.GetFrameSizeByType(type);

            _parentRender.spriteName = frame;
            _parentRender.width = (int)size.x;
            _parentRender.height = (int)size.y;
        }

        private void UpdateFriendAvatarFrame()
        {
            var frame = "frame_avatar";
            var type = FramesType.Default;
            var size = AvatarManager.Instance.GetFrameSizeByType(type);

            _parentRender.spriteName = frame;
            _parentRender.width = (int)size.x;
            _parentRender.height = (int)size.y;
        }

        /// <summary>
        /// True only when a server user exists, has a non-empty id and that id equals `id`.
        /// </summary>
        private bool IsMyAvatar(string id)
        {
            var user = ServerTools.Instance.User;
            if (user != null)
            {
                var userId = user.Id;
                if (!string.IsNullOrEmpty(userId) && userId == id)
                {
                    return true;
                }
            }

            return false;
        }

        public void SetIcon()
        {
            if (_render == null || _parentRender == null)
            {
                return;
            }

            // Returns the texture at once when it is already cached; otherwise `UpdateTexture` is
            // invoked later with the result.
            var icon = FacebookImageCacheManager.Instance.GetOrAddTextureForKey(Id, true, UpdateTexture);

            if (icon != null)
            {
                _render.mainTexture = icon;

                if (IsUser)
                {
                    AvatarManager.Instance.OnProgressSetAvater();
                }
            }

            _parentRender.enabled = true;
            _render.enabled = true;
        }

        private void Update()
        {
            // Idle until `SetOpenPosition` starts a cycle.
            if (!_mflag)
            {
                return;
            }

            if (_isVisible)
            {
                if (transform.parent.localPosition != _posEnd)
                {
                    DoMove(_posStart, _posEnd);
                }
                else if (!_isStartCorutine)
                {
                    // Reached the fanned-out spot: wait there once, after which `Pause` flips
                    // `_isVisible` to start the return trip.
                    StartCoroutine(Pause());
                }
            }
            else if (transform.parent.localPosition != _posStart)
            {
                DoMove(_posEnd, _posStart);
            }
            else
            {
                // Back in the stacked slot, so the cycle ends and a new `SetOpenPosition` call may
                // start another.
                _isVisible = true;
                _mflag = false;
            }
        }

        /// <summary>
        /// The count is stored even when a cycle is already running, so a pause that has not
        /// started yet uses the newer count.
        /// </summary>
        public void SetOpenPosition(int countAvatarsInCurrentLevel)
        {
            _countAvatarsInCurrentLevel = countAvatarsInCurrentLevel;
            if (_mflag)
            {
                return;
            }

            MovementAvatarRigth();

            _mflag = true;
            _isStartCorutine = false;
        }

        /// <summary>
        /// Builds the outward path. It starts at the avatar's slot and ends 25 units per `Position`
        /// further sideways and 25 lower; `GetAvatarSideToMove` picks +x or −x. Slot 0 gets no
        /// offset, so its outward trip is already finished and it only pauses.
        /// </summary>
        private void MovementAvatarRigth()
        {
            var levelSettings = MapManager.Instance.LevelPosition[Level];

            var avatarSettings = HelperLevel.GetAvatarPositions(Level)[Position];

            _posStart = levelSettings + HelperLevel.GetAvatarPositions(Level)[Position];

            if (HelperLevel.GetAvatarSideToMove(Level))
            {
                _posEnd = levelSettings + new Vector3(avatarSettings.x + 25 * Position, avatarSettings.y - 25 * Position, avatarSettings.z);
            }
            else
            {
                _posEnd = levelSettings + new Vector3(avatarSettings.x - 25 * Position, avatarSettings.y - 25 * Position, avatarSettings.z);
            }

            SetSpeed(_posStart, _posEnd);
        }

        /// <summary>
        /// Restarts timing for a new leg; each leg measures its own length.
        /// </summary>
        private void SetSpeed(Vector3 startPosition, Vector3 endPosition)
        {
            _startTime = Time.time;
            _journeyLength = Vector3.Distance(startPosition, endPosition);
        }

        /// <summary>
        /// Interpolates the parent transform, so the frame sprite and the texture move together.
        /// </summary>
        private void DoMove(Vector3 startPosition, Vector3 endPosition)
        {
            var distCovered = (Time.time - _startTime) * Speed;
            var fracJourney = distCovered / _journeyLength;

            if (transform.parent != null)
            {
                transform.parent.transform.localPosition = Vector3.Lerp(startPosition, endPosition, fracJourney);
            }
        }

        private IEnumerator Pause()
        {
            // Higher slots return sooner. With 3 avatars: slot 0 waits 2 + 1.5 − 0 + 0.2 = 3.7 s,
            // slot 1 waits 3.0 s, and slot 2 waits 2 + 1.5 − 1.0 − 0.2 = 2.3 s.
            var delay = 2 + (_countAvatarsInCurrentLevel * 0.5f) - (Position * 0.5f) - ((Position - 1) * 0.2f);
            _isStartCorutine = true;
            yield return new WaitForSeconds(delay);

            _isVisible = false;

            // Times the return leg from the fanned-out spot back to the slot.
            SetSpeed(_posEnd, _posStart);
        }

        private void OnDestroy()
        {
            UserStorage.Instance.UserAvatarChanged -= UpdateAvatarFrame;
        }
    }
}
