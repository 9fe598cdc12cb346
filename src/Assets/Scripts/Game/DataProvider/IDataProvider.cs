/*
 * Supplies game objects to add at grid points: one method for adding at the top and one driven by
 * spawn settings. It also exposes the object types, the settable mode and the current level data.
 */
using Assets.Scripts.GameData;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;


namespace Assets.Scripts.Game.DataProvider
{
    public interface IDataProvider 
    {
        BaseGameObject GetGameObjectForTopAdding(Point point);

        BaseGameObject GetGameObjectForAdding(Point point, SpawnSettings spawnSettings);

        ObjectTypeEnum[] ObjectTypes { get; }

        DataProviderMode Mode { get; set; }

        LevelData CurrentLevelData { get; set; }

        ObjectTypeEnum GetRandomOjectTypeInArray_DP();
    }
}
