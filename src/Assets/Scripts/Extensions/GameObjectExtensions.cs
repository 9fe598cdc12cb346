using UnityEngine;

namespace Assets.Scripts.Extensions
{
    /// <summary>
    /// Helpers on game objects.
    /// </summary>
    public static class GameObjectExtensions
    {
        /// <summary>
        /// Turns on or off every collider on the object and under it, inactive children among
        /// them, so the user interface under it takes clicks or not.
        /// </summary>
        public static void SetColliderStateInAllChildren(this GameObject gameObject, bool state)
        {
            foreach (var collider in gameObject.GetComponentsInChildren<Collider>(true))
            {
                collider.enabled = state;
            }
        }
    }
}
