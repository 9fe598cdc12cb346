/*
 * Serializable marker for a game object a tutorial page refers to by Point coordinates, with a
 * flag for whether it may be clicked. Every constructor except the two-argument one makes it
 * clickable.
 */
using System;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Tutorials.Data
{
    [Serializable]
    public class TutorialGameObjectData
    {
        public Point Coordinates;
        public bool IsClickable;
		
        public TutorialGameObjectData()
        {
            IsClickable = true;
        }

        public TutorialGameObjectData(Point coordinates, bool isClickable)
        {
            Coordinates = coordinates;
            IsClickable = isClickable;
        }

        public TutorialGameObjectData(Point cellPoint)
        {
            Coordinates = cellPoint;
            IsClickable = true;
        }
    }
}
