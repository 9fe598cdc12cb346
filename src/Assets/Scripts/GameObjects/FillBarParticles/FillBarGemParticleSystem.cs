/*
 * Exposes the colored particle system assigned in the inspector so other code can reach it.
 */
using UnityEngine;

namespace Assets.Scripts.GameObjects.FillBarParticles
{
    public class FillBarGemParticleSystem : MonoBehaviour
    {
        [SerializeField] private ParticleSystem ColoredParticleSystem;

        public ParticleSystem GetColoredParticleSystem()
        {
            return ColoredParticleSystem;
        }
    }
}
