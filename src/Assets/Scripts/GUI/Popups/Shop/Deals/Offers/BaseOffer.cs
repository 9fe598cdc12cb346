/*
 * Base widget for one item in a deal. Initialize only shows the object, and subclasses extend it
 * to fill their labels. The position helpers move the widget or its plus label along one local
 * axis and keep the other coordinates.
 */
using UnityEngine;

namespace Assets.Scripts.GUI.Popups.Shop.Deals.Offers
{
    internal class BaseOffer : MonoBehaviour
    {
        [SerializeField]
        private UILabel _plusLabel;

        /// <summary>
        /// The value is unused here; subclasses use it.
        /// </summary>
        public virtual void Initialize(int value)
        {
            SetActive(true);
        }

        public void SetActive(bool isActive)
        {
            this.gameObject.SetActive(isActive);
        }

        public void SetPlusActive(bool isActive)
        {
            _plusLabel.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Builds a new Vector3 from the current x and z, because localPosition returns a copy
        /// whose single components cannot be assigned.
        /// </summary>
        public void SetPositionY(float posY)
        {
            this.transform.localPosition = new Vector3(transform.localPosition.x, posY, transform.localPosition.z);
        }

        public void SetPositionX(float posX)
        {
            this.transform.localPosition = new Vector3(posX, transform.localPosition.y, transform.localPosition.z);
        }

        public void SetPlusPositionY(float posY)
        {
            _plusLabel.transform.localPosition = new Vector3(_plusLabel.transform.localPosition.x, posY, _plusLabel.transform.localPosition.z);
        }

        public void SetPlusPositionX(float posX)
        {
            _plusLabel.transform.localPosition = new Vector3(posX, _plusLabel.transform.localPosition.y, _plusLabel.transform.localPosition.z);
        }
    }
}
