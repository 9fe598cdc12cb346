/*
 * Shows an integer in the UILabel on the same object, formatted with ToCommaString; the label is
 * found in Awake, so UpdateView must not run before Awake.
 */
using UnityEngine;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Game.UI.HudElements
{
	public class LabelElement : MonoBehaviour
	{
        UILabel _label;
		
		#region Awake

		void Awake()
        {
            _label = gameObject.GetComponent<UILabel>();
		}

		#endregion
		
		#region Public Methods

        public void UpdateView(int value)
        {
            _label.text =  value.ToCommaString ();
		}

        public string GetText() {
            return _label.text;
        }
		
		#endregion
	}
}
