/*
 * Shows a popup whose title and message come from localization keys; it adds no buttons or
 * behavior beyond PopupBase.
 */
using Assets.Scripts.Game.Managers;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
	internal class PopupTimeAttention : PopupBase
	{
		[SerializeField]
		private UILabel _labelTitle;
		[SerializeField]
		private UILabel _labelText;

		protected override void GetText()
		{
			_labelTitle.text = LocalizationManager.Instance.GetTextValue("KeyPopupTimeAttentionTitle");
			_labelText.text = LocalizationManager.Instance.GetTextValue("KeyPopupTimeAttentionText");
		}
	}
}
