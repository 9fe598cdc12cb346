/*
 * Points a compass arrow toward the hidden-treasure chest button and controls whether the compass
 * textures show. Treasure events and chest additions find the target again, and Update turns the
 * arrow toward it each frame. Both textures are hidden whenever there is no treasure data or no
 * available chest. Visibility persists in PlayerPrefs under "compass_state": the treasure
 * description popup sets it to 1 and the treasure buy popup sets it to 0.
 */
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.HiddenTreasure;
using Assets.Scripts.Server.HiddenTreasure;


using UnityEngine;

namespace Assets.Scripts.Map.UI
{
    public class CompassRotate : MonoBehaviour
    {
        [SerializeField]
        private Transform WorldCamera;

        /// <summary>
        /// Multiplied by Time.deltaTime as the Slerp fraction; at 60 frames per second that is
        /// about 0.17 per frame.
        /// </summary>
        private float rotationDamping = 10;
        /// <summary>
        /// Becomes true only when NeedRotateToPosition finds a chest button, which is also when
        /// targetRotate is set.
        /// </summary>
        private bool _isNeedShowCompass;

        [SerializeField]
        private UITexture arrowCompassRender;
        [SerializeField]
        private UITexture bgCompassRender;

        private Transform targetRotate;

        void Start ()
        {
            HiddenTreasureStorage.Instance.TreasureOpenedAction += NeedRotateToPosition;
            HiddenTreasureStorage.Instance.TreasureExpiredAction += NeedRotateToPosition;
            HiddenTreasureStorage.Instance.TreasureDataGeneratedAction += NeedRotateToPosition;
            HiddenTreasureStorage.Instance.TreasureAddChestAction += NeedRotateToPosition;

            UIManager.Instance.PopupOpened += NeedShowCompass;

            GetCompassState();
        }

        public void SetVisible(bool value)
        {
            arrowCompassRender.enabled = value;
            bgCompassRender.enabled = value;
        }

        /// <summary>
        /// Any stored value other than 1, including the default 0 for a missing key, hides the
        /// compass.
        /// </summary>
        private void GetCompassState()
        {
            if (PlayerPrefs.GetInt("compass_state", 0) != 1)
            {
                arrowCompassRender.enabled = false;
                bgCompassRender.enabled = false;
            }
            else
            {
                arrowCompassRender.enabled = true;
                bgCompassRender.enabled = true;
            }
                
        }

        /// <summary>
        /// The argument is ignored; the decision reads the top popup, and the two checks are
        /// independent.
        /// </summary>
        private void NeedShowCompass(UIElementType obj)
        {
            if (UIManager.Instance.GetTopPopup().Type == UIElementType.PopupHiddenTreasureDescription)
            {
                arrowCompassRender.enabled = true;
                bgCompassRender.enabled = true;
                NeedRotateToPosition();
                PlayerPrefs.SetInt("compass_state", 1);
            }
            if (UIManager.Instance.GetTopPopup().Type == UIElementType.PopupHiddenTreasureBuy)
            {
                arrowCompassRender.enabled = false;
                bgCompassRender.enabled = false;
                PlayerPrefs.SetInt("compass_state", 0);
            }
        }

        void Update()
        {
            if (HiddenTreasureStorage.Instance.TreasureDataGenerated && HiddenTreasureStorage.Instance.AvailableChestAmount > 0 && _isNeedShowCompass)
            {
                // Zeroing the x and y components keeps only rotation about the z axis, so the
                // arrow turns in the screen plane toward the target as seen from the camera.
                var newRot = Quaternion.LookRotation(targetRotate.position - WorldCamera.transform.position, Vector3.up);
                newRot.x = 0;
                newRot.y = 0;
                transform.rotation = Quaternion.Slerp(transform.rotation, newRot, Time.deltaTime*rotationDamping);
            }

            // Runs every frame after the rotation, so this hiding overrides any enable made
            // earlier.
            if (!HiddenTreasureStorage.Instance.TreasureDataGenerated || HiddenTreasureStorage.Instance.AvailableChestAmount <= 0)
            {
                arrowCompassRender.enabled = false;
                bgCompassRender.enabled = false;
            }
        }

        /// <summary>
        /// Looks for any TreasureChestButton in the scene. When there is none, rotation stops and
        /// the compass is hidden.
        /// </summary>
        private void NeedRotateToPosition()
        {
            var buttonChest = FindObjectOfType<TreasureChestButton>();
            if (buttonChest != null)
            {
                targetRotate = buttonChest.gameObject.transform;
                _isNeedShowCompass = true;
            }
            else
            {
                _isNeedShowCompass = false;
                arrowCompassRender.enabled = false;
                bgCompassRender.enabled = false;
            }
                

        }

        void OnDestroy()
        {
            HiddenTreasureStorage.Instance.TreasureOpenedAction -= NeedRotateToPosition;
            HiddenTreasureStorage.Instance.TreasureExpiredAction -= NeedRotateToPosition;
            HiddenTreasureStorage.Instance.TreasureDataGeneratedAction -= NeedRotateToPosition;
            HiddenTreasureStorage.Instance.TreasureAddChestAction -= NeedRotateToPosition;
            UIManager.Instance.PopupOpened -= NeedShowCompass;

        }
    }
}
