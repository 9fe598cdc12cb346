/*
 * Serializable description of the tutorial hand. It holds a list of points, each tied to a
 * tutorial element with a relative offset, speed, rotation and screen point. The hand also has an
 * overall rotation and a flag for jumping to the first point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Tutorials.Data
{   
    [Serializable]
    public class TutorialHandPoint
    {
        public const int DefaultSpeed = 300;
        public const int DefaultRotation = 0;

        public TutorialElement Element;
        public Vector2 RelativePoint;
        public Int32 Speed;
        public Int32 Rotation;
        public Vector3 ScreenPoint;

        public TutorialHandPoint(){ }

        /// <summary>
        /// The defaults 300 and 0 repeat DefaultSpeed and DefaultRotation; the element-only
        /// constructor leaves Speed and Rotation at 0.
        /// </summary>
        public TutorialHandPoint(TutorialElement element, Vector2 relativePoint, int speed = 300, int rotation = 0)
        {
            Element = element;
            RelativePoint = relativePoint;
            Speed = speed;
            Rotation = rotation;
        }
        public TutorialHandPoint(TutorialElement element)
        {
            Element = element;
        }
    }

    [Serializable]
    public class TutorialHandData
    {
        public List<TutorialHandPoint> Points;
        public int Rotation;
        public bool MoveToFirstPointInstantly;
		
        public TutorialHandData()
        {
            Points = new List<TutorialHandPoint>();
        }
    }
}
