namespace Assets.Scripts.Navigation.Scenes
{
    /// <summary>
    /// What a navigation hands to the scene it goes to. Each kind of args names its scene, so
    /// NavigationService knows which scene to load, and the new scene's OnNavigatedTo receives the
    /// args as they were given.
    /// </summary>
    public abstract class NavigationArgs
    {
        /// <summary>
        /// The scene that these args navigate to.
        /// </summary>
        public abstract SceneType SceneType { get; }
    }
}
