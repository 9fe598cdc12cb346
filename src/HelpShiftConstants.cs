/*
 * Supplies the Helpshift install keys from the current platform build settings, and
 * HelpShiftMobileHandle uses them when it installs the SDK.
 */
using UnityEngine;

//This class uses for store key app for  Helpshift 
public class HelpShiftConstants : MonoBehaviour
{
    #region Constrants
    /// <summary>
    /// Each accessor returns an empty string when Helpshift is unavailable for the current build.
    /// </summary>
    public static string API_KEY()
    {
        if (PlatformBuildSettings.Current.IsHelpshiftAvailable)
        {
            return PlatformBuildSettings.Current.HelpshiftApiKey;
        }
        else
        {
            return string.Empty;
        }
    }
    public static string DOMAIN()
    {
        if (PlatformBuildSettings.Current.IsHelpshiftAvailable)
        {
            return PlatformBuildSettings.Current.HelpshiftDomain;
        }
        else
        {
            return string.Empty;
        }
    }
    public static string APP_ID()
    {
        if (PlatformBuildSettings.Current.IsHelpshiftAvailable)
        {
            return PlatformBuildSettings.Current.HelpshiftAppId;
        }
        else
        {
            return string.Empty;
        }
    }
    #endregion
}
