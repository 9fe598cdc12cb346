/*
 * Waits for a group of game objects to each raise one chosen Changed message and raises Completed
 * when the last of them has. AddObject subscribes to each object, the handler drops an object from
 * the list when its message matches, and IsActive stays true while any object is still awaited.
 * Clear unsubscribes the remaining objects and empties the list without raising Completed.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Game.GameplayWorkers.Strategy.Classes
{
    internal class GameObjectsPack
    {
        private readonly List<BaseGameObject> _listOfObjects;
        private string _observedEvent;

        #region Events

        public event EventHandler Completed;

        #endregion

        public GameObjectsPack(string observedEvent)
        {
            _listOfObjects = new List<BaseGameObject>();
            _observedEvent = observedEvent;
        }
        
        #region Properties

        public string ObservedEvent
        {
            get { return _observedEvent; }
        }

        public bool IsActive
        {
            get
            {
                return _listOfObjects.Count > 0;
            }
        }

        #endregion

        protected virtual void OnCompleted()
        {
            var handler = Completed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void AddObject(BaseGameObject gameObject)
        {
            _listOfObjects.Add(gameObject);
            gameObject.Changed += GameObjectOnChanged;
        }

        public void AddObjects(IEnumerable<BaseGameObject> objects)
        {
            foreach (var gameObject in objects)
            {
                AddObject(gameObject);
            }
        }

        /// <summary>
        /// Messages other than the observed one are ignored. Completed fires when the list reaches
        /// zero; with three objects it fires after the third report, and an object added twice
        /// needs two reports, since Remove takes out one entry.
        /// </summary>
        private void GameObjectOnChanged(object sender, EventArgsSimple e)
        {
            if (e.Info == _observedEvent)
            {
                _listOfObjects.Remove((BaseGameObject)sender);
                if (_listOfObjects.Count == 0)
                {
                    OnCompleted();
                }
            }
        }

        /// <summary>
        /// Only objects still in the list are unsubscribed, and Completed is not raised.
        /// </summary>
        public virtual void Clear()
        {
            foreach (var gameObject in _listOfObjects)
            {
                gameObject.Changed -= GameObjectOnChanged;
            }
            _listOfObjects.Clear();
        }
    }
}
