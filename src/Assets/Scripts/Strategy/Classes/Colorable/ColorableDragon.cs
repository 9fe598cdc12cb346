/*
 * Colors a dragon by swapping the material on its skinned mesh for one loaded from a path built
 * from the dragon's type and the chosen color. SetColor records the color, builds the path, finds
 * the first SkinnedMeshRenderer among the dragon's children and assigns the loaded material to it.
 */
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using UnityEngine;
using Assets.Scripts.Game;
using System;

namespace Assets.Scripts.Strategy.Classes.Colorable
{
    public class ColorableDragon<T> : IColorable<T>
        where T : BaseGameObject
    {
        private readonly Dragon _dragon;

        public ColorableDragon(BaseGameObject baseObject)
        {
            // The cast gives null when the object is not a Dragon, and SetColor then fails on its
            // first use of _dragon.
            _dragon = baseObject as Dragon;
        }
        private ColorEnum _color = ColorEnum.Undefined;

        public ColorEnum GetColor()
        {
            return _color;
        }

        public void SetColor(ColorEnum color)
        {
            _color = color;
            var materialPath = this.GetMaterialPath(this._dragon.DragonType, color);
            var skinnedMesh = this._dragon.GetComponentInChildren(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
            skinnedMesh.transform.GetComponent<Renderer>().material = ResourceHelper.Load(materialPath) as Material;
        }

        private string GetMaterialPath(WorldLocationType location, ColorEnum color)
        {
            // The folder comes from the switch below, the number is the enum value plus one, and
            // the color name is lowercased. For example, a location with value 0 and ColorEnum.Red
            // gives "_D1 red.mat" in the chosen folder. Any location outside the five cases throws
            // NotImplementedException.
            var pathPattern = "Assets/AdditionalAssets/GameObjects/Materials/Dragons/{0}/_D{1} {2}.mat";
            string colorName = color.ToString().ToLower();
            int mapNumber = (int)location + 1;
            switch (location)
            {
                case WorldLocationType.Forest:
                    return string.Format(pathPattern, "Lava", mapNumber, colorName);
                case WorldLocationType.Water:
                    return string.Format(pathPattern, "Underground", mapNumber, colorName);
                case WorldLocationType.Underground:
                    return string.Format(pathPattern, "Forest", mapNumber, colorName);
                case WorldLocationType.Lava:
                    return string.Format(pathPattern, "Water", mapNumber, colorName);
                case WorldLocationType.Air:
                    return string.Format(pathPattern, "Air", mapNumber, colorName);
                default:
                    throw new NotImplementedException("No material for spesified dragon");
            }
        }
    }
}
