/*
 * Declares visual effects tied to one BaseGameObject (CurrentObject): selected, moving, falling,
 * jumping and possible-object states, mostly as start and stop pairs, with two flags that report
 * whether a fall or jump effect is running.
 */
using System;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;


namespace Assets.Scripts.Interfaces
{
    public interface IMoveEffects
    {
        event EventHandler<Shared.EventArgsSimple> Changed;


        BaseGameObject CurrentObject { get; set; }


        void StartSelectedState();

        void StopSelectedState();


        void StartAtMovingEffect(int delta);

        void StartWatchFallEffect();

        void StartWatchJumpEffect();

        void StopWatchFallEffect();


        /// <summary>
        /// Both handlers have the EventHandler&lt;EventArgsSimple&gt; signature, so they can be
        /// subscribed directly to such events.
        /// </summary>
        void DoWhenObjectStopped(object sender, Shared.EventArgsSimple eventArgsSimple);

        void DoWhenObjectStartFall(object sender, Shared.EventArgsSimple eventArgsSimple);


        bool IsUnderFallEffect { get; }

        bool IsUnderJumpEffect { get; }

        void StartFallEffectIndependently();

        void StopFallEffect();

        void StartJumpEffectIndependently();


        void StartPossibleObjectState(bool isPossibleObject);

        void StopPossibleObjectState();
    }
}
