using UnityEngine;

namespace Assets.Scripts.Infinario
{
  /// <summary>
  /// What Infinario's session events say about the device: its platform and its model.
  /// </summary>
  internal static class InfinarioSessionHelper
  {
    /// <summary>
    /// The platform the game runs on, e.g. "Android".
    /// </summary>
    public static string GetPlatform()
    {
      return Application.platform.ToString();
    }

    public static string GetDevice()
    {
      return SystemInfo.deviceModel;
    }
  }
}
