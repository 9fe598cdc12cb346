/*
 * Copies boost counts from a server JSON object into BoostsRequestData, one entry per BoostType
 * member whose field is present. The field name is "Boost" followed by the enum member name. The
 * second overload fills an existing result, so repeated calls update values in place.
 */
using System;
using Assets.Scripts.Server.SynchronizedValues;

namespace Assets.Scripts.Boosts
{
    internal static class BoostsDataParser
    {
        public static BoostsRequestData Parse(JSONObject xsfData)
        {
            var requestData = new BoostsRequestData();
            Parse(xsfData, requestData);
            return requestData;
        }

        public static void Parse(JSONObject xsfData, BoostsRequestData result)
        {
            var boostNames = Enum.GetValues(typeof(BoostType));

            foreach (BoostType boostsName in boostNames)
            {
                var serverFieldName = String.Format("Boost{0}", boostsName);

                // An absent field leaves any existing entry, and its value, unchanged.
                if (xsfData[serverFieldName] != null)
                {
                    if (!result.Boosts.ContainsKey(boostsName))
                    {
                        // The entry is created only on first sight, so the same
                        // SynchronizedIntRequestData object is reused across later parses.
                        result.Boosts.Add(boostsName, new SynchronizedIntRequestData(0));
                    }

                    // The JSON number is truncated toward zero by the int cast; for example, 3.7
                    // becomes 3.
                    result.Boosts[boostsName].Value = (int) xsfData[serverFieldName].n;
                }
            }
        }
    }
}
