/*
 * Gathers event name strings in one static class, grouped by comment headers into object events,
 * combined and cross-combined object events, and game events. It holds no logic or state. The
 * values are plain readable text, and the only members that are not const are the
 * tutorial-completed and power-ups-explosion names.
 */
using System;

namespace Assets.Scripts.Shared
{
    /// <summary>
    /// Const text is copied into referencing code when that code is compiled, so changing a value
    /// needs the referencing code rebuilt. The two static fields are instead read at run time.
    /// </summary>
    static public class EventMessages
    {
        //Objects
        public const string EventTrackStartWork = "Track Start Work Event";
        public const string EventTrackStopWork = "Track Stop Work Event";
        public const string EventMovementStopInternalUsing = "Movement stop but workers probably still work";
        public const string EventAddGameObject = "Add Game Object Event";
        public const string EventRemoveGameObject = "Remove Game Object Event";
        public const string EventJumpBeforeFalling = "Jump Before Falling";
        public const string EventMoveBottomEnd = "Move Bottom End Event";
        /// <summary>
        /// The text speaks of a gem while the name says base game object; code should refer to the
        /// constant rather than repeat its literal text.
        /// </summary>
        public const string EventStopEffectAtBaseGameObject = "Stop Effect At Gem Event";
        public const string EventMoveToPositionEnd = "Move To Position End";
        public const string EventStartMoveGameObject = "Start Move Game Object";
        public const string EventStopMoveGameObject = "Stop Move Game Object";
        public const string EventMoveToTrackPointEnd = "Game Object moved to point at own track list";
        public const string EventBoostApplyed = "Game boost applyed";
        public const string EventStopOwnListWorker = "Stop Own Worker";
        public const string EventStartOwnListWorker = "Start Own Track List Worker";
        public const string EventGameObjectDestroyed = "Game Object Destroyed Event";
        public const string EventGameObjectDamageStarted = "Game Object Damage processing started";
        public const string EventGameObjectDamageCompleted = "Game Object Damage processing completed";
        public const string EventGameObjectScoresAdd = "Game Object scoress added event";
        public const string EventSlimeReproductionCompleted = "Slime reproduction animation completed";
        public const string EventGameObjectCollected = "Game Object collected Event";
        public const string EventDragonlingCaptureCompleted = "Dragonling capture animation completed";
        public const string EventDragonlingTurnEffectCompleted = "Dragonling turn effect completed";
        public const string EventVolcanoEjectEffectCompleted = "Volcano eject fire effect completed";
        public const string EventObjectAddedToTrack = "Object Added To Track";
        public const string EventObjectRemoveFromTrack = "Object Removed from Track";
        public const string EventWorkerCompleted = "Worker actions completed";
        //--CombinedObjects
        public const string EventRequireOpenUpdateAtDoubleBombCombo = "Open CustomUpdate after double Bombs combo processing";
        public const string EventRequireOpenUpdateAtDoublePrismCombo = "Open CustomUpdate after Double Bash";
        public const string EventRequireOpenUpdateAtDoubleArrowCombo = "Open CustomUpdate after Double Throw";
        public const string EventRequireOpenUpdateAtPowerUpsMode = "Open CustomUpdate after Swipe";
        //--CrossCombinedObjectsTogether
        public const string EventRequireOpenUpdateAtArrowBombCombo = "Open CustomUpdate after Sword Throw";
        public const string EventRequireOpenUpdateAtBombPrismCombo = "Open CustomUpdate after Sword Bash";
        public const string EventRequireOpenUpdateAtArrowPrismCombo = "Open CustomUpdate after Knife Bash";

        //Game
        public const string EventStopGamePlayAct = "Stop Game Play Act";
        public const string EventGameStarted = "Game started event";
        public const string EventGameScreenScrollingStarted = "Game screen scrolling started event";
        public const string EventGameScreenScrolled = "Game screen scroll completed event";
        public const string EventGameObjectsReshuffled = "Game objects reshuffle completed event";
        /// <summary>
        /// This is a static field rather than a const, so it can be reassigned at run time and its
        /// value is not substituted into callers at compile time.
        /// </summary>
        public static string EventTutorialCompleted = "Tutorial Completed Event";
        public const string EventStopTimerForPlayers = "Stop Timer For Animated Players";
        /// <summary>
        /// Also a static field, like the tutorial name above.
        /// </summary>
        public static string EventPowerUpsExplosionStarted = "Power Ups Explosion Started";

    }

}
