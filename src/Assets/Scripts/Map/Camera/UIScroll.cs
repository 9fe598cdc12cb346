/*
 * Scrolls an orthographic map camera up and down by mouse or touch drag, lets it glide on after
 * release, and clamps it so the view never passes the top edge of topMap or the bottom edge of
 * bottomMap. Update runs a small per-frame state machine. A press outside the UI starts tracking,
 * each drag frame moves the view by the pointer's pixel delta, and a release turns drag distance
 * and duration into a glide target approached frame by frame. Movement paths end in CheckBorders.
 * Open popups and the more-apps screen suspend all input handling, and banner changes re-run the
 * clamp.
 */
using System;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Map.Class;
using Assets.Scripts.Map.Manager;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Map.Camera
{
    public class UIScroll : HelperSubscribe
    {
        #region TypeOrientation enum

        public enum TypeOrientation
        {
            Portrait,
            Landscape,
        }

        #endregion

        /// <summary>
        /// Raised after clamp corrections, level jumps, glide steps and size restores; a plain drag
        /// frame raises it only when the clamp has to move the camera.
        /// </summary>
        public event EventHandler Scrolled;

        #region Fields

        public float ScaleDistance = 1.0f;
        /// <summary>
        /// Overwritten on every release by SetLerp with the release velocity, so the inspector
        /// value only matters until the first drag ends.
        /// </summary>
        public float Speed = 0.01f;
        /// <summary>
        /// Only Portrait lets Init fit the camera's orthographic size to topMap's width.
        /// </summary>
        public  TypeOrientation typeOrientation;

        public UnityEngine.Camera camera;

	    public GameObject topMap, bottomMap;
        private UIManager _instanceManager;

        private Vector3 _inertialMovementFrom;
        private Vector3 _inertialMovementTo;
        private Vector2 _currentPressPos;
        private Vector2 _previousPressPos;

        private bool _isPressed = false;
        private bool _isButtonClick = false;
        /// <summary>
        /// Set by popup and more-apps events; while true Update returns at once, so a glide in
        /// progress pauses and resumes when it is cleared, since blocking does not clear
        /// _isInertialMoving.
        /// </summary>
        public bool _movementBlocked = false;
        private bool _isInertialMoving = false;
        private float _inertialMovementDistance;
        private float _distance;
        /// <summary>
        /// _startInertionalPosition keeps the screen position where the press began; SetLerp
        /// measures the whole drag from it to the release position.
        /// </summary>
        private Vector3 _startPosition, _endPosition, _startInertionalPosition;
        private float _timePressDown;
        private float _timePressUp;
        /// <summary>
        /// SmoothDamp's velocity, carried from one glide frame to the next and not reset when a new
        /// glide starts.
        /// </summary>
        public float currentVel;

        #endregion

        protected virtual void OnScrolled()
        {
            var handler = Scrolled;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Fits the camera and puts the view at the bottom of the map. With Portrait, size = width
        /// / aspect / 2 makes the visible width equal topMap's x scale: scale 10 at aspect 0.5
        /// gives size 10, a view 20 units tall and 10 wide.
        /// </summary>
        public override void Init()
        {
            _instanceManager = UIManager.Instance;

            if (IsPortraitOrientation() && typeOrientation == TypeOrientation.Portrait)
            {
                camera.orthographicSize = topMap.transform.localScale.x/camera.aspect*0.5f;
            }
            var prevPosOfCamera = camera.transform.localPosition;
            // Puts the view's lower edge at minus half of bottomMap's world height: height 20 with
            // size 10 gives local y = -10 + 10 = 0, so the view spans -10 to 10.
            camera.transform.localPosition = new Vector3(prevPosOfCamera.x, -bottomMap.transform.lossyScale.y*0.5f + camera.orthographicSize, prevPosOfCamera.z);

            // Fixed at 1, so the glide length depends on ScaleDistance and Speed alone.
            _inertialMovementDistance = 1.0f;

            // Scroll-based animations are initialized again every time Init runs, including from
            // UpDateScrenSize.
            var roots = FindObjectsOfType<UIAnimationStateScrollBased>();
            foreach (var obj in roots)
            {
                obj.Initialize();
            }
        }

        private bool IsPortraitOrientation()
        {
            return true;
        }

        /// <summary>
        /// Re-runs Init after a screen change, which refits the size and jumps to the bottom. With
        /// scrollToCurrentPos the earlier world position is put back afterwards, without a border
        /// check, and Scrolled is raised; passing false leaves the view at the bottom.
        /// </summary>
        public void UpDateScrenSize(bool scrollToCurrentPos = true)
        {
            var camPos = camera.transform.position;
            Init();

            if (scrollToCurrentPos)
            {
                camera.transform.position = camPos;
                OnScrolled();
            }
        }

        /// <summary>
        /// Reads _instanceManager, so Init must run first; HelperSubscribe.Awake calls them in that
        /// order.
        /// </summary>
        public override void Subscribe()
        {
            _instanceManager.PopupOpened += MovementDisable;
            _instanceManager.PopupClosed += MovementEnabel;
            UserStorage.Instance.BannerAdsStateChanged += ChangePositionPanel;

            UnitySingleton<PlatformServices.PlatformServices>.Instance.MoreAppsOpened += MoreAppsOpened;
            UnitySingleton<PlatformServices.PlatformServices>.Instance.MoreAppsClosed += MoreAppsClosed;
        }

        public override void Unsubscribe()
        {
            _instanceManager.PopupOpened -= MovementDisable;
            _instanceManager.PopupClosed -= MovementEnabel;
            UserStorage.Instance.BannerAdsStateChanged -= ChangePositionPanel;

            UnitySingleton<PlatformServices.PlatformServices>.Instance.MoreAppsOpened -= MoreAppsOpened;
            UnitySingleton<PlatformServices.PlatformServices>.Instance.MoreAppsClosed -= MoreAppsClosed;
        }

        /// <summary>
        /// Jumps the camera vertically to a level's map object, then clamps the top edge and then
        /// the bottom edge. An unknown level other than MaxOpenedLevel falls back to
        /// MaxOpenedLevel; the recursive call passes MaxOpenedLevel itself, so it recurses at most
        /// once.
        /// </summary>
        public void ScrollToPosition(int toLevel)
        {
            DebugLogger.Log("UIScroll.ScrollToPosition level = " + toLevel);

            if (!UnitySingleton<MapManager>.Instance.LevelMapsList.ContainsKey(toLevel) && toLevel != LevelsStorage.Instance.MaxOpenedLevel )
            {
                ScrollToPosition(LevelsStorage.Instance.MaxOpenedLevel);
                DebugLogger.Log("UIScroll.ScrollToPosition fix");
                return;
            }

            var newPos = UnitySingleton<MapManager>.Instance.LevelMapsList[toLevel].transform.position;
            var curPos = camera.transform.position;

            camera.transform.position = new Vector3(curPos.x, newPos.y, curPos.z);
            CheckBorders(true);
            CheckBorders(false);
            OnScrolled();
        }

        /// <summary>
        /// Only one branch runs per frame, checked in the order press, release, drag, glide, so a
        /// glide only advances while nothing is pressed.
        /// </summary>
        private void Update()
        {
            if (_movementBlocked)
                return;

            if (CheckPressDown())
            {
                _timePressDown = Time.time;
                StopInertialMotion();
            }
            else if (CheckPressUp())
            {
                _timePressUp = Time.time;
                _currentPressPos = Input.mousePosition;
                SetLerp();
                _isInertialMoving = true;
            }
            else if (_isPressed)
            {
                if (_isButtonClick)
                {
                    _isButtonClick = false;
                    return;
                }

                var pressPos = (Vector2)Input.mousePosition;
                // An unchanged pointer means no movement this frame, so MoveCamera and its clamp
                // are skipped.
                if (pressPos == _previousPressPos)
                    return;

                MoveCamera(pressPos, _previousPressPos);
                _previousPressPos = pressPos;
            }
            else if (!_isPressed && _isInertialMoving)
            { 
                InertialMovement(); 
            }
        }

        /// <summary>
        /// Turns the whole drag into a glide target. Speed is the vertical pixel distance from
        /// press to release per second, divided by 100. Dragging up from y 100 to 400 in 0.5 s
        /// gives -300 / 0.5 / 100 = -6, so the target is 6 units below the camera, continuing the
        /// drag's direction. If a glide is still flagged, only Speed changes and the old target
        /// stays.
        /// </summary>
        private void SetLerp()
        { 
            _distance = _startInertionalPosition.y - _currentPressPos.y;
            Speed = _distance / (_timePressUp - _timePressDown) / 100;
            if (_isInertialMoving)
            {
                return;
            }

            _inertialMovementFrom = camera.transform.position;
            _inertialMovementTo = camera.transform.position;
            _inertialMovementTo.y += _inertialMovementDistance*ScaleDistance*Speed;
        }

        /// <summary>
        /// Reports a press that may start a drag. A press over anything on the UI layer, found by a
        /// ray from UICamera.currentCamera, is ignored, and any exception from the ray cast counts
        /// as no press. Positions are recorded only when a new press begins; a repeat while already
        /// pressed returns true and changes nothing.
        /// </summary>
        private bool CheckPressDown()
        {
            try
            {
                var r = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(r.origin, r.direction, float.PositiveInfinity, 1 << LayerMask.NameToLayer("UI")))
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

            if (!Input.GetMouseButtonDown(0))
            {
                return false;
            }

            if (_isPressed)
            {
                return true;
            }

            _previousPressPos = Input.mousePosition;
            _startInertionalPosition = _previousPressPos;

            _isPressed = true;
            return true;
        }

        /// <summary>
        /// Reports a release only for a press this component is tracking, and ends that tracking.
        /// </summary>
        private bool CheckPressUp()
        {
            if (!Input.GetMouseButtonUp(0) || _isPressed == false)
            {
                return false;
            }

            _isPressed = false;
            return true;
        }

        /// <summary>
        /// A pointer moving up (positive difference) shifts the view down the map, so only the
        /// bottom edge can come into view and only it is checked; otherwise the top edge is
        /// checked.
        /// </summary>
        private void MoveCamera(Vector2 currentVector, Vector2 previousVector)
        {
            var difference = currentVector.y - previousVector.y;
            transform.position = ChangeCameraPos(camera, difference);
            CheckBorders(!(difference > 0));
        }

        /// <summary>
        /// Shifts the camera by a screen-pixel amount: its position goes to screen space, y drops
        /// by movement, and the result comes back to world space. A movement of 30 lowers the
        /// camera by 30 pixels' worth, so the map appears to rise 30 pixels with the finger.
        /// </summary>
        private static Vector3 ChangeCameraPos(UnityEngine.Camera movingCamera, float movement)
        {
            var  pos = movingCamera.WorldToScreenPoint(movingCamera.transform.position);

            pos.y -= movement;
            
            return movingCamera.ScreenToWorldPoint(pos);
        }

        /// <summary>
        /// Pushes the camera back when a map edge has come inside the screen. Bottom case: if the
        /// lower bounds edge of bottomMap sits at screen y 50, the camera is raised 50 pixels so
        /// that edge lands on y 0. Top case: with screen height 1920 and the upper edge of topMap
        /// at 1800, the camera is lowered 120 pixels. Scrolled is raised only when a correction
        /// happens.
        /// </summary>
        private void CheckBorders(bool upBorder)
        {
            if (!upBorder)
            {
                var bottomPos = bottomMap.transform.position;
                bottomPos.y -= bottomMap.GetComponent<Renderer>().bounds.size.y /2.0f; 

                var bottom = camera.WorldToScreenPoint(bottomPos);

                if (bottom.y > 0)
                {
                    var newDiff = -bottom.y;
                    camera.transform.position = ChangeCameraPos(camera, newDiff);
                    OnScrolled();
                }
            }
            else
            {
                var topPos = topMap.transform.position;
                topPos.y += topMap.GetComponent<Renderer>().bounds.size.y / 2.0f;

                var top = camera.WorldToScreenPoint(topPos);
                if (top.y < Screen.height)
                {
                    var newDiff = Screen.height - top.y;
                    camera.transform.position = ChangeCameraPos(camera, newDiff);
                    OnScrolled();
                }
            }
        }

        /// <summary>
        /// Each frame moves the camera the fraction val toward _inertialMovementTo. SmoothDamp
        /// starts from 0 on every call, so val is just one velocity-driven step toward 1 while
        /// currentVel builds up. The glide direction picks which edge to clamp, and the glide ends
        /// once the camera is within 0.1 units of the target.
        /// </summary>
        private void InertialMovement()
        {
            if (!_isInertialMoving)
                return;

            var val = Mathf.SmoothDamp(0.0f, 1.0f, ref currentVel, 0.2f);
            camera.transform.position = Vector3.Lerp(camera.transform.position, _inertialMovementTo, val);
            CheckBorders(!(_inertialMovementFrom.y - _inertialMovementTo.y > 0));
            var diff = Math.Abs(camera.transform.position.y - _inertialMovementTo.y);
            if (diff < 0.1f)
            {
                _isInertialMoving = false;
            }

            OnScrolled();
        }

        private void StopInertialMotion()
        {
            _isInertialMoving = false;
        }

        /// <summary>
        /// Clearing _isPressed drops a drag in progress, so its release is never turned into a
        /// glide.
        /// </summary>
        private void BlockMovement(bool block)
        {
            _isPressed = false;
            _movementBlocked = block;
        }

        /// <summary>
        /// Unblocks only when no popup is left open, so closing one of several stacked popups keeps
        /// scrolling locked.
        /// </summary>
        private void MovementEnabel(UIElementType obj)
        {
            if (!UIManager.Instance.IsOpenedPopups)
            {
                BlockMovement(false);
            }
        }

        private void MovementDisable(UIElementType obj)
        {
            BlockMovement(true);
        }

        /// <summary>
        /// Both clamps run, top first, as in ScrollToPosition; each raises Scrolled only if it
        /// moves the camera.
        /// </summary>
        private void ChangePositionPanel()
        {
            CheckBorders(true);
            CheckBorders(false);
        }

        private void MoreAppsOpened()
        {
            BlockMovement(true);
        }

        private void MoreAppsClosed()
        {
            // Unblocks without the open-popup check that MovementEnabel makes.
            BlockMovement(false);
        }
    }
}
