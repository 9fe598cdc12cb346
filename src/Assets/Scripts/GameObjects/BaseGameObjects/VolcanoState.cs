/*
 * Names three volcano states; Idle, the zero value, is the default.
 */
using UnityEngine;

namespace Assets.Scripts.GameObjects.BaseGameObjects
{
    internal enum VolcanoState
    {
        Idle = 0,
        Active,
        Frozen
    }
}
