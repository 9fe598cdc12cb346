/*
 * Keeps a map from level index to its target type, stored as an XML file with a Levels root
 * holding one Level element per index, carrying id and type attributes. LoadLevelTypes returns the
 * cache file when it exists. Otherwise it seeds the map from a Resources text asset, overlays
 * types from downloaded server level files and writes the cache; with no asset it reads every
 * level to build the map. UpDateLevelTypes re-reads one level and rewrites its entry in the cache,
 * and ReBuildLevelTypes deletes the stored files and regenerates them from the levels. The three
 * path fields share their templates with LevelsUpdater.
 */
namespace Assets.Scripts.GameData
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Xml;
    using Assets.Scripts.Engine.UserFileSystem;
    using Assets.Scripts.Game.LevelTarget;
    using Assets.Scripts.Map.Constants;
    using Assets.Scripts.Server.Levels;
    using Assets.Scripts.Shared;
    using UnityEngine;
    using File = Assets.Scripts.Engine.UserFileSystem.File;
    using Directory = Assets.Scripts.Engine.UserFileSystem.Directory;

    public class LevelTypeLoader : LevelLoader
    { 
        public static readonly string CacheFileTypePath = LevelsUpdater.CacheLevelPathTypeTemplate;
        public static readonly string ResFileTypePath = LevelsUpdater.ResLevelPathTypeTemplate;
        public static readonly string BuildFileTypePath = LevelsUpdater.BuildLevelPathTypeTemplate;
        /// <summary>
        /// Ensures the cache file exists first, because UpDateXmlLevelType returns null when it is
        /// missing. The same level index is used to fetch the XML and as the dictionary key.
        /// </summary>
        public static Dictionary<int, LevelTargetEnum> UpDateLevelTypes(int level)
        { 
            if (!File.Exists(CacheFileTypePath))
                LoadLevelTypes();
            var levelData = new LevelData();
            var xmlReader = XmlReader.Create(new StringReader(GetLevelXml(level)));
            // ReadTarget fills levelData from the reader, and its LevelType becomes the stored
            // type.
            ReadTarget(ref levelData, ref xmlReader);
            return UpDateXmlLevelType(level, levelData.LevelType);
        }

        public static Dictionary<int, LevelTargetEnum> LoadLevelTypes()
        {
            string text = null;
            Dictionary<int, LevelTargetEnum> dictionary = null;
            CreatFolder();
            
            if(!File.Exists(CacheFileTypePath))
            { 
                var levelTypes = Resources.Load(ResFileTypePath) as TextAsset;
                if (levelTypes != null && text == null)
                {
                    text = levelTypes.ToString();
                }
                //If the resource file doesn't exist, build the types from the levels and create the file
                if (text != null)
                {
                    dictionary = ReadXmlAndCreateLevelTypes(text);
                }
                else
                {
                    // CreateLevelTypes already saves the cache at CacheFileTypePath, so this
                    // branch returns right away and skips the server overlay.
                    dictionary = CreateLevelTypes(CacheFileTypePath);
                    return dictionary;
                }

                // Levels that have a downloaded server file replace the types taken from the
                // resource asset before the map is cached.
                dictionary = LoadServerLevelTypes(dictionary);
                
                CreateNewXmlLevelType(dictionary, CacheFileTypePath);
                return dictionary;
            }
 
            // When the cache exists, its contents are the whole answer; neither the resource asset
            // nor the server files are consulted.
            text = File.ReadAllText(CacheFileTypePath);
            return ReadXmlAndCreateLevelTypes(text);
        }

        // read all levels and create own types using target type
        public static Dictionary<int, LevelTargetEnum> CreateLevelTypes(string path)
        {
            var levelTypes = new Dictionary<int, LevelTargetEnum>();
            // Indices run from 0 to ConstLevel.LevelsCount - 1. A level with no XML is stored as
            // Undefined, so every index gets an entry.
            for (var i = 0; i < ConstLevel.LevelsCount; i++)
            {
                var levelData = new LevelData();
                var xmlLevelString = GetLevelXml(i);
                if (!string.IsNullOrEmpty(xmlLevelString))
                {
                    var xmlReader = XmlReader.Create(new StringReader(xmlLevelString));
                    ReadTarget(ref levelData, ref xmlReader);
                    levelTypes.Add(i, levelData.LevelType); 
                }
                else
                {
                    levelTypes.Add(i, LevelTargetEnum.Undefined); 
                }  
            }
           
            CreateNewXmlLevelType(levelTypes,path);
            return levelTypes;
        }

        // if level count is changed 
        public static void ReBuildLevelTypes()
        {
            if (File.Exists(CacheFileTypePath))
            {
                File.Delete(CacheFileTypePath);
                DebugLogger.LogWarning("Level count changed LevelCacheFileType was delete!");
            }
            if (File.Exists(BuildFileTypePath))
            {
                File.Delete(BuildFileTypePath);
                DebugLogger.LogWarning("Level count changed LevelBuildFileType was delete!");
            }
            if (File.Exists(ResFileTypePath))
            {
                File.Delete(ResFileTypePath);
                DebugLogger.LogWarning("Level count changed LevelResFileType was delete!");
            }

            // Each call rescans every level. Only the build and cache files are regenerated; the
            // resource path is not rewritten.
            CreateLevelTypes(BuildFileTypePath);
            CreateLevelTypes(CacheFileTypePath);
        }

        /// <summary>
        /// Ids and integer type values are written with the invariant culture so
        /// ReadXmlAndCreateLevelTypes can parse them back. For example, key 12 with type value 3
        /// becomes a Level element with id 12 and type 3. Save overwrites any existing file at
        /// path.
        /// </summary>
        private static void CreateNewXmlLevelType(Dictionary<int, LevelTargetEnum> types, string path)
        {
            // use xml
            var doc = new XmlDocument();
            var element = doc.CreateElement("Levels");
            doc.AppendChild(element);
            foreach (var levelType in types)
            {
                var xmlElement = doc.CreateElement("Level");
                xmlElement.SetAttribute("id", levelType.Key.ToString(CultureInfo.InvariantCulture));
                xmlElement.SetAttribute("type", ((int)levelType.Value).ToString(CultureInfo.InvariantCulture));
                element.AppendChild(xmlElement);
            }
            doc.Save(path);
        }

        private static Dictionary<int, LevelTargetEnum> ReadXmlAndCreateLevelTypes(string text)
        {
            Dictionary<int, LevelTargetEnum> result = new Dictionary<int, LevelTargetEnum>();
            var xmlReader = XmlReader.Create(new StringReader(text));
            while (xmlReader.Read())
            {
                // The Levels root does not match this name. An end tag named Level carries no
                // attributes, so the empty check skips it rather than adding the entry twice.
                if (xmlReader.Name == "Level")
                {
                    var type = xmlReader.GetAttribute("type");
                    var id =xmlReader.GetAttribute("id");
                    // int.Parse throws on non-numeric text, and Add throws if the same id appears
                    // twice.
                    if (!string.IsNullOrEmpty(type)&& !string.IsNullOrEmpty(id))
                        result.Add(int.Parse(id), (LevelTargetEnum) int.Parse(type));  
                }
            }
            return result;
        }

        /// <summary>
        /// Performs a read-modify-write of the whole cache. It returns null when there is no cache
        /// file; otherwise it sets or adds the entry for level and saves the full map again.
        /// </summary>
        private static Dictionary<int, LevelTargetEnum> UpDateXmlLevelType(int level, LevelTargetEnum type)
        {
            if (!File.Exists(CacheFileTypePath))
                return null;
         
            string text = File.ReadAllText(CacheFileTypePath);

            Dictionary<int, LevelTargetEnum> dictionary = ReadXmlAndCreateLevelTypes(text);
            dictionary[level] = type;
            CreateNewXmlLevelType(dictionary, CacheFileTypePath);
            return dictionary;
        }

        private static Dictionary<int, LevelTargetEnum> LoadServerLevelTypes(Dictionary<int, LevelTargetEnum> result)
        {
            for (int i = 0; i < ConstLevel.LevelsCount; i++)
            {
                // Server files are numbered from 1 while indices start at 0, so index 0 checks the
                // path formatted with 1.
                string serverLevelPath = string.Format(LevelsUpdater.ServerLevelPathTemplate, i + 1);
                if (File.Exists(serverLevelPath))
                {
                    // was changed 
                    LevelData levelData = new LevelData();
                    // The type comes from GetLevelXml(i); the server path is only checked for
                    // existence.
                    XmlReader reader = XmlReader.Create(new StringReader(GetLevelXml(i)));
                    ReadTarget(ref levelData, ref reader);
                    // Removing before adding replaces any entry that came from the resource asset.
                    if (result.ContainsKey(i)) result.Remove(i);
                    result.Add(i, levelData.LevelType);
                }
            }
            return result;
        }

        private static void CreatFolder()
        {
            // XmlDocument.Save fails on a missing directory, so the folder of the cache file is
            // created before any save.
            var directory = Path.GetDirectoryName(CacheFileTypePath);
            DebugLogger.LogWarning("directory " + directory);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }
    }
}
