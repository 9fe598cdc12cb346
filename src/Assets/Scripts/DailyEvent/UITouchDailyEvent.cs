 /*
  * Sets up input for the daily event map screen. InitUIHandlers maps each child collider with
  * "Level" in its name to a click command for the matching daily event level. It also adds the
  * back button and two buttons that clear the event, and raises the back button when ads are
  * shown. A level click is ignored while popups are open or input is frozen. Otherwise it opens
  * the buy-energy popup or the load-out popup.
  */
 using System;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Game;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.Map.Classes;
using Assets.Scripts.Map.Constants;
using Assets.Scripts.Navigation.Scenes.Map;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server.DailyEvent;
using Assets.Scripts.Shared;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.GUI;
using Assets.Scripts.Navigation;

namespace Assets.Scripts.DailyEvent
{
  public class UITouchDailyEvent : ContainerLevel
  {
    protected override void InitUIHandlers()
    {
      int mapIndex = 0;
      // Colliders are paired with DailyEvent.Levels by index, in GetComponentsInChildren order.
      // There must be no more of them than there are levels.
      BoxCollider[] select = GetComponentsByTypeAndNamePart<BoxCollider>(this.gameObject, "Level");
      foreach (BoxCollider collider in select)
      {
        // The command key is the collider's name, so every matching collider needs a distinct
        // name.
        this.Commands.Add(collider.name, new ActionClickOnMap(new Action<int>(this.TouchLevel), DailyEventManager.Instance.DailyEvent.Levels[mapIndex].LevelNumber));
        mapIndex++;
      }

      this.Commands.Add(ConstLevel.TypeButton.ButtonBack.ToString(), new ActionClickOnMap(new Action(this.TouchBack)));
      this.Commands.Add("ButtonFake1", new ActionClickOnMap(new Action(this.ButtonFake1)));
      this.Commands.Add("ButtonFake2", new ActionClickOnMap(new Action(this.ButtonFake2)));

      // Ads count as shown only when the level needs them and banner ads have not been bought off.
      bool needShowADS = UnitySingleton<PlatformServices.PlatformServices>.Instance.NeedShowAdDependingOnLevel() && !UserStorage.Instance.BannerAdsRemoved.Value;

      if (needShowADS)
      {
        var objButtonBack = GameObject.Find("ButtonBack");
        // Raises the back button by 116 units when ads are shown.
        objButtonBack.transform.localPosition = new Vector3(objButtonBack.transform.localPosition.x, objButtonBack.transform.localPosition.y + 116, objButtonBack.transform.localPosition.z);
      }
    }

    private void ButtonFake2()
    {
      // Clears the daily event with true, where ButtonFake1 passes false.
      DailyEventManager.Instance.ClearDailyEvent(true);
    }

    private void ButtonFake1()
    {
      DailyEventManager.Instance.ClearDailyEvent(false);
    }

    private void TouchBack()
    {
      if (UIManager.Instance.IsOpenedPopups)
      {
        return;
      }
      // Returns to the map at the highest opened level.
      NavigationService.Navigate(new MapNavigationArgs(LevelsStorage.Instance.MaxOpenedLevel));
    }

    private void TouchLevel(int level)
    {
      if (UIManager.Instance.IsOpenedPopups)
      {
        return;
      }
      if (InputHandler.Instance.IsFreezeInput)
      {
        return;
      }

      // Test mode skips both the energy check and the locked-level check below.
      if (!ConstLevel.TestMode && UserStorage.Instance.Energy.TotalValue <= 0)
      {
        ShowNotEnoughEnergy(level);
      }
      else
      {
        // Taps on levels past the highest opened level do nothing.
        if (!ConstLevel.TestMode && (level > LevelsStorage.Instance.MaxOpenedLevel))
        {
          return;
        }
        var loadOut1 = UIManager.Instance.CreateNewUIElement<PopupLoadOut>(UIElementType.PopupLoadOut, true, false);
        loadOut1.Initialize(level, true);
      }
    }

    private void ShowNotEnoughEnergy(int levelNumber)
    {
      // Checked again here because this method can be called apart from TouchLevel.
      if (UIManager.Instance.IsOpenedPopups)
      {
        return;
      }
      var popupBuyEnergy = UIManager.Instance.CreateNewUIElement<PopupBuyEnergy>(UIElementType.PopupBuyEnergy, true, false);
      popupBuyEnergy.Initialize(levelNumber);
    }

    /// <summary>
    /// Matches by case-sensitive substring, so "Level" also matches names such as "Level12" or
    /// "BackLevel".
    /// </summary>
    private static T[] GetComponentsByTypeAndNamePart<T>(GameObject obj, string namepart) where T : Component
    {
      return obj.GetComponentsInChildren<T>().Where(s => s.name.Contains(namepart)).ToArray();
    }
  }
}
