/*
 * Supplies fixed data for flying effects: a holder for a start delay, a destroy delay and a
 * movement time, the preset for the jewel-craze fall effect, and per-location Resources prefab
 * paths and timing presets for dragon attacks. EffectsManager pairs the prefab path for a dragon's
 * location with the timing preset for the same location when it plays an attack. Every getter
 * builds a fresh parameter object, so callers may change what they receive.
 */
using Assets.Scripts.Game;
using UnityEngine;

namespace Assets.Scripts.GameObjects.Effects
{
    public class EffectsHelper
    {
        public class FlyingEffectParameters
        {
            public float DelayBeforeStart;
            public float DelayBeforeDestroy;
            public float MovementTime;

            public FlyingEffectParameters(float delayBeforeStart, float delayBeforeDestroy, float movementTime) 
            {
                DelayBeforeStart = delayBeforeStart;
                DelayBeforeDestroy = delayBeforeDestroy;
                MovementTime = movementTime;
            }

            /// <summary>
            /// All three values start at 0, which is what callers get for any location without a
            /// preset.
            /// </summary>
            public FlyingEffectParameters() 
            {
                DelayBeforeStart = 0f;
                DelayBeforeDestroy = 0f;
                MovementTime = 0f;
            }
        }

        /// <summary>
        /// The effect starts after 0.01 s, moves for 0.3 s and is kept 1 s more before destruction.
        /// </summary>
        public static FlyingEffectParameters GetJawelCrazeFallEffectParameters()
        {
            FlyingEffectParameters effectParameters = new FlyingEffectParameters();

            effectParameters.DelayBeforeDestroy = 1f;
            effectParameters.DelayBeforeStart = 0.01f;
            effectParameters.MovementTime = 0.3f;

            return effectParameters;
        }

        /// <summary>
        /// Paths are relative to a Resources folder and are passed to Resources.Load by
        /// EffectsManager; a location not listed returns string.Empty.
        /// </summary>
        public static string GetEffectByDragonType(WorldLocationType type)
        {
            switch (type)
            {
                case WorldLocationType.Forest:
                    return "Prefabs/Effects/DragonAttackEffects/ForestDragonAttackEffect";
                case WorldLocationType.Water:
                    return "Prefabs/Effects/DragonAttackEffects/WaterDragonAttackEffect";
                case WorldLocationType.Underground:
                    return "Prefabs/Effects/DragonAttackEffects/UndergroundDragonAttackEffect";
                case WorldLocationType.Lava:
                    return "Prefabs/Effects/DragonAttackEffects/LavaDragonAttackEffect";
                case WorldLocationType.Air:
                    return "Prefabs/Effects/DragonAttackEffects/AirDragonAttackEffect";
                default:
                    return string.Empty;
            }
        }

        public static FlyingEffectParameters GetDragonAttackEffectParametersByDragonType(WorldLocationType type)
        {
            FlyingEffectParameters effectParameters = new FlyingEffectParameters();

            // Water keeps its effect 1.5 s before destruction, Underground starts after 1.35 s and
            // moves for 0.5 s, Lava also moves for 0.5 s, and Forest and Air share 1, 1 and 0.4.
            switch (type)
            {
                case WorldLocationType.Forest:
                    effectParameters.DelayBeforeDestroy = 1f;
                    effectParameters.DelayBeforeStart = 1f;
                    effectParameters.MovementTime = 0.4f;
                    return effectParameters;
                case WorldLocationType.Water:
                    effectParameters.DelayBeforeDestroy = 1.5f;
                    effectParameters.DelayBeforeStart = 1f;
                    effectParameters.MovementTime = 0.4f;
                    return effectParameters;
                case WorldLocationType.Underground:
                    effectParameters.DelayBeforeDestroy = 1f;
                    effectParameters.DelayBeforeStart = 1.35f;
                    effectParameters.MovementTime = 0.5f;
                    return effectParameters;
                case WorldLocationType.Lava:
                    effectParameters.DelayBeforeDestroy = 1f;
                    effectParameters.DelayBeforeStart = 1f;
                    effectParameters.MovementTime = 0.5f;
                    return effectParameters;
                case WorldLocationType.Air:
                    effectParameters.DelayBeforeDestroy = 1f;
                    effectParameters.DelayBeforeStart = 1f;
                    effectParameters.MovementTime = 0.4f;
                    return effectParameters;
                // Unlisted locations get the all-zero parameters from the parameterless
                // constructor.
                default:
                    return effectParameters;
            }
        }
    }
}
