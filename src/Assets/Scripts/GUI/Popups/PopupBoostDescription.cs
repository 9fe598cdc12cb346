/*
 * Popup that shows localized title and grid texts for one boost type. In loading mode the close
 * button is hidden and a loading animation is shown. Closing it unblocks the buttons of a
 * PopupBuyBoost found in the scene.
 */
using System;
using Assets.Scripts.Boosts;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Shared;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.GUI.Popups
{
	internal class PopupBoostDescription : PopupBase
	{
		[SerializeField] private UISprite _blackout;
		[SerializeField] private UILabel _firstGridDescription;
		[SerializeField] private GameObject _loadingAnimation;
		[SerializeField] private UILabel _loadingText;
		[SerializeField] private UILabel _secondGridDescription;
		[SerializeField] private UILabel _tapToSelect;
		[SerializeField] private UILabel _title;

		private BoostType _type = BoostType.Unknown;

		public void Initialize(BoostType type, bool isLoadingPopup = false)
		{
			_type = type;

			UpdateTexts(_type);

			EnableCloseButton(!isLoadingPopup);
			EnableLoadingAnimation(isLoadingPopup);

			// The blackout is set to opaque mid-grey on every Initialize.
			_blackout.color = new Color(0.5f, 0.5f, 0.5f, 1f);
		}

		protected override void GetText()
		{
			// Texts are refreshed only after Initialize has set a type.
			if (_type != BoostType.Unknown)
			{
				UpdateTexts(_type);
			}
		}

		protected override void InitUIHandlers()
		{
			base.InitUIHandlers();

			OnClosePopup += OnClose;
		}

		private void OnClose()
		{
			UnblockParentPopup();
		}

		private void EnableBlackout(bool value)
		{
			_blackout.gameObject.SetActive(value);
		}

		private void EnableCloseButton(bool value)
		{
			BtnClose.gameObject.SetActive(value);
		}

		private void EnableLoadingAnimation(bool value)
		{
			_loadingAnimation.SetActive(value);
		}

		private void UnblockParentPopup()
		{
			// Finds the first active PopupBuyBoost in the scene; if there is none, nothing is
			// unblocked.
			var parentPopup = FindObjectOfType<PopupBuyBoost>();
			if (parentPopup != null)
				parentPopup.BlockButtons(false);
		}

		private void UpdateTexts(BoostType type)
		{
			UpdateTitleText(type);
			UpdateTapToSelectText();
			UpdateGridsTexts(type);
			UpdateLoadingText();
		}

		private void UpdateLoadingText()
		{
			if (_loadingText != null)
				_loadingText.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupBoostDescriptionLoadingText");
		}

		private void UpdateTitleText(BoostType type)
		{
			// The key is built from the enum name, e.g. Rain gives
			// "KeyPopupBoostDescriptionTitleRain".
			string textKey = "KeyPopupBoostDescriptionTitle" + type;
			_title.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue(textKey);
		}

		private void UpdateTapToSelectText()
		{
			_tapToSelect.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupBoostDescriptionTapToSelect");
		}

		private void UpdateGridsTexts(BoostType type)
		{
			string firstGridKey = "KeyPopupBoostDescriptionFirstGridArrowBombPrism";

			// These four boost types use a different first-grid text; all others keep the default
			// key.
			if (type == BoostType.FeedDragonling || type == BoostType.OpenPrison || type == BoostType.ClearDragon || type == BoostType.Rain)
				firstGridKey = "KeyPopupBoostDescriptionFirstGridClearFeedOpen";

			_firstGridDescription.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue(firstGridKey);

			// The second grid and the loading label are optional and skipped when unassigned.
			if (_secondGridDescription != null)
				_secondGridDescription.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupBoostDescriptionSecondGridArrowBombPrism");
		}
	}
}
