/*
 * Level-win popup that compares the player's score with the rated player ranked just below them on
 * that level. It also shows the rating panel and, for players who are not logged in, a Facebook
 * invite panel. Closing it, using the next button, the back button or a completed share, goes to
 * the map with the next level selected. On the last level it falls back to the base close command.
 * Initialize subscribes to the back-button and share events, and OnDestroy unsubscribes them.
 */
using System.Collections.Generic;
using Assets.Scripts.Configuration;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Map.Constants;
using Assets.Scripts.Navigation;
using Assets.Scripts.Navigation.Scenes.Map;
using UnityEngine;
using Assets.Scripts.Navigation.Scenes.LoseWin;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server;
using Assets.Scripts.Server.FacebookImageCacheManager;
using Assets.Scripts.Server.Rating;
using Assets.Scripts.Shared;
using Assets.Scripts.GUI.Popups.RatingPanel;

namespace Assets.Scripts.GUI.Popups
{
	class PopupBeat : PopupFinishLevel
	{
		[SerializeField] private UILabel _labelTitle;
		[SerializeField] private UILabel _labelButtonShare;
		[SerializeField] protected UITexture _avatarFriend = null;
		[SerializeField] protected UITexture _avatarUser = null;
		[SerializeField] protected UILabel _nameFriend = null;
		[SerializeField] protected UILabel _nameUser = null;
		[SerializeField] protected UILabel _scoreFriend = null;
		[SerializeField] protected UILabel _scoreUser = null;
		[SerializeField] protected UILabel _description = null;
		[SerializeField] protected UIButton nextButton;

		[SerializeField] private UIPanel _fbInvitePanel;
		[SerializeField] private RatingPanel.RatingPanel _ratingPanel;

		private RatingData _friendRatingData;

		protected void GetText()
		{
			// When logged in, this reads _friendRatingData, so GetRatingPosition must run first.
			// An invalid friend name keeps the label's current text.
			if (ServerTools.Instance.IsLogged)
			{
				if (Helper.IsCorrectName(_friendRatingData.UserName))
				{
					_nameFriend.text = _friendRatingData.UserName;
				}
			}
			else
			{
				_nameFriend.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupBeatFriendName");

			}

			_labelTitle.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupBeatTitle");
			_labelButtonShare.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupBeatButtonShare");

			// The description is formatted with the friend label's text, so the name must be set
			// above first.
			_description.text = string.Format(UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupBeatDescription"), _nameFriend.text);

			_nameUser.text = Helper.IsCorrectName(ServerTools.Instance.User.Name) ?
				ServerTools.Instance.User.Name : UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupBeatYourName");
		}

		public override void Initialize(LoseWinNavigationArgs loseWinArgs)
		{
			base.Initialize(loseWinArgs);

			_leveNumber = loseWinArgs.LevelData.LevelNumber;
			_levelResult = loseWinArgs.LevelResult;

			_fbInvitePanel.gameObject.SetActive(!ServerTools.Instance.IsLogged);

			if (_ratingPanel != null)
				_ratingPanel.Initialize(_leveNumber, LevelLoader.LoadLevel(_leveNumber).Stars);
			
			// previousAnchor is true when no ad needs to be shown for this level.
			var previousAnchor = !PlatformServices.PlatformServices.Instance.NeedShowAdDependingOnLevel();

			// When banner ads are still on and an ad is due, the content is moved up and shrunk by
			// 0.12 on each axis, e.g. from scale 1 to 0.88.
			if (!UserStorage.Instance.BannerAdsRemoved.Value && !previousAnchor)
			{
				var anchor = _content.GetComponent<UIAnchor>();
				if (anchor != null)
				{
					anchor.relativeOffset = new Vector2(0f, 0.59f);
					_content.transform.localScale -= new Vector3(0.12f, 0.12f, 0.12f);
				}
			}

			SetStars(loseWinArgs.LevelResult.Stars);

			// Both subscriptions are removed in OnDestroy, which keeps the singletons from calling
			// a destroyed popup.
			UnitySingleton<BackButtonManager>.Instance.PopupBackButtonAction += CloseBeat;
			UnitySingleton<FbManager>.Instance.ShareCompleted += FbManager_ShareCompleted;
			
			PlatformServices.PlatformServices.Instance.IncreaseLevelAttemptCounter();
		}

		private void OnDestroy()
		{
			UnitySingleton<FbManager>.Instance.ShareCompleted -= FbManager_ShareCompleted;
			UnitySingleton<BackButtonManager>.Instance.PopupBackButtonAction -= CloseBeat;
		}

		protected override void InitUIHandlers()
		{
			base.InitUIHandlers();

			// Commands is replaced with a new dictionary after the base call, so it holds only
			// these two entries plus any the rating panel adds.
			Commands = new Dictionary<string, ICommandUI>
			{
				{ "CloseButton", new SimpleActionClickCommand(CloseBeat)},
				{ nextButton.name, new SimpleActionClickCommand(ShareClickCommand)},
			};

			if (_ratingPanel != null)
				_ratingPanel.InitUIHandlers(Commands);
		}

		private void ShareClickCommand()
		{
			CloseBeat();
		}

		private void FbManager_ShareCompleted()
		{
			CloseBeat();
		}

		void CloseBeat()
		{

			// For example, with 100 levels, level 98 navigates to level 99. At level 99 the next
			// id is 100, which is not below the count, so the base close runs.
			var nextLevelId = _leveNumber + 1;
			if (ConstLevel.LevelsCount > nextLevelId)
			{
				NavigationService.Navigate(new MapNavigationArgs(_leveNumber, nextLevelId, _isNewLevelOpened));
				// The start type is registered only when moving on to a next level.
				PlatformServices.PlatformServices.Instance.RegisterLevelStartType(LevelStartType.Continue);
			}
			else
			{
				CloseClickCommand();
			}
		}

		protected override void FillUIElementsInfo()
		{
			base.FillUIElementsInfo();

			// Offline players get no rating data, so scores and avatars keep their defaults; the
			// texts take the offline names.
			if (!ServerTools.Instance.IsLogged)
			{
				GetText();
				return;
			}

			// The friend's score and avatar come from the rated player just below the user.
			_friendRatingData = GetRatingPosition();

			_scoreFriend.text = Helper.ToCommaString(_friendRatingData.Score);
			// The user's label shows this run's score, while the ranking uses the saved progress
			// score.
			_scoreUser.text = Helper.ToCommaString(_levelResult.Score);

			//user
			_avatarUser.mainTexture = !string.IsNullOrEmpty(UserStorage.Instance.UserAvatar) ? //user change avatar
				Resources.Load<Texture>(Strings.TexturesPath + UserStorage.Instance.UserAvatar) :
				Resources.Load<Texture>(Strings.TexturesPath + Strings.AvatarTexture[0]);

			//friend
			_avatarFriend.mainTexture = !string.IsNullOrEmpty(UserStorage.Instance.UserAvatar) ? //user change avatar
				Resources.Load<Texture>(Strings.TexturesPath + UserStorage.Instance.UserAvatar) :
				Resources.Load<Texture>(Strings.TexturesPath + Strings.AvatarTexture[0]);
			// The final avatars come from the image cache, keyed by user id.
			_avatarFriend.mainTexture = UnitySingleton<FacebookImageCacheManager>.Instance.GetOrAddTextureForKey(_friendRatingData.UserId);

			_avatarUser.mainTexture = UnitySingleton<FacebookImageCacheManager>.Instance.GetOrAddTextureForKey(ServerTools.Instance.User.Id);

			GetText();
		}

		/// <summary>
		/// Empty override: this popup does nothing for the rewards view step.
		/// </summary>
		protected override void UpdateRewardsView()
		{
		}

		/// <summary>
		/// Возвращает рейтинг того человека, который набрал чуть меньше очков, чем текущий пользователь
		/// </summary>
		private RatingData GetRatingPosition()
		{
			// Adds the player to a copy of the cached level list and sorts it; the shared cache,
			// which later ratings read, stays without the player.
			List<RatingData> ratingCache = new List<RatingData>(RatingCache.Instance.LevelsRating[_leveNumber]);

			// The player is ranked by the score saved in level progress.
			var curUser = new RatingData(ServerTools.Instance.User.Id, ServerTools.Instance.User.Name, LevelsStorage.Instance.LevelsProgress[_leveNumber].Score);
			ratingCache.Add(curUser);
			// Sorts in descending order of score. For example, 500, 300 plus a player with 400
			// becomes 500, 400, 300, and the entry after the player (300) is returned. List.Sort
			// is unstable, so the order among equal scores is not fixed.
			ratingCache.Sort((e1, e2) => e2.Score - e1.Score);


			var length = ratingCache.Count;
			for (var i = 0; i < length; i++)
			{
				var curRating = ratingCache[i];
				// The first entry with the user's id decides the position.
				if (ServerTools.Instance.User.Id == curRating.UserId)
				{
					return ratingCache[i + 1];
				}
			}
			return null;
		}
	}
}
