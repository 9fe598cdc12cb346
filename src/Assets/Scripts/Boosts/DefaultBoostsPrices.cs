/*
 * Loads boost prices from an XML text asset in Resources when the lazily created singleton is
 * first accessed. It fills two dictionaries keyed by boost type, one for in-game prices and one
 * for loadout prices. The private constructor creates both dictionaries and parses right away, so
 * GetPrice can be used as soon as Instance returns. GetPrice picks the dictionary by shop and then
 * looks up the type.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Boosts
{
    class DefaultBoostsPrices
    {
        #region fields

        private const string DefaultPricesFilePath = "Boosts/GlobalBoostValues";
        private static DefaultBoostsPrices _instance;

        public Dictionary<BoostType, BoostPrice> GameBoosts;
        public Dictionary<BoostType, BoostPrice> LoadoutBoosts;

        #endregion


        #region construction

        private DefaultBoostsPrices()
        {
            LoadoutBoosts = new Dictionary<BoostType, BoostPrice>();
            GameBoosts = new Dictionary<BoostType, BoostPrice>();
            Load();
        }

        public static DefaultBoostsPrices Instance
        {
            // Created on first access with no locking, and that first access also parses the file.
            get { return _instance ?? (_instance = new DefaultBoostsPrices()); }
        }

        #endregion


        #region general

        private void Load()
        {
            var text = (TextAsset)Resources.Load(DefaultPricesFilePath);
            var doc = new XmlDocument();
            // Resources.Load returns null when no asset exists at the path, so a missing file
            // fails at this line.
            doc.LoadXml(text.text);


            // Only children of a top-level element named BoostsValues are read, and other
            // top-level nodes are skipped.
            foreach (XmlNode xmlNode in doc.ChildNodes)
            {
                if (xmlNode.Name == "BoostsValues")
                {
                    foreach (XmlNode node in xmlNode.ChildNodes)
                    {
                        // These defaults are used for any attribute that is absent: type Bomb,
                        // price 0, currency XCoins.
                        var boostType = BoostType.Bomb;

                        var lprice = 0;
                        var lCurrency = BoostCurrency.XCoins;

                        var gprice = 0;
                        var gCurrency = BoostCurrency.XCoins;

                        // Unknown attribute names are ignored, and int.Parse throws on non-numeric
                        // values. For example, an element with GP="50" and no GC, LC or LP gets a
                        // game price of 50 XCoins and a loadout price of 0 XCoins.
                        foreach (XmlNode attribute in node.Attributes)
                        {
                            switch (attribute.Name)
                            {
                                case "t":
                                    boostType = (BoostType) int.Parse(attribute.Value);
                                    break;
                                case "GC":
                                    gCurrency = (BoostCurrency) int.Parse(attribute.Value);
                                    break;
                                case "GP":
                                    gprice = int.Parse(attribute.Value);
                                    break;
                                case "LC":
                                    lCurrency = (BoostCurrency) int.Parse(attribute.Value);
                                    break;
                                case "LP":
                                    lprice = int.Parse(attribute.Value);
                                    break;
                            }
                        }

                        // Dictionary.Add throws on a repeated boost type, so each element needs a
                        // distinct t, and two elements without t would both default to Bomb.
                        GameBoosts.Add(boostType, new BoostPrice(gprice, gCurrency));
                        LoadoutBoosts.Add(boostType, new BoostPrice(lprice, lCurrency));
                    }
                }
            }
        }

        /// <summary>
        /// An unlisted boost type throws KeyNotFoundException, and any shop value other than the
        /// two cases reaches the NotImplementedException.
        /// </summary>
        public BoostPrice GetPrice(BoostType boostType, BoostShop boostShop)
        {
            switch (boostShop)
            {
                case BoostShop.InGame:
                    return GameBoosts[boostType];
                case BoostShop.Loadout:
                    return LoadoutBoosts[boostType];
            }
            throw new System.NotImplementedException();
        }

        #endregion
    }
}
