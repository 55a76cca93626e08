/*
 * Drives the game's cloud sync through the host. Each test starts from a fresh install in the
 * package menu with one saved level record and a wallet, then connects, syncs or disconnects by
 * clicking handlers. It checks the saved prefs, the cloud keys prefixed 100001 and the sync
 * callbacks.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

public class CloudTests
{
	static void StartInPackageMenu()
	{
		Game.Fresh();
		PlayerPrefs.SetString("Package0_0", "{\"isUnlockedPackage\":true}");
		PlayerPrefs.SetString("Level0_0_0", "{\"bestmove\":12,\"star\":2,\"crown\":false,\"unlock\":true}");
		PlayerPrefs.SetString("wallet_inventory", "[\"hint\",3,\"adfree\",1]");
		Game.Start();
		Game.Click("OnClick_Close");
		Game.Click("OnClick_Back");
	}

	static void Connect()
	{
		// One Connect logs in and syncs. A second Connect while logged in logs out and clears the
		// saved id, as the first test checks.
		Game.Click("OnClick_FacebookConnect");
		Game.Click("OnClick_SyncData");
		Game.Click("OnClick_SyncData");
	}

	[Fact]
	public void ConnectSyncsRecordsAndPurchasesAndDisconnectClearsTheProfile()
	{
		StartInPackageMenu();

		Connect();

		Assert.Null(Game.TopPopup);
		Assert.Equal("Tester", PlayerPrefs.GetString("MyFacebookName"));
		// Only the first four entries are compared: the saved record's 12 moves, 2 stars and crown
		// false stored as 0, then 1.
		Assert.Equal(new ArrayList { 12, 2, 0, 1 }, ((ArrayList)PlaytomicCloud.ObjectForKey("100001/Package0_0")).GetRange(0, 4));
		// Of the wallet's hint 3 and adfree 1, only adfree is uploaded as purchased.
		Assert.Equal(new ArrayList { "adfree", 1 }, PlaytomicCloud.ObjectForKey("100001/purchased"));
		Connect();
		Assert.False(FB.IsLoggedIn);
		Assert.Equal("", PlayerPrefs.GetString("MyFacebookId"));
	}

	/// <summary>
	/// Each row merges a cloud record with the local one (12 moves, 2 stars, no crown), where fewer
	/// moves, more stars and any crown win. So 8,3,1 takes all three values, 12,2,0 changes
	/// nothing, and 30,3,0 keeps 12 moves but takes 3 stars.
	/// </summary>
	[Theory]
	[InlineData(8, 3, 1, SYNC_MESSAGE.SUCCESS_CHANGED, 8, 3, true)]
	[InlineData(12, 2, 0, SYNC_MESSAGE.SUCCESS_NOTCHANGED, 12, 2, false)]
	[InlineData(30, 3, 0, SYNC_MESSAGE.SUCCESS_CHANGED, 12, 3, false)]
	public void SyncKeepsTheBetterOfEachValue(int cloudMoves, int cloudStars, int cloudCrown, SYNC_MESSAGE expected, int moves, int stars, bool crown)
	{
		StartInPackageMenu();
		Connect();
		PlaytomicCloud.SetObject("100001/Package0_0", new ArrayList { cloudMoves, cloudStars, cloudCrown, 1 });
		Data.Package package = Game.Data.packagesets[0].packages[0];

		SYNC_MESSAGE message = SYNC_MESSAGE.FAIL;
		FacebookSync.SyncPackageLevelClearInfo(package, (sync, p) => message = sync);

		Assert.Equal(expected, message);
		Data.Level.Record record = package.levels[0].record;
		Assert.Equal((moves, stars, crown), (record.bestmove, record.star, record.crown));
		Assert.Contains("\"bestmove\":" + moves, PlayerPrefs.GetString("Level0_0_0"));
	}

	[Fact]
	public void StartWhileLoggedInTakesAnotherInstallsCloudRecords()
	{
		StartInPackageMenu();
		Connect();
		// A new install sharing the last cloud has local 20 moves, 3 stars and a crown, while the
		// cloud holds 12,2,0. They merge into 12,3,1 in both places, and the adfree purchase comes
		// back.
		Game.Fresh(true);
		PlayerPrefs.SetString("Package0_0", "{\"isUnlockedPackage\":true}");
		PlayerPrefs.SetString("Level0_0_0", "{\"bestmove\":20,\"star\":3,\"crown\":true,\"unlock\":true}");
		// Logging in before Start makes the game find an existing login when it starts.
		FB.Login("user_friends", null);

		Game.Start();

		Assert.Equal("Tester", PlayerPrefs.GetString("MyFacebookName"));
		Assert.Equal(new ArrayList { 12, 3, 1, 1 }, ((ArrayList)PlaytomicCloud.ObjectForKey("100001/Package0_0")).GetRange(0, 4));
		Data.Level.Record record = Game.Data.packagesets[0].packages[0].levels[0].record;
		Assert.Equal((12, 3, true), (record.bestmove, record.star, record.crown));
		Assert.Equal(1, PriveLio.Wallet.GetItemCount("adfree"));
	}

	[Theory]
	[InlineData(false, NetworkReachability.ReachableViaLocalAreaNetwork)]
	[InlineData(true, NetworkReachability.NotReachable)]
	public void WithoutLoginOrNetworkSyncFails(bool loggedIn, NetworkReachability network)
	{
		StartInPackageMenu();
		if (loggedIn) FB.Login("user_friends", null);
		Application.internetReachability = network;
		// Both start as success, so the asserts prove each callback reported failure.
		SYNC_MESSAGE message = SYNC_MESSAGE.SUCCESS_CHANGED;
		bool purchased = true;

		FacebookSync.SyncPackageLevelClearInfo(Game.Data.packagesets[0].packages[0], (sync, p) => message = sync);
		FacebookSync.SyncPurchasedInfo(sync => purchased = sync);

		Assert.Equal(SYNC_MESSAGE.FAIL, message);
		Assert.False(purchased);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void OfflineConnectOrDisconnectShowsTheAlert(bool loggedIn)
	{
		StartInPackageMenu();
		if (loggedIn) Connect();
		Application.internetReachability = NetworkReachability.NotReachable;
		// Captures console output to read the alert. The finally puts the console back even if a
		// click throws.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			Game.Click("OnClick_FacebookConnect");
			Game.Click("OnClick_SyncData");
		}
		finally
		{
			Console.SetOut(console);
		}

		Assert.Contains("[alert] Error: Please check the network connection.", output.ToString());
		Assert.Null(Game.TopPopup);
		// Offline, neither connect nor sync changes the login or the saved name.
		Assert.Equal(loggedIn, FB.IsLoggedIn);
		Assert.Equal(loggedIn ? "Tester" : "", PlayerPrefs.GetString("MyFacebookName"));
	}
}
