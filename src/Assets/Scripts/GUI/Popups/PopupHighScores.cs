/*
 * Fills a high-score popup with a level's ranking and can slide the popup sideways once it is
 * shown. Start may record the start and target positions and schedule the slide, then finds the
 * level from the map's load-out popup or the running game and builds the list. Players who are not
 * logged in get only a local list: three fixed entries at the level's star scores plus their own
 * score. Logged-in players also get a server rating, and the cached rating is used if that request
 * fails. Each sorted entry goes into the score view at its rank, and the send-to-all button stays
 * only while some view can still send energy.
 */
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Navigation;
using Assets.Scripts.Navigation.Scenes;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Server;
using Assets.Scripts.Server.Rating;
using Assets.Scripts.Shared;
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.GUI.Managers;

namespace Assets.Scripts.GUI.Popups
{
    internal class PopupHighScores : MonoBehaviour
    {
        [SerializeField]
        private UISprite _loadingBar;

        [SerializeField]
        private GameObject _friendsContent;

        /// <summary>
        /// Seconds Start waits before the slide begins.
        /// </summary>
        private float _durationBeforeMoveAnimationDuration = 1.0f;

        /// <summary>
        /// Length of the iTween slide, in seconds.
        /// </summary>
        private float _moveAnimationDuration = 1.5f;

        private LevelData _levelData;

        private int _levelNumber;
        private int[] _starsPoints;
        private LevelProgress _userProgress;
        private Vector3 _startPosition;
        private Vector3 _targetMovePosition;
        private LevelRatingRequest _ratingRequest;

        /// <summary>
        /// Local and server entries merged and sorted by descending score.
        /// </summary>
        private List<RatingData> _rating;

        [SerializeField]
        private HighScoresPanel.HighScoresView[] _scoresViews;

        [SerializeField]
        private UIButton _sendToAllButton;

        [SerializeField]
        private GameObject _bottomSplit;

        /// <summary>
        /// When false, Start schedules no slide, and a caller must call InitializeMoveAnimation and
        /// then RunMoveAnimation or RunMoveAnimationWithDelay.
        /// </summary>
        [SerializeField]
        private bool autorunAnimation = true;

        /// <summary>
        /// Raised from OnMoveComplete when the slide finishes.
        /// </summary>
        public System.Action OnAnimationDone;

        private void Start()
        {
            if (autorunAnimation)
            {
                // Runs before Initialize, so the position and width are measured before the friend
                // content is hidden or shifted.
                InitializeMoveAnimation();
                // The delay goes through Invoke, so a disabled or destroyed popup never starts the
                // slide.
                RunMoveAnimationWithDelay(_durationBeforeMoveAnimationDuration);
            }
            Initialize();
            InitClickCommands();
        }

        private void Initialize()
        {
            // The level comes from the load-out popup on the map and from the game manager during
            // play.
            if(NavigationService.CurrentSceneType == SceneType.Map)
            {
                var loadOut = UIManager.Instance.GetUiElement<PopupLoadOut>();
                if (loadOut != null)
                {
                    _levelData = loadOut.LevelData;
                }
            }
            else if(NavigationService.CurrentSceneType == SceneType.Game)
            {
                var manager = GameManager<BaseGameObject>.Instance;
                _levelData = manager.CurrentLevelData;  
            }
            _levelNumber = _levelData.LevelNumber;
            _starsPoints = _levelData.Stars;
            // Progress is looked up by level number, and its Score becomes the player's entry.
            _userProgress = LevelsStorage.Instance.LevelsProgress[_levelNumber];

            // Stays hidden until one of the paths below has filled the score views.
            SetFriendContentVisible(false);
            if (ServerTools.Instance.IsLogged)
            {
                AddFriendsView();
            }
            else
            {
                AddLocalView();
            }
        }

        private void SetFriendContentVisible(bool value)
        {
            _friendsContent.SetActive(value);
        }

        /// <summary>
        /// Hides the split line and lowers the friend content by 40 local units; the callers do
        /// this at the same time as they hide the send-to-all button.
        /// </summary>
        private void ShiftFriendContent()
        {
            _bottomSplit.SetActive(false);
            var pos = _friendsContent.transform.localPosition;
            pos.y -= 40;
            _friendsContent.transform.localPosition = pos;
        }

        public void HideSendToAllButton()
        {
            _sendToAllButton.gameObject.SetActive(false);
        }

        public void InitializeMoveAnimation()
        {
            _startPosition = transform.position;
            _targetMovePosition = _startPosition;
            // The target lies one popup width to the right; for example, at x = 2 with a width of
            // 3 the popup slides to x = 5.
            _targetMovePosition.x += GetPopupWidth();
        }

        public void RunMoveAnimationWithDelay(float delay)
        {
            // Invoke finds the method by name, so renaming RunMoveAnimation stops the slide
            // without a compile error.
            Invoke("RunMoveAnimation", delay);
        }

        public void RunMoveAnimation()
        {
            // iTween calls OnMoveComplete by name on this game object, so that method name must
            // stay as it is.
            iTween.MoveTo(gameObject, iTween.Hash("position", _targetMovePosition,
                "time", _moveAnimationDuration,
                "oncomplete", "OnMoveComplete",
                "oncompletetarget", gameObject));
        }

        private void OnMoveComplete()
        {
            if (OnAnimationDone != null)
            {
                OnAnimationDone();
            }
        }

        private float GetPopupWidth()
        {
            // NGUI world-space bounds of every widget under this transform, which matches the
            // world position used for the slide.
            var bounds = NGUIMath.CalculateAbsoluteWidgetBounds(transform);
            return bounds.size.x;
        }

        private void InitClickCommands()
        {
            EventDelegate.Add(_sendToAllButton.onClick, SendToAllClickCommand);
        }

        private void HideLoadingBar()
        {
            _loadingBar.gameObject.SetActive(false);
        }

        #region Buttons

        /// <summary>
        /// Returns true at the first view that can send energy, and false for an empty array.
        /// </summary>
        public bool CanSendEnergyToAnybody()
        {
            for (int i = 0; i < _scoresViews.Length; i++)
            {
                if (_scoresViews[i].CanSendEnergy())
                {
                    return true;
                }
            }
            return false;
        }

        public UIButton GetSendToAllButton()
        {
            return _sendToAllButton;
        }

        private void RequestLevelRating(int levelNumber)
        {
            // The handlers are attached before RunAsync starts the request.
            _ratingRequest = new LevelRatingRequest(levelNumber);
            _ratingRequest.Completed += LevelRatingRequest_Completed;
            _ratingRequest.Error += LevelRatingRequest_Error;
            _ratingRequest.RunAsync();
        }

        #region Additing Views
        /// <summary>
        /// Offline there is no one to send energy to, so the button is always hidden and the
        /// content shifted.
        /// </summary>
        private void AddLocalView()
        {
            List<RatingData> rating = GetLocalRating();
            for (int i = 0; i < rating.Count; i++)
            {
                _scoresViews[i].SetRating(rating[i], i);
            }
            SetFriendContentVisible(true);
            HideSendToAllButton();
            ShiftFriendContent();
            HideLoadingBar();
        }

        private void AddFriendsView()
        {
            RequestLevelRating(_levelNumber);
        }
        #endregion

        #region Requests

        /// <summary>
        /// Builds the four local entries, adds the server rating and sorts by descending score. For
        /// example, scores 500, 1200 and 800 are shown as 1200, 800, 500, each in the view at its
        /// rank.
        /// </summary>
        private void LevelRatingRequest_Completed(object sender, LevelRatingData e)
        {
            _rating = GetLocalRating();
            _rating.AddRange(e.Rating);
            _rating.Sort((e1, e2) => e2.Score - e1.Score);
            for (int i = 0; i < _rating.Count; i++)
            {
                _scoresViews[i].SetRating(_rating[i], i);
            }
            SetFriendContentVisible(true);
            HideLoadingBar();
            if (!CanSendEnergyToAnybody())
            {
                HideSendToAllButton();
                ShiftFriendContent();
            }
            DebugLogger.Log("LevelRatingRequest_Completed");
        }

        /// <summary>
        /// Falls back to the rating cached for this level, or to the local entries alone when the
        /// cache has none.
        /// </summary>
        private void LevelRatingRequest_Error(object sender, System.EventArgs e)
        {
            _rating = GetLocalRating();
            var rating = RatingCache.Instance.GetLevelRating(_levelNumber);
            if (rating != null)
            {
                _rating.AddRange(rating);
                _rating.Sort((e1, e2) => e2.Score - e1.Score);
            }
            // Unlike the success path this loops over the views, stopping when the ratings run
            // out; with no cache there are only four.
            for (int i = 0; i < _scoresViews.Length && i < _rating.Count; i++)
            {
                _scoresViews[i].SetRating(_rating[i], i);
            }
            if (!CanSendEnergyToAnybody())
            {
                HideSendToAllButton();
                ShiftFriendContent();
            }
            SetFriendContentVisible(true);
            HideLoadingBar();
            DebugLogger.Log("LevelRatingRequest_Error");
        }

        #endregion

        /// <summary>
        /// The fixed entries use the star scores in reverse order. With stars {1000, 2000, 3000}
        /// and a player score of 2500, the sorted list is 3000, 2500, 2000, 1000, so the player
        /// ranks second.
        /// </summary>
        private List<RatingData> GetLocalRating()
        {
            var rating = new List<RatingData>();
            rating.Add(new RatingData("Nick", _starsPoints[2]));
            rating.Add(new RatingData("Eddy", _starsPoints[1]));
            rating.Add(new RatingData("George", _starsPoints[0]));
            if (ServerTools.Instance.IsLogged)
            {
                // A logged-in player's entry also carries the user id.
                rating.Add(new RatingData(ServerTools.Instance.User.Id, "You", _userProgress.Score));
            }
            else
            {
                rating.Add(new RatingData("You", _userProgress.Score));
            }
            rating.Sort((e1, e2) => e2.Score - e1.Score);
            return rating;
        }

        /// <summary>
        /// Sends energy from every view that still can, then hides the button so it cannot be
        /// pressed again.
        /// </summary>
        private void SendToAllClickCommand()
        {
            for (int i = 0; i < _scoresViews.Length; i++)
            {
                if (_scoresViews[i].CanSendEnergy())
                {
                    _scoresViews[i].SendEnergyActions();
                }
            }
            _sendToAllButton.gameObject.SetActive(false);
        }
        #endregion
    }
}
