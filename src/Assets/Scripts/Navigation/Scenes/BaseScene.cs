using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Navigation.Scenes
{
    /// <summary>
    /// Base of each scene's entry class, the behaviour on the object that a scene creates when it
    /// loads. When the scene starts it hears OnNavigatedTo with the args of the navigation that
    /// loaded it (null for a scene loaded without one, such as the first), and its BackButtonActions
    /// starts to answer the back button; OnNavigatedFrom runs when a navigation leaves it, before
    /// its objects go. A scene unsubscribes BackButtonActions in its OnNavigatedFrom.
    /// </summary>
    public abstract class BaseScene : MonoBehaviour
    {
        public abstract SceneType SceneType { get; }

        public abstract void OnNavigatedTo(NavigationArgs args);

        public virtual void OnNavigatedFrom()
        {
        }

        /// <summary>
        /// What the back button does in this scene when no popup takes it.
        /// </summary>
        public virtual void BackButtonActions()
        {
        }

        /// <summary>
        /// Runs before the scene's first frame, once the other objects of the scene have awoken.
        /// A scene that needs its own Start overrides this and calls it.
        /// </summary>
        protected virtual void Start()
        {
            NavigationArgs args = NavigationService.SceneStarted(this);
            UnitySingleton<BackButtonManager>.Instance.BackButtonAction += BackButtonActions;
            OnNavigatedTo(args);
        }
    }
}
