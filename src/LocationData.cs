/*
 * Maps a level number to the world location that contains it. Three more lookups map a location to
 * a dragon type, a boss type and a boss color. All four are independent switch or threshold tables
 * with no shared state, and the location returned by GetLocationType can be passed to any of the
 * other three.
 */
using Assets.Scripts.Game;
using Assets.Scripts.Shared;
using UnityEngine;

public static class LocationData
{
    /// <summary>
    /// Thresholds are tested from the highest down, so the first bound the number reaches decides.
    /// For example, 87 fails 100 but passes 85 and gives Swamp. Everything from 340 up is Maya, and
    /// negative numbers fall through to Forest.
    /// </summary>
    public static WorldLocationType GetLocationType(int levelNumber)
    {
        if (levelNumber >= 340) return WorldLocationType.Maya;
        if (levelNumber >= 320) return WorldLocationType.Greek;
        if (levelNumber >= 300) return WorldLocationType.Village;
        if (levelNumber >= 280) return WorldLocationType.River;
        if (levelNumber >= 260) return WorldLocationType.Jungles;
        if (levelNumber >= 240) return WorldLocationType.Vikings;
        if (levelNumber >= 220) return WorldLocationType.DarkForest;
        if (levelNumber >= 200) return WorldLocationType.Canyon;
        if (levelNumber >= 180) return WorldLocationType.Chinese;
        if (levelNumber >= 160) return WorldLocationType.Arabic;
        if (levelNumber >= 140) return WorldLocationType.Farm;
        if (levelNumber >= 120) return WorldLocationType.North;
        if (levelNumber >= 100) return WorldLocationType.Autumn; 
        // From 100 to 339 each band is 20 levels wide. Below 100 the widths vary: Forest 0-9,
        // Water 10-19, Underground 20-34, Lava 35-49, Air 50-64, Ice 65-84 and Swamp 85-99.
        if (levelNumber >= 85) return WorldLocationType.Swamp;
        if (levelNumber >= 65) return WorldLocationType.Ice;
        if (levelNumber >= 50) return WorldLocationType.Air;
        if (levelNumber >= 35) return WorldLocationType.Lava;
        if (levelNumber >= 20) return WorldLocationType.Underground;
        if (levelNumber >= 10) return WorldLocationType.Water;
        if (levelNumber >= 0) return WorldLocationType.Forest;
        return WorldLocationType.Forest;
    }

    /// <summary>
    /// The result is a location value used as a dragon type and often differs from the input; for
    /// example, Water gives Lava. Forest, Jungles, River, Village, Greek, Maya and any other
    /// unlisted value get the default, Lava.
    /// </summary>
    public static WorldLocationType GetDragonTypeByLocation(WorldLocationType location)
    {
        switch (location)
        {
            case WorldLocationType.Water:
                return WorldLocationType.Lava;
            case WorldLocationType.Underground:
                return WorldLocationType.Forest;
            case WorldLocationType.Lava:
                return WorldLocationType.Forest;
            case WorldLocationType.Air:
                return WorldLocationType.Air;
            case WorldLocationType.Ice:
                return WorldLocationType.Lava;
            case WorldLocationType.Swamp:
                return WorldLocationType.Underground;
            case WorldLocationType.Autumn:
                return WorldLocationType.Forest;
            case WorldLocationType.North:
                return WorldLocationType.Water;
            case WorldLocationType.Farm:
                return WorldLocationType.Forest;
            case WorldLocationType.Arabic:
                return WorldLocationType.Water;
            case WorldLocationType.Chinese:
                return WorldLocationType.Water;
            case WorldLocationType.Canyon:
                return WorldLocationType.Underground;
            case WorldLocationType.DarkForest:
                return WorldLocationType.Water;
            case WorldLocationType.Vikings:
                return WorldLocationType.Underground;
            default:
                return WorldLocationType.Lava;
        }
          
    }

    /// <summary>
    /// Only Water, Underground, Lava and Village have their own cases. Lava and Village share
    /// Forest, and every other location gets Water.
    /// </summary>
    public static WorldLocationType GetBossTypeByLocation(WorldLocationType location)
    {
        switch (location)
        {
            case WorldLocationType.Water:
                return WorldLocationType.Water;
            case WorldLocationType.Underground:
                return WorldLocationType.Underground;
            case WorldLocationType.Lava:
            case WorldLocationType.Village:
                return WorldLocationType.Forest;
            default:
                return WorldLocationType.Water;
        }
    }

    /// <summary>
    /// Uses the same case grouping as GetBossTypeByLocation, so type and color stay paired: a Water
    /// boss is Blue, Underground is Yellow, and the Forest boss for Lava or Village is Red. The
    /// default also pairs Water with Blue.
    /// </summary>
    public static ColorEnum GetBossColorByLocation(WorldLocationType location)
    {
        switch (location)
        {
            case WorldLocationType.Water:
                return ColorEnum.Blue;
            case WorldLocationType.Underground:
                return ColorEnum.Yellow;
            case WorldLocationType.Lava:
            case WorldLocationType.Village:
                return ColorEnum.Red;
            default:
                return ColorEnum.Blue;
        }
    }
}
