/*
 * Shows a moving popup on the HUD: each call creates a fresh popup, sets its text and target logo
 * from the current level data, and plays its animation. Both AddPopup overloads first set the HUD
 * camera's UICamera event mask to zero, then build the popup through InitPopup, then start the
 * animation after a short delay. Callbacks are subscribed to the new controller's OnAnimationDone.
 */
using Assets.Scripts.Configuration;
using System;
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Game.UI.MovingPopup;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.UI.MovingPopup
{
    public class MovingPopupManager : UnitySingleton<MovingPopupManager>
    {
        /// <summary>
        /// Delay passed to PlayAnimation for every popup.
        /// </summary>
        private const float _afterAnimationDelay = 0.1f; // seconds

        private MovingPopupController _movingPopupController;

        public Action OnAnimationDone;
        /// <summary>
        /// Holds the last non-null callback given to the second overload, so a later call that
        /// passes null still subscribes the earlier one.
        /// </summary>
        private Action _animationDone;
        private Action _animationCompleteDone;

        /// <summary>
        /// When levelStarted is false no text is set, so the popup keeps the prefab's text and only
        /// the logo changes. The callback goes straight to the controller and is not stored.
        /// </summary>
        public void AddPopup(bool levelStarted, Action animationDone = null)
        {
            // A zero mask makes UICamera deliver events to no layer, so HUD input is blocked while
            // the popup runs.
            GameObject.Find("HudCamera").GetComponent<UICamera>().eventReceiverMask = (LayerMask)0;
            _movingPopupController = InitPopup();
            LevelData data = GameManager<BaseGameObject>.Instance.CurrentLevelData;
            if (levelStarted) // if start level
            {
                LocalizationManager.instance.CheckInitialization();
                string text = LevelTargetMessageFormer.Instance.GetLevelTargetMessage(data);
                _movingPopupController.UpdateText(text, MovingPopupHelper.TypeMovingPopup.Undefined);
            }
            _movingPopupController.UpdateTargetLogo(data.LevelType);
            _movingPopupController.OnAnimationDone += animationDone;
            _movingPopupController.PlayAnimation(_afterAnimationDelay);
        }

        /// <summary>
        /// Only the Complete type sets text and subscribes a callback. For example, move 3 picks
        /// the Jewelcraze text and move 0 picks the Complete text.
        /// </summary>
        public void AddPopup(MovingPopupHelper.TypeMovingPopup type, int move, Action animationDone = null, Action animationCompleteDone = null)
        {
            if (animationDone != null)
            {
                _animationDone = animationDone;
            }
            if (animationCompleteDone != null)
            {
                _animationCompleteDone = animationCompleteDone;
            }

            GameObject.Find("HudCamera").GetComponent<UICamera>().eventReceiverMask = 0;
            _movingPopupController = InitPopup();
            switch (type)
            {
                case MovingPopupHelper.TypeMovingPopup.Complete:
                     if (move > 0)
                    {
                        _movingPopupController.UpdateText(MovingPopupHelper.Instance.GetMovingPopupText(MovingPopupHelper.TypeMovingPopup.Jewelcraze), 
                            MovingPopupHelper.TypeMovingPopup.Jewelcraze);
                    }
                    else
                    {
                        _movingPopupController.UpdateText(MovingPopupHelper.Instance.GetMovingPopupText(MovingPopupHelper.TypeMovingPopup.Complete),
                            MovingPopupHelper.TypeMovingPopup.Complete);
                    }

                    _movingPopupController.OnAnimationDone += _animationDone;
                    break;
                default:
                    break;
            }
            LevelData data = GameManager<BaseGameObject>.Instance.CurrentLevelData;
            _movingPopupController.UpdateTargetLogo(data.LevelType);
            _movingPopupController.PlayAnimation(_afterAnimationDelay);
        }

        /// <summary>
        /// Loads the MovingPopup prefab, instantiates it under the object tagged HudCamera with
        /// unit scale, and returns its controller. Every call makes a new instance, and the
        /// previous controller reference is replaced.
        /// </summary>
        MovingPopupController InitPopup()
        {
            var uri = new ResourceIdentifier(ObjectTypeEnum.MovingPopup);
            var popupPrefab = Resources.Load(Strings.GetUriResource(uri)) as GameObject;
            GameObject pop = GameObject.Instantiate(popupPrefab) as GameObject;
            Transform hudRoot = GameObject.FindGameObjectWithTag("HudCamera").transform;
            pop.transform.parent = hudRoot;
            pop.transform.localScale = Vector3.one;

            return pop.GetComponent< MovingPopupController>();
        }

        string CreateDescription(LevelData data)
        {
            return "Description";
        }

    }
}
