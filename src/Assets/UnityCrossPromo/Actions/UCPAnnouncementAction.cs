/*
 * An announcement action is a UCPAction with an optional banner link and a Texture slot, built
 * from JSON by ActionFromJson. This class never sets Texture. Code that fills it reports the
 * result through OnTextureLoadSuccess or OnTextureLoadFail, which raise the matching event.
 */
using Assets.UnityCrossPromo.Scripts.Log;
using System;
using UnityEngine;

namespace Assets.UnityCrossPromo.Actions
{
    public class UCPAnnouncementAction : UCPAction
    {
        public const string BANNER_HREF_KEY = "banner_href";

        public string BannerHref { get; set; }
        public Texture Texture { get; set; }

        public delegate void UCPAnnouncementMessageActionDelegate(string message);
        public delegate void UCPAnnouncementSimpleActionDelegate();
        public event UCPAnnouncementSimpleActionDelegate TextureLoadSuccess;
        public event UCPAnnouncementMessageActionDelegate TextureLoadFail;

        /// <summary>
        /// The null check skips raising when no handler is subscribed; the fail variant behaves the
        /// same way.
        /// </summary>
        public void OnTextureLoadSuccess() { if (TextureLoadSuccess != null)TextureLoadSuccess(); }

        public void OnTextureLoadFail(string message) { if (TextureLoadFail != null)TextureLoadFail(message); }

        /// <summary>
        /// Id and type are read without a HasField check, and a type string that names no
        /// ActionType makes Enum.Parse throw. Dates and banner_href are optional: absent dates stay
        /// 0 and BannerHref stays null.
        /// </summary>
        public static UCPAnnouncementAction ActionFromJson(JSONObject json)
        {
            var newAction = new UCPAnnouncementAction();
            newAction.ID = json[UCPAction.ID_KEY].str;
            newAction.Type = (ActionType)Enum.Parse(typeof(ActionType), json[UCPAction.TYPE_KEY].str);
            if (json.HasField(UCPAction.DATE_START_KEY))
            {
                // f is the JSON number as a float, and Convert.ToInt64 rounds it to the nearest
                // whole number, with ties going to even.
                newAction.DateStart = Convert.ToInt64(json[UCPAction.DATE_START_KEY].f);
            }
            if (json.HasField(UCPAction.DATE_STOP_KEY))
            {
                newAction.DateStop = Convert.ToInt64(json[UCPAction.DATE_STOP_KEY].f);
            }
            if (json.HasField(UCPAnnouncementAction.BANNER_HREF_KEY))
            {
                newAction.BannerHref = json[UCPAnnouncementAction.BANNER_HREF_KEY].str;
            }
            return newAction;
        }
    }
}
