/*
 * Drives the moving popup shown over the HUD. Callers set the target icon and pick a text layout,
 * then start its Animation, either now or after a delay. RunPostAnimationActions ends the popup's
 * life.
 */
using System;
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.Game.UI.MovingPopup;
using UnityEngine;

using Strings = Assets.Scripts.Configuration.Strings;

namespace Assets.Scripts.UI.MovingPopup
{
    public class MovingPopupController : MonoBehaviour
    {
        [SerializeField] private GameObject Christmas;

        [SerializeField]
        Animation _animation;

        [SerializeField]
        UISprite _targetLogo;
        [SerializeField]
        UISprite _background;

        [SerializeField]
        private UILabel _textComplete;
        [SerializeField]
        private UILabel _textCompleteJewel;
        [SerializeField]
        private UILabel _textJewelcraze;

        public string IntroText { get; set; }

        public System.Action OnAnimationDone;

        void Awake()
        {
            IntroText = "Reach the Target Score of 7,500 in 12 moves!";
            // The Christmas object is active only when PlatformBuildSettings.Current.IsCrysmass is
            // true, and this is read once, in Awake.
            Christmas.SetActive(PlatformBuildSettings.Current.IsCrysmass);
        }

        public void UpdateTargetLogo(LevelTargetEnum target)
        {
            _targetLogo.spriteName = Strings.GetHudTargetIconName(target);
        }

        public void UpdateText(string text, MovingPopupHelper.TypeMovingPopup type)
        {
            // Jewelcraze shows two labels on a 240-high background, Complete shows one localized
            // label, and Undefined puts the caller's text into the Complete label; the text
            // argument is used only by Undefined. Only Jewelcraze sets the background height, so
            // the other cases keep whatever height it already has.
            switch (type)
            {
                case MovingPopupHelper.TypeMovingPopup.Jewelcraze:
                    _background.height = 240;
                    _textCompleteJewel.gameObject.SetActive(true);
                    _textComplete.gameObject.SetActive(false);
                    _textJewelcraze.gameObject.SetActive(true);

                    _textCompleteJewel.text = MovingPopupHelper.Instance.GetMovingPopupText(MovingPopupHelper.TypeMovingPopup.Complete);
                    _textJewelcraze.text = MovingPopupHelper.Instance.GetMovingPopupText(MovingPopupHelper.TypeMovingPopup.Jewelcraze);
                    break;
                case MovingPopupHelper.TypeMovingPopup.Complete:
                    _textComplete.gameObject.SetActive(true);
                    _textCompleteJewel.gameObject.SetActive(false);
                    _textJewelcraze.gameObject.SetActive(false);

                    _textComplete.text = MovingPopupHelper.Instance.GetMovingPopupText(MovingPopupHelper.TypeMovingPopup.Complete);

                    break;
                case MovingPopupHelper.TypeMovingPopup.Undefined:
                    _textComplete.gameObject.SetActive(true);
                    _textCompleteJewel.gameObject.SetActive(false);
                    _textJewelcraze.gameObject.SetActive(false);
                    _textComplete.text = text;
                    break;
                default:
                    break;

            }
        }

        public void PlayAnimation()
        {
            _animation.Play();
        }

        public void PlayAnimation( float time )
        {
            // Calls PlayAnimation by name through Invoke after the given number of seconds.
            Invoke("PlayAnimation", time);
        }

        /// <summary>
        /// Fires OnAnimationDone first, then sets the HudCamera's event mask to -1, which sets
        /// every bit so events reach all layers, and destroys the popup. If no HudCamera object
        /// exists, the lookup throws NullReferenceException before the destroy runs.
        /// </summary>
        public void RunPostAnimationActions()
        {
            if ( OnAnimationDone != null )
            {
                OnAnimationDone();
            }

            // BACK IN CAM ENABLE IMPORTANT!
            GameObject.Find("HudCamera").GetComponent<UICamera>().eventReceiverMask = -1;
            GameObject.Destroy(gameObject);
        }

        void SetMouseEnable( bool val )
        {
            if (!val)
            {
                CellSuperVisor.CellSuperVisor.Instance.BlockMouse();
            }
            else
            {
                CellSuperVisor.CellSuperVisor.Instance.UnBlockMouse();
            }
        }
    }
}
