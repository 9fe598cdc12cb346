using System;

namespace Assets.Scripts.GUI.Commands
{
    /// <summary>
    /// A button's command that runs an action with the target it was made with (the button that
    /// was pressed); with no action it cannot execute.
    /// </summary>
    public class TargetActionClickCommand : ICommandUI
    {
        private readonly object _target;
        private readonly Action<object> _action;

        public TargetActionClickCommand(object target, Action<object> action)
        {
            _target = target;
            _action = action;
        }

        public bool CanExecute()
        {
            return _action != null;
        }

        public void Execute()
        {
            _action(_target);
        }
    }
}
