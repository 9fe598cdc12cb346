/*
 * A cross-promo logger that lives as one singleton and survives scene loads. Each call builds a
 * block from a title and one or more lines, then passes it to DebugLogger at log, warning or error
 * level. Nothing is written until Initialize(true), and Initialize(false) silences it again.
 */
using UnityEngine;

using System.Collections.Generic;
using Assets.Scripts.Shared;

namespace Assets.UnityCrossPromo.Scripts.Log
{
    public class UCPLog : MonoBehaviour
    {
        private static UCPLog _instance;
        private bool _active;

        /// <summary>
        /// When no instance exists, this creates a GameObject and adds the component. AddComponent
        /// runs Awake, which registers the new instance before it is returned.
        /// </summary>
        public static UCPLog Instance
        {
            get
            {
                if (_instance == null)
                {
                    var obj = new GameObject("Singleton: UCPLog");
                    _instance = (UCPLog)obj.AddComponent(typeof(UCPLog));
                }
                return _instance;
            }
        }

        /// <summary>
        /// The first instance is kept. Any later one destroys its own GameObject, and the kept one
        /// persists across scene loads.
        /// </summary>
        void Awake()
        {
            if (UCPLog._instance == null)
            {
                UCPLog._instance = this;
            }
            else
            {
                Destroy(gameObject);
            }
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// _active starts as false, so every logging call does nothing until this is called with
        /// true.
        /// </summary>
        public void Initialize(bool active)
        {
            _active = active;
        }

        public void Log(string title, List<string> lines)
        {
            if (_active)
            {
                DebugLogger.Log(CreateLogMessage(title, lines));
            }
        }

        public void Log(string title, string message)
        {
            if (_active)
            {
                DebugLogger.Log(CreateLogMessage(title, message));
            }
        }

        public void Warning(string title, List<string> lines)
        {
            if (_active)
            {
                DebugLogger.LogWarning(CreateLogMessage(title, lines));
            }
        }

        public void Warning(string title, string message)
        {
            if (_active)
            {
                DebugLogger.LogWarning(CreateLogMessage(title, message));
            }
        }

        public void Error(string title, List<string> lines)
        {
            if (_active)
            {
                DebugLogger.LogError(CreateLogMessage(title, lines));
            }
        }

        public void Error(string title, string message)
        {
            if (_active)
            {
                DebugLogger. LogError(CreateLogMessage(title, message));
            }
        }

        /// <summary>
        /// For title "Init" and lines ["a","b"] the result is "Cross-promo!
        /// Init\na\nb\n--------------". An empty list gives only the title and the separator.
        /// </summary>
        private string CreateLogMessage(string messageTitle, List<string> lines)
        {
            string message = "Cross-promo! " + messageTitle;
            foreach (var line in lines)
            {
                message += "\n" + line;
            }
            message += "\n--------------";
            return message;
        }

        /// <summary>
        /// Gives the same layout as the list overload does with one line.
        /// </summary>
        private string CreateLogMessage(string messageTitle, string message)
        {
            string newMessage = "Cross-promo! " + messageTitle;
            newMessage += "\n" + message;
            newMessage += "\n--------------";
            return newMessage;
        }
    }
}
