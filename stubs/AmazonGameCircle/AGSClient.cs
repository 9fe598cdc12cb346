// Stand-in for the Amazon GameCircle SDK (AGS*). By default it answers as a device without
// GameCircle: Init reports the service not ready, the service never becomes ready, achievement
// requests answer with an error, and every call is logged. Only a test's own call (StandInReady)
// gives it a service with the achievements the test names: then Init reports it ready, requests
// answer that list, and progress sent is kept per id (an achievement sent at 100 is unlocked).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AGSClient
{
    public const string NotAvailableError = "GameCircle is not available on this device";

    public static event Action ServiceReadyEvent;
    public static event Action<string> ServiceNotReadyEvent;

    private static bool _ready;

    public static void Init(bool supportsLeaderboards, bool supportsAchievements, bool supportsWhispersync)
    {
        _ready = AGSAchievementsClient.StandInAchievements != null;
        if (_ready)
        {
            Debug.Log("GameCircle: init asked; service ready");
            if (ServiceReadyEvent != null)
            {
                ServiceReadyEvent();
            }
            return;
        }

        Debug.Log("GameCircle: init asked; " + NotAvailableError);
        if (ServiceNotReadyEvent != null)
        {
            ServiceNotReadyEvent(NotAvailableError);
        }
    }

    public static bool IsServiceReady()
    {
        return _ready;
    }

    public static void SetPopUpEnabled(bool enabled)
    {
        Debug.Log("GameCircle: pop-ups " + (enabled ? "on" : "off"));
    }

    #region stand-in

    /// <summary>
    /// The device has GameCircle, whose service holds these achievements; Init makes it ready.
    /// </summary>
    public static void StandInReady(params AGSAchievement[] achievements)
    {
        AGSAchievementsClient.StandInAchievements = new List<AGSAchievement>(achievements);
    }

    /// <summary>
    /// Back to a device without GameCircle, with no listeners and no progress kept.
    /// </summary>
    public static void StandInReset()
    {
        ServiceReadyEvent = null;
        ServiceNotReadyEvent = null;
        _ready = false;
        AGSAchievementsClient.StandInReset();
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
        if (AGSClient.IsServiceReady())
        {
            Debug.Log("GameCircle: achievements asked; " + StandInAchievements.Count + " answered");
            if (RequestAchievementsCompleted != null)
            {
                RequestAchievementsCompleted(new AGSRequestAchievementsResponse { achievements = new List<AGSAchievement>(StandInAchievements) });
            }
            return;
        }

        Debug.Log("GameCircle: achievements asked; " + AGSClient.NotAvailableError);
        if (RequestAchievementsCompleted != null)
        {
            RequestAchievementsCompleted(new AGSRequestAchievementsResponse { error = AGSClient.NotAvailableError, achievements = new List<AGSAchievement>() });
        }
    }

    public static void UpdateAchievementProgress(string achievementId, float progress)
    {
        if (AGSClient.IsServiceReady())
        {
            Debug.Log("GameCircle: achievement " + achievementId + " progress " + progress);
            StandInProgress[achievementId] = progress;
            AGSAchievement achievement = StandInAchievements.Find(a => a.id == achievementId);
            if (achievement != null)
            {
                achievement.progress = progress;
                achievement.isUnlocked |= progress >= 100f;
            }
            if (UpdateAchievementCompleted != null)
            {
                UpdateAchievementCompleted(new AGSUpdateAchievementResponse());
            }
            return;
        }

        Debug.Log("GameCircle: achievement " + achievementId + " progress " + progress + " asked; " + AGSClient.NotAvailableError);
        if (UpdateAchievementCompleted != null)
        {
            UpdateAchievementCompleted(new AGSUpdateAchievementResponse { error = AGSClient.NotAvailableError });
        }
    }

    #region stand-in

    /// <summary>
    /// The service's achievements; null on a device without GameCircle.
    /// </summary>
    public static List<AGSAchievement> StandInAchievements { get; internal set; }

    /// <summary>
    /// The last progress sent for each achievement id.
    /// </summary>
    public static readonly Dictionary<string, float> StandInProgress = new Dictionary<string, float>();

    public static void StandInReset()
    {
        RequestAchievementsCompleted = null;
        UpdateAchievementCompleted = null;
        StandInAchievements = null;
        StandInProgress.Clear();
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
