/*
 * Empty component that HiddenTreasureButtonsManager shows or hides as the unfound-treasure button.
 */
using UnityEngine;

namespace Assets.Scripts.HiddenTreasure
{
	public class ButtonUnfoundHiddenTreasure : MonoBehaviour
	{
		
	}
}
