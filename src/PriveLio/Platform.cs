/*
 * Reads Resources/Settings.json once, fills the shared Context with its platform, catalog and
 * achievements plus new helper objects, keeps the locale texts, then builds and loads the wallet
 * from the catalog. Info.storeType only reads what Init stored.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace PriveLio
{
	/// <summary>
	/// Sets up the platform services from Resources/Settings.json and loads the player's wallet.
	/// </summary>
	public static class Platform
	{
		class Settings
		{
			public PlatformContext platform;
			public UncleBillContext uncleBill;
			public SocialPlatformContext socialPlatform;
			public Dictionary<string, string> locale;
		}

		/// <summary>
		/// Internal so Locale can read it; it stays null until Init, or if the settings have no
		/// locale, and then Locale returns keys unchanged.
		/// </summary>
		internal static Dictionary<string, string> locale;

		public static void Init()
		{
			Settings settings = JsonSerializer.Deserialize<Settings>(File.ReadAllText(DataBuilder.Loader.ResourcePath("Settings.json")), DataBuilder.Loader.options);
			Context.BMPlatform = settings.platform;
			Context.UncleBill = settings.uncleBill;
			Context.SocialPlatformBase = settings.socialPlatform;
			Context.Facebook = new FacebookContext();
			Context.ChartBoost = new ChartboostSDK.Chartboost();
			Context.Flurry = new FlurryHelper();
			Context.DWATT = new DWATTHelper();
			Context.CrossPromotion = new CPHelper();
			locale = settings.locale;

			// The wallet is built from the catalog set just above, so this must follow the Context
			// assignments.
			Wallet.current = new WalletInstance(Context.UncleBill);
			Wallet.current.Load();
			// Every change is written at once, so nothing gained is lost on a crash.
			Wallet.itemChangedCallback += (item, count) => Wallet.Save();
			Wallet.coinCallback += (earned) => Wallet.Save();
		}

		public static void SystemAlert(string title, string message, string button)
		{
			// Title, message and button are locale keys; a missing one is printed as given.
			Debug.Log(string.Format("[alert] {0}: {1} [{2}]", Locale.GetString(title), Locale.GetString(message), Locale.GetString(button)));
		}
	}

	public static class Info
	{
		public static PlatformContext.StoreType storeType
		{
			get { return Context.BMPlatform.storeType; }
		}
	}
}
