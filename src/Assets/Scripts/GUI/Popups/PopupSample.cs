/*
 * Minimal popup that maps two literal button names to handlers; one of them opens another instance
 * of itself.
 */
namespace Assets.Scripts.GUI.Popups
{
	using Assets.Scripts.GUI.Popups;
	using GUI.Managers;
	using System.Collections.Generic;
	using Shared;
	
	internal class PopupSample : PopupBase
	{
		#region Overrided Methods

		protected override void InitUIHandlers()
		{
			// Base setup is not called; the map is keyed by the literal GameObject names
			// "btnClose" and "btnSample".
			Commands = new Dictionary<string, ICommandUI>
			{
				{"btnClose", new SimpleActionClickCommand(Close)},
				{"btnSample", new SimpleActionClickCommand(ShowNextSamplePopup)},
			};
		}

		protected override void FillUIElementsInfo()
		{
			DebugLogger.LogWarning("Sample popup dont need in filling UI elements info.");
		}

		private void ShowNextSamplePopup()
		{
			// Passes this popup as the second argument, so each click stacks one more sample
			// popup.
			UIManager.Instance.CreateNewUIElement<PopupSample>(UIElementType.PopupSample, this, false);
		}
		#endregion
	}
}
