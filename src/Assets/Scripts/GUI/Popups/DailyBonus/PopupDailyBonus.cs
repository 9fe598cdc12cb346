/*
 * Popup that lists the daily bonuses with a collect button. InitUIHandlers registers the click
 * command, then gives each view its index, the manager's bonus at that index and whether it is the
 * current bonus day. Collecting asks the manager to add the bonus and closes the popup.
 */
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Server.DailyBonus;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups.DailyBonus
{
	internal class PopupDailyBonus : PopupBase
	{
		protected override void GetText()
		{
			this._labelTitle.text = LocalizationManager.Instance.GetTextValue("KeyPopupDailyBonusTitle");
			this._labelCollectButton.text = LocalizationManager.Instance.GetTextValue("KeyPopupDailyBonusButtonCollect");
		}

		protected override void InitUIHandlers()
		{
			base.InitUIHandlers();

			this.Commands.Add(this._collectButton.name, new SimpleActionClickCommand(this.CollectButtonClick));

			var dailyBonuses = DailyBonusManager.Instance.DailyBonuses;
			// BonusDay counts from 1, so BonusDay 3 marks the view at index 2.
			var bonusDay = DailyBonusManager.Instance.BonusDay - 1;

			// The view count drives the loop, so dailyBonuses needs at least that many entries.
			for (var i = 0; i < this._dailyBonusViews.Length; i++)
			{
				this._dailyBonusViews[i].Initialize(i, dailyBonuses[i], i == bonusDay);
			}
		}

		private void CollectButtonClick()
		{
			DailyBonusManager.Instance.AddDailyBonus();
			Close();
		}

		[SerializeField]
		private UILabel _labelCollectButton;

		[SerializeField]
		private UILabel _labelTitle;

		[SerializeField]
		private UIButton _collectButton;

		[SerializeField]
		private DailyBonusView[] _dailyBonusViews;
	}
}
