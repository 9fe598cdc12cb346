/*
 * Carries out a prism power-up hit using flying particles instead of a single blast. Execute gets
 * the target cells from PlayHelper, passing the context color and whether neighbouring obstacles
 * are included, and starts a coroutine. After the optional delay, the coroutine spawns one
 * particle per target at StartPoint and sends it to its target. Each particle, on reaching the end
 * of its move, damages the cell it stands on and is destroyed 0.5 s later. A GameObjectsPack holds
 * all the particles, and its Completed event raises both the explosion start and the end of the
 * command.
 */
using System.Collections;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game.Commands.Contexts;
using Assets.Scripts.Game.Commands.Infrastructure;
using Assets.Scripts.Game.GameplayWorkers.Strategy.Classes;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;
using UnityEngine;
using Point = Assets.Scripts.Shared.Point;

namespace Assets.Scripts.Game.Commands.ConcreteCommands
{
    class CommandPrismExplosionDestroy : BaseFlashCommand
    {
        private readonly SimpleContext _explosionContext;
        private readonly IObjectStorage<BaseGameObject> _objectsStorage;

        private System.Collections.Generic.List<Shared.Point> _pointsForDestroy;

        public CommandPrismExplosionDestroy(SimpleContext explosionContext, Shared.Point startPoint,
                                              ICellSuperVisor cellSuperVisor)
            : base(cellSuperVisor)
        {
            _explosionContext = explosionContext;
            _objectsStorage = cellSuperVisor.ObjectStorage;

            StartPoint = startPoint;
        }

        public override void Execute()
        {
            _pointsForDestroy = _CellSuperVisor.PlayHelper
                    .GetDataForPowerUpPrism(StartPoint, _explosionContext.Color,
                                            _explosionContext.DestroyNeighborObstacles);
            
            _CellSuperVisor.StartCoroutine(DestroyObjects());
        }

        IEnumerator DestroyObjects()
        {
            if (_explosionContext.IsWithDelayExecute)
            {
                yield return new WaitForSeconds(_explosionContext.Delay);
            }


            var destroyParticlesPack = new GameObjectsPack("Game Object Destroyed Event");
            destroyParticlesPack.Completed += delegate
            {
                NotifyEndcommand();
            };

            var particleType = ObjectTypeEnum.EffectPowerUpPrismExplosion;

            foreach (Shared.Point objectPoint in _pointsForDestroy)
            {
                BaseGameObject addedObject;
                _objectsStorage.AddGameObject(particleType, StartPoint, out addedObject, false);

                //make renders invisible if destroying obstacle
                ObjectGroupEnum objectGroup = _CellSuperVisor.Container[objectPoint.X, objectPoint.Y].ObjectGroupType;
                // Particles bound for obstacle or moving obstacle cells are still sent and still
                // damage their target; only their renderers are switched off, so nothing is seen
                // flying there.
                bool isObstacle = (objectGroup == ObjectGroupEnum.Obstacle) ||
                                   (objectGroup == ObjectGroupEnum.MovingObstacle);
                if (isObstacle)
                {
                    Renderer[] renderers = addedObject.gameObject.GetComponentsInChildren<Renderer>();
                    foreach (Renderer renderer in renderers)
                    {
                        renderer.enabled = false;
                    }
                }

                // Matches the exact info string from the particle, and any other Changed event is
                // ignored; the cell damaged is the particle's own Coordinates at that moment.
                addedObject.Changed += delegate(object sender, EventArgsSimple args)
                {
                    if (args.Info == "Move To Position End")
                    {
                        var particle = sender as BaseGameObject;

                        DestroyObject(particle.Coordinates);
                        _CellSuperVisor.StartCoroutine(DestroyPrismParticle(particle));
                    }
                };

                addedObject.MoveToPosition(objectPoint, MovementCharacterEnum.AutoSearchAtBottomMove);
                destroyParticlesPack.AddObject(addedObject);
            }
            //prism will disappear here (but not destroyed by worker, so animations won't play)
            _CellSuperVisor.Container[StartPoint.X, StartPoint.Y].DamageGamePlayObject();


            // With zero targets no particle is added to the pack, so the end is signalled here;
            // with no delay this happens inside Execute, before the coroutine's first yield.
            if (_pointsForDestroy.Count == 0)
            {
                NotifyEndcommand();
            }
            yield return new WaitForSeconds(0f);
        }

        IEnumerator DestroyPrismParticle(BaseGameObject particle)
        {
            yield return new WaitForSeconds(0.5f);

            particle.DestroyObject();
        }

        private void NotifyEndcommand()
        {
            // Explosion start is raised together with the end, so a pack sees both for a prism in
            // the same call.
            OnStartExplosionEvent();
            OnChanged("End Explosion Command", StartPoint);
        }
    }
}
