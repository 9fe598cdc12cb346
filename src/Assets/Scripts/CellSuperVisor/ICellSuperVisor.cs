/*
 * Contract for the board supervisor. It exposes the cell Container, the object storage, the
 * scorer, the data provider, the gameplay workers and a PlayHelper that works over them. Changes
 * go out through the Changed, UpdateChanged and PreUpdateChanged events. Subscribe and Unsubscribe
 * come as a pair, and an Unsubscribe overload targets a single position. The tracked points,
 * tracked objects and track color are settable state that any holder of this interface can read or
 * replace.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.CellSuperVisor
{
    internal interface ICellSuperVisor
    {
        event EventHandler<Assets.Scripts.Shared.BaseGameObjectEventArgs> Changed;
        event EventHandler UpdateChanged;
        event EventHandler PreUpdateChanged;


        void DestroyInstance();

        /// <summary>
        /// Has the shape of an event handler, so it can be attached directly to events that carry
        /// EventArgsGeneric&lt;object&gt;.
        /// </summary>
        void OnChangedCallBack(object sender,
            Assets.Scripts.Shared.EventArgsGeneric<object> eventArgsGeneric);

        /// <summary>
        /// position and gemObjectSender default to null, so a caller can report a change with only
        /// the event string.
        /// </summary>
        void OnChanged(string eventInfo,
            Assets.Scripts.Shared.Point position = null,
            Assets.Scripts.GameObjects.BaseGameObjects.BaseGameObject gemObjectSender = null);

        Assets.Scripts.Shared.GridDimension GridDimension { get; }

        void PreUpdateManage();

        Assets.Scripts.Shared.GamePlayMode PlayMode { get; set; }

        void Subscribe();

        void Unsubscribe();

        void Unsubscribe(Assets.Scripts.Shared.Point position);

        bool IsGameFeatureParticipate(Assets.Scripts.Shared.GameFeatureTypeEnum featureType);

        List<Assets.Scripts.Shared.Point> TrackedPoints { get; set; }

        List<Assets.Scripts.GameObjects.BaseGameObjects.BaseGameObject> TrackedObjects { get; set; }

        Assets.Scripts.Shared.ColorEnum TrackColor { get; set; }

        Assets.Scripts.CellSuperVisor.Cell[,] Container { get; }

        Assets.Scripts.Interfaces.IObjectStorage<Assets.Scripts.GameObjects.BaseGameObjects.BaseGameObject> ObjectStorage { get; }

        bool IsWorkersActive();

        bool IsWorkersInWork();

        Assets.Scripts.Game.DataProvider.DataProvider DataProvider { get; }

        bool IsActiveObjects { get; }

        Scorer<Assets.Scripts.GameObjects.BaseGameObjects.BaseGameObject> Scorer { get; }

        /// <summary>
        /// Lets holders of this interface run IEnumerator routines such as the PlayHelper waits as
        /// Unity coroutines.
        /// </summary>
        UnityEngine.Coroutine StartCoroutine(System.Collections.IEnumerator routine);

        /// <summary>
        /// A worker can be looked up by a runtime Type value or, in the next overload, by a generic
        /// type argument.
        /// </summary>
        Assets.Scripts.Interfaces.IParticipate GetWorkerByType(Type type);

        Assets.Scripts.Interfaces.IParticipate GetWorkerByType<T>();

        IEnumerable<Game.GameplayWorkers.BaseWorker> GetWorkers();

        bool IsClosedUpdate { get; set; }

        bool IsComboMode { get; set; }

        void BlockMouse();

        void UnBlockMouse();

        Assets.Scripts.CellSuperVisor.Helpers.IGamePlayHelper<Assets.Scripts.GameObjects.BaseGameObjects.BaseGameObject>
            PlayHelper { get; }

        Assets.Scripts.Shared.GamePlayActMode PlayActMode { get; }

        void StopGameplayActMovements();

        void SetUndefinedActMode();

        Assets.Scripts.Shared.UpdateModeEnum UpdateMode { get; set; }

        Assets.Scripts.Game.LevelTarget.BaseLevelTarget LevelTarget { get; set; }

        void ShowPopupLose();
    }
}
