// Stand-in for the Amazon GameCircle SDK (AGS*) as a device without GameCircle answers: Init
// reports the service not ready, the service never becomes ready, achievement requests answer
// with an error, and every call is logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AGSClient
{
    public const string NotAvailableError = "GameCircle is not available on this device";

    public static event Action ServiceReadyEvent;
    public static event Action<string> ServiceNotReadyEvent;

    public static void Init(bool supportsLeaderboards, bool supportsAchievements, bool supportsWhispersync)
    {
        Debug.Log("GameCircle: init asked; " + NotAvailableError);
        if (ServiceNotReadyEvent != null)
        {
            ServiceNotReadyEvent(NotAvailableError);
        }
    }

    public static bool IsServiceReady()
    {
        return false;
    }

    public static void SetPopUpEnabled(bool enabled)
    {
        Debug.Log("GameCircle: pop-ups " + (enabled ? "on" : "off"));
    }

    #region stand-in

    public static void StandInReset()
    {
        ServiceReadyEvent = null;
        ServiceNotReadyEvent = null;
    }

    #endregion
}

public static class AGSAchievementsClient
{
    public static event Action<AGSRequestAchievementsResponse> RequestAchievementsCompleted;
    public static event Action<AGSUpdateAchievementResponse> UpdateAchievementCompleted;

    public static void ShowAchievementsOverlay()
    {
        Debug.Log("GameCircle: achievements overlay asked; " + AGSClient.NotAvailableError);
    }

    public static void RequestAchievements()
    {
        Debug.Log("GameCircle: achievements asked; " + AGSClient.NotAvailableError);
        if (RequestAchievementsCompleted != null)
        {
            RequestAchievementsCompleted(new AGSRequestAchievementsResponse { error = AGSClient.NotAvailableError, achievements = new List<AGSAchievement>() });
        }
    }

    public static void UpdateAchievementProgress(string achievementId, float progress)
    {
        Debug.Log("GameCircle: achievement " + achievementId + " progress " + progress + " asked; " + AGSClient.NotAvailableError);
        if (UpdateAchievementCompleted != null)
        {
            UpdateAchievementCompleted(new AGSUpdateAchievementResponse { error = AGSClient.NotAvailableError });
        }
    }

    #region stand-in

    public static void StandInReset()
    {
        RequestAchievementsCompleted = null;
        UpdateAchievementCompleted = null;
    }

    #endregion
}

public class AGSAchievement
{
    public string id;
    public bool isUnlocked;
    public int pointValue;
    public float progress;
}

public class AGSRequestAchievementsResponse
{
    public string error;
    public List<AGSAchievement> achievements;

    public bool IsError()
    {
        return !string.IsNullOrEmpty(error);
    }
}

public class AGSUpdateAchievementResponse
{
    public string error;

    public bool IsError()
    {
        return !string.IsNullOrEmpty(error);
    }
}
