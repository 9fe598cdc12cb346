/*
 * A serializable entry for one situation: its name, the situations for which the entry is ignored,
 * and a position for each platform.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.GUI.UIMovableElements.UIMovableElementData
{
    [Serializable]
    public struct UIMovementElementStruct
    {
        public SituationType SituationName;
        public List<SituationType> IgnoreIfThisSituation;
        public UIMovementElementPlatformStruct[] PlatformsAndPositions;
    }
}
