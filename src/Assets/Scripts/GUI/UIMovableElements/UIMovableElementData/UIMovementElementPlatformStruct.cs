/*
 * A serializable pair of a platform and a Vector3 position, so Unity can store it in serialized
 * data.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.GUI.UIMovableElements.UIMovableElementData
{
    [Serializable]
    public struct UIMovementElementPlatformStruct
    {
        public PlatformType Platform;
        public Vector3 Position;
    }
}
