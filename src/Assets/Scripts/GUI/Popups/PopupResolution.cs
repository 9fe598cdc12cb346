/*
 * Popup for setting the screen resolution and the banner-ad switch. Initialize fills the inputs
 * from ResolutionSettings in invariant format and ticks the checkbox when banners are not
 * disabled. The preset buttons only rewrite the input fields. Update parses them, applies the
 * resolution, stores the ad flags, then refreshes the fields and closes.
 */
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Shared;

namespace Assets.Scripts.GUI.Popups
{
	using UnityEngine;
	
	internal class PopupResolution : PopupBase
	{
		#region Inspector variables

		[SerializeField] private UIInput _widthInput;
		[SerializeField] private UIInput _heightInput;
		[SerializeField] private UIButton _iphoneButton;
		[SerializeField] private UIButton _ipadButton;
		[SerializeField] private UIButton _updateButton;
		[SerializeField] private UIToggle _bannerCheckBox;
		
		#endregion
		
		protected override void GetText()
		{}

		public void Initialize()
		{
			_widthInput.value = ResolutionSettings.Width.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
			_heightInput.value = ResolutionSettings.Height.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
			// Checked means banners show, so the box is the inverse of the no-ads flag.
			_bannerCheckBox.value = !UnitySingleton<PlatformServices.PlatformServices>.Instance.GetNoAds(AdType.Banner);
		}

		protected override void InitUIHandlers()
		{
			base.InitUIHandlers();
			
			Commands.Add(_updateButton.name, new SimpleActionClickCommand(UpdateButtonClick));
			Commands.Add(_iphoneButton.name, new SimpleActionClickCommand(IPhoneResolutionClick));
			Commands.Add(_ipadButton.name, new SimpleActionClickCommand(IPadResolutionClick));

			GetText();
			Initialize();
		}

		private void IPhoneResolutionClick()
		{
			_widthInput.value = "750";
			_heightInput.value = "1334";
		}

		private void IPadResolutionClick()
		{
			_widthInput.value = "1536";
			_heightInput.value = "2048";
		}

		private void UpdateButtonClick()
		{
			// int.Parse throws on empty or non-numeric input, before anything is applied.
			int width = int.Parse(_widthInput.value);
			int height = int.Parse(_heightInput.value);

			ResolutionSettings.SetResolution(width,height,true);
			// A checked box writes 0 and an unchecked box writes 1. The same value goes to both
			// the Banner and the All no-ads flags.
			UnitySingleton<PlatformServices.PlatformServices>.Instance.SetNoAds(AdType.Banner, _bannerCheckBox.value ? 0 : 1);
			UnitySingleton<PlatformServices.PlatformServices>.Instance.SetNoAds(AdType.All, _bannerCheckBox.value ? 0 : 1);
			Initialize();
			Close();
		}
	}
}
