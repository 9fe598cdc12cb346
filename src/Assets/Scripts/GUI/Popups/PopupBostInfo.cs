/*
 * Boost info popup that shows localized title and text. While it is open, it blocks the HUD
 * buttons and pauses the game, and Close reverses both.
 */
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Game.UI;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
	class PopupBostInfo : PopupBase
	{
		[SerializeField] private UILabel _labelTitle;
		[SerializeField] private UILabel _labelText;

		private HudController _hudController;

		protected override void GetText()
		{
			_labelTitle.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupBostInfoTitle");
			_labelText.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupBostInfoText");
		}

		protected override void InitUIHandlers()
		{
			base.InitUIHandlers();
			// The HUD is found through the "HudPanel" tag, and the blocking is skipped if the
			// component is missing.
			_hudController = GameObject.FindGameObjectWithTag("HudPanel").GetComponent<HudController>();
			if (_hudController != null)
				_hudController.BlockButtons(true);
			GameManager<BaseGameObject>.Pause(true);
		}

		public override void Close()
		{
			base.Close();
			if (_hudController != null)
				_hudController.BlockButtons(false);
			// The game is unpaused after the base close and the HUD unblock.
			GameManager<BaseGameObject>.Pause(false);
		}
	}
}
