/*
 * Draws one segment of the selection track between two neighbouring grid objects. Draw places the
 * segment on the first object and turns it toward the second in 45-degree steps, and SetLineColor
 * tints both the sprite and the particles. MoreLine animates the vertical scale of a child so
 * segments thicken as the track grows, and MostLine switches the particle child on or off. Each
 * thickness step is _thick times the index passed in, and each change is animated by a
 * ScaleOverTime coroutine that lasts speed seconds.
 */
using System.Collections;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GameObjects.Line
{
    public class Line : MonoBehaviour
    {
        public SpriteRenderer _renderer;
        public ParticleSystem _particle;
        public GameObject _moreFull;
        private bool _isMoreLine = false;
        private Vector3 startMarker;
        private Vector3 endMarker;
        private float _currentThick;

        private Vector3 endReversMarker;

        /// <summary>
        /// Duration in seconds of each thickness animation.
        /// </summary>
        public float speed = 0.4f;

        /// <summary>
        /// Extra y scale added for each step of the index that MoreLine receives.
        /// </summary>
        private float _thick = 0.13f;

        public void Draw(BaseGameObject lastGemObjectForDrawing, BaseGameObject selectedObjects)
        {
            int x = lastGemObjectForDrawing.CoordinateX;
            int y = lastGemObjectForDrawing.CoordinateY;
            int x2 = selectedObjects.CoordinateX;
            int y2 = selectedObjects.CoordinateY;

            transform.position = lastGemObjectForDrawing.transform.position;
            // Only the direction of the grid step matters to the rotation, not its length.
            SetRotation(x, y, x2, y2);
        }

        void Awake()
        {
        }

        public void SetLineColor(ColorEnum trackingColor)
        {
            Color color = Helper.ConvertToSystemColorForLine(trackingColor);
            _renderer.color = color;
            _particle.startColor = color;
        }

        public void MoreLine(bool isEnable, int index)
        {
            // The target thickness is set here before the coroutine starts, and the coroutine
            // reads it on its first step. Example: index 3 gives 0.39, so y animates between 1.26
            // and 1.39.
            _currentThick = index*_thick;
            if (isEnable)
            {
                _isMoreLine = true;
                StartCoroutine(ScaleOverTime(speed, true));
            }
            if (!isEnable)
            {
                _isMoreLine = false;
                StartCoroutine(ScaleOverTime(speed, false));
            }
        }

        public void MostLine(bool isEnable)
        {
            _particle.gameObject.SetActive(isEnable);
        }

        private void SetRotation(int x1, int y1, int x2, int y2)
        {
            // When grid y decreases the angles are negative (-45, -90 or -135 as x rises, stays or
            // falls). When y increases they are the mirrored positive angles.
            if (y2 < y1)
            {
                SetRotBack(x1, x2);
            }
            else if (y2 == y1)
            {
                SetRotUpDown(x1, x2);
            }
            else if (y2 > y1)
            {
                SetRotForward(x1, x2);
            }
        }

        private void SetRotBack(int x1, int x2)
        {
            if (x2 > x1)
            {
                transform.rotation = Quaternion.Euler(0, 0, -45);
            }
            else if (x2 == x1)
            {
                transform.rotation = Quaternion.Euler(0, 0, -90);
            }
            else if (x2 < x1)
            {
                transform.rotation = Quaternion.Euler(0, 0, -135);
            }
        }

        /// <summary>
        /// On the same row only a step toward lower x rotates the segment, to -180. A step toward
        /// higher or equal x keeps the rotation the object was created with.
        /// </summary>
        private void SetRotUpDown(int x1, int x2)
        {
            if (x2 < x1)
            {
                transform.rotation = Quaternion.Euler(0, 0, -180);
            }
        }

        private void SetRotForward(int x1, int x2)
        {
            if (x2 > x1)
            {
                transform.rotation = Quaternion.Euler(0, 0, 45);
            }
            else if (x2 == x1)
            {
                transform.rotation = Quaternion.Euler(0, 0, 90);
            }
            else if (x2 < x1)
            {
                transform.rotation = Quaternion.Euler(0, 0, 135);
            }
        }

        IEnumerator ScaleOverTime(float time, bool idScale)
        {
            // Growing lerps from one step below the current thickness up to it, and shrinking runs
            // the same pair in reverse.
            startMarker = new Vector3(1, 1 + _currentThick - _thick, 1);
            endMarker = new Vector3(1, 1 + _currentThick, 1);

            float currentTime = 0.0f;

            do
            {
                _moreFull.transform.localScale = idScale
                                                     ? Vector3.Lerp(startMarker, endMarker, currentTime/time)
                                                     : Vector3.Lerp(endMarker, startMarker, currentTime/time);
                currentTime += Time.deltaTime;
                // Yields once per frame, so the scale changes smoothly over roughly time seconds.
                yield return null;
            } while (currentTime <= time);
        }
    }
}
