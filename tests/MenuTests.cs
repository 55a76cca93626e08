/*
 * Checks main-menu navigation and how the game unlocks the extra level sets at start. Player saves
 * a past-tutorial state plus extra string prefs given as key, value pairs, then starts the game;
 * Game.Start then runs the checks that grant the rookie and master items from cleared levels or
 * crown counts. Tests compare wallet item counts against the matching sets' unlock records; set 3
 * pairs with the rookie item and set 2 with the master item.
 */
using System;
using PriveLio;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>A player past the tutorial who has had today's daily reward, with more saved keys.</summary>
	static void Player(params string[] keys)
	{
		Game.Fresh();
		PlayerPrefs.SetString("Package0_0", "{\"isUnlockedPackage\":true}");
		PlayerPrefs.SetString("dailyRewardStartDate", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
		PlayerPrefs.SetInt("dailyReward0", 1);
		// keys is read in pairs; an odd count throws on keys[i + 1].
		for (int i = 0; i < keys.Length; i += 2) PlayerPrefs.SetString(keys[i], keys[i + 1]);
		Game.Start();
	}

	/// <summary>
	/// A cleared level record with 30 moves and one star.
	/// </summary>
	const string cleared = "{\"bestmove\":30,\"star\":1,\"crown\":false,\"unlock\":true}";

	[Fact]
	public void PlayResumesTheLastPlayedSet()
	{
		Player("LastPlayPackage", "Rookie");
		// Back leaves the level menu for the package scene; opening and closing the master store
		// popup and going to the main scene between them leaves the saved last-played set
		// untouched.
		Game.Click("OnClick_Back");
		Game.Click("OnClick_MasterPackage");
		Game.Click("OnClick_Close");
		Game.Click("OnClick_Main");
		Assert.Equal("MainScene", Game.SceneName);

		Game.Click("OnClick_Play");

		Assert.Equal("LevelScene", Game.SceneName);
		// "Rookie" as the last-played set leads Play to set 3.
		Assert.Same(Game.Data.packagesets[3], Game.Data.currentPackageset);
	}

	[Theory]
	[InlineData("OnClick_RookiePackage", "PackageInfoPopup", 3)]
	[InlineData("OnClick_MasterPackage", "PackageStorePopup", 2)]
	public void ALockedSetOpensItsPopup(string button, string popup, int set)
	{
		Player();
		Game.Click("OnClick_Back");

		Game.Click(button);

		Assert.Equal("PackageScene", Game.SceneName);
		Assert.Equal(popup, Game.TopPopup);
		// The popup opens and the set stays locked.
		Assert.False(Game.Data.packagesets[set].record.isUnlockedPackageset);
	}

	[Theory]
	[InlineData("rookiepackage", "OnClick_RookiePackage", 3, "newtextRookie1", "newtext1")]
	[InlineData("masterpackage", "OnClick_MasterPackage", 2, "newtext1", "newtextRookie1")]
	public void AnOwnedSetOpensItsLevelMenu(string item, string button, int set, string seen, string unseen)
	{
		// Owning the item is enough; no set record is saved beforehand.
		Player("wallet_inventory", "[\"" + item + "\",1]");
		Game.Click("OnClick_Back");
		Transform menu = Game.CurrentScene().transform;
		// Each owned set hides its own "new" marker while the other set's marker stays visible.
		Assert.False(menu.Find(seen).gameObject.activeSelf);
		Assert.True(menu.Find(unseen).gameObject.activeSelf);

		Game.Click(button);

		Assert.Equal("LevelScene", Game.SceneName);
		Data.Packageset opened = Game.Data.packagesets[set];
		Assert.Same(opened, Game.Data.currentPackageset);
		// Opening the set unlocks it, its first package and that package's first level.
		Assert.True(opened.record.isUnlockedPackageset);
		Assert.True(opened.packages[0].record.isUnlockedPackage);
		Assert.True(opened.packages[0].levels[0].record.unlock);
	}

	[Fact]
	public void EscapeOpensTheExitPopupWhoseOkQuits()
	{
		Player();
		Game.Click("OnClick_Back");
		Game.Click("OnClick_Main");
		Game.Click("OnClick_Store");

		// The first Escape closes the store popup; only the second, with no popup open, opens the
		// exit popup.
		Game.Escape();
		Assert.Null(Game.TopPopup);
		Game.Escape();
		Assert.Equal("ExitPopup", Game.TopPopup);
		Game.Click("OnClick_No");
		Assert.Null(Game.TopPopup);
		Game.Escape();
		Game.Click("OnClick_Ok");

		Assert.True(Engine.hasQuit);
	}

	[Theory]
	[InlineData("Level0_0_19", 1, 0)]
	[InlineData("Level0_4_19", 0, 1)]
	public void StartUnlocksASetWhenItsLevelIsCleared(string level, int rookie, int master)
	{
		Player(level, cleared);

		// Clearing Level0_0_19 grants the rookie item and opens set 3's first level, while
		// clearing Level0_4_19 grants the master item and unlocks set 2; set 1 stays locked in
		// both cases.
		Assert.Equal(rookie, Wallet.GetItemCount("rookiepackage"));
		Assert.Equal(master, Wallet.GetItemCount("masterpackage"));
		Assert.Equal(rookie == 1, Game.Data.packagesets[3].packages[0].levels[0].record.unlock);
		Assert.Equal(master == 1, Game.Data.packagesets[2].record.isUnlockedPackageset);
		Assert.False(Game.Data.packagesets[1].record.isUnlockedPackageset);
	}

	[Theory]
	[InlineData(49, 0, 0)]
	[InlineData(50, 1, 0)]
	[InlineData(90, 1, 1)]
	public void CrownThresholdsUnlockTheRookieThenTheMasterSet(int crowned, int rookie, int master)
	{
		Game.Fresh();
		PlayerPrefs.SetString("Package0_0", "{\"isUnlockedPackage\":true}");
		// l / 20 picks the package and l % 20 the level, so l = 49 writes Level0_2_9.
		for (int l = 0; l < crowned; l++) PlayerPrefs.SetString("Level0_" + l / 20 + "_" + l % 20, "{\"crown\":true}");
		Game.Start();

		// 49 crowns grant nothing, 50 grant the rookie item and 90 the master item as well.
		Assert.Equal(rookie, Wallet.GetItemCount("rookiepackage"));
		Assert.Equal(master, Wallet.GetItemCount("masterpackage"));
		Assert.Equal(rookie == 1, Game.Data.packagesets[3].record.isUnlockedPackageset);
		Assert.Equal(master == 1, Game.Data.packagesets[2].packages[0].levels[0].record.unlock);
	}

	[Fact]
	public void TheRookieCheckRunsOncePerWallet()
	{
		// The wallet already holds the rookie item, so the cleared level neither grants a second
		// one nor unlocks set 3.
		Player("Level0_0_19", cleared, "wallet_inventory", "[\"rookiepackage\",1]");

		Assert.Equal(1, Wallet.GetItemCount("rookiepackage"));
		Assert.False(Game.Data.packagesets[3].record.isUnlockedPackageset);
	}
}
