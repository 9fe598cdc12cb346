/*
 * Star-rating popup in which each star button's GameObject name is its star number. Stars up to
 * the saved RateCounter are drawn filled. A tap stores the new rating and, after a one-second
 * coroutine delay, ratings above 3 open the store rate link. Lower ratings open a HelpShift
 * conversation when available, or the rate link otherwise. Showing the popup records the highest
 * opened level as the last level where it appeared.
 */
using System.Collections;
using Assets.Scripts.HelpShift;
using Assets.Scripts.Shared;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Settings.Application;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Progress.Levels;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
	internal class PopupRateIt : PopupBase
	{
		#region Inspector variables

		[SerializeField] private UILabel _labelTitle;
		[SerializeField] private UILabel _labelText;

		#endregion

		public UIButton BtnRateIt;
		public UIButton BtnLater;

		[SerializeField]
		private UIButton[] _buttons;

		/// <summary>
		/// The current star rating; it starts from the saved RateCounter and is replaced by the
		/// tapped star's number.
		/// </summary>
		private int _currentTouch;
		
		protected override void GetText()
		{
			_labelTitle.text = LocalizationManager.Instance.GetTextValue("KeyPopupRateItTitle");
			_labelText.text = LocalizationManager.Instance.GetTextValue("KeyPopupRateItText");
		}
		
		protected override void InitUIHandlers()
		{
			base.InitUIHandlers();

			_currentTouch = AppSettings.Instance.RateCounter;

			foreach(var button in _buttons)
			{
				// Handlers are added here and removed in Close, so the two must stay paired.
				UIEventListener.Get(button.gameObject).onClick += OnClickListner;
			}

			UnitySingleton<PlatformServices.PlatformServices>.Instance.LogReviewPresented();
			SetViewBtn();
		}

		private void HelpShiftView()
		{
			StartCoroutine(MakeHelpShiftView());
		}

		private void RateIt()
		{
			StartCoroutine(MakeRate());
		}
		
		private IEnumerator MakeHelpShiftView()
		{
			yield return new WaitForSeconds(1.0f);
			UnitySingleton<HelpShiftManager>.Instance.ShowConversation();
			Close();
		}

		private IEnumerator MakeRate()
		{
			yield return new WaitForSeconds(1.0f);
			Application.OpenURL(PlatformBuildSettings.Current.RateLink);
			// IsRated is set only on this path; the HelpShift path saves the rating without
			// marking the app as rated.
			AppSettings.Instance.IsRated = true;
			AppSettings.Instance.Save();
			UnitySingleton<PlatformServices.PlatformServices>.Instance.LogReviewSubmitted();
			Close();
		}

		protected override void FillUIElementsInfo()
		{
			base.FillUIElementsInfo();
			
			AppSettings.Instance.LastRateItShowLevel = LevelsStorage.Instance.MaxOpenedLevel;
			AppSettings.Instance.Save();
		}

		public override void Close()
		{
			foreach (var button in _buttons)
			{
				UIEventListener.Get(button.gameObject).onClick -= OnClickListner;
			}

			base.Close();
		}

        private void SetViewBtn()
        {
			foreach(var button in _buttons)
			{
				UISprite sprite = button.gameObject.GetComponent<UISprite>();
				// Button names must parse as integers, or int.Parse throws. With a rating of 3,
				// buttons "1" to "3" show "star" and the others show "star_empty_big".
				if(int.Parse(button.name) <= _currentTouch)
				{
					sprite.spriteName = "star";
				}
				else
				{
					sprite.spriteName = "star_empty_big";
				}
			}
        }

		private void OnClickListner(GameObject go)
		{
			// Buttons are blocked before the delayed coroutine starts, and the popup closes when
			// that coroutine finishes.
			BlockButtons(true);
			_currentTouch = int.Parse(go.name);
			AppSettings.Instance.RateCounter = _currentTouch;
			AppSettings.Instance.Save();
			SetViewBtn();

			// Example: tapping "4" goes to RateIt; tapping "2" goes to HelpShift when it is
			// available, and to RateIt otherwise.
			if(_currentTouch > 3)
			{
				RateIt();
			}
			else if(PlatformBuildSettings.Current.IsHelpshiftAvailable)
			{
				HelpShiftView();
			}
			else
			{
				RateIt();
			}
		}
	}
}
