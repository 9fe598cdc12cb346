/*
 * Static lookups that turn a boost type into its localized name and description, pack size,
 * highlight group, description popup, boost object and store purchase, and that turn deal-offer
 * and reward types back into a boost type. Most methods are independent switches whose default
 * case returns an empty, null, zero, false or Unknown value, so callers get that value for types
 * without a case. Only the last two methods read other state: they decide whether a boost hint is
 * shown before a level and pick the boost it shows. That pick uses the boosts enabled for the
 * current level in BoostsManager, the level's grid contents and each boost's opening level from
 * GlobalInfo.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Boosts.Items;
using Assets.Scripts.GUI;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Server.UserRewards;
using Assets.Scripts.Settings.GlobalInfo;
using Assets.Scripts.Shared;
using LevelTarget = Assets.Scripts.Game.LevelTarget;

namespace Assets.Scripts.Boosts
{
    public static class BoostsHelper
    {
        private const string HungryDragonId = "2_gems";

        /// <summary>
        /// Resolves the description through LocalizationManager, with one key per boost type;
        /// Unknown or any unlisted type returns an empty string without calling localization.
        /// </summary>
        public static string GetBoostDescriptionByType(BoostType type)
        {
            switch (type)
            {
                case BoostType.Arrow:
                    return LocalizationManager.Instance.GetTextValue("KeyBoostsHelperBoostDescriptionArrow");
                case BoostType.Bomb:
                    return LocalizationManager.Instance.GetTextValue("KeyBoostsHelperBoostDescriptionBomb");
                case BoostType.ClearDragon:
                    return LocalizationManager.Instance.GetTextValue("KeyBoostsHelperBoostDescriptionClearDragon");
                case BoostType.FeedDragonling:
                    return LocalizationManager.Instance.GetTextValue("KeyBoostsHelperBoostDescriptionFeedDragonling");
                case BoostType.OpenPrison:
                    return LocalizationManager.Instance.GetTextValue("KeyBoostsHelperBoostDescriptionOpenPrison");
                case BoostType.Prism:
                    return LocalizationManager.Instance.GetTextValue("KeyBoostsHelperBoostDescriptionPrism");
                case BoostType.Freeze:
                    return LocalizationManager.Instance.GetTextValue("KeyBoostsHelperBoostDescriptionFreeze");
                case BoostType.Rain:
                    return LocalizationManager.Instance.GetTextValue("KeyBoostsHelperBoostDescriptionRain");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Follows the same pattern as the description lookup, with one name key per type; an
        /// unmatched type returns an empty string.
        /// </summary>
        public static string GetBoostNameByType(BoostType type)
        {
            switch (type)
            {
                case BoostType.Arrow:
                    return LocalizationManager.Instance.GetTextValue("KeyBoostsHelperBoostNameArrow");
                case BoostType.Bomb:
                    return LocalizationManager.Instance.GetTextValue("KeyBoostsHelperBoostNameBomb");
                case BoostType.Prism:
                    return LocalizationManager.Instance.GetTextValue("KeyBoostsHelperBoostNamePrism");
                case BoostType.ClearDragon:
                    return LocalizationManager.Instance.GetTextValue("KeyBoostsHelperBoostNameClearDragon");
                case BoostType.FeedDragonling:
                    return LocalizationManager.Instance.GetTextValue("KeyBoostsHelperBoostNameFeedDragonling");
                case BoostType.OpenPrison:
                    return LocalizationManager.Instance.GetTextValue("KeyBoostsHelperBoostNameOpenPrison");
                case BoostType.Freeze:
                    return LocalizationManager.Instance.GetTextValue("KeyBoostsHelperBoostNameFreeze");
                case BoostType.Rain:
                    return LocalizationManager.Instance.GetTextValue("KeyBoostsHelperBoostNameRain");
                default:
                    return string.Empty;
            }	
        }

        /// <summary>
        /// Number of boosts in one pack: Bomb, Arrow and Prism give 3, the five other listed types
        /// give 1 and anything else gives 0. The types returning 3 here are exactly those
        /// IsPriceForThreeItem reports true for, so both switches must change together when a type
        /// is added or moved.
        /// </summary>
        public static int GetBoostCountByType(BoostType type)
        {
            switch (type)
            {
                case BoostType.Bomb:
                case BoostType.Arrow:
                case BoostType.Prism:
                    return 3;
                case BoostType.FeedDragonling:
                case BoostType.OpenPrison:
                case BoostType.ClearDragon:
                case BoostType.Freeze:
                case BoostType.Rain:
                    return 1;
                default:
                    return 0;
            }
        }
        
        /// <summary>
        /// True only for Bomb, Arrow and Prism, meaning the price covers a pack of three. The
        /// explicit false cases and the default give the same result, so an unlisted type is
        /// treated as a single-item price.
        /// </summary>
        public static bool IsPriceForThreeItem(BoostType type)
        {
            switch (type)
            {
                case BoostType.Bomb:
                case BoostType.Arrow:
                case BoostType.Prism:
                    return true;
                case BoostType.FeedDragonling:
                case BoostType.OpenPrison:
                case BoostType.ClearDragon:
                case BoostType.Freeze:
                case BoostType.Rain:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Builds the concrete boost for a type and passes the JSON object to its constructor;
        /// Unknown or any unlisted type yields null, so callers must check the result before using
        /// it.
        /// </summary>
        public static BaseBoost CreateBoost(BoostType type, JSONObject obj)
        {
            switch (type)
            {
                case BoostType.Arrow:
                    return new ArrowBoost(obj);
                case BoostType.Bomb:
                    return new BombBoost(obj);
                case BoostType.ClearDragon:
                    return new ClearDragonBoost(obj);
                case BoostType.FeedDragonling:
                    return new FeedDragonlingBoost(obj);
                case BoostType.OpenPrison:
                    return new OpenPrisonBoost(obj);
                case BoostType.Prism:
                    return new PrismBoost(obj);
                case BoostType.Freeze:
                    return new FreezeBoost(obj);
                case BoostType.Rain:
                    return new RainBoost(obj);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Bomb, Arrow, Prism, Feed Dragonling, Open Prison and Clear Dragon purchases return true;
        /// every other PurchaseType, BoostFreeze and BoostRain among them, falls to the default and
        /// returns false.
        /// </summary>
        public static bool IsBoostPurchase(Purchase purchase)
        {
            switch (purchase.Type)
            {
                case PurchaseType.BoostBomb:
                case PurchaseType.BoostArrow:
                case PurchaseType.BoostPrism:
                case PurchaseType.BoostFeedDragonling:
                case PurchaseType.BoostOpenPrison:
                case PurchaseType.BoostClearDragon:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The three gem-targeting boosts map to the Gem group and the other three listed boosts to
        /// their matching object group; Freeze, Rain and unknown types return Undefined.
        /// </summary>
        public static ObjectGroupEnum GetHighlightObjectGroupByType(BoostType type)
        {
            switch (type)
            {
                case BoostType.Bomb:
                case BoostType.Arrow:
                case BoostType.Prism:
                    return ObjectGroupEnum.Gem;
                case BoostType.ClearDragon:
                    return ObjectGroupEnum.Dragon;
                case BoostType.FeedDragonling:
                    return ObjectGroupEnum.Dragonling;
                case BoostType.OpenPrison:
                    return ObjectGroupEnum.PrisonDoor;
                default:
                    return ObjectGroupEnum.Undefined;
            }
        }

        /// <summary>
        /// Builds a store purchase for one boost from a price supplied by the caller. It returns
        /// null if either the boost type or the price currency has no case, so callers must check
        /// the result for null.
        /// </summary>
        public static ItemPurchase GetBoostPurchase(BoostType type, BoostPrice price)
        {
            PurchaseType purchaseType = PurchaseType.Unknown;
            string name = string.Empty;
            switch (type)
            {
                case BoostType.Arrow:
                    purchaseType = PurchaseType.BoostArrow;
                    name = "Boost Arrow";
                    break;
                case BoostType.Bomb:
                    purchaseType = PurchaseType.BoostBomb;
                    name = "Boost Bomb";
                    break;
                case BoostType.ClearDragon:
                    purchaseType = PurchaseType.BoostClearDragon;
                    name = "Boost Clear Dragon";
                    break;
                case BoostType.FeedDragonling:
                    purchaseType = PurchaseType.BoostFeedDragonling;
                    name = "Boost Feed Dragonling";
                    break;
                case BoostType.OpenPrison:
                    purchaseType = PurchaseType.BoostOpenPrison;
                    name = "Boost Open Prison";
                    break;
                case BoostType.Prism:
                    purchaseType = PurchaseType.BoostPrism;
                    name = "Boost Prism";
                    break;
                case BoostType.Freeze:
                    purchaseType = PurchaseType.BoostFreeze;
                    name = "Boost Freeze";
                    break;
                case BoostType.Rain:
                    purchaseType = PurchaseType.BoostRain;
                    name = "Boost Rain";
                    break;
                default:
                    return null;
            }

            // Translates the boost-specific currency into the store Currency; only Gems and XCoins
            // are accepted.
            Currency currency = Currency.Undefined;
            switch (price.Currency)
            {
                case BoostCurrency.Gems:
                    currency = Currency.Gems;
                    break;
                case BoostCurrency.XCoins:
                    currency = Currency.XCoins;
                    break;
                default:
                    return null;
            }

            // Value is 1 for every type, whatever GetBoostCountByType returns, and OpensOnLevel 0
            // puts no level gate on the item.
            ItemPurchase purchase = new ItemPurchase
            {
                Name = name,
                Type = purchaseType,
                Price = new ItemPrice(price.Price, currency),
                Value = 1,
                OpensOnLevel = 0,
                SpecificType = PurchaseSpecificType.Consumable
            };
            return purchase;
        }

        /// <summary>
        /// Maps a deal offer kind to the boost it grants, with one case per boost; offers that are
        /// not boosts return BoostType.Unknown, which the other helpers handle through their
        /// default cases.
        /// </summary>
        public static BoostType GetBoostType(DealOfferType offerType)
        {
            switch (offerType)
            {
                case DealOfferType.BoostBomb:
                    return BoostType.Bomb;
                case DealOfferType.BoostArrow:
                    return BoostType.Arrow;
                case DealOfferType.BoostPrism:
                    return BoostType.Prism;
                case DealOfferType.BoostFeedDragonling:
                    return BoostType.FeedDragonling;
                case DealOfferType.BoostOpenPrison:
                    return BoostType.OpenPrison;
                case DealOfferType.BoostClearDragon:
                    return BoostType.ClearDragon;
                case DealOfferType.BoostFreeze:
                    return BoostType.Freeze;
                case DealOfferType.BoostRain:
                    return BoostType.Rain;
                default:
                    return BoostType.Unknown;
            }
        }

        /// <summary>
        /// Uses the same mapping for reward kinds, so a reward and a deal for the same boost
        /// resolve to the same BoostType; rewards that are not boosts return Unknown.
        /// </summary>
        public static BoostType GetBoostType(RewardType rewardType)
        {
            switch (rewardType)
            {
                case RewardType.BoostBomb:
                    return BoostType.Bomb;
                case RewardType.BoostArrow:
                    return BoostType.Arrow;
                case RewardType.BoostPrism:
                    return BoostType.Prism;
                case RewardType.BoostFeedDragonling:
                    return BoostType.FeedDragonling;
                case RewardType.BoostOpenPrison:
                    return BoostType.OpenPrison;
                case RewardType.BoostClearDragon:
                    return BoostType.ClearDragon;
                case RewardType.BoostFreeze:
                    return BoostType.Freeze;
                case RewardType.BoostRain:
                    return BoostType.Rain;
                default:
                    return BoostType.Unknown;
            }
        }

        /// <summary>
        /// Unlike the other lookups, the default here returns the Arrow popup instead of an empty
        /// value, so an Unknown type still opens a popup and shows the Arrow description.
        /// </summary>
        public static UIElementType GeBoostDescriptionPopupTypeByBoostType(BoostType type)
        {
            switch (type)
            {
                case BoostType.Arrow:
                    return UIElementType.PopupBoostDescriptionArrow;
                case BoostType.Bomb:
                    return UIElementType.PopupBoostDescriptionBomb;
                case BoostType.Prism:
                    return UIElementType.PopupBoostDescriptionPrism;
                case BoostType.ClearDragon:
                    return UIElementType.PopupBoostDescriptionClearDragon;
                case BoostType.FeedDragonling:
                    return UIElementType.PopupBoostDescriptionFeedDragonling;
                case BoostType.OpenPrison:
                    return UIElementType.PopupBoostDescriptionOpenPrison;
                case BoostType.Freeze:
                    return UIElementType.PopupBoostDescriptionFreeze;
                case BoostType.Rain:
                    return UIElementType.PopupBoostDescriptionRain;
                default:
                    return UIElementType.PopupBoostDescriptionArrow;
            }
        }

        /// <summary>
        /// Shows a hint only from level 6 upward and only for the six target kinds listed, which
        /// are the same kinds that get a dedicated candidate in
        /// GetDescriptionBoostTypeBeforeLevelByLevelData. For example, a Collect level numbered 5
        /// returns false and one numbered 6 returns true; any other target kind returns false at
        /// every level.
        /// </summary>
        public static bool NeedShowDescriptionBoostBeforeLevel(LevelData data)
        {
            LevelTarget.LevelTargetEnum levelType = data.LevelType;
            int levelNumber = data.LevelNumber;
            if (levelNumber >= 6)
            {
                if (levelType == LevelTarget.LevelTargetEnum.FeedDragonlings ||
                    levelType == LevelTarget.LevelTargetEnum.HatchDragonlingEggs ||
                    levelType == LevelTarget.LevelTargetEnum.Collect ||
                    levelType == LevelTarget.LevelTargetEnum.DefeatDragons ||
                    levelType == LevelTarget.LevelTargetEnum.Prison ||
                    levelType == LevelTarget.LevelTargetEnum.Digging)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Works in three steps: it gathers a candidate from the level target and adds hazard
        /// boosts when the grid holds a volcano or fire. It then drops candidates whose opening
        /// level is above this level and picks one of the rest at random. It returns Unknown when
        /// no candidate survives, so a boost is not always chosen.
        /// </summary>
        public static BoostType GetDescriptionBoostTypeBeforeLevelByLevelData(LevelData data)
        {
            LevelTarget.LevelTargetEnum type = data.LevelType;
            List<BoostType> boostTypeList = new List<BoostType>();
            switch (type)
            {
                case LevelTarget.LevelTargetEnum.FeedDragonlings:
                    // Feed Dragonling is suggested only when the current level enables it;
                    // otherwise this case falls back to Arrow, and the egg case below falls back
                    // to Bomb.
                    if (BoostsManager.Instance.IsBoostAvailable(BoostType.FeedDragonling))
                    {
                        boostTypeList.Add(BoostType.FeedDragonling);
                    }
                    else
                    {
                        boostTypeList.Add(BoostType.Arrow);
                    }
                    break;
                case LevelTarget.LevelTargetEnum.HatchDragonlingEggs:
                    if (BoostsManager.Instance.IsBoostAvailable(BoostType.FeedDragonling))
                    {
                        boostTypeList.Add(BoostType.FeedDragonling);
                    }
                    else
                    {
                        boostTypeList.Add(BoostType.Bomb);
                    }
                    break;
                case LevelTarget.LevelTargetEnum.Collect:
                    boostTypeList.Add(BoostType.Prism);
                    break;
                case LevelTarget.LevelTargetEnum.DefeatDragons:
                    boostTypeList.Add(BoostType.ClearDragon);
                    break;
                case LevelTarget.LevelTargetEnum.Prison:
                    boostTypeList.Add(BoostType.OpenPrison);
                    break;
                case LevelTarget.LevelTargetEnum.Digging:
                    // The integer overload excludes the upper bound, so randomValue is 0 or 1 and
                    // Bomb and Arrow are equally likely.
                    int randomValue = UnityEngine.Random.RandomRange(0, 2);
                    boostTypeList.Add(randomValue > 0 ? BoostType.Bomb : BoostType.Arrow);
                    break;
                default:
                    // Other target kinds still put Unknown into the list; it passes through the
                    // same opening-level filter as the other candidates and can be the returned
                    // value.
                    boostTypeList.Add(BoostType.Unknown);
                    break;
            }

            // A grid with a volcano can add both Freeze and Rain. The fire check sits in the else
            // branch, so a grid with both a volcano and fire adds nothing more, since Rain is
            // already covered. Each boost is added only if this level enables it.
            if (data.GridElements.Exists(e => e.Type == ObjectTypeEnum.Volcano))
            {
                if (BoostsManager.Instance.IsBoostAvailable(BoostType.Freeze))
                {
                    boostTypeList.Add(BoostType.Freeze);
                }
                if (BoostsManager.Instance.IsBoostAvailable(BoostType.Rain))
                {
                    boostTypeList.Add(BoostType.Rain);
                }
            }
            else if (data.GridElements.Exists(e => e.Type == ObjectTypeEnum.Fire))
            {
                if (BoostsManager.Instance.IsBoostAvailable(BoostType.Rain))
                {
                    boostTypeList.Add(BoostType.Rain);
                }
            }

            List<BoostType> fixedList = new List<BoostType>();
            foreach (BoostType boostType in boostTypeList)
            {
                // Drops boosts that open after this level; a boost whose opening level equals this
                // level number is kept.
                if (GlobalInfo.Instance.GetBoostAvailableLevel(boostType) > data.LevelNumber)
                {
                    continue;
                }
                fixedList.Add(boostType);
            }

            if (fixedList.Count > 0)
            {
                // Picks uniformly among the survivors, with the upper bound exclusive. For
                // example, Prison level 10 with a volcano and with Freeze and Rain enabled gives
                // OpenPrison, Freeze and Rain; if Rain opened at level 12, the choice is
                // OpenPrison or Freeze, each with an even chance.
                int index = UnityEngine.Random.RandomRange(0, fixedList.Count);
                return fixedList[index];
            }

            return BoostType.Unknown;
        }
    }
}
