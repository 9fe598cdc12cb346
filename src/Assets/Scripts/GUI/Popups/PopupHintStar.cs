/*
 * Places a localized star hint under the object named "ButtonStar" and closes the hint on its own
 * after three seconds.
 */
using System.Collections;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    internal class PopupHintStar : PopupBase
    {
        [SerializeField]
        private UILabel _labelText;

        protected override void GetText()
        {
            _labelText.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupHintStarText");
        }

        protected override void FillUIElementsInfo()
        {
            var boosts = GameObject.Find("ButtonStar");
            // Reparenting to the button makes the hint follow that button's transform.
            gameObject.transform.parent = boosts.transform;
            gameObject.transform.localPosition = boosts.transform.localPosition;
            StartCoroutine(Delay());
        }

        private IEnumerator Delay()
        {
            // The coroutine belongs to this component, so it stops if the popup is destroyed
            // before the three seconds pass.
            yield return new WaitForSeconds(3f);
            Close();
        }
    }
}
