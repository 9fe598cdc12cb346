/*
 * On Start, swaps one support address in the label's text for another.
 */
using Assets.Scripts.Shared;
using UnityEngine;

public class PopupHelpEmail : MonoBehaviour
{
    public UILabel Label;
	// Use this for initialization
	void Start ()
	{
	    Label.text = Label.text.Replace("support@former-studio.example", "support@game-studio.example");
	}
}
