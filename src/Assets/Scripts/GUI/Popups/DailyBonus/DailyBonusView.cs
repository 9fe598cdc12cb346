/*
 * Fills one day's tile in a daily bonus grid. Initialize stores the day index and today flag, sets
 * the amount text in invariant culture and the currency icon, shows the today marker, and tints
 * today's labels. It then calls GetText for the day caption, which reads the stored fields, so it
 * gives correct text only after Initialize has run.
 */
using System.Globalization;

using Assets.Scripts.Configuration;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Server.DailyBonus;

using UnityEngine;

namespace Assets.Scripts.GUI.Popups.DailyBonus
{
	internal class DailyBonusView : MonoBehaviour
	{
		private void GetText()
		{
			if (this._isToday)
			{
				this._dayLabel.text = LocalizationManager.Instance.GetTextValue("KeyPopupDailyBonusToday");
			}
			else
			{
				// The caption is 1-based, so index 0 shows as day 1.
				this._dayLabel.text = string.Format(LocalizationManager.Instance.GetTextValue("KeyPopupDailyBonusDayNumber"), this._dayIndex + 1);
			}
		}

		public void Initialize(int dayIndex, Server.DailyBonus.DailyBonus dailyBonuse, bool isToday)
		{
			this._dayIndex = dayIndex;
			this._isToday = isToday;

			this._currencyLabel.text = dailyBonuse.Amount.ToString(NumberFormatInfo.InvariantInfo);
			this._currencySprite.spriteName = Strings.CurrencyIcons[dailyBonuse.Currency];
			this._todayMark.SetActive(isToday);

			// Tiles other than today keep their existing label colors, since nothing resets them
			// here.
			if (isToday)
			{
				this._currencyLabel.color = new Color(0.56f, 0.023f, 0.0078f, 1);
				this._dayLabel.color = new Color(0.56f, 0.023f, 0.0078f, 1);
			}
			this.GetText();
		}

		[SerializeField]
		private UILabel _dayLabel;

		[SerializeField]
		private UILabel _currencyLabel;

		[SerializeField]
		private UISprite _currencySprite;

		[SerializeField]
		private GameObject _todayMark;


		private int _dayIndex;

		private bool _isToday;
	}
}
