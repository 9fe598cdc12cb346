using System;
using System.Collections.Generic;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Server.DailyBonus
{
    /// <summary>
    /// The bonus a signed-in player can claim once a day. Days run in a cycle of seven: a claim on
    /// the day after the last one offers the next day's bonus, a missed day starts the cycle again,
    /// and after a claim nothing is offered until the next calendar day.
    /// </summary>
    public class DailyBonusManager : UnitySingleton<DailyBonusManager>
    {
        #region Fields

        private DateTime _checkDate;

        #endregion

        #region Events

        /// <summary>
        /// Raised when the server's answer about the last claim is in.
        /// </summary>
        public event Action Updated;

        #endregion

        #region Properties

        /// <summary>
        /// The bonuses of the days of the cycle, the first day first.
        /// </summary>
        public List<DailyBonus> DailyBonuses { get; private set; }

        /// <summary>
        /// The day of the cycle whose bonus is offered, from 1.
        /// </summary>
        public int BonusDay { get; private set; }

        public bool DailyBonusAvailable { get; private set; }

        #endregion

        #region Public functions

        public void Initialize()
        {
            DailyBonuses = new List<DailyBonus>
            {
                new DailyBonus(Currency.XCoins, 50),
                new DailyBonus(Currency.XCoins, 100),
                new DailyBonus(Currency.XCoins, 150),
                new DailyBonus(Currency.XCoins, 200),
                new DailyBonus(Currency.XCoins, 250),
                new DailyBonus(Currency.XCoins, 300),
                new DailyBonus(Currency.Gems, 5)
            };
        }

        /// <summary>
        /// Asks the server for the last claim and works out today's bonus from it.
        /// </summary>
        public void CheckState()
        {
            var request = new DailyBonusRequest(this);
            request.Completed += DailyBonusRequest_Completed;
            request.RunAsync();
        }

        /// <summary>
        /// Gives the offered bonus and tells the server about the claim.
        /// </summary>
        public void AddDailyBonus()
        {
            if (!DailyBonusAvailable)
            {
                return;
            }
            DailyBonusAvailable = false;

            var bonus = DailyBonuses[BonusDay - 1];
            if (bonus.Currency == Currency.Gems)
            {
                UserStorage.Instance.ModifyGemValue(bonus.Amount);
            }
            else
            {
                UserStorage.Instance.ModifyXCoinsValue(bonus.Amount);
            }
            UserStorage.Instance.Save();

            new DailyBonusRequest(BonusDay, _checkDate, this).RunAsync();
        }

        #endregion

        #region Event handlers

        private void DailyBonusRequest_Completed(object sender, DailyBonusRequestData e)
        {
            _checkDate = DateTime.Now.Date;
            var daysPassed = (_checkDate - e.Date.Date).TotalDays;

            DailyBonusAvailable = e.Day == 0 || daysPassed >= 1;
            // The day after a claim continues the cycle; after a gap, or after the last day, it
            // starts at day 1.
            BonusDay = e.Day > 0 && daysPassed == 1 ? e.Day % DailyBonuses.Count + 1 : 1;

            var handler = Updated;
            if (handler != null) handler();
        }

        #endregion
    }
}
