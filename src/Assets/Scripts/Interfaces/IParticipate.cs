using System;
using System.Collections.Generic;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using Assets.Scripts.Game.GameplayWorkers;

namespace Assets.Scripts.Interfaces
{
    /// <summary>
    /// IsActive follows the subscriptions, while IsInWork tells whether events are actually
    /// handled; the two can differ.
    /// </summary>
    internal interface IParticipate
    {
        event EventHandler<EventArgsGeneric<object>> Changed;
     
        /// <summary>
        /// Update and PreUpdate are subscribed and unsubscribed separately, so each needs its own
        /// unsubscribe call.
        /// </summary>
        void SubscribeUpdate();
        void SubscribePreUpdate();

        void UnSubscribeUpdate();
        void UnSubscribePreUpdate();

        bool IsActive { get; } // Работает когда активны subscribe
       
        bool IsInWork { get; } //Показывает, что служба откликается на события, который получает.
      
        BaseWorker GetWorkerByType(Type type);
        /// <summary>
        /// GetWorkerByType is offered both as a Type argument and as a generic method.
        /// </summary>
        BaseWorker GetWorkerByType<T>();

        List<Point> SpecialPoints { get; } //Some important points, should be shown by other services

        void OnChangedCallBack(object sender, EventArgsGeneric<object> eventArgsGeneric);

        /// <summary>
        /// IndependentStart takes explicit points and objects instead of waiting for events.
        /// </summary>
        void IndependentStart(List<Point> trackedPoints, List<BaseGameObject> trackedObject);
    }
}
