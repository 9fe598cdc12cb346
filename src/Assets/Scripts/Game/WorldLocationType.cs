/*
 * World location themes numbered 0 to 19. Undefined sits at -1, so the zero default is Forest
 * rather than Undefined.
 */
using Assets.Scripts.Shared;

namespace Assets.Scripts.Game
{
    public enum WorldLocationType
    {
        Undefined = -1,
        Forest = 0,
        Water = 1,
        Underground = 2,
        Lava = 3,
        Air = 4,
        Ice = 5,
        Swamp = 6,
        Autumn = 7,
        North = 8,
        Farm = 9,
        Arabic = 10,
        Chinese = 11,
        Canyon = 12,
        DarkForest = 13,
        Vikings = 14,
        Jungles = 15,
        River = 16,
        Village = 17,
        Greek = 18,
        Maya = 19
    }
}
