/*
 * Obstacle with a level that drops by one on each hit. Initialize sets the level from a boxed int
 * and picks a matching texture. Every hit plays a digging sound. A surviving hit updates the
 * texture, shows a damage effect and scores, and raises a completion event after 0.4 s. At zero
 * the renderer is hidden, a destroy effect plays and the piece is removed through
 * ShowScoresAndDestroy.
 */
using System.Collections;
using Assets.Scripts.Configuration;
using Assets.Scripts.Effects;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GameObjects.BaseGameObjects
{
    internal class MovingObstacle : Obstacle
    {
        /// <summary>
        /// Starts at 3 until Initialize overrides it.
        /// </summary>
        private int _level = 3;
        public int Level
        {
            get
            {
                return _level;
            }
        }

        public override void Initialize(object info)
        {
            // info must be a boxed int; any other type throws InvalidCastException.
            _level = (int)info;
            UpdateTexture();
        }

        protected override void TuneEffect()
        {
            if (MoveEffectsInstance == null)
            {
                MoveEffectsInstance = new GameObject("GemMoveEffects").AddComponent<GemMoveEffects>();
                MoveEffectsInstance.CurrentObject = this;
                Changed += MoveEffectsInstance.DoWhenObjectStopped;
                Changed += MoveEffectsInstance.DoWhenObjectStartFall;
                MoveEffectsInstance.Changed += (sender, args) =>
                {
                    OnChanged("Stop Effect At Gem Event");
                };
            }
        }


        public override void DamageObject()
        {
            OnChanged("Game Object Damage processing started");
            UnitySingleton<AudioManager>.Instance.PlaySoundDamage(ObjectTypeEnum.ObstacleDigging, null);
            _level--;
            // A level of 1 is destroyed on the next hit; e.g. starting at 3, hits take it to 2,
            // then 1, then 0, which destroys it.
            if (_level <= 0)
            {
                //animation of destroying
                State = GameObjectState.Destroying;
                StartCoroutine(StartDestroyAnimation());
            }
            else
            {
                UpdateTexture();
                StartCoroutine(StartDamageAnimation());
            }
        }

        private IEnumerator StartDestroyAnimation()
        {
            // The renderer is hidden at once, so only the effect is seen; the effect copy is
            // removed only after ShowScoresAndDestroy completes.
            GetComponent<Renderer>().enabled = false;
            GameObject destroyAnimation = Instantiate(PoolManager.Instance.GetInstanceByType(ObjectTypeEnum.EffectDiggingDestroy)) as GameObject;
            destroyAnimation.transform.position = transform.position;
            destroyAnimation.transform.position -= new Vector3(0, 0, 3);
            yield return StartCoroutine(ShowScoresAndDestroy());
            DestroyObject(destroyAnimation);
        }

        private IEnumerator StartDamageAnimation()
        {
            GameObject demageAnimation =
              Instantiate(PoolManager.Instance.GetInstanceByType(ObjectTypeEnum.EffectDiggingDamage)) as GameObject;
            demageAnimation.transform.position = transform.position;
            demageAnimation.transform.position -= new Vector3(0, 0, 3);
            // Scores are shown on every surviving hit, not only when the obstacle is destroyed.
            ShowScores();
            yield return new WaitForSeconds(0.4f);
            DestroyObject(demageAnimation);
            // Completion is raised after the 0.4 s effect, so listeners wait until the hit has
            // played out.
            OnChanged("Game Object Damage processing completed");
        }

        private void UpdateTexture()
        {
            // Levels 0 and 1 use texture entry 0, level 2 uses entry 1, and anything else, 3 and
            // above or negative, uses entry 2.
            switch (_level)
            {
                case 0:
                case 1:
                    GetComponent<Renderer>().material.mainTexture =
                        ResourceHelper.Load(Strings.UriResourceMovingObstacleLevels[0]) as Texture2D;
                    break;
                case 2:
                    GetComponent<Renderer>().material.mainTexture =
                        ResourceHelper.Load(Strings.UriResourceMovingObstacleLevels[1]) as Texture2D;
                    break;
                default:
                    GetComponent<Renderer>().material.mainTexture =
                        ResourceHelper.Load(Strings.UriResourceMovingObstacleLevels[2]) as Texture2D;
                    break;
            }
        }
        #region Public Methods and Operators

        #endregion
    }
}
