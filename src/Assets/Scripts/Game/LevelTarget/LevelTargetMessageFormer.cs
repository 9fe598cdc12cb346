/*
 * Builds the localized texts for a level goal: the win and lose lines, the goal description for
 * the preload window, and a progress line. Win and lose texts are looked up once in the
 * constructor, so they reflect the language active when the singleton is created. The goal
 * description is assembled from localization keys built from the level type, the goal count and
 * the restriction, with Singular or Plural variants chosen by GetCountType and an extra Russian
 * ending added by RusCheck. The progress line reads its two text parts from the targets XML
 * resource found by GetLevelTypeNode.
 */
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Settings.GlobalInfo;
using Assets.Scripts.Shared;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Game.LevelTarget
{
    /// <summary>
    /// Форматирует текст цели уровня для вывода его в окно предзагрузки
    /// </summary>
    public class LevelTargetMessageFormer : UnitySingleton<LevelTargetMessageFormer>
    {
        /// <summary>
        /// Resources path of the XML; its root 'targets' holds one child per goal, each with a
        /// 'type' child naming the LevelTargetEnum value.
        /// </summary>
        private const string _targetDescriptionsPath = "TargetDescriptions/targets";
        private const string _targetsNodeName = "targets";
        private const string _typeNodeName = "type";
        private const string _firstPartNodeName = "firstPart";
        private const string _secondPartNodeName = "secondPart";
        private const string _inNodeName = "in";
        private const string _movesNodeName = "moves";
        private const string _secondsNodeName = "seconds";
        private const string _movesTemplate = "KeyPopupLoadOutConstraintMoves";
        private const string _localizationTemplate = "KeyPopupLoadOutDescription";
        private const string _leftMsg = "Left";
        private const string _rightMsg = "Right";
        private const string _singular = "Singular";
        private const string _plural = "Plural";

        /// <summary>
        /// Keyed by goal type and filled in the constructor.
        /// </summary>
        private Dictionary<LevelTargetEnum, string> _loseTexts;
        private Dictionary<LevelTargetEnum, string> _winTexts;

        public LevelTargetMessageFormer()
        {
            InitLoseTexts();
            InitWinTexts();
        }

        private void InitLoseTexts()
        {
            _loseTexts = new Dictionary<LevelTargetEnum, string>
            {
                { LevelTargetEnum.BossFight, LocalizationManager.Instance.GetTextValue("KeyLoseTextBossFight") },
                { LevelTargetEnum.DefeatDragons, LocalizationManager.Instance.GetTextValue("KeyLoseTextDefeatDragons") },
                { LevelTargetEnum.Digging, LocalizationManager.Instance.GetTextValue("KeyLoseTextDigging") },
                { LevelTargetEnum.FeedDragonlings, LocalizationManager.Instance.GetTextValue("KeyLoseTextFeedDragonlings") },
                { LevelTargetEnum.FillBar, LocalizationManager.Instance.GetTextValue("KeyLoseTextFillBar") },
                { LevelTargetEnum.HatchDragonlingEggs, LocalizationManager.Instance.GetTextValue("KeyLoseTextHatchDragonlingEggs") },
                { LevelTargetEnum.Prison, LocalizationManager.Instance.GetTextValue("KeyLoseTextPrison") },
                { LevelTargetEnum.Score, LocalizationManager.Instance.GetTextValue("KeyLoseTextScore") },
                { LevelTargetEnum.Collect, LocalizationManager.Instance.GetTextValue("KeyLoseTextCollect") },
                { LevelTargetEnum.CapturedDragonling, LocalizationManager.Instance.GetTextValue("KeyLoseTextCapturedDragonling") },
                { LevelTargetEnum.LostDragonlings, LocalizationManager.Instance.GetTextValue("KeyLoseTextLostDragonlings") },
            };
        }

        /// <summary>
        /// Returns an empty string for types with no entry.
        /// </summary>
        public string GetLoseMessage(LevelTargetEnum type)
        {
            if (_loseTexts.ContainsKey(type))
            {
                return _loseTexts[type];
            }

            return string.Empty;
        }
        
        private void InitWinTexts()
        {
            _winTexts = new Dictionary<LevelTargetEnum, string>
            {
                { LevelTargetEnum.BossFight, LocalizationManager.Instance.GetTextValue("KeyWinTextBossFight") },
                { LevelTargetEnum.DefeatDragons, LocalizationManager.Instance.GetTextValue("KeyWinTextDefeatDragons") },
                { LevelTargetEnum.Digging, LocalizationManager.Instance.GetTextValue("KeyWinTextDigging") },
                { LevelTargetEnum.FeedDragonlings, LocalizationManager.Instance.GetTextValue("KeyWinTextFeedDragonlings") },
                { LevelTargetEnum.FillBar, LocalizationManager.Instance.GetTextValue("KeyWinTextFillBar") },
                { LevelTargetEnum.HatchDragonlingEggs, LocalizationManager.Instance.GetTextValue("KeyWinTextHatchDragonlingEggs") },
                { LevelTargetEnum.Prison, LocalizationManager.Instance.GetTextValue("KeyWinTextPrison") },
                { LevelTargetEnum.Score, LocalizationManager.Instance.GetTextValue("KeyWinTextScore") },
                { LevelTargetEnum.Collect, LocalizationManager.Instance.GetTextValue("KeyWinTextCollect") },
                { LevelTargetEnum.CapturedDragonling, LocalizationManager.Instance.GetTextValue("KeyWinTextCapturedDragonling") },
                { LevelTargetEnum.LostDragonlings, LocalizationManager.Instance.GetTextValue("KeyWinTextLostDragonlings") },
            };
        }

        public string GetWinMessage(LevelTargetEnum type)
        {
            if (_winTexts.ContainsKey(type))
            {
                return _winTexts[type];
            }

            return string.Empty;
        }

        public string GetLevelTargetMessage(LevelData levelData)
        {
            string message = string.Empty;

            message = FormLevelTargetMessage(GetLevelTypeNode(levelData.LevelType), levelData);
            return message;
        }
        public string GetLevelCurrentProgressMessage(LevelTargetEnum type, int currentProgress)
        {
            string message = string.Empty;

            message = FormLevelCurrentProgressMessage(GetLevelTypeNode(type), type, currentProgress);
            return message;
        }

        /// <summary>
        /// Loads and parses the resource on every call. Setting XmlResolver to null stops the
        /// parser from fetching external resources. The node whose 'type' text equals the enum name
        /// is returned; if several match, the last one wins, and null is returned when none match.
        /// </summary>
        public XmlNode GetLevelTypeNode(LevelTargetEnum type)
        {
            XmlNode levelTypeXml = null;
            TextAsset textAsset = (TextAsset)Resources.Load(_targetDescriptionsPath);
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            xml.LoadXml(textAsset.text);
            foreach (XmlNode node in xml.ChildNodes)
            {
                if (node.Name == _targetsNodeName)
                {
                    foreach (XmlNode levelNodes in node.ChildNodes)
                    {
                        foreach (XmlNode levelProperty in levelNodes.ChildNodes)
                        {
                            if (levelProperty.Name == _typeNodeName && type.ToString() == levelProperty.InnerText)
                            {
                                levelTypeXml = levelNodes;
                            }
                        }
                    }
                }
            }

            return levelTypeXml;
        }

        /// <summary>
        /// Добавление в текст цели уровня ограничений уровня
        /// </summary>
        /// <param name="node">Нода определяющая текст для типа уровня</param>
        private string FormLevelTargetMessage(XmlNode node, LevelData currentLevelData)
        {
            string resultMessage = string.Empty;
            string targetLevel = string.Empty;
            string firstPart = string.Empty;
            // The restriction number as text, used for both moves and seconds.
            string restictype = currentLevelData.RestrictionValue.ToString();
            string limit = string.Empty;
            string countType = GetCountType(currentLevelData.RestrictionValue);

            // The moves label key gets a Singular or Plural suffix; for example 22 moves picks
            // 'KeyPopupLoadOutConstraintMovesSingular', which RusCheck may then extend in Russian.
            // Time levels use one fixed key.
            if (currentLevelData.RestrictionType == LevelRestrictionEnum.Moves)
            {
                limit = LocalizationManager.Instance.GetTextValue(_movesTemplate + countType);
                if (LocalizationManager.instance.LanguageCode == "ru")
                {
                    limit = RusCheck(currentLevelData.RestrictionValue, limit);
                }
            }
            else if (currentLevelData.RestrictionType == LevelRestrictionEnum.Time)
            {
                limit = LocalizationManager.Instance.GetTextValue("KeyPopupLoadOutConstraintTime");
            }
            
            firstPart = LocalizationManager.Instance.GetTextValue("KeyPopupLoadOutConstraintIn");

            // Boss, fill-bar and collect goals show no count in the text, so their description key
            // keeps the Plural suffix.
            if(currentLevelData.LevelType != LevelTargetEnum.BossFight &&
                currentLevelData.LevelType != LevelTargetEnum.FillBar &&
                currentLevelData.LevelType != LevelTargetEnum.Collect)
            {
                targetLevel = currentLevelData.TargetLevel.ToString();
            }

            var itemCountType = _plural;

            if (!string.IsNullOrEmpty(targetLevel))
                itemCountType = GetCountType(int.Parse(targetLevel));

            // Keys are built from the type name; for example DefeatDragons with target 3 looks up
            // 'KeyPopupLoadOutDescriptionLeftDefeatDragons' and
            // 'KeyPopupLoadOutDescriptionRightDefeatDragonsPlural'.
            string targetFirstPart = LocalizationManager.Instance.GetTextValue(
                string.Format("{0}{1}{2}", _localizationTemplate, _leftMsg, currentLevelData.LevelType.ToString()));

            string targetSecondPart = LocalizationManager.Instance.GetTextValue(
                string.Format("{0}{1}{2}{3}", _localizationTemplate, _rightMsg, currentLevelData.LevelType.ToString(), itemCountType));

            // Digging is not among the excluded types, so targetLevel holds a number here and
            // int.Parse succeeds.
            if(LocalizationManager.instance.LanguageCode == "ru" && 
                currentLevelData.LevelType == LevelTargetEnum.Digging)
            {
                targetSecondPart = RusCheck(int.Parse(targetLevel), targetSecondPart);
            }

            string restrictionMessage = string.Format("{0} {1} {2}", firstPart, restictype, limit);
            string LevelTargetMessage = string.Format("{0} {1} {2}", targetFirstPart, targetLevel, targetSecondPart);

            // With no right part the format leaves a trailing space, which is cut off.
            if(targetSecondPart == string.Empty)
            {
                LevelTargetMessage = LevelTargetMessage.Substring(0, LevelTargetMessage.Length - 1);
            }

            // Levels below LimitedMovesLevel show only the trimmed goal followed by '!'. Other
            // levels also append the restriction, in the form in-word, number, then label.
            if (currentLevelData.LevelNumber < GlobalInfo.Instance.LimitedMovesLevel)
            {
                LevelTargetMessage = LevelTargetMessage.Trim();
                resultMessage = string.Format("{0}!", LevelTargetMessage);
            }
            else
            {
                resultMessage = string.Format("{0} {1}!", LevelTargetMessage, restrictionMessage);
            }

            return resultMessage;
        }

        /// <summary>
        /// Inserts the letter а before the first newline, or appends it when there is none, when
        /// count exceeds 20 and ends in 2, 3 or 4. For example 22 changes the label, while 12 and 3
        /// leave it as it is.
        /// </summary>
        private string RusCheck(int count, string moves)
        {
            var list = new char[] { '2', '3', '4' };
            var checkChar = count.ToString()[count.ToString().Count() - 1];

            if (count > 20 && list.Contains(checkChar))
            {
                var index = moves.IndexOf('\n');
                if (index >= 0)
                    moves = moves.Insert(index, "а");
                else
                    moves += 'а';
            }
            return moves;
        }

        /// <summary>
        /// Picks the key suffix from the value and its last digit. 1 gives Singular. Values above
        /// 11 ending in 1, such as 21, give Singular. Values above 20 ending in 2 to 4, such as 23,
        /// give Singular. Anything else, such as 2, 11 or 25, gives Plural.
        /// </summary>
        private string GetCountType(int targetValue)
        {
            var itemCountType = _plural;
            var list = new char[] { '2', '3', '4' };
            var checkChar = targetValue.ToString()[targetValue.ToString().Count() - 1];

            if (targetValue == 1)
            {
                return _singular;
            }

            if(targetValue > 11 && checkChar == '1')
            {
                return _singular;
            }

            if (targetValue > 20 && list.Contains(checkChar))
            {
                return _singular;
            }

            return itemCountType;
        }

        /// <summary>
        /// node is the goal element from GetLevelTypeNode; the texts of its firstPart and
        /// secondPart children surround the progress number.
        /// </summary>
        private string FormLevelCurrentProgressMessage(XmlNode node, LevelTargetEnum type, int currentProgress)
        {
            string resultMessage = string.Empty;
            string currentProgressText = string.Empty;
            string firstPart = string.Empty;
            string secondPart = string.Empty;

            foreach (XmlNode levelProperty in node.ChildNodes)
            {
                if (levelProperty.Name == _firstPartNodeName)
                {
                    firstPart = levelProperty.InnerText;
                }
                else if (levelProperty.Name == _secondPartNodeName)
                {
                    secondPart = levelProperty.InnerText;
                }
            }

            // Boss and fill-bar progress is shown without a number.
            if(type != LevelTargetEnum.BossFight && type != LevelTargetEnum.FillBar)
            {
                currentProgressText = currentProgress.ToString();
            }
            
            resultMessage = string.Format("{0} {1} {2}!", firstPart, currentProgressText, secondPart);

            // With an empty second part, the final character, the '!', is removed.
            if (secondPart == string.Empty)
            {
                resultMessage = resultMessage.Substring(0, resultMessage.Length - 1);
            }
            return resultMessage;
        }
    }
}
