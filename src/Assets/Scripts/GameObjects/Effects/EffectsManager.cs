/*
 * Launches particle effects that fly between HUD elements and the game board and deletes them when
 * they arrive. Each launch loads a prefab from Resources, initializes its ParticleFlyingEffect
 * with start, target and timing parameters, records it in a static list and subscribes
 * DeleteEffect to TargetReached. Positions cross between the HUD camera and the main camera by way
 * of viewport coordinates. The jewel-craze fall starts at the HUD moves counter and ends at a
 * board object; the dragon attack starts at a dragon and ends at the HUD player-hit marker.
 */
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game;
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.GameObjects.BaseGameObjects;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.GameObjects.Effects
{
    public class EffectsManager
    {
        /// <summary>
        /// Effects flying from another cameres
        /// </summary>
        private static List<MonoBehaviour> _effects;

        static EffectsManager()
        {
            _effects = new List<MonoBehaviour>();
        }

        public static void PlayJewelCrazeFallEffect(GameObject targetObject)
        {
            // The start point is the HUD moves counter, read from the current level target.
            ICellSuperVisor cellSuperVisor = CellSuperVisor.CellSuperVisor.Instance;
            BaseLevelTarget level = cellSuperVisor.LevelTarget;

            Vector3 fromPosition = level.HudController.MovesContent.gameObject.transform.position;
            PlayJewelCrazeFallEffect(fromPosition, targetObject.transform.position); 
        }

        private static void PlayJewelCrazeFallEffect(Vector3 startPos, Vector3 targetPos)
        {
            string path = "Prefabs/Effects/JewelCrazeFallEffect";

            GameObject effectObject = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>(path));

            ParticleFlyingEffect effect = effectObject.GetComponent<ParticleFlyingEffect>();
            effect.Initialize(startPos, targetPos, EffectsHelper.GetJawelCrazeFallEffectParameters());
            
            // Here the effect's own position is converted from the HUD camera to the main camera
            // after Initialize, while the dragon attack converts its target position instead.
            effect.transform.position = GetNewPosition(effect.transform.position, "HudCamera", "MainCamera");
            effect.TargetReached += DeleteEffect;
            _effects.Add(effect);

            effect.Play();
        }

        public static void PlayDragonAttackEffect(BaseGameObject dragon)
        {
            // Objects that are not Dragon instances are ignored and no effect is created.
            Dragon dragonAtack = dragon as Dragon;

            if (dragonAtack != null)
            {
                ICellSuperVisor cellSuperVisor = CellSuperVisor.CellSuperVisor.Instance;
                BaseLevelTarget level = cellSuperVisor.LevelTarget;

                Vector3 targetPos = level.HudController.PlayerHitEffect.transform.position;
                PlayDragonAttackEffect(dragonAtack.transform.position, targetPos, dragonAtack.DragonType);
            }
        }

        private static void PlayDragonAttackEffect(Vector3 startPos, Vector3 targetPos, WorldLocationType dragonType)
        {
            string path = EffectsHelper.GetEffectByDragonType(dragonType);

            GameObject effectObject = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>(path));

            targetPos = GetNewPosition(targetPos, "HudCamera", "MainCamera");

            ParticleFlyingEffect effect = effectObject.GetComponent<ParticleFlyingEffect>();
            effect.Initialize(startPos, targetPos, EffectsHelper.GetDragonAttackEffectParametersByDragonType(dragonType));
            effect.TargetReached += DeleteEffect;
            _effects.Add(effect);

            effect.Play();
        }

        private static void DeleteEffect(MonoBehaviour effect)
        {
            // The Contains check makes a repeated TargetReached for the same effect do nothing,
            // since the first call removes it from the list.
            if (_effects.Contains(effect))
            {
                GameObject.Destroy(effect.gameObject);
                _effects.Remove(effect);
            }

            effect = null;
        }

        private static Vector3 GetNewPosition(Vector3 oldPos, string outCamera, string inCamera)
        {
            Vector3 newPos = new Vector3();

            // Both cameras are looked up by tag on every call.
            Camera cameraFrom = GameObject.FindGameObjectWithTag(outCamera).GetComponent<Camera>();
            Camera cameraTo = GameObject.FindGameObjectWithTag(inCamera).GetComponent<Camera>();

            newPos = ConvertVectorBetweenCameras(cameraFrom, cameraTo, oldPos);
            newPos.z = oldPos.z;

            return newPos;
        }

        private static Vector3 ConvertVectorBetweenCameras(Camera outCamera, Camera inCamera, Vector3 vector)
        {
            // A point at the centre of the HUD camera's view gives viewport (0.5, 0.5, d), which
            // maps to the centre of the main camera's view at depth d; GetNewPosition then
            // restores the original z.
            Vector3 positionInViewPort = outCamera.WorldToViewportPoint(vector);
            Vector3 worldVector = inCamera.ViewportToWorldPoint(positionInViewPort);

            return worldVector;
        }
    }
}
