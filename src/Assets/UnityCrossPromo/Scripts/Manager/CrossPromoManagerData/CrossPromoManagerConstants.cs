/*
 * Holds cross-promo constants: a live-server switch, two relative registration paths and four key
 * strings.
 */
namespace Assets.UnityCrossPromo.Scripts.Manager.CrossPromoManagerData
{
    public static class CrossPromoManagerConstants
    {
        /// <summary>
        /// A const bool is inlined at every use, so any check against it is fixed at compile time.
        /// </summary>
        public const bool LiveServer = false;

        public const string UID_AUTH = @"register/mobile/anonymous";
        public const string FACEBOOK_AUTH = @"register/mobile/facebook";

        public const string SET_COOKIE_KEY = @"SET-COOKIE";
        public const string COOKIE_KEY = "COOKIE";
        public const string RC_KEY = "rc";
        public const string MSG_KEY = "msg";
    }
}
