/*
 * Lists spawnable object kinds, with Undefined as the last member.
 */
namespace Assets.Scripts.GameData
{
    public enum SpawnObjectType
    {
        Gem = 0,
        Arrow,
        Bomb,
        Prism,
        MovingObstacle1,
        MovingObstacle2,
        MovingObstacle3,
        Undefined
    };
}
