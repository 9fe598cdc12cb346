/*
 * Reads Android's secure "android_id" setting over the Java bridge by going from the current
 * UnityPlayer activity to its content resolver, then calling Settings.Secure.getString.
 */
using UnityEngine;

namespace Assets.Scripts.Infinario
{
  internal class UniqueUserIdHelper
  {

    /// <summary>
    /// Returns unique user id.
    /// </summary>
    public static string GetUserID()
    {
      AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
      AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
      AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
      // "$" is the JNI form of a nested class name, here Secure inside Settings.
      AndroidJavaClass secureSettings = new AndroidJavaClass("android.provider.Settings$Secure");
      string userId = secureSettings.CallStatic<string>("getString", contentResolver, "android_id");
      return userId;
    }
  }
}
