/*
 * Sets a grid cell's background UISprite to one of two fixed sprite names chosen by a flag, so
 * cells can be given two different looks.
 */
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class CellBackground : MonoBehaviour
    {
        private const string _backgroundFirstTypeName = "grid_element_1";
        private const string _backgroundSecondTypeName = "grid_element_2";
        
        [SerializeField]
        private UISprite _background;

        public void SetBackgroundType(bool isFirstType)
        {
            if (isFirstType)
            {
                _background.spriteName = _backgroundFirstTypeName;
            }
            else
            {
                _background.spriteName = _backgroundSecondTypeName;
            }
        }
    }
}
