/*
 * Wraps a click handler as a command: either a parameterless action or an action bound at
 * construction to a fixed level number. Execute runs each callback that is set and skips a null
 * one, so a null callback means nothing runs.
 */
using System;
using Assets.Scripts.Map.Interface;

namespace Assets.Scripts.Map.Classes
{
    public class ActionClickOnMap : ICommandMap
    {
        private readonly Action _callback;
        private readonly Action<int> _callbackLevel;
        private readonly int _level;
        public ActionClickOnMap(Action callback)
        {
            _callback = callback;
        }

        public ActionClickOnMap(Action<int> callbackLevel, int level)
        {
            _callbackLevel = callbackLevel;
            _level = level;
        }

        public bool CanExecute()
        {
            return _callback != null;
        }

        public bool CanExecuteLevel()
        {
            return _callbackLevel != null;
        }

        public void Execute()
        {
            if (CanExecute())
            {
                _callback();
            }

            if (CanExecuteLevel())
            {
                _callbackLevel(_level);
            }
        }
    }
}
