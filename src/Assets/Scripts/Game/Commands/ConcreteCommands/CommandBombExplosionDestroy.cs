/*
 * Carries out a bomb power-up hit in the same order as the arrow command. Targets come from
 * PlayHelper for a bomb of the context color at StartPoint. A supervisor coroutine then waits the
 * optional delay, raises the static BombExplosionEvent, spawns the explosion effect, and damages
 * each target and the bomb's own cell. It raises StartExplosionEvent and, 0.4 s later, removes the
 * effect and raises EndCommandEvent.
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
    class CommandBombExplosionDestroy : BaseFlashCommand
    {
        private readonly SimpleContext _explosionContext;
        private readonly IObjectStorage<BaseGameObject> _objectsStorage;

        private System.Collections.Generic.List<Shared.Point> _pointsForDestroy;

        public CommandBombExplosionDestroy(SimpleContext explosionContext, Shared.Point startPoint,
                                              ICellSuperVisor cellSuperVisor)
            : base(cellSuperVisor)
        {
            _explosionContext = explosionContext;
            _objectsStorage = cellSuperVisor.ObjectStorage;

            StartPoint = startPoint;
        }

        public delegate void BombExposionDelegate();

        /// <summary>
        /// Shared by all bomb commands and carries no data; listeners learn only that some bomb
        /// went off.
        /// </summary>
        public static event BombExposionDelegate BombExplosionEvent;
        private void OnBombExploded()
        {
            if (BombExplosionEvent != null)
            {
                BombExplosionEvent();
            }
        }

        public override void Execute()
        {
            // Computed before the coroutine starts, so a delay does not change which cells are
            // hit.
            _pointsForDestroy = _CellSuperVisor.PlayHelper
                    .GetNeighboursDataForPowerUp(StartPoint, ObjectTypeEnum.PowerUpBomb,
                                                  _explosionContext.Color);
            _CellSuperVisor.StartCoroutine(DestroyObjects());
        }

        IEnumerator DestroyObjects()
        {
            if (_explosionContext.IsWithDelayExecute)
            {
                yield return new WaitForSeconds(_explosionContext.Delay);
            }

            OnBombExploded();

            //spawn explosion
            var explosionType =
                new ResourceIdentifier(ObjectTypeEnum.EffectPowerUpBombExplosion,
                                        _explosionContext.Color);
            BaseGameObject explosionEffect;
            _objectsStorage.AddGameObject(explosionType, StartPoint, out explosionEffect, false);

            //destroy target objects
            foreach (Shared.Point point in _pointsForDestroy)
            {
                DestroyObject(point);
            }
            //bomb will disappear here (but not destroyed by worker, so animations won't play)
            _CellSuperVisor.Container[StartPoint.X, StartPoint.Y].DamageGamePlayObject();


            // Raised after every target has gone through DestroyObject, so a CommandsParallelPack
            // counting explosion starts sees this bomb as started only after its targets were
            // processed.
            OnStartExplosionEvent();

            // The end event comes 0.4 s after the explosion start plus any delay; a pack waiting
            // on this command stays busy for that time.
            yield return new WaitForSeconds(0.4f);

            explosionEffect.DestroyObject();
            NotifyEndcommand();
        }

        

        private void NotifyEndcommand()
        {
            OnChanged("End Explosion Command", StartPoint);
        }
    }
}
