using System;

/// <summary>
/// A button's command that runs an action with no arguments; with no action it cannot execute.
/// </summary>
public class SimpleActionClickCommand : ICommandUI
{
    private readonly Action _action;

    public SimpleActionClickCommand(Action action)
    {
        _action = action;
    }

    public bool CanExecute()
    {
        return _action != null;
    }

    public void Execute()
    {
        _action();
    }
}
