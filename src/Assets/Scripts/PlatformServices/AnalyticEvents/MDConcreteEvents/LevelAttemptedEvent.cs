/*
 * Reports a finished level attempt with eight integers covering the player's currencies and energy
 * and how the level went. The constructor copies them into fields and, after
 * FormJsonParametersList, appends one JSON parameter per field. GetCustomParameters turns the same
 * fields into strings under the same keys, building a new dictionary on every call. Nothing is
 * checked or clamped: a negative count or any result value is passed on as given.
 */
using System.Collections.Generic;

namespace Assets.Scripts.PlatformServices.AnalyticEvents.MDConcreteEvents
{
    /// <summary>
    /// Analytics event for a level played to its end: the player's gems, X-coins and energy, the level,
    /// the result (1 a win, 0 a loss), the boosts used and the moves left and bought.
    /// </summary>
    public class LevelAttemptedEvent : ConcreteEvent
    {
        /// <summary>
        /// The two currencies are stored under MDCurrencyAmountKey and MDHardCurrencyAmountKey, not
        /// the MDSoftCurrencyKey and MDHardCurrencyKey the level popup events use. So the two kinds
        /// of event report currencies under different keys.
        /// </summary>
        private int _currency;
        private int _hardCurrency;
        private int _energy;
        private int _levelNumber;
        private int _result;
        private int _boostsUsed;
        private int _movesLeft;
        private int _movesBought;

        public LevelAttemptedEvent(int currency, int hardCurrency, int energy, int levelNumber, int result, int boostsUsed, int movesLeft, int movesBought)
        {
            Type = AnanyticEventType.LevelAttemptedEvent;
            _currency = currency;
            _hardCurrency = hardCurrency;
            _energy = energy;
            _levelNumber = levelNumber;
            _result = result;
            _boostsUsed = boostsUsed;
            _movesLeft = movesLeft;
            _movesBought = movesBought;

            FormJsonParametersList();

            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDCurrencyAmountKey, _currency));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDHardCurrencyAmountKey, _hardCurrency));
            // Energy goes under MDEnergyAmountKey here, while the failed screen and popup events
            // use MDLivesKey.
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDEnergyAmountKey, _energy));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLevelNumberKey, _levelNumber));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLevelResultKey, _result));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDBoostUsedKey, _boostsUsed));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDMovesLeftKey, _movesLeft));
            // That makes eight parameters in constructor order; GetCustomParameters lists them in
            // the same order.
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDMovesBoughKey, _movesBought));
        }

        public override Dictionary<string, string> GetCustomParameters()
        {
            var res = new Dictionary<string, string>();
            res.Add(PlatformServicesConstants.MDCurrencyAmountKey, _currency.ToString());
            res.Add(PlatformServicesConstants.MDHardCurrencyAmountKey, _hardCurrency.ToString());
            res.Add(PlatformServicesConstants.MDEnergyAmountKey, _energy.ToString());
            res.Add(PlatformServicesConstants.MDLevelNumberKey, _levelNumber.ToString());
            res.Add(PlatformServicesConstants.MDLevelResultKey, _result.ToString());
            res.Add(PlatformServicesConstants.MDBoostUsedKey, _boostsUsed.ToString());
            res.Add(PlatformServicesConstants.MDMovesLeftKey, _movesLeft.ToString());
            res.Add(PlatformServicesConstants.MDMovesBoughKey, _movesBought.ToString());

            return res;
        }
    }
}
