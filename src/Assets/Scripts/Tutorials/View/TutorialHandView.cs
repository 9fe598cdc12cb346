using System.Collections.Generic;
using Assets.Scripts.Tutorials.Data;
using UnityEngine;

namespace Assets.Scripts.Tutorials.View
{
    /// <summary>
    /// The pointing hand of a tutorial page. Its UIPanel child fades the hand in and out while
    /// TutorialHandMovableLogic walks it along the page's hand points, one step each frame.
    /// </summary>
    internal class TutorialHandView : MonoBehaviour
    {
        private TutorialHandMovableLogic _movableLogic;

        private void Awake()
        {
            _movableLogic = new TutorialHandMovableLogic(this);
        }

        private void Update()
        {
            _movableLogic.Update();
        }

        /// <summary>
        /// Shows the hand on the first point and moves it along the rest; a page without hand
        /// points hides it.
        /// </summary>
        public void Show(List<TutorialHandPoint> points, bool moveToFirstPointInstantly)
        {
            if (points.Count == 0)
            {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);
            _movableLogic.MoveByTrackList(points, moveToFirstPointInstantly);
        }
    }
}
