using Assets.Scripts.Navigation.Scenes;
using Assets.Scripts.Shared;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Navigation
{
    /// <summary>
    /// Moves the game between its scenes. Navigate tells the current scene it is left
    /// (OnNavigatedFrom), then loads the scene that the args name (the scene named after its
    /// SceneType, "Map", "Game", "DailyEvent"); the load happens at the start of the next frame, as
    /// Unity's does, and destroys the old scene's objects. When the new scene's entry starts, it
    /// takes the args here and hears OnNavigatedTo with them.
    /// </summary>
    public static class NavigationService
    {
        #region Fields

        private static BaseScene _currentScene;

        private static NavigationArgs _pendingArgs;

        #endregion

        #region Properties

        /// <summary>
        /// The type of the scene that is running, Undefined before the first scene starts.
        /// </summary>
        public static SceneType CurrentSceneType
        {
            get { return _currentScene != null ? _currentScene.SceneType : SceneType.Undefined; }
        }

        #endregion

        #region Public methods

        public static void Navigate(NavigationArgs args)
        {
            DebugLogger.Log("Navigate from " + CurrentSceneType + " to " + args.SceneType);

            if (_currentScene != null)
            {
                _currentScene.OnNavigatedFrom();
            }

            _pendingArgs = args;
            SceneManager.LoadScene(args.SceneType.ToString());
        }

        /// <summary>
        /// Called by a scene's entry when it starts: it becomes the current scene and gets the args
        /// that were navigated to it; a scene loaded without a navigation to it gets null.
        /// </summary>
        public static NavigationArgs SceneStarted(BaseScene scene)
        {
            _currentScene = scene;

            NavigationArgs args = _pendingArgs != null && _pendingArgs.SceneType == scene.SceneType ? _pendingArgs : null;
            _pendingArgs = null;

            return args;
        }

        #endregion
    }
}
