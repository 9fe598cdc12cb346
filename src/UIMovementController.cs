/*
 * Singleton that keeps the list of UI situations that are active now and the current platform, and
 * tells listeners whenever the list changes. LateAwake calls Initialize, which sets the platform
 * and the default situations once. AddSituation and ChangeSituation then edit the list and raise
 * SituationChanged with the list itself and the platform.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.GUI.UIMovableElements;
using UIMovableElementData = Assets.Scripts.GUI.UIMovableElements.UIMovableElementData;
using Assets.Scripts.Shared;

public class UIMovementController : UnitySingleton<UIMovementController>
{
    private List<UIMovableElementData.SituationType> _situations;
    private UIMovableElementData.PlatformType _currentPlatformType;

    private bool _initialized;

    /// <summary>
    /// SituationChanged(situations, platformType) - параметры ситуаций которые есть в данный момент
    /// </summary>
    public event SituationChangedDelegate SituationChanged;

    public delegate void SituationChangedDelegate(List<UIMovableElementData.SituationType> situations,
                                                  UIMovableElementData.PlatformType platformType);

    /// <summary>
    /// Passes the live list, not a copy, so listeners that keep it see later changes.
    /// </summary>
    private void OnSituationChanged(List<UIMovableElementData.SituationType> situations)
    {
        if (SituationChanged != null)
        {
            SituationChanged(situations, _currentPlatformType);
        }
    }

    public List<UIMovableElementData.SituationType> Situations
    {
        get { return _situations; }
    }

    public UIMovableElementData.PlatformType CurrentPlatformType
    {
        get { return _currentPlatformType; }
    }

    public void Initialize()
    {
        if (_initialized)
        {
            return;
        }

        // The list must exist before the AddSituation calls below, which raise SituationChanged
        // once per default situation, three times in all.
        _currentPlatformType = UIMovableElementData.PlatformType.googleplay;
        _situations = new List<UIMovableElementData.SituationType>();

        //расставить все доступные по умолчанию. Дальше вызывать смену ситуаций
        AddSituation(UIMovableElementData.SituationType.MapSceneBottomWithAchievements);
        AddSituation(UIMovableElementData.SituationType.PopupSettingsLoggedOut);
        AddSituation(UIMovableElementData.SituationType.PopupSettingsFirstLoginNotHappened);

        _initialized = true;
    }

    protected override void LateAwake()
    {
        base.LateAwake();

        Initialize();
    }

    /// <summary>
    /// A duplicate is ignored without an event; calling this before Initialize fails because the
    /// list does not exist yet.
    /// </summary>
    public void AddSituation(UIMovableElementData.SituationType situation)
    {
        if (_situations.Contains(situation) == false)
        {
            _situations.Add(situation);

            OnSituationChanged(_situations);
        }
    }

    /// <summary>
    /// Raises SituationChanged even when nothing changed. If oldSituation equals newSituation and
    /// is present, it is removed and appended again, which moves it to the end of the list.
    /// </summary>
    public void ChangeSituation(UIMovableElementData.SituationType oldSituation,
                                UIMovableElementData.SituationType newSituation)
    {
        if (_situations.Contains(oldSituation))
        {
            _situations.Remove(oldSituation);
        }
        if (_situations.Contains(newSituation) == false)
        {
            _situations.Add(newSituation);
        }

        OnSituationChanged(_situations);
    }
}
