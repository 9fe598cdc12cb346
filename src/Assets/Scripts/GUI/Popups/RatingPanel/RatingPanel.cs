/*
 * Shows a level's leaderboard as a scrollable grid of rows built from prefabs. The panel is
 * registered through InitUIHandlers and set up through Initialize. When the player is not logged
 * in, it shows the player's score sorted against three fake entries taken from the level's star
 * thresholds, plus a Facebook button. When logged in, it loads friends' scores from a
 * LevelRatingRequest or from RatingCache, pads short lists with fake entries, adds the player,
 * sorts by score and rebuilds the rows. A later login switches the panel to the friends view.
 */
using System;
using Assets.Scripts.GUI.Commands;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Server.Rating;
using UnityEngine;
using Assets.Scripts.Configuration;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server;
using Assets.Scripts.Server.Requests;
using Assets.Scripts.Shared;
using System.Collections.Generic;
using System.Collections;

namespace Assets.Scripts.GUI.Popups.RatingPanel
{
    internal class RatingPanel : MonoBehaviour
    {
        [SerializeField] private UIButton _leftButton;
        [SerializeField] private UIButton _rightButton;
        [SerializeField] private UIButton _facebookButton;
        [SerializeField] private UILabel _labelFacebookButton;
        [SerializeField] private UILabel _loadingProgressLabel;
        [SerializeField] private GameObject _loadingBar;
        [SerializeField] private UISprite _adsPanel;
        [SerializeField] private UIGrid _grid;
        [SerializeField] private UIScrollView _scroll;

        [SerializeField] private GameObject _contentView;
        private int _levelNumber;
        private int[] _starsPoints;
        private LevelProgress _userProgress;

        /// <summary>
        /// Chooses between a live server request and the cached rating when the friends view is
        /// built; Initialize overwrites it and defaults it to false.
        /// </summary>
        private bool _isNeedRequest = true;
        private LevelRatingRequest _ratingRequest;
        private List<RatingData> _rating;
        /// <summary>
        /// Stamped when the friends view is requested, so the completion handler can log how long
        /// the rating took.
        /// </summary>
        private DateTime _ratingRequestTime;

        public float AdsPanelHeight
        {
            get { return _adsPanel.height; }
        }

        private void GetText()
        {
            _labelFacebookButton.text = LocalizationManager.Instance.GetTextValue("KeyRatingPanelFacebookButton");
            _loadingProgressLabel.text = LocalizationManager.Instance.GetTextValue("KeyRatingPanelProgressText");
        }

        /// <summary>
        /// Commands are keyed by button GameObject name, so Dictionary.Add throws if a name already
        /// exists; call this once per dictionary. The two event subscriptions made here are
        /// released in OnDestroy.
        /// </summary>
        public void InitUIHandlers(Dictionary<string, ICommandUI> commands)
        {
            commands.Add(_facebookButton.name, new SimpleActionClickCommand(FacebookButton_Click));
            commands.Add(_leftButton.name, new TargetActionClickCommand(_leftButton, LeftButton_Click));
            commands.Add(_rightButton.name, new TargetActionClickCommand(_rightButton, RightButton_Click));
            ServerTools.Instance.LoginStateChanged += ServerTools_LoginStateChanged;
            UIManager.Instance.PopupClosed += UIManager_PopupClosed;
        }

        /// <summary>
        /// Fires on any login change, but the view is rebuilt only when the new state is logged in.
        /// </summary>
        private void ServerTools_LoginStateChanged()
        {
            if (ServerTools.Instance.IsLogged)
            {
                AddFriendsView();
            }
        }

        /// <summary>
        /// starsPoints must hold at least three values, because GetFakeRating reads indexes 0 to 2.
        /// levelNumber must be a key in LevelsProgress.
        /// </summary>
        public void Initialize(int levelNumber, int[] starsPoints, bool isNeedRequest = false)
        {
            _isNeedRequest = isNeedRequest;
            _levelNumber = levelNumber;
            _starsPoints = starsPoints;
            _userProgress = LevelsStorage.Instance.LevelsProgress[_levelNumber];
            if (!ServerTools.Instance.IsLogged)
            {
                AddLocalView();
            }
            else
            {
                AddFriendsView();
            }
            // The combined condition is true when banner ads are removed or when the platform says
            // no ad is needed for this level.
            bool isNeedShowAd = !PlatformServices.PlatformServices.Instance.NeedShowAdDependingOnLevel() && !UserStorage.Instance.BannerAdsRemoved.Value;
            if (UserStorage.Instance.BannerAdsRemoved.Value || isNeedShowAd)
            {
                // The panel drops by 95% of the ad strip's height to fill the gap; a 100-unit
                // strip moves it down 95 units.
                var offset = AdsPanelHeight*0.95f;
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - offset,
                    transform.localPosition.z);
                _adsPanel.gameObject.SetActive(false);
                
            }
              
            GetText();
        }

        /// <summary>
        /// The offline view: it keeps the Facebook button visible, disables paging and scrolling,
        /// and hides the loading bar at once because nothing is fetched.
        /// </summary>
        private void AddLocalView()
        {
            List<RatingData> _rating = GetFakeRating();

            _rating.Add(GetUserRating());

            // Sorts by score, highest first; for scores 300 and 500 the comparer returns 200,
            // which puts 500 ahead.
            _rating.Sort((e1, e2) => e2.Score - e1.Score);
            _facebookButton.gameObject.SetActive(true);
            _rightButton.enabled = false;
            _leftButton.enabled = false;
            for (int i = 0; i < _rating.Count; i++)
            {
                string path = string.Empty;
                // The final row uses a separate prefab from the rows above it.
                if (i == _rating.Count - 1)
                {
                    path = Strings.PathResultViewLast;
                }
                else
                {
                    path = Strings.PathResultView;
                }
                var go = Instantiate(Resources.Load(path)) as GameObject;

                // A prefab that fails to load or is not a GameObject is skipped; the row indexes
                // of later entries still follow the sorted list.
                if (go == null)
                {
                    continue;
                }

                go.name = _rating[i].UserName;
                var userRatingView = go.GetComponent<UserRatingView>();
                // The index i is the zero-based rank that the row shows as i + 1.
                userRatingView.SetRating(_rating[i], i);
                _grid.AddChild(go.transform);
                go.transform.localScale = Vector3.one;
            }
            _grid.Reposition();
            _loadingBar.gameObject.SetActive(false);
            _scroll.enabled = false;
        }

        /// <summary>
        /// Disables every grid child and the paging buttons, so rows from an earlier build (for
        /// example the offline view) disappear before UpdateView adds fresh ones.
        /// </summary>
        private void HideViews()
        {
            foreach (var transform1 in _grid.GetChildList())
            {
                transform1.gameObject.SetActive(false);
            }
           

            _facebookButton.gameObject.SetActive(false);
            _rightButton.enabled = false;
            _leftButton.enabled = false;
        }

        /// <summary>
        /// Starts from an empty list. The result arrives either through the request's Completed or
        /// Error event, or synchronously from the cache when no request is wanted.
        /// </summary>
        private void AddFriendsView()
        {
            _rating = new List<RatingData>();
         
                if (_isNeedRequest)
                {
                    _ratingRequest = new LevelRatingRequest(_levelNumber);
                    _ratingRequest.Completed += LevelRatingRequest_Completed;
                    _ratingRequest.Error += LevelRatingRequest_Error;
                    _ratingRequest.RunAsync();
                }
                else
                {
                    LevelRatingComplete(RatingCache.Instance.GetLevelRating(_levelNumber));
                }
                DebugLogger.Log("Active requests amount : " + Request._activeRequests.Count);
                _ratingRequestTime = DateTime.Now;
            
            _facebookButton.gameObject.SetActive(false);
        }

        private List<RatingData> GetFakeRating()
        {
            var result = new List<RatingData>();
            result.Add(new RatingData("Nick", _starsPoints[2]));
            result.Add(new RatingData("Eddy", _starsPoints[1]));
            result.Add(new RatingData("George", _starsPoints[0]));
            return result;
        }

        /// <summary>
        /// Pads a short friends list with fake entries. With 0 friends it returns all 3 fakes. With
        /// 1 to 3 friends it tops the list up to 4; for example, 2 friends gets Nick and Eddy, so 5
        /// rows exist once the player is added. With 4 or more friends it adds none. The range is
        /// based on _rating.Count, which callers pass as friendsCount.
        /// </summary>
        private List<RatingData> GetAllowableFakeRating(int friendsCount)
        {
            if (friendsCount == 0)
            {
                return GetFakeRating();
            }
            if (friendsCount < 4)
            {
                return GetFakeRating().GetRange(0, 4 - _rating.Count);
            }
            return new List<RatingData>();
        }

        /// <summary>
        /// Only the logged-in version carries the user's id, and that id lets UserRatingView
        /// recognise the player's own row.
        /// </summary>
        private RatingData GetUserRating()
        {
            if (ServerTools.Instance.IsLogged)
            {
                return new RatingData(ServerTools.Instance.User.Id, "You", _userProgress.Score);
            }
            else
            {
                return new RatingData("You", _userProgress.Score);
            }
        }

        /// <summary>
        /// Instantiates one row per entry. With 4 or fewer entries, scrolling is turned off and an
        /// extra row from PathResultViewFree is appended after the ranked ones.
        /// </summary>
        private void UpdateView()
        {
            for (int i = 0; i < _rating.Count; i++)
            {
                string path = Strings.PathResultView;
                if (i == _rating.Count - 1)
                {
                    path = Strings.PathResultViewLast;
                }
                else
                {
                    path = Strings.PathResultView;
                }
                var go = Instantiate(Resources.Load(path)) as GameObject;

                if (go == null)
                {
                    continue;
                }

                go.name = _rating[i].UserName;
                var userRatingView = go.GetComponent<UserRatingView>();
                userRatingView.SetRating(_rating[i], i);
                _grid.AddChild(go.transform);
                go.transform.localScale = Vector3.one;
            }
            _scroll.enabled = true;
            if (_rating.Count <= 4)
            {
                _scroll.enabled = false;
                var go = Instantiate(Resources.Load(Strings.PathResultViewFree)) as GameObject;
                if (go != null)
                {
                    _grid.AddChild(go.transform);
                    go.transform.localScale = Vector3.one;
                }
            }
            _grid.Reposition();
        }

        private void LevelRatingRequest_Completed(object sender, LevelRatingData e)
        {
            LevelRatingComplete(e.Rating);
        }

        /// <summary>
        /// Shared by the request's Completed event and the cached path. A null result is treated as
        /// no friends, so only fake entries and the player remain.
        /// </summary>
        private void LevelRatingComplete(IEnumerable<RatingData> e)
        {
            DebugLogger.Log("Rating panel level LevelRatingRequest_Completed");

            double passedSeconds = (DateTime.Now - _ratingRequestTime).TotalSeconds;
            DebugLogger.Log("RatingRequest time : " + passedSeconds + " seconds.");

            if (e != null)
            {
                _rating.AddRange(e);
            }
            _rating.AddRange(GetAllowableFakeRating(_rating.Count));
            _rating.Add(GetUserRating());
            _rating.Sort((e1, e2) => e2.Score - e1.Score);

            // The old rows are hidden before the new ones are added, so the grid shows only the
            // fresh list after Reposition.
            HideViews();
            UpdateView();
            _loadingBar.gameObject.SetActive(false);
        }

        /// <summary>
        /// On failure, falls back to whatever RatingCache holds for this level, then pads, adds the
        /// player and sorts just as on success.
        /// </summary>
        private void LevelRatingRequest_Error(object sender, EventArgs e)
        {
            DebugLogger.Log("Rating panel level LevelRatingRequest_Error");

            List<RatingData> levelRating = RatingCache.Instance.GetLevelRating(_levelNumber);
            if (levelRating != null)
            {
                _rating.AddRange(levelRating);
            }
            _rating.AddRange(GetAllowableFakeRating(_rating.Count));
            _rating.Add(GetUserRating());

            _rating.Sort((e1, e2) => e2.Score - e1.Score);

            HideViews();
            UpdateView();
            _loadingBar.gameObject.SetActive(false);
        }

        private void LeftButton_Click(object o)
        {
            UpdateView();
        }

        private void RightButton_Click(object o)
        {
            UpdateView();
        }

        private void FacebookButton_Click()
        {
            // Without connectivity, only the reachability popup is shown and nothing is registered
            // or saved.
            if (UnitySingleton<InternetReachabilityController>.Instance.IsShowNeeded)
            {
                InternetReachabilityController.Instance.ShowPopup();
                return;
            }
            UnitySingleton<PlatformServices.PlatformServices>.Instance.RegisterJoinToFacebookType(JoinToFbType.FriendsPanel);
            // Clears this PlayerPrefs flag and saves it immediately before opening the Facebook
            // popup.
            PlayerPrefs.SetInt("show_Popup_FaceBook", 0);
            PlayerPrefs.Save();
            UIManager.Instance.CreateNewUIElement<PopupFaceBook>(UIElementType.PopupFaceBook, true);
        }

        /// <summary>
        /// Detaches from the request and the singleton events, so they no longer call into this
        /// destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            if (_ratingRequest != null)
            {
                _ratingRequest.Completed -= LevelRatingRequest_Completed;
                _ratingRequest.Error -= LevelRatingRequest_Error;
            }
            ServerTools.Instance.LoginStateChanged -= ServerTools_LoginStateChanged;
            UIManager.Instance.PopupClosed -= UIManager_PopupClosed;
        }

        /// <summary>
        /// Any popup closing re-lays out the grid. The null check uses Unity's destroyed-object
        /// comparison.
        /// </summary>
        private void UIManager_PopupClosed(UIElementType obj)
        {
            if (_grid != null)
            {
                _grid.Reposition();
            }
        }

        public void HideView()
        {
            if (_contentView != null)
            {
                _contentView.gameObject.SetActive(false);
            }
        }

        public void SetVisible(bool value)
        {
            if (_contentView != null)
            {
                _contentView.gameObject.SetActive(value);
            }
        }
    }
}
