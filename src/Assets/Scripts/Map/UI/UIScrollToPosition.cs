/*
 * Scrolls the map's UIScroll on this object to a level: to MapManager.LastPlayLevel when
 * MapManager raises ProgressScroll, and to the highest opened level when the login state changes.
 * Init needs no setup.
 */
using Assets.Scripts.Map.Class;
using Assets.Scripts.Map.Manager;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Server;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Map.UI
{
    public class UIScrollToPosition : HelperSubscribe
    {
        public override void Init()
        {
        }

        public override void Subscribe()
        {
            MapManager.Instance.ProgressScroll += ScrollToLevel;
            ServerTools.Instance.LoginStateChanged += ScrollToMaxOpenedLevel;
        }

        public override void Unsubscribe()
        {
            MapManager.Instance.ProgressScroll -= ScrollToLevel;
            ServerTools.Instance.LoginStateChanged -= ScrollToMaxOpenedLevel;
        }

        private void ScrollToLevel()
        {
            // The UIScroll component is looked up on each event, so it must sit on this same
            // object.
            gameObject.GetComponent<Map.Camera.UIScroll>().ScrollToPosition(MapManager.Instance.LastPlayLevel);
        }

        private void ScrollToMaxOpenedLevel()
        {
            gameObject.GetComponent<Map.Camera.UIScroll>().ScrollToPosition(LevelsStorage.Instance.MaxOpenedLevel);
        }
    }
}
