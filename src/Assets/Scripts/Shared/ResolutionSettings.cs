using UnityEngine;

namespace Assets.Scripts.Shared
{
    /// <summary>
    /// The screen resolution the game runs at; the debug resolution popup reads and changes it.
    /// </summary>
    public static class ResolutionSettings
    {
        public static int Width
        {
            get { return Screen.width; }
        }

        public static int Height
        {
            get { return Screen.height; }
        }

        public static void SetResolution(int width, int height, bool fullScreen)
        {
            Screen.SetResolution(width, height, fullScreen);
        }
    }
}
