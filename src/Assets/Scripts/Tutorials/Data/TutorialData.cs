/*
 * Serializable root of a tutorial: a version number and its list of pages. The parameterless form
 * starts at version 1 with an empty list.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Tutorials.Data
{
    [Serializable]
    public class TutorialData
    {
        public int Version;
        public List<TutorialPageData> Pages;

        public TutorialData()
        {
            Pages = new List<TutorialPageData>();
			Version = 1;
        }

        public TutorialData(int version, List<TutorialPageData> pages)
        {
            Version = version;
            Pages = pages;
        }
    }
}
