using System.Collections;
using Assets.Scripts.Configuration;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GameObjects.BaseGameObjects
{
    /// <summary>
    /// Dirt to dig through, with a level from 1 to 3 that drops by one on each damage and shows a
    /// matching texture. Each damage scores by the level left; at level 0 it is gone.
    /// </summary>
    public class Dirt : Obstacle
    {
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
            // info must be a boxed int: the number of hits the dirt takes.
            _level = (int)info;
            UpdateTexture();
        }

        public override void DamageObject()
        {
            OnChanged("Game Object Damage processing started");
            UnitySingleton<AudioManager>.Instance.PlaySoundDamage(ObjectTypeEnum.ObstacleDigging, null);
            _level--;
            if (_level <= 0)
            {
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
            // The dirt is hidden at once while the effect plays, and the effect is removed only
            // after scores and destroy finish.
            GetComponent<Renderer>().enabled = false;
            var destroyAnimation = Instantiate(PoolManager.Instance.GetInstanceByType(ObjectTypeEnum.EffectDiggingDestroy)) as GameObject;
            destroyAnimation.transform.position = transform.position - new Vector3(0, 0, 3);
            yield return StartCoroutine(ShowScoresAndDestroy());
            DestroyObject(destroyAnimation);
        }

        private IEnumerator StartDamageAnimation()
        {
            var damageAnimation = Instantiate(PoolManager.Instance.GetInstanceByType(ObjectTypeEnum.EffectDiggingDamage)) as GameObject;
            damageAnimation.transform.position = transform.position - new Vector3(0, 0, 3);
            ShowScores();
            yield return new WaitForSeconds(0.4f);
            DestroyObject(damageAnimation);
            OnChanged("Game Object Damage processing completed");
        }

        /// <summary>
        /// Level 1 shows the first texture, 2 the second, 3 or more the third.
        /// </summary>
        private void UpdateTexture()
        {
            int index = Mathf.Clamp(_level - 1, 0, Strings.UriResourceDirtLevels.Length - 1);
            GetComponent<Renderer>().material.mainTexture = ResourceHelper.Load(Strings.UriResourceDirtLevels[index]) as Texture2D;
        }
    }
}
