/*
 * Serializable content of one tutorial page: game objects, in-game and out-of-game elements, the
 * text box, the hand path, the step name and whether it is the last page. The constructor creates
 * every list and nested object, so pages built in code can be filled at once. StepName is left
 * null.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Tutorials.Data
{
    [Serializable]
    public class TutorialPageData
    {
        public List<TutorialGameObjectData> GameObjects;
        public List<TutorialElement> GameElements;
        public List<TutorialElement> OutOfGameElements;
        public TutorialText TutorialText;
        public TutorialHandData Hand;        
		public bool ShowHelpBetweenSteps;
		public String StepName;        
        public bool IsLast;		

        public TutorialPageData()
        {
            GameObjects = new List<TutorialGameObjectData>();
            GameElements = new List<TutorialElement>();
            OutOfGameElements = new List<TutorialElement>();
            TutorialText = new TutorialText();
            Hand = new TutorialHandData();
            ShowHelpBetweenSteps = false;			
        }
    }
}
