/*
 * Holds process-wide static references to the platform, social, ad and analytics helpers. None has
 * an initializer, so each reads null until assigned.
 */
using UnityEngine;

namespace PriveLio {
	public static class Context {
		public static PlatformContext BMPlatform;

        public static FacebookContext Facebook;

        public static UncleBillContext UncleBill;

        public static SocialPlatformContext SocialPlatformBase;

        public static ChartboostSDK.Chartboost ChartBoost;
        public static FlurryHelper Flurry;
        public static DWATTHelper DWATT;
        public static CPHelper CrossPromotion;
	}
}
