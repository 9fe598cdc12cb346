using System;
using UnityEngine;

/// <summary>
/// Gives the device's id to the cross promotion, which signs in anonymously with it.
/// </summary>
public class AdUtils
{
    #region singleton realization

    private static AdUtils _instance;

    private AdUtils()
    {
    }

    public static AdUtils Instance
    {
        get { return _instance ?? (_instance = new AdUtils()); }
    }

    #endregion singleton realization

    /// <summary>
    /// Hands the device's unique id to uidReceived, at once.
    /// </summary>
    public void GetUID(Action<string> uidReceived)
    {
        uidReceived(SystemInfo.deviceUniqueIdentifier);
    }
}
