 /*
  * Lays out the daily event panel when it starts and keeps its title label in the current
  * language. Start scales the Tower, may shift offsetObject down when no ad banner is needed, and
  * then places the Tower from the ad panel and the shifted offset. Start subscribes to
  * LanguageChanged and OnDestroy unsubscribes from it.
  */
 using UnityEngine;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Shared;
using Assets.Scripts.PlatformServices;

namespace Assets.Scripts.DailyEvent
{
  public class UIDailyEventPanelControl : MonoBehaviour
  {
    [SerializeField]
    private GameObject offsetObject;

    [SerializeField]
    private GameObject Tower;

    [SerializeField]
    private UISprite ADSPanel;

    [SerializeField]
    private UILabel _labelDailyEvent;

    private void Start()
    {
      UnitySingleton<LocalizationManager>.Instance.LanguageChanged += new System.Action(this.OnLanguageChanged);
      // The scale factor is applied to all three axes, so proportions are kept; with MinScale 0.8
      // and ScaleX 1 the Tower shrinks to 80%.
      float scale = ScreenHelper.MinScale / ScreenHelper.ScaleX;
      this.Tower.transform.localScale = new Vector3(this.Tower.transform.localScale.x * scale, this.Tower.transform.localScale.y * scale, this.Tower.transform.localScale.z * scale);
      // Hiding has to run before the Tower is positioned, because that position reads
      // offsetObject's y after the shift.
      if (this.NeedHideAdPanel())
      {
        this.HidePanel();
      }
      // Only y changes: the Tower sits at the ad panel's y plus half of offsetObject's y.
      this.Tower.transform.localPosition = new Vector3(this.Tower.transform.localPosition.x, this.ADSPanel.transform.localPosition.y + this.offsetObject.transform.localPosition.y / 2f, this.Tower.transform.localPosition.z);
      // Called once here to fill the label, since the event fires only on later changes.
      this.OnLanguageChanged();
    }

    /// <summary>
    /// True if ads are removed for all types or for banners, or if the current level needs no ad.
    /// </summary>
    private bool NeedHideAdPanel()
    {
      if (UnitySingleton<PlatformServices.PlatformServices>.Instance.GetNoAds(AdType.All) || UnitySingleton<PlatformServices.PlatformServices>.Instance.GetNoAds(AdType.Banner))
      {
        return true;
      }
      return !UnitySingleton<PlatformServices.PlatformServices>.Instance.NeedShowAdDependingOnLevel();
    }

    private void HidePanel()
    {
      Vector3 position = this.offsetObject.transform.localPosition;
      if (!(this.offsetObject != null))
      {
        return;
      }
      // Moves the offset down by the ad panel's height, which takes back the space the banner
      // would use.
      this.offsetObject.transform.localPosition = new Vector3(position.x, position.y - this.ADSPanel.height, position.z);
    }

    private void OnDestroy()
    {
      // A new delegate for the same instance and method compares equal, so this removes the
      // handler added in Start.
      UnitySingleton<LocalizationManager>.Instance.LanguageChanged -= new System.Action(this.OnLanguageChanged);
    }

    private void OnLanguageChanged()
    {
      this._labelDailyEvent.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("MapKeySceneDailyEvent");
    }
  }
}
