/*
 * Holds integer spawn weights in three maps: one per gem color, one per general board object and
 * one per specific item variant. A new instance starts with all maps empty, and Default returns a
 * fresh instance filled with baseline weights.
 */
namespace Assets.Scripts.GameData
{
    using System.Collections.Generic;

    using Assets.Scripts.Shared;

    public class SpawnSettings
    {
        /// <summary> Colors chances</summary>
        public Dictionary<ColorEnum, int> ColorChances;

        /// <summary> Game items chances</summary>
        public Dictionary<SpawnObjectType, int> GameObjectsChances;

        /// <summary>
        /// Specific items chances. 
        /// Items in which we can _choose_ type. Example is dragon. Types are
        /// egg, adult dragon, captured dragon 
        /// </summary>
        public Dictionary<ObjectTypeEnum, int> SpecificItemsChances;

        /// <summary>
        /// All three maps start empty; only Default fills them.
        /// </summary>
        public SpawnSettings()
        {
            ColorChances = new Dictionary<ColorEnum, int>();
            SpecificItemsChances = new Dictionary<ObjectTypeEnum, int>();
            GameObjectsChances = new Dictionary<SpawnObjectType, int>();
        }

        /// <summary>
        /// Builds a new object on every access, so changes made to one returned instance never
        /// reach the next.
        /// </summary>
        public static SpawnSettings Default
        {
            get
            {
                SpawnSettings settings = new SpawnSettings();
                settings.InitDefaultGemsChances();
                settings.InitDefaultSpecificItemsChances();
                settings.InitDefaultGameObjectsChances();
                return settings;
            }
        }

        /// <summary>
        /// All five colors get an equal weight of 20, for a total of 100.
        /// </summary>
        private void InitDefaultGemsChances()
        {
            ColorChances[ColorEnum.Blue] = 20;
            ColorChances[ColorEnum.Green] = 20;
            ColorChances[ColorEnum.Purple] = 20;
            ColorChances[ColorEnum.Red] = 20;
            ColorChances[ColorEnum.Yellow] = 20;
        }

        /// <summary>
        /// The dragon, egg and captured variants are present as keys but each has weight 0.
        /// </summary>
        private void InitDefaultSpecificItemsChances()
        {
            SpecificItemsChances[ObjectTypeEnum.Dragon] = 0;
            SpecificItemsChances[ObjectTypeEnum.Egg] = 0;
            SpecificItemsChances[ObjectTypeEnum.CapturedDragonling] = 0;
        }

        /// <summary>
        /// Gem gets weight 100 and each other listed object gets 0, so gems are the only entry with
        /// a nonzero weight.
        /// </summary>
        private void InitDefaultGameObjectsChances()
        {
            GameObjectsChances[SpawnObjectType.Gem] = 100;
            GameObjectsChances[SpawnObjectType.Bomb] = 0;
            GameObjectsChances[SpawnObjectType.Arrow] = 0;
            GameObjectsChances[SpawnObjectType.Prism] = 0;
            GameObjectsChances[SpawnObjectType.MovingObstacle1] = 0;
        }
    }
}
