using System;
using UnityEngine;

namespace Assets.Scripts.Shared
{
    /// <summary>
    /// The game's log: every call goes to the Unity log at the same level (Debug.Log, LogWarning,
    /// LogError, LogException). Messages are objects, so numbers and enums can be passed as they
    /// are.
    /// </summary>
    public static class DebugLogger
    {
        public static void Log(object message)
        {
            Debug.Log(message);
        }

        public static void LogWarning(object message)
        {
            Debug.LogWarning(message);
        }

        public static void LogError(object message)
        {
            Debug.LogError(message);
        }

        public static void LogException(Exception exception)
        {
            Debug.LogException(exception);
        }
    }
}
