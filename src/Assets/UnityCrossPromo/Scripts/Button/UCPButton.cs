/*
 * Holds the two image URLs of one cross-promo button, read from its JSON object when the button is
 * constructed. Each URL stays null when its key is absent.
 */
using Assets.UnityCrossPromo.Scripts.WebFiles;
using UnityEngine;

namespace Assets.UnityCrossPromo.Scripts.Button
{
    public class UCPButton
    {
        /// <summary>
        /// The pressed URL is read from the pic_off key and the normal URL from pic_on.
        /// </summary>
        public const string BUTTON_PRESSED_URL_KEY = "pic_off";
        public const string BUTTON_NORMAL_URL_KEY = "pic_on";

        private string _buttonNormalUrl;
        private string _buttonPressedUrl;

        public UCPButton(JSONObject json)
        {
            if (json.HasField(BUTTON_PRESSED_URL_KEY))
            {
                _buttonPressedUrl = json[BUTTON_PRESSED_URL_KEY].str;
            }

            if (json.HasField(BUTTON_NORMAL_URL_KEY))
            {
                _buttonNormalUrl = json[BUTTON_NORMAL_URL_KEY].str;
            }
        }

        public string ButtonNormalUrl
        {
            get { return _buttonNormalUrl; }
        }

        public string ButtonPressedUrl
        {
            get { return _buttonPressedUrl; }
        }
    }
}
