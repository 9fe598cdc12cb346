/*
 * Serializable text box of a tutorial page: its text, localization key, screen rectangle and
 * button flags.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Tutorials.Data
{   
    [Serializable]
    public class TutorialText
    {     
        public bool IsOkButton;
        public bool IsSkipButton;
        public Rect ViewRect;
        public String Text;
        public String LocalizationKey;
    }
}
