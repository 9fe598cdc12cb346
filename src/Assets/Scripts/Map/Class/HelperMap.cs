/*
 * Returns the first word of text: "Map_3 top" gives "Map_3", no word gives empty.
 */
using System.Text.RegularExpressions;
using UnityEngine;

namespace Assets.Scripts.Map.Class
{
    public class HelperMap : MonoBehaviour
    {
        public static string ConvertToShortName(string text)
        {
            return Regex.Match(text, @"\b\w+",RegexOptions.IgnoreCase).Value;
        }
    }
}
