// Stand-in for Unity's SceneManager: loading a scene by name goes to the stand-in's scene loading,
// which loads it at the start of the next frame, as Unity's LoadScene does.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            EngineHost.RequestScene(sceneName);
        }
    }
}
