/*
 * Short hint popup whose localized text is chosen by a UITypeHint. Initialized sets the type,
 * fills the text and, for any type other than None, closes the popup after a delay. When it closes
 * in the game scene it unblocks the HUD buttons. When the player is not logged in, the popup uses
 * a separate opening sound.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.Navigation;
using Assets.Scripts.Navigation.Scenes;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Server;
using Assets.Scripts.Shared;

internal class PopupHint : PopupBase 
{
    [SerializeField]
    private UILabel _labelText;      

    [Header("Custom Sounds")]
    [SerializeField]
    protected AudioClip ClipOpenFailPopup;

    private UITypeHint _type;

    /// <summary>
    /// Auto-close delay in seconds; LockedBoost raises it to 3.
    /// </summary>
    private float _delay = 2f;

    public void Initialized(UITypeHint type)
    {
        _type = type;
        
        // OnClose removes itself when it runs, so each call to Initialized adds one handler that
        // fires on one close.
        OnClosePopup += OnClose;
        // Called again here because _type has only just been set.
        GetText();

        if(_type == UITypeHint.LockedBoost)
        {
            _delay = 3f;
        }
        // A None hint has no timer and stays open until something else closes it.
        if(_type != UITypeHint.None)
        {
            StartCoroutine(CloseCurrentPopup());       
        }      
    }

    private IEnumerator CloseCurrentPopup()
    {
        yield return new WaitForSeconds(_delay);
        Close();
    }

    private void OnClose()
    {
        // Only the game scene has a HUD to unblock.
        if (NavigationService.CurrentSceneType == SceneType.Game)
        {
            Assets.Scripts.CellSuperVisor.CellSuperVisor.Instance.LevelTarget.HudController.BlockButtons(false);
        }
        OnClosePopup -= OnClose;
    }

    protected override void GetText()
    {
        // Types other than these four leave the label as it is.
        switch (_type)
        {
            case UITypeHint.Login:
                _labelText.text = ServerTools.Instance.IsLogged
                    ? UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupHintTextConnectOk")
                    : UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupHintTextConnectFailed");
                break;
            case UITypeHint.Invite:
                _labelText.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupHintTextSendInvite");
                break;
            case UITypeHint.SentEnergy:
                _labelText.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupHintTextSendEnrgy");
                break;
            case UITypeHint.LockedBoost:
                _labelText.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupHintTextBoostLock");
                break;
        }
    }

    protected override void FillUIElementsInfo()
    {
        if (!ServerTools.Instance.IsLogged)
        {
            // The clip is replaced before base.FillUIElementsInfo, so any use of ClipOpenPopup
            // inside the base call already gets the fail sound.
            ClipOpenPopup = ClipOpenFailPopup;
        }
        base.FillUIElementsInfo();
    }
}
