/*
 * Handles the press on a hidden treasure chest. It marks the treasure as found in
 * HiddenTreasureStorage and swaps the chest animation for the opening effect. After 1.5 s it opens
 * the purchase popup, logs the find and hides the chest. The UIButton found on this object or a
 * parent is disabled while any popup is open, so the chest cannot be pressed behind one.
 */
using System;
using System.Collections;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Server.HiddenTreasure;
using UnityEngine;
using Assets.Scripts.Shared;

namespace Assets.Scripts.HiddenTreasure
{
    public class TreasureChestButton : MonoBehaviour
    {

        [SerializeField] private GameObject Animation;
        [SerializeField] private GameObject BackGround;
        [SerializeField] private GameObject Effect;
        private UIButton _button;

        void Awake()
        {
            // Awake must find the button before any popup event arrives to toggle it.
            _button = GetComponentInParent<UIButton>();
            Subscribe();
        }

        private void OnPopupOpened(UIElementType type)
        {
            _button.isEnabled = false;
        }
        
        private void OnPopupClosed(UIElementType type)
        {
            if (!UIManager.Instance.IsOpenedPopups)
            {
                _button.isEnabled = true;
            }
        }

        private void Subscribe()
        {
            UIManager.Instance.PopupOpened += OnPopupOpened;
            UIManager.Instance.PopupClosed += OnPopupClosed;
        }

        private void Unsubscribe()
        {
            UIManager.Instance.PopupOpened -= OnPopupOpened;
            UIManager.Instance.PopupClosed -= OnPopupClosed;
        }

        void OnDestroy()
        {
            Unsubscribe();
        }

        /// <summary>
        /// Reacts only to the press-down half of the event, and the release does nothing.
        /// </summary>
        public void OnPress(bool isPressed)
        {
            if(isPressed)
            {
                Animation.SetActive(false);
                Effect.SetActive(true);
                BackGround.SetActive(true);
                // The found time is recorded in local time before the found flag is set.
                HiddenTreasureStorage.Instance.CurrentTreasureFoundDate = DateTime.Now;
                HiddenTreasureStorage.Instance.TreasureFound = true;
                StartCoroutine(HideChest());
            }
        }

        private IEnumerator HideChest()
        {
            yield return new WaitForSeconds(1.5f);
            float timeLeft =  HiddenTreasureStorage.Instance.GetCurrentTreasureTimeLeft();
            var popupHiddenTreasureBuy = UIManager.Instance.CreateNewUIElement<PopupHiddenTreasureBuy>(UIElementType.PopupHiddenTreasureBuy, true, false);
            popupHiddenTreasureBuy.Initialize(timeLeft, HiddenTreasureStorage.Instance.PurchaseItems.ToArray());
            UnitySingleton<PlatformServices.PlatformServices>.Instance.LogHiddenTreasureFoundEvent();
            // Deactivating comes last, since deactivating the object earlier would stop this
            // coroutine.
            gameObject.SetActive(false);
        }   
    }
}
