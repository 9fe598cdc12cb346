/// <summary>
/// Kinds of UI hint. None is last, so the zero default is Login.
/// </summary>
public enum UITypeHint
{
    Login,
    Invite,
    SentEnergy,
    LockedBoost,
    None
}
