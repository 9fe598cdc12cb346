/*
 * Moves the map offset object down by the platform banner height while the banner ad panel is
 * shown, and back to its start position once banner ads are removed. isViewAds records whether the
 * shifted layout was applied, which decides whether an event restores the position or re-checks
 * whether ads should now show.
 */
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using UnityEngine;
using Assets.Scripts.Map.Class;
using Assets.Scripts.PlatformServices;

public class UIPanelPosition : HelperSubscribe
{
    public GameObject PanelAds;
    public GameObject PanelNoAds;
    public GameObject offsetMapObject;
    public UISprite AdsPanel;

    private int _offsetPanel;

    private Vector3 offsetVector;
    private bool isViewAds = true;

    public override void Init()
    {
        offsetVector = offsetMapObject.transform.position;
        // Banner height is read once; later shifts reuse it.
        _offsetPanel = PlatformServices.Instance.GetBannerHeight();        

        var noShowAd = !PlatformServices.Instance.NeedShowAdDependingOnLevel();

        PanelAds.SetActive(!UserStorage.Instance.BannerAdsRemoved.Value && !noShowAd);

        if (!UserStorage.Instance.BannerAdsRemoved.Value && !noShowAd)
        {
            if (offsetMapObject != null)
            {
                // Computed from the stored start position, so applying it again doesn't move the
                // object further.
                offsetMapObject.transform.position = new Vector3(offsetVector.x, offsetVector.y - _offsetPanel, offsetVector.z);
            }
        }
        else
        {
            isViewAds = false;   
        }
    }

    public override void Subscribe()
    {
        UserStorage.Instance.BannerAdsStateChanged += ChangePositionPanel;
        LevelsStorage.Instance.Updated += ChangePositionPanel;
    }

    public override void Unsubscribe()
    {
        UserStorage.Instance.BannerAdsStateChanged -= ChangePositionPanel;
        LevelsStorage.Instance.Updated -= ChangePositionPanel;
    }

    private void ChangePositionPanel()
    {
        // Banner ads removed while shown: hide the panel and restore the start position.
        if (isViewAds && UserStorage.Instance.BannerAdsRemoved.Value)
        {
            PanelAds.SetActive(!UserStorage.Instance.BannerAdsRemoved.Value);
            if (offsetMapObject != null)
            {
                offsetMapObject.transform.position = new Vector3(offsetVector.x, offsetVector.y, offsetVector.z);
            }
        }
        else
        {
            // Otherwise re-check as in Init; ads appearing now turn isViewAds on so a later
            // removal restores the position.
            var noShowAd = !PlatformServices.Instance.NeedShowAdDependingOnLevel();

            PanelAds.SetActive(!UserStorage.Instance.BannerAdsRemoved.Value && !noShowAd);

            if (!UserStorage.Instance.BannerAdsRemoved.Value && !noShowAd)
            {
                isViewAds = true;
                if (offsetMapObject != null)
                {
                    offsetMapObject.transform.position = new Vector3(offsetVector.x,
                        offsetVector.y - _offsetPanel, offsetVector.z);
                }
            }
        }
    }
}
