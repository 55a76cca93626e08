/*
 * Checks purchases, the item wallet, ad display and the level seed. StartInPackageScene saves a
 * player id and backs out of the level menu into the package scene; StartWithWallet starts the
 * game from a saved inventory of item id and count pairs. StoreBilling.paid decides whether a
 * purchase succeeds, and Game.Restart proves what was saved to prefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using PriveLio;
using PriveLio.Store;
using UnityEngine;
using Xunit;

public class StoreTests
{
	static void StartInPackageScene()
	{
		Game.Fresh();
		PlayerPrefs.SetString("Package0_0", "{\"isUnlockedPackage\":true}");
		// The purchase below is stored in the cloud under this id plus "/purchased".
		PlayerPrefs.SetString("MyFacebookId", "100001");
		Game.Start();
		Game.Escape();
		// Two escapes leave the level menu for the package scene.
		Game.Escape();
		Assert.Equal("PackageScene", Game.SceneName);
	}

	static void StartWithWallet(string inventory)
	{
		Game.Fresh();
		PlayerPrefs.SetString("wallet_inventory", inventory);
		Game.Start();
	}

	[Fact]
	public void PaidMasterPackageUnlocksTheMasterSetAndIsSaved()
	{
		StartInPackageScene();
		FB.Login("", null);
		Game.Click("OnClick_MasterPackage");
		// Set before the buy click so the purchase completes.
		StoreBilling.paid = true;
		Game.Click("BuyMasterPackage");

		Assert.Null(Game.TopPopup);
		Assert.False(Scene.IsBlocked);
		Assert.Contains("masterpackage", ((ArrayList)PlaytomicCloud.ObjectForKey("100001/purchased")).ToArray());
		Game.Restart();
		Data.Packageset master = Game.Data.packagesets[2];
		Assert.True(master.record.isUnlockedPackageset);
		Assert.All(master.packages, p => Assert.True(p.record.isUnlockedPackage));
		Assert.True(master.packages[0].levels[0].record.unlock);
		Assert.Equal(1, Wallet.GetItemCount("masterpackage"));
	}

	[Fact]
	public void UnpaidPurchasesUnblockCloseAndChangeNothing()
	{
		StartInPackageScene();
		int hints = Wallet.GetItemCount("hint");
		Game.Click("OnClick_MasterPackage");
		Game.Click("BuyMasterPackage");
		Assert.Null(Game.TopPopup);
		Game.Click("OnClick_Store");
		Game.Click("OnClick_Hint10");

		Assert.Null(Game.TopPopup);
		Assert.False(Scene.IsBlocked);
		Assert.False(Game.Data.packagesets[2].record.isUnlockedPackageset);
		// An empty string means the set record was never saved.
		Assert.Equal("", PlayerPrefs.GetString("Packageset2"));
		Assert.Equal(0, Wallet.GetItemCount("masterpackage"));
		Assert.Equal(hints, Wallet.GetItemCount("hint"));
	}

	[Theory]
	[InlineData("[\"hint\",2]", true)]
	[InlineData("[\"hint\",2,\"adfree\",1]", false)]
	public void AdsRunOnlyWithoutAdfreeAndQuitLogsTheHintCount(string inventory, bool ads)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		// The finally block restores console output even when start fails, so later tests are not
		// left writing into this log.
		try
		{
			StartWithWallet(inventory);
			Game.Restart();
		}
		finally
		{
			Console.SetOut(console);
		}

		// The adfree item suppresses the banner and interstitial; the hint count is logged either
		// way.
		Assert.Equal(ads, log.ToString().Contains("[ads] banner"));
		Assert.Equal(ads, log.ToString().Contains("[ads] cross-promotion interstitial"));
		Assert.Contains("HintCount=2", log.ToString());
	}

	[Fact]
	public void UseFailsOnEmptyOrMissingItemsAndNeverCountsDownInfiniteOnes()
	{
		// 2147483647 (int.MaxValue) is treated as an infinite count.
		StartWithWallet("[\"hint\",0,\"adfree\",2147483647,\"rookiepackage\",1]");

		Assert.False(Wallet.Use("hint"));
		Assert.Equal(0, Wallet.GetItemCount("hint"));
		Assert.False(Wallet.Use("masterpackage"));
		Assert.True(Wallet.Use("adfree", 5));
		Assert.Equal(int.MaxValue, Wallet.GetItemCount("adfree"));
		// Using 3 from a count of 1 succeeds and leaves 0.
		Assert.True(Wallet.Use("rookiepackage", 3));
		Assert.Equal(0, Wallet.GetItemCount("rookiepackage"));
	}

	[Fact]
	public void RefundFloorsAtZeroAndInfiniteGainsHold()
	{
		StartWithWallet("[\"hint\",3]");
		ShopItem hint10 = Context.UncleBill.GetShopItemByID("hint10");
		// A reward count of -1 makes the item infinite.
		ShopItem forever = new ShopItem { id = "forever", rewards = new List<ShopItem.Package> { new ShopItem.Package { itemId = "hint", count = -1 } } };

		Wallet.Refund(hint10);
		// Refunding hint10 from a count of 3 floors at 0.
		Assert.Equal(0, Wallet.GetItemCount("hint"));
		Wallet.Gain(forever);
		Wallet.Gain(hint10);
		Wallet.Gain("hint", 5);
		// The infinite gain holds after later finite gains and a use.
		Assert.True(Wallet.Use("hint"));
		Assert.True(Wallet.Get("hint").IsInfinite);
		Wallet.Refund(forever);
		// Refunding the infinite item leaves a count of 0.
		Assert.Equal(0, Wallet.GetItemCount("hint"));
	}

	[Fact]
	public void WalletSurvivesARestartAndDropsUnknownIds()
	{
		Game.Fresh();
		PlayerPrefs.SetString("wallet_inventory", "[\"hint\",2,\"ghost\",5,\"adfree\",1]");
		PlayerPrefs.SetInt("wallet_balance", 7);
		Game.Start();
		Wallet.Use("hint");
		Game.Restart();

		Assert.Equal(1, Wallet.GetItemCount("hint"));
		Assert.Equal(1, Wallet.GetItemCount("adfree"));
		Assert.Equal(7, Wallet.balance);
		Assert.Null(Wallet.Get("ghost"));
		// The unknown id is dropped at load and not written back, while the balance is kept.
		Assert.DoesNotContain("ghost", PlayerPrefs.GetString("wallet_inventory"));
	}

	[Fact]
	public void LevelSeedStaysForOneInstall()
	{
		Game.Fresh();
		Game.Start();
		string seed = AccessOption.GetLevelSeed();
		Game.Restart();

		Assert.Equal(seed, AccessOption.GetLevelSeed());
		// An even BMToolUniqueNumber selects seeda and an odd one seedb.
		Assert.Equal(PlayerPrefs.GetInt("BMToolUniqueNumber") % 2 == 0 ? "seeda" : "seedb", seed);
	}
}
