/*
 * Turns a level number into a filled-in LevelData. It fetches the level's XML text, passes it
 * through CryptoScript, and reads it section by section with XmlReader. A downloaded copy in the
 * user file system is used in preference to the one bundled in Resources. Sections that sit in a
 * fixed document order are read by one forward-only reader shared through ref parameters; optional
 * or position-independent sections each get a fresh reader over the same text. After parsing, the
 * loadout boost list is derived from the level target and grid contents, which also rewrites
 * BoostsManager's list of level-available boosts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.Boosts;
using Assets.Scripts.Game;
using Assets.Scripts.GameData;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Tutorials.Data;
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.Server.ACS;
using Assets.Scripts.Shared;
using Assets.Scripts.Settings.GlobalInfo;
using UnityEngine;
using System.Xml;
using System.IO;
using Assets.Scripts.Server.Levels;
using ACS = Assets.Scripts.Server.ACS;

/// <summary>
/// Holds no instance state: every member is static and works only on its arguments and the
/// singletons it calls, so loads of different levels meet only in BoostsManager's shared list.
/// </summary>
public class LevelLoader
{
    /// <summary>
    /// Used when the level's playerhp attribute is zero or negative, e.g. playerhp="0" or "-5"
    /// gives 100; an absent attribute leaves PlayerHp untouched instead.
    /// </summary>
    private const int _defaultPlayerHp = 100;

    /// <summary>
    /// levelNumber is zero-based, since GetLevelXml adds one to build file names. The ACS
    /// controller is called last, so it receives the fully parsed data with target, grid and boosts
    /// already filled in.
    /// </summary>
    public static LevelData LoadLevel(int levelNumber)
    {
        string xml = GetLevelXml(levelNumber);        
        LevelData levelData = ReadXmlAndCreateLevelData(xml, levelNumber);
        
        ACS.ACSController.Instance.ManageGameplayEffect(levelData);
        return levelData;
    }

    /// <summary>
    /// Reads only the ACS element, starting from ACSSettings.Default so that a level without an ACS
    /// element, or without one of its attributes, still yields the default values. It fetches and
    /// decrypts the level text again rather than building a LevelData, so no grid or boost work and
    /// no BoostsManager changes happen here.
    /// </summary>
    public static ACSSettings LoadACSData(int levelNumber)
    {
        string xml = GetLevelXml(levelNumber);
        ACSSettings acsSettings = ACSSettings.Default;
        ReadACS(ref acsSettings, XmlReader.Create(new StringReader(xml)));
        return acsSettings;
    }

    protected static string GetLevelXml(int levelNumber)
    {
        string levelText;
        // File names are one-based while levelNumber is zero-based: levelNumber 0 builds lt_1 for
        // both the server template and the Resources path.
        string levelPath = string.Format(LevelsUpdater.ServerLevelPathTemplate, levelNumber + 1);
        string localText = string.Format("LevelsXML/lt_{0}", levelNumber + 1);
        if (Assets.Scripts.Engine.UserFileSystem.File.Exists(levelPath))
        {
            // The stored text is turned back into UTF-8 bytes so both branches hand
            // CryptoScript.Crypt a byte array and get a string back.
            byte[] data = System.Text.Encoding.UTF8.GetBytes(Assets.Scripts.Engine.UserFileSystem.File.ReadAllText(levelPath));
            levelText = CryptoScript.Crypt(data);
        }
        else
        {
            // Resources paths are relative to a Resources folder and omit the file extension; a
            // missing asset gives null here.
            var asset = Resources.Load<TextAsset>(localText);
            if (asset == null)
            {
                // Null when the level exists in neither place; both public loaders need a non-null
                // result to build their readers.
                return null;
            }
            levelText = CryptoScript.Crypt(asset.bytes);
            DebugLogger.Log(string.Format("LevelLoader.GetLevelXml local {0} {1} ", levelNumber, levelText));
        }
        return levelText;
    }

    private static LevelData ReadXmlAndCreateLevelData(string text, int levelNumber)
    {
        DebugLogger.Log(string.Format("LevelLoader.ReadXmlAndCreateLevelData {0} {1} ", levelNumber, text));

        var levelData = new LevelData();
        // This reader is shared by ReadLevel, ReadTask, ReadTarget, ReadLimit, ReadDrop and
        // ReadGrid. Each one resumes where the previous one stopped, so their elements (Level,
        // Task, T, L, Drop, Grid) must appear in that order in the document.
        var xmlReader = XmlReader.Create(new StringReader(text));
        levelData.LevelNumber = levelNumber;
        // Set before any section is read because ReadGrid uses LocationType to choose the dragon,
        // boss and empty-block variants.
        levelData.LocationType = LocationData.GetLocationType(levelData.LevelNumber);

        // The order of these calls matters. ReadLevel supplies DragonHp, DragonAttack, FireInfo
        // and VolcanoInfo, which ReadGrid copies into cells. ReadTarget supplies LevelType and
        // TargetLevel, which ReadAdditionalTargetData and ReadGrid depend on. ReadGrid fills the
        // GridElements that ReadBoost scans.
        ReadLevel(ref levelData, ref xmlReader);
        // ACS, the additional target data, Spawn, GemsRatio and Tutorial each get their own reader
        // over the same text. They find their element wherever it sits in the document and leave
        // the shared reader's position untouched.
        ReadACS(ref levelData.ACS, XmlReader.Create(new StringReader(text)));
        ReadTask(ref levelData, ref xmlReader);
        ReadTarget(ref levelData, ref xmlReader);
        ReadAdditionalTargetData(ref levelData, XmlReader.Create(new StringReader(text)));
        ReadLimit(ref levelData, ref xmlReader);
        ReadDrop(ref levelData, ref xmlReader);
        ReadSpawn(ref levelData.SpawnSettings, XmlReader.Create(new StringReader(text)));
        ReadGemsRatio(ref levelData.GemsRatioSettings, XmlReader.Create(new StringReader(text)));
        ReadGrid(ref levelData, ref xmlReader);
        ReadBoost(ref levelData, ref xmlReader);
        ReadTutorial(ref levelData, XmlReader.Create(new StringReader(text)));
        xmlReader.Close();
        return levelData;
    }

    /// <summary>
    /// Copies the Level element's attributes into LevelData, using the loop pattern found
    /// throughout this class: MoveToFirstAttribute, then AttributeCount steps that switch on the
    /// attribute name. Unknown names are ignored, and fields whose attribute is absent keep
    /// LevelData's initial values. XmlConvert parses independently of culture and throws
    /// FormatException on non-numeric text.
    /// </summary>
    private static void ReadLevel(ref LevelData levelData, ref XmlReader xmlReader)
    {
        xmlReader.ReadToFollowing("Level");
        xmlReader.MoveToFirstAttribute();
        for (int i = 0; i < xmlReader.AttributeCount; i++)
        {
            switch (xmlReader.Name)
            {
                case "dhp":
                    levelData.DragonHp = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "ddamage":
                    levelData.DragonAttack = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "mind":
                    levelData.MinDragon = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "maxd":
                    levelData.MaxDragon = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "mindl":
                    levelData.MinEgg = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "maxdl":
                    levelData.MaxEgg = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "addition":
                    levelData.Additional = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "playerhp":
                    int playerHp = XmlConvert.ToInt32(xmlReader.Value);
                    if (playerHp <= 0)
                    {
                        playerHp = _defaultPlayerHp;
                    }
                    levelData.PlayerHp = playerHp;
                    break;
                case "max_cdl":
                    levelData.MaxCapturedDragonling = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "min_cdl":
                    levelData.MinCapturedDragonling = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "cdl_gems":
                    levelData.CapturedDragonlingInfo.GemsToRescue = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "cdl_turns":
                    levelData.CapturedDragonlingInfo.TurnsForTransform = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "cdl_switch_place":
                    // XmlConvert.ToBoolean accepts the XML Schema forms true, false, 1 and 0.
                    levelData.CapturedDragonlingInfo.CanSwitchPlace = XmlConvert.ToBoolean(xmlReader.Value);
                    break;
                case "fire_turns":
                    levelData.FireInfo.TurnsForTransform = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "volcano_turns":
                    levelData.VolcanoInfo.TurnsForEjection = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "version":
                    levelData.LevelVersion = XmlConvert.ToInt32(xmlReader.Value);
                    break;
            }
            // Advancing at the end of each iteration keeps the number of steps equal to
            // AttributeCount, so every attribute is visited once.
            xmlReader.MoveToNextAttribute();
        }
    }

    /// <summary>
    /// Reads the star thresholds p1..p3 into Stars[0..2], so Stars must already hold at least three
    /// slots. These p1..p3 are unrelated to the Drop element's attributes of the same names.
    /// </summary>
    private static void ReadTask(ref LevelData levelData, ref XmlReader xmlReader)
    {
        xmlReader.ReadToFollowing("Task");
        xmlReader.MoveToFirstAttribute();
        for (int i = 0; i < xmlReader.AttributeCount; i++)
        {
            switch (xmlReader.Name)
            {
                case "p1":
                    levelData.Stars[0] = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "p2":
                    levelData.Stars[1] = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "p3":
                    levelData.Stars[2] = XmlConvert.ToInt32(xmlReader.Value);
                    break;
            }
            xmlReader.MoveToNextAttribute();
        }
    }

    /// <summary>
    /// Reads the T element: o1 goes to TargetLevel and o2/o3 to Parametr1/Parametr2, while t picks
    /// LevelType plus the target-specific field that receives TargetLevel.
    /// </summary>
    protected static void ReadTarget(ref LevelData levelData, ref XmlReader xmlReader)
    {
        xmlReader.ReadToFollowing("T");
        xmlReader.MoveToFirstAttribute();
        for (int i = 0; i < xmlReader.AttributeCount; i++)
        {
            switch (xmlReader.Name)
            {
                case "t":
                    int type = XmlConvert.ToInt32(xmlReader.Value);
                    // Codes 0 to 8 and 10 are mapped; any other code, including 9, leaves
                    // LevelType at its previous value.
                    switch (type)
                    {
                        case 0:
                            levelData.LevelType = LevelTargetEnum.Collect;
                            // Each copy in this switch uses TargetLevel as it stands when t is
                            // reached, so it carries this level's o1 only if o1 came earlier in
                            // the attribute list. For <T t="3" o1="5">, TargetDropDragon is first
                            // set from the prior TargetLevel, and ReadAdditionalTargetData later
                            // sets it to 5.
                            levelData.TargetScore = levelData.TargetLevel;
                            break;
                        case 1:
                            levelData.LevelType = LevelTargetEnum.HatchDragonlingEggs;
                            levelData.TargetSaveDragonling = levelData.TargetLevel;
                            break;
                        case 2:
                            levelData.LevelType = LevelTargetEnum.Prison;
                            levelData.TargetOpenDoor = levelData.TargetLevel;
                            break;
                        case 3:
                            levelData.LevelType = LevelTargetEnum.DefeatDragons;
                            levelData.TargetDropDragon = levelData.TargetLevel;
                            break;
                        case 4:
                            levelData.LevelType = LevelTargetEnum.FillBar;
                            levelData.FillBar = levelData.TargetLevel;
                            break;
                        case 5:
                            levelData.LevelType = LevelTargetEnum.FeedDragonlings;
                            levelData.TargetFeedDragonling = levelData.TargetLevel;
                            break;
                        case 6:
                            levelData.LevelType = LevelTargetEnum.Digging;
                            levelData.TargetDropDirt = levelData.TargetLevel;
                            break;
                        case 7:
                            levelData.LevelType = LevelTargetEnum.CapturedDragonling;
                            levelData.TargetCapturedDragonlings = levelData.TargetLevel;
                            break;
                        case 8:
                            levelData.LevelType = LevelTargetEnum.LostDragonlings;
                            levelData.TargetLostDragonlings = levelData.TargetLevel;
                            break;
                        case 10:
                            levelData.LevelType = LevelTargetEnum.BossFight;
                            levelData.TargetBoss = levelData.TargetLevel;
                            break;
                    }
                    break;
                case "o1":
                    levelData.TargetLevel = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "o2":
                    levelData.Parametr1 = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "o3":
                    levelData.Parametr2 = XmlConvert.ToInt32(xmlReader.Value);
                    break;
            }
            xmlReader.MoveToNextAttribute();
        }
    }

    /// <summary>
    /// Runs after all T attributes are parsed, so it copies TargetLevel into the field chosen by
    /// LevelType whatever the attribute order was. For Collect it reads the item list instead,
    /// using its own reader because Collect may sit anywhere in the document, and closes that
    /// reader when done.
    /// </summary>
    private static void ReadAdditionalTargetData(ref LevelData levelData, XmlReader xmlReader)
    {
        switch (levelData.LevelType)
        {
            case LevelTargetEnum.Collect:
                ReadCollectData(ref levelData, ref xmlReader);
                // A Collect target with no Collect element or no CollectItem entries becomes a
                // plain Score level: t="0" with no Collect section gives LevelType Score.
                if (levelData.CollectItems == null || levelData.CollectItems.Count == 0)
                {
                    levelData.LevelType = LevelTargetEnum.Score;
                }
                break;
            case LevelTargetEnum.HatchDragonlingEggs:
                levelData.TargetSaveDragonling = levelData.TargetLevel;
                break;
            case LevelTargetEnum.Prison:
                levelData.TargetOpenDoor = levelData.TargetLevel;
                break;
            case LevelTargetEnum.DefeatDragons:
                levelData.TargetDropDragon = levelData.TargetLevel;
                break;
            case LevelTargetEnum.FillBar:
                levelData.FillBar = levelData.TargetLevel;
                break;
            case LevelTargetEnum.FeedDragonlings:
                levelData.TargetFeedDragonling = levelData.TargetLevel;
                break;
            case LevelTargetEnum.Digging:
                levelData.TargetDropDirt = levelData.TargetLevel;
                break;
            case LevelTargetEnum.BossFight:
                levelData.TargetBoss = levelData.TargetLevel;
                break;
            case LevelTargetEnum.CapturedDragonling:
                levelData.TargetCapturedDragonlings = levelData.TargetLevel;
                break;
            case LevelTargetEnum.LostDragonlings:
                levelData.TargetLostDragonlings = levelData.TargetLevel;
                break;
        }
        xmlReader.Close();
    }

    private static void ReadCollectData(ref LevelData levelData, ref XmlReader xmlReader)
    {
        // CollectItems is always replaced by a new list, so it is non-null afterwards even when
        // the Collect element is missing.
        levelData.CollectItems = new List<CollectData>();
        if (!xmlReader.ReadToFollowing("Collect"))
        {
            return;
        }
        // ReadToFollowing is not bounded by the Collect element, so every CollectItem after the
        // opening Collect tag, up to the end of the document, is added.
        while (xmlReader.ReadToFollowing("CollectItem"))
        {
            xmlReader.MoveToFirstAttribute();
            // An item that lacks type or amount gets Red and 0.
            var type = CollectItemType.Red;
            var amount = 0;
            for (var i = 0; i < xmlReader.AttributeCount; i++)
            {
                switch (xmlReader.Name)
                {
                    case "type":
                        // Enum.Parse here is case-sensitive and throws ArgumentException on a name
                        // that isn't a CollectItemType member.
                        type = (CollectItemType)Enum.Parse(typeof(CollectItemType), xmlReader.Value);
                        break;
                    case "amount":
                        amount = int.Parse(xmlReader.Value);
                        break;
                }
                xmlReader.MoveToNextAttribute();
            }
            levelData.CollectItems.Add(new CollectData(type, amount));
        }
    }

    /// <summary>
    /// Reads the L element: t=0 means a move limit and t=1 a time limit, and any other value leaves
    /// RestrictionType unchanged. v goes to RestrictionValue whatever t is.
    /// </summary>
    private static void ReadLimit(ref LevelData levelData, ref XmlReader xmlReader)
    {
        xmlReader.ReadToFollowing("L");
        xmlReader.MoveToFirstAttribute();
        for (int i = 0; i < xmlReader.AttributeCount; i++)
        {
            switch (xmlReader.Name)
            {
                case "t":
                    int type = XmlConvert.ToInt32(xmlReader.Value);
                    switch (type)
                    {
                        case 0:
                            levelData.RestrictionType = LevelRestrictionEnum.Moves;
                            break;
                        case 1:
                            levelData.RestrictionType = LevelRestrictionEnum.Time;
                            break;
                    }
                    break;
                case "v":
                    levelData.RestrictionValue = XmlConvert.ToInt32(xmlReader.Value);
                    break;
            }
            xmlReader.MoveToNextAttribute();
        }
    }

    /// <summary>
    /// Reads the Drop element's three coin chances (c1..c3) and three HP chances (p1..p3). Drop
    /// must follow L in the document because this method resumes the shared reader.
    /// </summary>
    private static void ReadDrop(ref LevelData levelData, ref XmlReader xmlReader)
    {
        xmlReader.ReadToFollowing("Drop");
        xmlReader.MoveToFirstAttribute();
        for (int i = 0; i < xmlReader.AttributeCount; i++)
        {
            switch (xmlReader.Name)
            {
                case "c1":
                    levelData.ChanceCoin1 = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "c2":
                    levelData.ChanceCoin2 = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "c3":
                    levelData.ChanceCoin3 = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "p1":
                    levelData.ChanceHp1 = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "p2":
                    levelData.ChanceHp2 = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "p3":
                    levelData.ChanceHp3 = XmlConvert.ToInt32(xmlReader.Value);
                    break;
            }
            xmlReader.MoveToNextAttribute();
        }
    }

    /// <summary>
    /// Fills spawn chances from a Spawn element and, if one follows, from a GameObjectsSpawn
    /// element. It runs once with a fresh reader over the whole level for the level-wide settings,
    /// and once per emitter cell with a reader limited to that cell's subtree. Values overwrite
    /// dictionary entries, so colours or object kinds that aren't mentioned keep what the passed-in
    /// settings already held.
    /// </summary>
    private static void ReadSpawn(ref SpawnSettings spawnSettings, XmlReader xmlReader)
    {
        xmlReader.ReadToFollowing("Spawn");
        xmlReader.MoveToFirstAttribute();
        for (int i = 0; i < xmlReader.AttributeCount; i++)
        {
            switch (xmlReader.Name)
            {
                case "e1":
                    spawnSettings.ColorChances[ColorEnum.Red] = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "e2":
                    spawnSettings.ColorChances[ColorEnum.Green] = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "e3":
                    spawnSettings.ColorChances[ColorEnum.Blue] = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "e4":
                    spawnSettings.ColorChances[ColorEnum.Yellow] = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "e5":
                    spawnSettings.ColorChances[ColorEnum.Purple] = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "d":
                    spawnSettings.SpecificItemsChances[ObjectTypeEnum.Dragon] = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "dl":
                    spawnSettings.SpecificItemsChances[ObjectTypeEnum.Egg] = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "cDl":
                    spawnSettings.SpecificItemsChances[ObjectTypeEnum.CapturedDragonling] = XmlConvert.ToInt32(xmlReader.Value);
                    break;
            }
            xmlReader.MoveToNextAttribute();
        }
        // GameObjectsSpawn is optional; without it only the colour and specific-item chances above
        // are set.
        if (!xmlReader.ReadToFollowing("GameObjectsSpawn"))
        {
	        return;
        }
        xmlReader.MoveToFirstAttribute();
        for (int i = 0; i < xmlReader.AttributeCount; i++)
        {
            // Attribute names are matched to SpawnObjectType member names ignoring case.
            // Array.Find returns null when nothing matches, so unknown attributes are skipped
            // instead of making Enum.Parse throw.
            if (Array.Find(Enum.GetNames(typeof(SpawnObjectType)), e => e.ToLower().Equals(xmlReader.Name.ToLower())) !=
                null)
            {
                var type = (SpawnObjectType) Enum.Parse(typeof(SpawnObjectType), xmlReader.Name, true);
                // Undefined is excluded even when named explicitly, so it never gets a chance
                // value.
                if (type != SpawnObjectType.Undefined)
                {
                    spawnSettings.GameObjectsChances[type] = XmlConvert.ToInt32(xmlReader.Value);
                }
            }
            xmlReader.MoveToNextAttribute();
        }
    }

    /// <summary>
    /// Optional section: without a GemsRatio element the settings are left as they were.
    /// control_enabled and reduce_factor come from GemsRatio itself, and the per-colour ratios come
    /// from a following ColorsRatio element.
    /// </summary>
    private static void ReadGemsRatio(ref GemsRatioSettings gemsRatioSettings, XmlReader xmlReader)
    {
        if (!xmlReader.ReadToFollowing("GemsRatio"))
        {
	        return;
        }
        xmlReader.MoveToFirstAttribute();
        for (int i = 0; i < xmlReader.AttributeCount; i++)
        {
            switch (xmlReader.Name)
            {
                case "control_enabled":
                    gemsRatioSettings.ControlEnabled = XmlConvert.ToBoolean(xmlReader.Value);
                    break;
                case "reduce_factor":
                    // Parsed with the invariant culture, so "0.5" reads as one half even on
                    // devices whose culture uses a comma as the decimal separator.
                    gemsRatioSettings.ReduceFactor = float.Parse(xmlReader.Value, NumberFormatInfo.InvariantInfo);
                    break;
            }
            xmlReader.MoveToNextAttribute();
        }
        if (!xmlReader.ReadToFollowing("ColorsRatio"))
        {
	        return;
        }
        xmlReader.MoveToFirstAttribute();
        for (int i = 0; i < xmlReader.AttributeCount; i++)
        {
            // Uses the same case-insensitive name matching as GameObjectsSpawn: an attribute named
            // after a ColorEnum member, in any casing, sets that colour's ratio, while other names
            // and Undefined are skipped.
            if (Array.Find(Enum.GetNames(typeof(ColorEnum)), e => e.ToLower().Equals(xmlReader.Name.ToLower())) != null)
            {
                var type = (ColorEnum)Enum.Parse(typeof(ColorEnum), xmlReader.Name, true);
                if (type != ColorEnum.Undefined)
                {
                    gemsRatioSettings.ColorsRatio[type] = XmlConvert.ToInt32(xmlReader.Value);
                }
            }
            xmlReader.MoveToNextAttribute();
        }
    }

    /// <summary>
    /// Reads only enabled and attempts. With no ACS element the passed settings are left as given,
    /// which is ACSSettings.Default in LoadACSData and LevelData's initial ACS value in a full
    /// load.
    /// </summary>
    private static void ReadACS(ref ACSSettings acsSettings, XmlReader xmlReader)
    {
        if (!xmlReader.ReadToFollowing("ACS"))
        {
            return;
        }
        xmlReader.MoveToFirstAttribute();
        for (int i = 0; i < xmlReader.AttributeCount; i++)
        {
            switch (xmlReader.Name)
            {
                case "enabled":
                    acsSettings.Enabled = XmlConvert.ToBoolean(xmlReader.Value);
                    break;
                case "attempts":
                    acsSettings.Attemps = XmlConvert.ToInt32(xmlReader.Value);
                    break;
            }
            xmlReader.MoveToNextAttribute();
        }
    }

    /// <summary>
    /// Reads the grid size, then exactly RowsCount × ColsCount C elements in document order,
    /// building one GridElement per cell and finally rearranging them into GridElements.
    /// </summary>
    private static void ReadGrid(ref LevelData levelData, ref XmlReader xmlReader)
    {
        bool hasGrid = xmlReader.ReadToFollowing("Grid");
        xmlReader.MoveToFirstAttribute();
        for (int i = 0; i < xmlReader.AttributeCount; i++)
        {
            switch (xmlReader.Name)
            {
                case "rows":
                    levelData.RowsCount = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "cols":
                    levelData.ColsCount = XmlConvert.ToInt32(xmlReader.Value);
                    break;
                case "vrows":
                    levelData.VRows = XmlConvert.ToInt32(xmlReader.Value);
                    break;
            }
            xmlReader.MoveToNextAttribute();
        }

        // When VRows is still 0 after reading, it takes RowsCount: rows=9 with vrows=0 gives VRows
        // 9.
        if (levelData.VRows == 0)
        {
            levelData.VRows = levelData.RowsCount;
        }
        // PlayDimension is built from ColsCount and VRows rather than RowsCount. With rows=11 and
        // vrows=9 it is 9 tall, while GridElements still holds 11 cells per column.
        levelData.PlayDimension = new GridDimension(levelData.ColsCount, levelData.VRows);
        levelData.GridElements = new List<GridElement>();
        // reversedList collects the cells in file order, row by row from the first row; the loop
        // at the end reorders them.
        var reversedList = new List<GridElement>();
        var element = new GridElement();
        for (int i = 0; i < levelData.RowsCount; i++)
        {
            for (int j = 0; j < levelData.ColsCount; j++)
            {
                // Each cell gets a fresh element with Undefined type and colour and a new
                // UnityEngine.Object as Info; cells without attributes keep these values.
                element = new GridElement();
                element.Type = ObjectTypeEnum.Undefined;
                element.Color = ColorEnum.Undefined;
                element.Info = new UnityEngine.Object();
                // ReadToFollowing moves on to the next C in the document, so cells are expected in
                // row-major order, ColsCount per row.
                xmlReader.ReadToFollowing("C");

                // ReadSubtree must be called while the reader still sits on the C element node,
                // before it moves to the attributes. The subtree is used only for emitter cells,
                // whose nested Spawn settings it reads without leaving this cell.
                XmlReader cellReader = xmlReader.ReadSubtree();

                xmlReader.MoveToFirstAttribute();
                // A bare <C/> is an empty slot and is stored with Undefined type and colour.
                if (xmlReader.AttributeCount == 0)
                {
                    reversedList.Add(element);
                    continue;
                }
                string type = string.Empty;
                string color = string.Empty;
                // -1 marks numeric attributes the cell didn't specify, and these values pass into
                // Info unchanged, e.g. a dragonling without hp gets Info -1.
                int locks = -1;
                int count = -1;
                int hp = -1;
                int locType = -1;
                int damage = -1;
                int gems = -1;
                int turns = -1;
                int switchPlace = -1;
                string texture = string.Empty;
                int jump2neighbor = -1;
                string obstacleType = string.Empty;

                string temp = string.Empty;
                for (int k = 0; k < xmlReader.AttributeCount; k++)
                {
                    switch (xmlReader.Name)
                    {
                        case "t":
                            type = xmlReader.Value;
                            temp += type + " ";
                            break;
                        case "c":
                            color = xmlReader.Value;
                            temp += color + " ";
                            break;
                        case "locks":
                            locks = XmlConvert.ToInt32(xmlReader.Value);
                            temp += locks + " ";
                            break;
                        case "count":
                            count = XmlConvert.ToInt32(xmlReader.Value);
                            temp += count + " ";
                            break;
                        case "hp":
                            hp = XmlConvert.ToInt32(xmlReader.Value);
                            temp += hp + " ";
                            break;
                        case "loctype":
                            locType = XmlConvert.ToInt32(xmlReader.Value);
                            temp += locType + " ";
                            break;
                        case "damage":
                            damage = XmlConvert.ToInt32(xmlReader.Value);
                            temp += damage + " ";
                            break;
                        case "gems":
                            gems = XmlConvert.ToInt32(xmlReader.Value);
                            temp += damage + " ";
                            break;
                        case "turns":
                            turns = XmlConvert.ToInt32(xmlReader.Value);
                            temp += damage + " ";
                            break;
                        case "switch_place":
                            switchPlace = XmlConvert.ToInt32(xmlReader.Value);
                            temp += damage + " ";
                            break;
                        case "texture":
                            texture = xmlReader.Value;
                            temp += texture + " ";
                            break;
                        case "jump_to_neighbor_cell":
                            jump2neighbor = XmlConvert.ToInt32(xmlReader.Value);
                            temp += jump2neighbor + " ";
                            break;
                        case "obstacle_type":
                            obstacleType = xmlReader.Value;
                            temp += obstacleType + " ";
                            break;
                    }
                    xmlReader.MoveToNextAttribute();
                }
                // Gems are resolved from both the t and c attributes; every other type is resolved
                // from t alone.
                if (type == "gem")
                {
                    element.Type = Helper.GetObjectTypeByName(type, color);
                }
                else if (type == "dragonling")
                {
                    // What a dragonling cell becomes depends on the level target: an egg, a
                    // prisoner or a dragonling for HatchDragonlingEggs, Prison and
                    // FeedDragonlings. For any other target its Type stays Undefined, while Info
                    // below still receives hp.
                    switch (levelData.LevelType)
                    {
                        case LevelTargetEnum.HatchDragonlingEggs:
                            element.Type = Helper.GetObjectTypeByName("egg");
                            break;
                        case LevelTargetEnum.Prison:
                            element.Type = Helper.GetObjectTypeByName("prisoner");
                            break;
                        case LevelTargetEnum.FeedDragonlings:
                            element.Type = Helper.GetObjectTypeByName("dragonling");
                            break;
                    }
                }
                else
                {
                    element.Type = Helper.GetObjectTypeByName(type);
                }
                // Colour is applied to every cell type, then overridden below for bosses.
                element.Color = Helper.GetColorByName(color);
                switch (type)
                {
                    case "dragonling":
                        element.Info = hp;
                        break;
                    case "dragon":
                        // When the cell's loctype casts to WorldLocationType.Undefined, the
                        // location's default dragon type is used. HP and attack come from the
                        // Level element, not from the cell.
                        var dragon = (WorldLocationType)locType;
                        if (dragon == WorldLocationType.Undefined)
                        {
                            dragon = LocationData.GetDragonTypeByLocation(levelData.LocationType);
                        }
                        element.Info = new DragonInfo(dragon, levelData.DragonHp, levelData.DragonAttack);
                        // ContainDragon later makes InitializeBoostInfo offer ClearDragon even
                        // when MaxDragon is 0.
                        levelData.ContainDragon = true;
                        break;
                    case "boss":
                        // Unlike dragons, bosses take their kind and colour from the level's
                        // location and their hp and damage from the cell's own attributes.
                        element.Info = new DragonInfo(LocationData.GetBossTypeByLocation(levelData.LocationType), hp, damage);
                        element.Color = LocationData.GetBossColorByLocation(levelData.LocationType);
                        levelData.ContainDragon = true;
                        break;
                    case "emptyblock":
                        element.Info = new EmptyBlockInfo(levelData.LocationType, texture);
                        break;
                    case "stone":
                        element.Info = count;
                        break;
                    case "door":
                        element.Info = count;
                        break;
                    case "captured_dragonling":
                        // switch_place is read as an integer and only 1 counts as true; absent
                        // (-1) or 0 gives false.
                        element.Info = new CapturedDragonlingInfo(gems, turns, switchPlace == 1);
                        break;
                    case "fire":
                        // Fire keeps the cell's count but takes its transform turns from the
                        // level-wide fire_turns; volcanoes take only the level-wide volcano_turns.
                        element.Info = new FireInfo(count, levelData.FireInfo.TurnsForTransform);
                        break;
                    case "volcano":
                        element.Info = new VolcanoInfo(levelData.VolcanoInfo.TurnsForEjection);
                        break;
                    case "leaping_dragon":
                        var leapingColor = Helper.GetColorByName(color);
                        var boundObjectType = Helper.GetObjectTypeByName(obstacleType);
                        var leapinPlaceType = SwitchPlaceType.Undefined;
                        // jump_to_neighbor_cell is cast only when it is a defined SwitchPlaceType
                        // value; any other number falls back to Undefined rather than becoming an
                        // out-of-range enum value.
                        if (Enum.IsDefined(typeof(SwitchPlaceType), jump2neighbor))
                        {
                            leapinPlaceType = (SwitchPlaceType)jump2neighbor;
                        }
                        element.Info = new LeapingDragonInfo(hp, turns,leapinPlaceType, boundObjectType, leapingColor);
                        break;
                    case "emitter":
                        var defaultSpawnSettings = SpawnSettings.Default;
                        // Each emitter starts from SpawnSettings.Default and overlays only what
                        // its own cell subtree specifies, rather than starting from the level-wide
                        // spawn settings.
                        ReadSpawn(ref defaultSpawnSettings, cellReader);
                        element.Info = new EmitterInfo(defaultSpawnSettings);
                        break;
                    case "moving_obstacle":
                        element.Info = count;
                        break;
                }
                reversedList.Add(element);
            }
        }

        // Pre-filling with nulls sizes the list so the loop below can assign by index in any
        // order.
        for (int i = 0; i < reversedList.Count; i++)
        {
            levelData.GridElements.Add(null);
        }

        // Walks the file-order cells from last to first. r walks columns from ColsCount-1 down to
        // 0, and c counts file rows from the bottom, growing each time r wraps. The cell at file
        // row i, column j ends up at index j*RowsCount + (RowsCount-1-i), so each column is a
        // contiguous run, bottom file row first. With 2 rows a b c / d e f the result is d a e b f
        // c.
        int c = 0;
        int r = levelData.ColsCount - 1;
        for (int i = reversedList.Count - 1; i >= 0; i--)
        {
            int index = r*levelData.RowsCount + c;
            levelData.GridElements[index] = reversedList[i];
            r--;
            if (r == -1)
            {
                r = levelData.ColsCount - 1;
                c++;
            }
        }
    }

    /// <summary>
    /// Builds the boost list from data already parsed rather than from XML, so it must run after
    /// ReadGrid, which provides GridElements.
    /// </summary>
    private static void ReadBoost(ref LevelData levelData, ref XmlReader xmlReader)
    {
        InitializeBoostInfo(ref levelData);
    }

    /// <summary>
    /// Picks up to four loadout boosts: a target-specific one, Rain for fire or volcano levels,
    /// ClearDragon for levels with dragons, then Bomb, Arrow and Prism to fill. It then drops
    /// boosts not yet unlocked at this level and republishes the rest in BoostsManager.
    /// </summary>
    private static void InitializeBoostInfo(ref LevelData data)
    {
        data.Boosts = new List<Boost>();
        switch (data.LevelType)
        {
            case LevelTargetEnum.DefeatDragons:
                AddBoostinfo(BoostType.ClearDragon, ref data);
                break;
            case LevelTargetEnum.FeedDragonlings:
                AddBoostinfo(BoostType.FeedDragonling, ref data);
                break;
            case LevelTargetEnum.Prison:
                AddBoostinfo(BoostType.OpenPrison, ref data);
                break;
        }

        // The else-if keeps Rain from being added twice when a level has both volcanoes and fire.
        if (data.GridElements.Exists(e => e.Type == ObjectTypeEnum.Volcano))
        {
            AddBoostinfo(BoostType.Rain, ref data);
        }
        else if (data.GridElements.Exists(e => e.Type == ObjectTypeEnum.Fire))
        {
            AddBoostinfo(BoostType.Rain, ref data);
        }

        // A dragon spawn chance (MaxDragon) or a placed dragon or boss cell earns ClearDragon,
        // unless the DefeatDragons target already added it.
        if ((data.MaxDragon > 0 || data.ContainDragon) && (!data.Boosts.Exists
            (x => x.Type == BoostType.ClearDragon)))
        {
            AddBoostinfo(BoostType.ClearDragon, ref data);
        }

        // With at most one special boost, all three generic boosts are added; a Score level
        // without dragons gets Bomb, Arrow and Prism. With two or three, generic ones are taken in
        // BoostsManager's ranking until the list holds four. A DefeatDragons level with a volcano
        // has ClearDragon and Rain, so two of the generic boosts follow.
        if (data.Boosts.Count <= 1)
        {
            AddBoostinfo(BoostType.Bomb, ref data);
            AddBoostinfo(BoostType.Arrow, ref data);
            AddBoostinfo(BoostType.Prism, ref data);
        }
        else
        {
            var sortedList = BoostsManager.Instance.GetAmountSortedBoostList();
            for (int i = 0; i < sortedList.Count; i++)
            {
                var type = sortedList[i];
                if (type != BoostType.Arrow && type != BoostType.Bomb && type != BoostType.Prism)
	            {
		            continue;
	            }
                AddBoostinfo(type, ref data);
                // The starting count is at most three here, so the list stops at exactly four; if
                // the sorted list runs out first, fewer are added.
                if (data.Boosts.Count == 4)
                {
                    break;
                }
            }
        }

        // The manager's shared list is cleared first so that it reflects only this level's boosts.
        BoostsManager.Instance.LevelAvailableBoostTypes.Clear();
        for (int i = 0; i < data.Boosts.Count; i++)
        {
            // Boosts whose unlock level from GlobalInfo is above LevelNumber are removed, and i--
            // makes up for RemoveAt shifting the next boost into the current index. Removed boosts
            // aren't replaced, so the final list can be shorter than four.
            if (data.LevelNumber >= GlobalInfo.Instance.GetBoostAvailableLevel(data.Boosts[i].Type))
            {
                BoostsManager.Instance.AddLevelAvailableBoostType(data.Boosts[i].Type);
            }
            else
            {
                data.Boosts.RemoveAt(i);
                i--;
            }
        }
    }

    private static void AddBoostinfo(BoostType type, ref LevelData data)
    {
        // Every boost in the level list is priced for the Loadout shop from the default price
        // table.
        BoostPrice prices = DefaultBoostsPrices.Instance.GetPrice(type, BoostShop.Loadout);
        data.Boosts.Add(new Boost(type, prices.Price, prices.Currency, BoostShop.Loadout));
    }

    /// <summary>
    /// Optional: without a Tutorial element, TutorialData is left as LevelData initialised it.
    /// Otherwise a new TutorialData is created, and each TutorialPage found up to the end of the
    /// document becomes one page.
    /// </summary>
    private static void ReadTutorial(ref LevelData levelData, XmlReader xmlReader)
    {
        if (!xmlReader.ReadToFollowing("Tutorial"))
        {
	        return;
        }
        
        levelData.TutorialData = new TutorialData();
        xmlReader.MoveToFirstAttribute();
        for (int i = 0; i < xmlReader.AttributeCount; i++)
        {
            switch (xmlReader.Name)
            {
                case "version":
                    levelData.TutorialData.Version = int.Parse(xmlReader.Value);
                    break;
            }
            xmlReader.MoveToNextAttribute();
        }
        // Within a page the helpers read Holes, then TutorialText, then Hand with the same
        // forward-only reader. Each page must therefore contain those three in that order, since
        // ReadToFollowing would otherwise pick up a later page's element.
        while (xmlReader.ReadToFollowing("TutorialPage"))
        {
            var tutorialPageData = new TutorialPageData();
            xmlReader.MoveToFirstAttribute();
            for (int i = 0; i < xmlReader.AttributeCount; i++)
            {
                switch (xmlReader.Name)
                {
                    case "step_name":
                        tutorialPageData.StepName = xmlReader.Value;
                        break;
                    case "show_help_between_steps":
                        tutorialPageData.ShowHelpBetweenSteps = bool.Parse(xmlReader.Value);
                        break;
                }
                xmlReader.MoveToNextAttribute();
            }
            // GetAttribute returns the element's step_name, or null if it has none, replacing
            // whatever the loop above stored.
            tutorialPageData.StepName = xmlReader.GetAttribute("step_name");
            LoadTutorialHoles(tutorialPageData, xmlReader);
            LoadTutorialText(tutorialPageData, xmlReader);
            LoadTutorialHand(tutorialPageData, xmlReader);
            levelData.TutorialData.Pages.Add(tutorialPageData);
        }
    }

    /// <summary>
    /// Reads a page's Hand element: rotation and move_to_first_point_instantly set defaults on
    /// page.Hand, then each nested HandPoint becomes a TutorialHandPoint.
    /// </summary>
    private static void LoadTutorialHand(TutorialPageData page, XmlReader xmlReader)
    {
        xmlReader.ReadToFollowing("Hand");
        if (xmlReader.MoveToAttribute("rotation"))
        {
            page.Hand.Rotation = int.Parse(xmlReader.Value);
        }
        if (xmlReader.MoveToAttribute("move_to_first_point_instantly"))
        {
            page.Hand.MoveToFirstPointInstantly = bool.Parse(xmlReader.Value);
        }
        // ReadSubtree requires the reader to be on an element, so after the MoveToAttribute calls
        // it is moved back to Hand; the subtree then limits the HandPoint search to this Hand.
        xmlReader.MoveToElement();
        var subTreeReader = xmlReader.ReadSubtree();
        while (subTreeReader.ReadToFollowing("HandPoint"))
        {
            subTreeReader.MoveToFirstAttribute();
            var element = TutorialElement.None;
            float x = 0f;
            float y = 0f;
            // A point's defaults are type None, the origin, speed 300 and the Hand's own rotation,
            // so with <Hand rotation="90"> a point without rotation also gets 90.
            int speed = 300;
            int rotation = page.Hand.Rotation;
            for (int i = 0; i < subTreeReader.AttributeCount; i++)
            {
                switch (subTreeReader.Name)
                {
                    case "type":
                        element = (TutorialElement)Enum.Parse(typeof(TutorialElement), subTreeReader.Value);
                        break;
                    case "x":
                        x = float.Parse(subTreeReader.Value, NumberFormatInfo.InvariantInfo);
                        break;
                    case "y":
                        y = float.Parse(subTreeReader.Value, NumberFormatInfo.InvariantInfo);
                        break;
                    case "speed":
                        speed = int.Parse(subTreeReader.Value, NumberFormatInfo.InvariantInfo);
                        break;
                    case "rotation":
                        rotation = int.Parse(subTreeReader.Value, NumberFormatInfo.InvariantInfo);
                        break;
                }
                subTreeReader.MoveToNextAttribute();
            }
            page.Hand.Points.Add(new TutorialHandPoint(element, new Vector2(x, y), speed, rotation));
        }
    }

    /// <summary>
    /// Reads the page's TutorialText element: its rectangle, OK-button flag and localisation key
    /// from attributes, and its inner text as Text.
    /// </summary>
    private static void LoadTutorialText(TutorialPageData page, XmlReader xmlReader)
    {
        xmlReader.ReadToFollowing("TutorialText");
        float x = 0f;
        float y = 0f;
        float width = 0f;
        float height = 0f;
        bool isOkButton = false;
        string key = null;
        xmlReader.MoveToFirstAttribute();
        for (int i = 0; i < xmlReader.AttributeCount; i++)
        {
            switch (xmlReader.Name)
            {
                case "x":
                    x = float.Parse(xmlReader.Value, NumberFormatInfo.InvariantInfo);
                    break;
                case "y":
                    y = float.Parse(xmlReader.Value, NumberFormatInfo.InvariantInfo);
                    break;
                case "width":
                    width = float.Parse(xmlReader.Value, NumberFormatInfo.InvariantInfo);
                    break;
                case "height":
                    height = float.Parse(xmlReader.Value, NumberFormatInfo.InvariantInfo);
                    break;
                case "ok_button":
                    isOkButton = bool.Parse(xmlReader.Value);
                    break;
                case "localization_key":
                    key = xmlReader.Value;
                    break;
            }
            xmlReader.MoveToNextAttribute();
        }
        // ReadElementContentAsString needs the reader on the element node, not on an attribute,
        // hence MoveToElement; it returns the text content and moves past the end tag.
        xmlReader.MoveToElement();
        string text = xmlReader.ReadElementContentAsString();
        // Keys are prefixed: localization_key="Intro" becomes TutorialIntro, and without one a
        // page with StepName Step1 gets KeyStep1. StepName must already be set, which ReadTutorial
        // does before calling this.
        if (string.IsNullOrEmpty(key))
        {
            key = string.Format("{0}{1}", "Key", page.StepName);
        }
        else
        {
            key = string.Format("{0}{1}", "Tutorial", key);
        }
        page.TutorialText.Text = text;
        page.TutorialText.IsOkButton = isOkButton;
        page.TutorialText.ViewRect = new Rect(x, y, width, height);
        page.TutorialText.LocalizationKey = key;
    }

	/// <summary>
	/// Reads the Hole children of Holes through a subtree reader, so the search stops at the end of
	/// Holes. Cell holes record a grid Point and clickability (default true); any other hole type
	/// is stored only by its TutorialElement value, and its x, y and is_clickable are dropped.
	/// </summary>
	private static void LoadTutorialHoles(TutorialPageData tutorialPageData, XmlReader xmlReader)
	{
        xmlReader.ReadToFollowing("Holes");
        var subTreeReader = xmlReader.ReadSubtree();
        while (subTreeReader.ReadToFollowing("Hole"))
        {
            subTreeReader.MoveToFirstAttribute();
            TutorialElement type = TutorialElement.None;
            int x = 0;
            int y = 0;
            bool isClickable = true;
            for (int i = 0; i < subTreeReader.AttributeCount; i++)
            {
                switch (subTreeReader.Name)
                {
                    case "type":
                        // The parse is case-sensitive, so an unknown type name throws.
                        type = (TutorialElement)Enum.Parse(typeof(TutorialElement), subTreeReader.Value);
                        break;
                    case "x":
                        x = int.Parse(subTreeReader.Value);
                        break;
                    case "y":
                        y = int.Parse(subTreeReader.Value);
                        break;
                    case "is_clickable":
                        isClickable = bool.Parse(subTreeReader.Value);
                        break;
                }
                subTreeReader.MoveToNextAttribute();
            }
            if (type == TutorialElement.Cell)
            {
                tutorialPageData.GameObjects.Add(new TutorialGameObjectData(new Point(x, y), isClickable));
            }
            else
            {
                tutorialPageData.GameElements.Add(type);
            }
        }
	}
}
