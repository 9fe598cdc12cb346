/*
 * Carries out an arrow power-up hit. Execute asks PlayHelper which cells an arrow of the context
 * color reaches from StartPoint, then starts a coroutine on the supervisor. The coroutine waits
 * the context delay if there is one and raises the static ArrowExplosionEvent. It then spawns a
 * colored explosion effect at StartPoint, damages each target through the base DestroyObject,
 * damages the arrow's own cell and raises StartExplosionEvent. After 1.5 s it removes the effect
 * and raises EndCommandEvent.
 */
using System.Collections;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game.Commands.Contexts;
using Assets.Scripts.Game.Commands.Infrastructure;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;
using UnityEngine;
using Point = Assets.Scripts.Shared.Point;

namespace Assets.Scripts.Game.Commands.ConcreteCommands
{
    class CommandArrowExplosionDestroy : BaseFlashCommand
    {
        private readonly SimpleContext _explosionContext;
        private readonly IObjectStorage<BaseGameObject> _objectsStorage;

        private System.Collections.Generic.List<Point> _pointsForDestroy;

        public CommandArrowExplosionDestroy(SimpleContext explosionContext, Point startPoint,
                                              ICellSuperVisor cellSuperVisor)
            : base(cellSuperVisor)
        {
            _explosionContext = explosionContext;
            _objectsStorage = cellSuperVisor.ObjectStorage;

            StartPoint = startPoint;
        }

        public delegate void ArrowExposionDelegate();

        /// <summary>
        /// Static, so it is shared by every arrow command and gives listeners no sender or
        /// position; it fires once per arrow, after the delay.
        /// </summary>
        public static event ArrowExposionDelegate ArrowExplosionEvent;
        private void OnArrowExploded()
        {
            if (ArrowExplosionEvent != null)
            {
                ArrowExplosionEvent();
            }
        }

        public override void Execute()
        {
            // Targets are taken here, before any delay, so the list is fixed at Execute time even
            // if the board changes during the wait.
            _pointsForDestroy = _CellSuperVisor.PlayHelper
                    .GetNeighboursDataForPowerUp(StartPoint, ObjectTypeEnum.PowerUpArrow,
                                                  _explosionContext.Color);
            _CellSuperVisor.StartCoroutine(DestroyObjects());
        }

        IEnumerator DestroyObjects()
        {
            if (_explosionContext.IsWithDelayExecute)
            {
                yield return new WaitForSeconds(_explosionContext.Delay);
            }

            OnArrowExploded();

            //spawn explosion
            ResourceIdentifier explosionType =
                new ResourceIdentifier(ObjectTypeEnum.EffectPowerUpArrowExplosion, _explosionContext.Color);
            BaseGameObject explosionEffect;
            _objectsStorage.AddGameObject(explosionType, StartPoint, out explosionEffect, false);

            //destroy target objects
            foreach (Point point in _pointsForDestroy)
            {
                DestroyObject(point);
            }

            //arrow will disappear here (but not destroyed by worker, so animations won't play)
            var bombCell = _CellSuperVisor.Container[StartPoint.X, StartPoint.Y];
            // Damages the start cell only if it still holds an arrow, so another object that now
            // sits there is left alone.
            if (bombCell.ObjectType == ObjectTypeEnum.PowerUpArrow)
            {
                bombCell.DamageGamePlayObject();
            }

            OnStartExplosionEvent();

            // The end event comes 1.5 s after the explosion start plus any delay; a pack waiting
            // on this command stays busy for that time.
            yield return new WaitForSeconds(1.5f);

            explosionEffect.DestroyObject();
            NotifyEndcommand();
        }

        

        private void NotifyEndcommand()
        {
            OnChanged("End Explosion Command", StartPoint);
        }
    }
}
