/*
 * Shows a short confirmation after a nectar reward. Initialize sets the text and the background
 * for the purchase type and starts a one second coroutine that closes the popup. For continue
 * moves and continue health, the HUD buttons and the mouse stay blocked while the popup is up, and
 * both are released just before it closes.
 */
using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game.Managers;

using Assets.Scripts.Server.Store;
using Assets.Scripts.Shared;
using SmartLocalization;

using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
	internal class PopupMNectarReward : PopupBase
	{
		private PurchaseType _recoveryType;
	    /// <summary>
	    /// True from Initialize until the close coroutine's one second wait has ended.
	    /// </summary>
	    private bool isInit;

        [SerializeField] private UILabel _rewardText;
        [SerializeField]private UISprite _backgroung;
		public void Initialize(PurchaseType type)
		{
			isInit = true;
			if (type == PurchaseType.RefillEnergy)
			{
				// Only the energy refill hides the background sprite.
				_backgroung.enabled = false;
			}

	        if (type == PurchaseType.ContinueMoves || type == PurchaseType.ContinueHealth)
	        {
		        // Continue rewards happen inside a level, so the level HUD buttons are blocked
		        // until the coroutine releases them.
		        CellSuperVisor.CellSuperVisor.Instance.LevelTarget.HudController.BlockButtons(true);
	        }

			_recoveryType = type;
			GetText();

		    // Nothing else closes this popup; it is dismissed by this timer one second later.
		    StartCoroutine(CloseCurrentPopup());
		}

		private System.Collections.IEnumerator CloseCurrentPopup()
		{
			yield return new WaitForSeconds(1);
			isInit = false;

            // The mouse and HUD are released only for the types that blocked them, and this
            // happens before Close.
            if (_recoveryType == PurchaseType.ContinueMoves || _recoveryType == PurchaseType.ContinueHealth)
            {
                CellSuperVisor.CellSuperVisor.Instance.UnBlockMouse();
                CellSuperVisor.CellSuperVisor.Instance.LevelTarget.HudController.BlockButtons(false);
            }

            BlockButtons(false);
            Close();
		}

        private void Update()
        {
            if (isInit && _recoveryType == PurchaseType.ContinueMoves || _recoveryType == PurchaseType.ContinueHealth)
            {
                // Calls BlockMouse each frame while the condition holds; CloseCurrentPopup calls
                // UnBlockMouse before closing.
                CellSuperVisor.CellSuperVisor.Instance.BlockMouse();
            }
        }

        protected override void GetText()
		{
			switch (_recoveryType)
			{
				case PurchaseType.ContinueMoves:
					_rewardText.text = LocalizationManager.Instance.GetTextValue("KeyPopupMNectarRewardMoves");
					break;
				case PurchaseType.ContinueHealth:
					_rewardText.text = LocalizationManager.Instance.GetTextValue("KeyPopupMNectarRewardHealth");
					break;
				case PurchaseType.RefillEnergy:
					_rewardText.text = LocalizationManager.Instance.GetTextValue("KeyPopupMNectarRewardEnergy");
					break;
				// Other purchase types leave the reward text as it was.
				default:
					break;
			}
		}
	}
}
