/*
 * Turns power-up activations into explosion commands and reports when they have finished. Every
 * Process overload ends in ConfigureAndRunCommand, which skips a point already in SpecialPoints,
 * builds a bomb, arrow or prism command from a SimpleContext, adds it to one shared parallel pack
 * and executes it at once. When the pack raises CommandsCompleted, the worker resets its flags and
 * state and raises "Worker actions completed", which the combo workers wait on. In the PowerUps
 * act mode it also plays each power-up's sound and asks for custom update to be opened.
 */
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Game.Commands.ConcreteCommands;
using Assets.Scripts.Game.Commands.Contexts;
using Assets.Scripts.Game.Commands.Infrastructure;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Shared;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.GameplayWorkers.PowerUps
{
    /// <summary>
    /// WorkerPowerUps processes all tab actions of power ups 
    /// and prepares them for processing in double bomb worker or double prim worker
    /// </summary>
    internal class WorkerPowerUps : BaseWorker
    {
        /// <summary>
        /// Field for tracking color for color bomb combos
        /// </summary>
        private ColorEnum _trackColor;
        /// <summary>
        /// True while a CheckStateCoroutine is pending, so several unknown power-up types in one
        /// frame start only one check.
        /// </summary>
        private bool _checkActivityStarted;

        /// <summary>
        /// One pack holds every command this worker starts, and its CommandsCompleted is treated as
        /// the end of all of the worker's work, not of one command.
        /// </summary>
        private readonly CommandsParallelPack _commandsPack;

        #region Init

        public WorkerPowerUps(ICellSuperVisor cellSuperVisor)
            : base(cellSuperVisor)
        {
            // Created and subscribed once here, so the pack and both callbacks live as long as the
            // worker.
            _commandsPack = new CommandsParallelPack();
            _commandsPack.CommandsCompleted += CommandsPackCompletedCallback;
            _commandsPack.ExplosionStarted += CommandsExplosionStartedCallback;
        }

        #endregion

        /// <summary>
        /// This method may be overriden in descendant workers. The subscriptions are made with it in the base class
        /// Now it does nothing
        /// </summary>
        protected override void UpdateChangedCallBack(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// This method overriden in the descendant. The subscriptions are made with it in the base class
        /// It must do some stuff on PreUpdate Cycle
        /// </summary>
        protected override void PreUpdateChangedCallBack(object sender, EventArgs e)
        {
            if (!CheckValidationForPreUpdate())
            {
                return;
            }
            PreUpdateManageWorker(CellSuperVisor.TrackedPoints, CellSuperVisor.TrackedObjects);
        }

        /// <summary>
        /// This worker is inactive if the game play action is not default 
        /// This worker is also inactive if specific game features are false since it could not
        /// see the powerups if they are false
        /// </summary>
        protected override bool CheckValidationForPreUpdate()
        {
            // With none of the rocket, prism or bomb features in play the worker never validates,
            // whatever the act mode.
            if (!CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithPowerUpRocket)
                && !CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithPowerUpPrism)
                && !CellSuperVisor.IsGameFeatureParticipate(GameFeatureTypeEnum.IsWithPowerUpBomb))
            {
                return false;
            }
            if (!CellSuperVisor.IsComboMode
                    && CellSuperVisor.PlayActMode == GamePlayActMode.PowerUps)
            {
                return true;
            }
            return false;
        }

        protected override void PreUpdateManageWorker(List<Point> trackedPoints, List<BaseGameObject> trackedObjects)
        {
            //this activates worker
            SetDefaultState();

            // Pre-update only marks the worker busy when at least one tracked object is in the
            // PowerUps group; commands start only through the Process methods.
            List<BaseGameObject> powerUps = Helper.FindAll(trackedObjects
                                            ,objectToTest => objectToTest.ObjectGroup == ObjectGroupEnum.PowerUps);
            //obtain tracking color for case of color bomb
            _trackColor = ObjectTracker.Instance.TrackColor;
            if (powerUps.Count > 0)
            {
                IsInWork = true;
            }
        }

        public void Process(List<BaseGameObject> powerUps)
        {
            foreach (BaseGameObject powerUp in powerUps)
            {
                Process(powerUp);
            }
        }

        public void Process(BaseGameObject powerUp, float delayTime = 0)
        {
            // Reads whatever is now in the cell at the power-up's coordinates rather than the
            // object passed in, so an empty cell makes the call do nothing. Prisms use the color
            // captured at pre-update, others their own color, and only prisms destroy neighbor
            // obstacles.
            BaseGameObject powerUpNode = CellSuperVisor.Container[powerUp.CoordinateX, powerUp.CoordinateY].GamePlayObject;

            if (powerUpNode != null) //means fire case for GameModeBlockFallOut
            {
                ColorEnum color = powerUpNode.ObjectType == ObjectTypeEnum.PowerUpPrism ? _trackColor : powerUpNode.Color;
                ConfigureAndRunCommand(powerUp.Coordinates, powerUpNode.ObjectType, color, delayTime, powerUpNode.ObjectType == ObjectTypeEnum.PowerUpPrism);
            }
        }

        public void Process(Point powerUpPoint, ObjectTypeEnum powerUpType, ColorEnum color, float delayTime = 0)
        {
            ConfigureAndRunCommand(powerUpPoint, powerUpType, color, delayTime, powerUpType == ObjectTypeEnum.PowerUpPrism);
        }

        /// <summary>
        /// The point is removed from SpecialPoints before each color, so the duplicate guard in
        /// ConfigureAndRunCommand does not reject later colors; for example two colors at one point
        /// give two prism commands.
        /// </summary>
        public void ProcessPrismMultipleColor(Point powerUpPoint, List<ColorEnum> colors, bool destroyNeighborObstacles)
        {
            foreach (ColorEnum color in colors)
            {
                SpecialPoints.Remove(powerUpPoint);
                ConfigureAndRunCommand(powerUpPoint, ObjectTypeEnum.PowerUpPrism, color, 0, destroyNeighborObstacles);
            }
        }

        /// <summary>
        /// Same loop as the prism version, but neighbor obstacles are destroyed only when the type
        /// is a prism.
        /// </summary>
        public void ProcessWithMultipleColor(Point powerUpPoint, ObjectTypeEnum powerUpType, List<ColorEnum> colors)
        {
            foreach (ColorEnum color in colors)
            {
                SpecialPoints.Remove(powerUpPoint);
                ConfigureAndRunCommand(powerUpPoint, powerUpType, color, 0, powerUpType == ObjectTypeEnum.PowerUpPrism);
            }
        }

        private void ConfigureAndRunCommand(Point keyPoint, ObjectTypeEnum powerUpType, ColorEnum color, float delayTime,
            bool destroyNeighborObstacles)
        {
            // A point already handled yields no second command until it is removed from
            // SpecialPoints.
            if (SpecialPoints.Contains(keyPoint))
            {
                return;
            }
            SpecialPoints.Add(keyPoint);

            SimpleContext simpleContext = new SimpleContext(_GridDimension, color, delayTime, destroyNeighborObstacles);
            IFlashCommand command;
            switch (powerUpType)
            {
                case ObjectTypeEnum.PowerUpBomb:
                    command = new CommandBombExplosionDestroy(simpleContext, keyPoint, CellSuperVisor);
                    break;
                case ObjectTypeEnum.PowerUpArrow:
                    command = new CommandArrowExplosionDestroy(simpleContext, keyPoint, CellSuperVisor); 
                    break;
                case ObjectTypeEnum.PowerUpPrism:
                    command = new CommandPrismExplosionDestroy(simpleContext, keyPoint, CellSuperVisor);
                    break;
                // An unknown type starts no command; the check a frame later lets the completion
                // callback still run when the pack has nothing to do. The point stays recorded in
                // SpecialPoints.
                default:
                {
                    if (!_checkActivityStarted)
                    {
                        CellSuperVisor.StartCoroutine(CheckStateCoroutine());
                        _checkActivityStarted = true;
                    }
                    return;
                }
            }

            // The command joins the pack before Execute, so the pack tracks it from its start.
            IsInWork = true;
            _commandsPack.AddCommand(command);
            command.Execute();
            // Sounds play here only in the PowerUps mode; the combo workers play their own.
            if (CellSuperVisor.PlayActMode == GamePlayActMode.PowerUps)
            {
                CellSuperVisor.StartCoroutine(PlaySound(powerUpType, delayTime));   
            }
        }

        private IEnumerator CheckStateCoroutine()
        {
            // Waiting one frame lets commands started in the same frame make the pack busy before
            // it is checked.
            yield return null;
            if (!_commandsPack.IsBusy)
            {
                CommandsPackCompletedCallback(null, null);
            }
            _checkActivityStarted = false;
        }

        private IEnumerator PlaySound(ObjectTypeEnum powerUpType, float time)
        {
            yield return new WaitForSeconds(time);
            UnitySingleton<AudioManager>.Instance.PlaySoundDamage(powerUpType);
        }

        /// <summary>
        /// "Open CustomUpdate after Swipe" is raised only in the PowerUps mode, while "Worker
        /// actions completed" is always raised, which is what the combo workers listen for.
        /// </summary>
        private void CommandsPackCompletedCallback(object sender, EventArgs e)
        {
            IsActive = false;
            IsInWork = false;

            SetDefaultState();

            if (CellSuperVisor.PlayActMode == GamePlayActMode.PowerUps)
            {
                OnChanged("Open CustomUpdate after Swipe", null);    
            }
            OnChanged("Worker actions completed", null);
        }

        /// <summary>
        /// Passes the pack's explosion start on to this worker's listeners as its own message.
        /// </summary>
        private void CommandsExplosionStartedCallback(object sender, EventArgs e)
        {
            OnChanged(EventMessages.EventPowerUpsExplosionStarted, null);
        }

    }
}
