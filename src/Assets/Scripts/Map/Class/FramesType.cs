/*
 * Lists decorative frame styles for the map, with Default as zero.
 */
namespace Assets.Scripts.Map.Class
{
    public enum FramesType
    {
        Default,
        Ivy,
        Sea,
        Dragon,
        Flame,
        Ice,
        Oak,
        OldWood,
        Fishes,
        Bat,
        Tropic,
        Horns,
        Maya,
        Egypt
    }
}
