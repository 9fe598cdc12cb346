using System;

/// <summary>
/// What a clicked UI object tells its listeners: Info is the clicked object's name, the key of
/// the command that a container element runs for it.
/// </summary>
public class UIEventArgs : EventArgs
{
    public UIEventArgs(string info)
    {
        Info = info;
    }

    public string Info { get; private set; }
}
