/// <summary>
/// Holds static flags shared across the program; stats stays false until something sets it.
/// </summary>
public static class Global {
    #region Public variables

    //  Flags
    public static bool stats;

    #endregion
}
