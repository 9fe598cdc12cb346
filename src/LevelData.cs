/*
 * Holds the settings for one game level: its targets and restrictions, board size and grid,
 * collapse and flood timing, spawn chances, boosts, collectibles and tutorial. A new instance gets
 * three star slots, the default spawn, gem ratio and ACS settings, and version 1. All other number
 * fields start at zero until set.
 */
using System.Collections.Generic;
using Assets.Scripts.Boosts;
using Assets.Scripts.GameData;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Game;
using Assets.Scripts.Shared;
using Assets.Scripts.Tutorials.Data;
using LevelTarget = Assets.Scripts.Game.LevelTarget;

public class LevelData
{
    /// <summary>
    /// Each setting the constructor assigns here is ready on a new instance, so readers of Stars,
    /// SpawnSettings, GemsRatioSettings, ACS or LevelVersion do not need to assign them first.
    /// </summary>
    public LevelData()
    {
        // Fixed at three entries, indexed 0 to 2; replacing the array through the setter can
        // change that length.
        Stars = new int[3];
        SpawnSettings = SpawnSettings.Default;
        GemsRatioSettings = GemsRatioSettings.Default;
        ACS = ACSSettings.Default;

        LevelVersion = DefaultLevelVersion;
    }

    public int LevelNumber { get; set; }
    public int LevelVersion { get; set; }

    /// <summary>
    /// Used only by the constructor, so a level that never sets its own version reports 1.
    /// </summary>
    private const int DefaultLevelVersion = 1;

    public bool IsDailyEventLevel { get; set; }

    public WorldLocationType LocationType { get; set; }

    // Dragonlings options
    public int DragonHp { get; set; }
    public int DragonAttack { get; set; }

    public int MinDragon { get; set; }
    public int MaxDragon { get; set; }
    public int MinEgg { get; set; }
    public int MaxEgg { get; set; }

    public int MinCapturedDragonling { get; set; }
    public int MaxCapturedDragonling { get; set; }    
    public int Additional { get; set; }

    public int PlayerHp { get; set; }
    public int[] Stars { get; set; }

    // Target options
    public LevelTarget.LevelTargetEnum LevelType { get; set; }
    public int TargetLevel { get; set; }
    public int Parametr1 { get; set; }
    public int Parametr2 { get; set; }

    /// <summary>
    /// One list holds boosts for every shop; LoadoutBoosts and InGameBoosts below split it by each
    /// boost's Shop value.
    /// </summary>
    public List<Boost> Boosts;

    /// <summary>
    /// Filtered again on each read, so it follows later changes to Boosts; a boost whose Shop is
    /// neither Loadout nor InGame appears in neither property.
    /// </summary>
    public List<Boost> LoadoutBoosts
    {
        get { return Helper.FindAll(Boosts, e => e.Shop == BoostShop.Loadout); }
    }

    public List<Boost> InGameBoosts
    {
        get { return Helper.FindAll(Boosts, e => e.Shop == BoostShop.InGame); }
    }

    public int TargetScore { get; set; }
    public int TargetSaveDragonling { get; set; }
    public int TargetOpenDoor { get; set; }
    public int TargetDropDragon { get; set; }
    public int TargetFeedDragonling { get; set; }
    public int TargetDropDirt { get; set; }
    public int TargetBoss { get; set; }
    public int TargetCapturedDragonlings { get; set; }
    public int TargetLostDragonlings { get; set; }
    //Restrictions options
    public LevelTarget.LevelRestrictionEnum RestrictionType { get; set; }
    public int RestrictionValue { get; set; }

    // Collapse board options
    public int CollapseRow { get; set; }
    public int CollapseTime { get; set; }
    public int CollapseMove { get; set; }

    // Flood board options
    public int FloodRows { get; set; }
    public int FloodTime { get; set; }
    public int FloodMoves { get; set; }

    // Digging options
    public int LandsTargetLevel { get; set; }

    //Doors target
    public int DoorsTargetLevel { get; set; }

    public int ChanceCoin1 { get; set; }
    public int ChanceCoin2 { get; set; }
    public int ChanceCoin3 { get; set; }

    public int ChanceHp1 { get; set; }
    public int ChanceHp2 { get; set; }
    public int ChanceHp3 { get; set; }

    // Genarated Grid
    public List<GridElement> GridElements { get; set; }

    public GridDimension PlayDimension { get; set; }

    public int RowsCount { get; set; }

    public int ColsCount { get; set; }    

    public int VRows { get; set; }

    // Collect objects
    public List<CollectData> CollectItems;

    public int DropNumber { get; set; }
    public int FillBar { get; set; }
    public int FillGem { get; set; }
    public int FillSquare { get; set; }
    public int DiggingNumber { get; set; }
    public int IceNumber { get; set; }

    /// <summary>
    /// Created along with the instance, so it is not null until code assigns a null.
    /// </summary>
    public FireInfo FireInfo = new FireInfo();

    public VolcanoInfo VolcanoInfo = new VolcanoInfo();

    public CapturedDragonlingInfo CapturedDragonlingInfo = new CapturedDragonlingInfo();
    // Settings
    public SpawnSettings SpawnSettings;
    public GemsRatioSettings GemsRatioSettings;
    public ACSSettings ACS;
    public bool ContainDragon;

    public TutorialData TutorialData { get; set; }
}
