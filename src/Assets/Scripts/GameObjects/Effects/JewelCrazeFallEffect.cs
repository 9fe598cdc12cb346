/*
 * Moves a particle effect from a start to a target position with iTween after a 0.1 s delay, and
 * calls TargetReached once its timer passes the movement time plus 1 s.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.GameObjects.Effects
{
    public class JewelCrazeFallEffect : MonoBehaviour
    {
        private const float DelayBeforeDestroy = 1f;
        private const float DelayBeforeStart = 0.1f;
        [SerializeField] private ParticleSystem _particleSystem;

        private Vector3 _targetPosition;
        private float _movingTime;
        private float _currentTime;

        public Action<MonoBehaviour> TargetReached;
        private bool _targetReached;

        private void Awake()
        {
            
        }

        private void Update()
        {
            _currentTime += Time.deltaTime;

            if (_currentTime >= _movingTime + DelayBeforeDestroy)
            {
                if (TargetReached != null)
                {
                    TargetReached(this);
                }
            }
        }

        public void Initialize(Vector3 startPos, Vector3 targetPos, float time = 0.5f)
        {
            _targetPosition = targetPos;
            // The start delay is taken out of the total, so the default 0.5 gives 0.4 s of
            // movement and the handler condition is first met at 1.4 s.
            _movingTime = time - DelayBeforeStart;

            gameObject.transform.position = startPos;
        }

        public void Play()
        {
            _particleSystem.Play();
            StartCoroutine(Moving());
        }

        private IEnumerator Moving()
        {
            yield return new WaitForSeconds(DelayBeforeStart);
            iTween.MoveTo(gameObject, iTween.Hash("x", _targetPosition.x, "y", _targetPosition.y, "z", _targetPosition.z,
                 "time", _movingTime, "easetype", iTween.EaseType.easeInOutQuad));
        }
    }
}
