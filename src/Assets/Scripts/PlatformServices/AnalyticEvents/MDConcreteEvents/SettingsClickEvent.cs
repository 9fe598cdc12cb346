/*
 * Records a click on settings with the level number and a place name supplied by the caller. Both
 * are stored as fields and appended as two JSON parameters. GetCustomParameters returns them under
 * the same two keys.
 */
using Assets.Scripts.Boosts;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.PlatformServices.AnalyticEvents.MDConcreteEvents
{
    public class SettingsClickEvent : ConcreteEvent
    {
        private int _levelNumber;
        private string _placeFrom;

        public SettingsClickEvent(int levelNumber, string placeFrom)
        {
            Type = AnanyticEventType.SettingsClickEvent;
            _levelNumber = levelNumber;
            _placeFrom = placeFrom;
            FormJsonParametersList();

            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDLevelNumberKey, _levelNumber));
            jsonParametersList.Add(FormJsonParameter(PlatformServicesConstants.MDPlaceFromKey, _placeFrom));

        }
        public override Dictionary<string, string> GetCustomParameters()
        {
            var res = new Dictionary<string, string>();
            res.Add(PlatformServicesConstants.MDLevelNumberKey, _levelNumber.ToString());
            // Calling ToString on a string returns the same string, but a null place name throws a
            // NullReferenceException here.
            res.Add(PlatformServicesConstants.MDPlaceFromKey, _placeFrom.ToString());

            return res;
        }
    }
}
