/*
 * Creates one hidden arrow icon per board column and shows or hides them all together. Each arrow
 * is placed by mapping a point from the main camera's world into the HUD camera's world.
 * _arrowsShown holds the current state, so the toggles only touch the arrows when it changes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.Game.UI
{
    public class ArrowIconsController : MonoBehaviour
    {
        bool _arrowsShown = false;
        List<GameObject> _arrows = new List<GameObject>();

        /// <summary>
        /// Each call appends new arrows; arrows from earlier calls stay in the list.
        /// </summary>
        public void Initialize(LevelData data)
        {
            int count = data.ColsCount;

            for (int i = 0; i < count; i++)
            {
                GameObject arrow = Instantiate(Resources.Load("Prefabs/UI/GameScene/ArrowIcon")) as GameObject;
                arrow.transform.parent = transform;
                arrow.transform.localScale = Vector3.one;

                Camera cameraMain = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
                Camera cameraHud = GameObject.FindGameObjectWithTag("HudCamera").GetComponent<Camera>();

                // Turns a 25-pixel arrow, scaled by screen width over 480, into world units.
                // Example: a 960-pixel height with orthographic size 8 gives 60 pixels per unit. A
                // 720-pixel width gives 25 × 1.5 = 37.5 pixels, which is 0.625 units.
                float pixelsPerUcont = (float)Screen.height / (Camera.main.orthographicSize * 2);
                float arrowSizeInPixels = 25f;
                float scallFactor = Screen.width / (float)480;
                float resultPixelSize = arrowSizeInPixels * scallFactor;
                float arrowSizeInUcont = resultPixelSize / pixelsPerUcont;

                // Columns sit 3 units apart in x. In the example above, y is -(3 + 0.625) / 2 =
                // -1.8125.
                Vector3 persmPoint = new Vector3(i * 3, -(3f + arrowSizeInUcont) / 2, 0);

                Vector3 point = ConvertVectorBetweenCameras(cameraMain, cameraHud, persmPoint);
                arrow.transform.position = point;

                arrow.SetActive(false);
                _arrows.Add(arrow);
            }
        }

        public void HideArrows()
        {
            // Behaves the same as SetArrowsVisible(false).
            if (_arrowsShown)
            {
                _arrowsShown = false;

                foreach (GameObject arrow in _arrows)
                {
                    arrow.SetActive(false);
                }
            }
        }

        public void SetArrowsVisible(bool visible)
        {
            if (_arrowsShown != visible)
            {
                _arrowsShown = visible;

                foreach (GameObject arrow in _arrows)
                {
                    arrow.SetActive(visible);
                }
            }
        }

        /// <summary>
        /// Passing through viewport coordinates puts the arrow at the same screen position under
        /// the HUD camera that the point has under the main camera.
        /// </summary>
        Vector3 ConvertVectorBetweenCameras(Camera inCamera, Camera outCamera, Vector3 vector)
        {
            Vector3 viewport = inCamera.WorldToViewportPoint(vector);
            Vector3 worldPoint = outCamera.ViewportToWorldPoint(viewport);
            return worldPoint;
        }
    }
}
