/*
 * Checks achievement and leaderboard reporting through Social, which records reported progress and
 * scores by id. Level writes a level record with given stars and crown, and StartInPackageMenu
 * crowns all 20 levels of one package with 3 stars each (60 stars, 20 crowns) before opening the
 * package scene. Some reports happen at start, others only when a game-service button is pressed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SocialTests
{
	const string Star = "com.privelio.unblockredblock.leaderboard.star";
	const string Crown = "com.privelio.unblockredblock.leaderboard.crown";

	static void Level(string key, int star, bool crown)
	{
		PlayerPrefs.SetString("Level" + key, "{\"bestmove\":10,\"star\":" + star + ",\"crown\":" + (crown ? "true" : "false") + ",\"unlock\":true}");
	}

	static void StartInPackageMenu(string crownedPackage)
	{
		Game.Fresh();
		PlayerPrefs.SetString("Package0_0", "{\"isUnlockedPackage\":true}");
		for (int l = 0; l < 20; l++) Level(crownedPackage + l, 3, true);
		Game.Start();
		Game.Click("OnClick_Close");
		Game.Click("OnClick_Back");
	}

	[Fact]
	public void GameServiceButtonReportsTheMarkedAchievementsAndBothTotals()
	{
		StartInPackageMenu("0_0_");
		Assert.True(Social.reportedProgress.ContainsKey("achievement_07"));
		// Progress reported at the first start is not repeated after a restart.
		Game.Restart();
		Assert.Empty(Social.reportedProgress);
		Game.Click("OnClick_Back");

		Game.Click("OnClick_GooglePlay");
		Game.Click("OnClick_Form_btn_Leaderboard");

		Assert.Equal(new[] { "achievement_00", "achievement_01", "achievement_02", "achievement_06", "achievement_07" },
			Social.reportedProgress.Keys.Where(k => k.CompareTo("achievement_10") < 0));
		Assert.Equal(60, Social.reportedScores[Star]);
		Assert.Equal(20, Social.reportedScores[Crown]);
		Game.Click("OnClick_SignOut");
		GooglePlayPopupHandler popup = (GooglePlayPopupHandler)Game.Popups()[0];
		Assert.True(popup.layout1.activeSelf);
		Assert.False(popup.layout2.activeSelf);
	}

	[Fact]
	public void LeaderboardTotalsAreCapped()
	{
		StartInPackageMenu("0_0_");
		Data.Packageset klotski = Game.Data.packagesets[0];
		// 18 copies of the crowned package give 18 × 60 = 1080 stars and 360 crowns; the reported
		// totals are 1020 and 340.
		klotski.packages = Enumerable.Repeat(klotski.packages[0], 18).ToArray();

		Game.Click("OnClick_GameCenter");

		Assert.Equal(1020, Social.reportedScores[Star]);
		Assert.Equal(340, Social.reportedScores[Crown]);
	}

	[Theory]
	[InlineData(1, 0, false)]
	[InlineData(3, 60, true)]
	public void OnlyTheSeedRookieSetCounts(int set, int stars, bool rookieAchieved)
	{
		StartInPackageMenu(set + "_0_");
		// Crowning set 1 reports nothing, while set 3 reports 60 stars and 20 crowns.
		Assert.Equal(rookieAchieved, Social.reportedProgress.ContainsKey("achievement_26"));
		Assert.Equal(rookieAchieved, Social.reportedProgress.ContainsKey("achievement_27"));

		Game.Click("OnClick_GameCenter");

		Assert.Equal(stars, Social.reportedScores[Star]);
		Assert.Equal(stars / 3, Social.reportedScores[Crown]);
	}

	[Theory]
	[InlineData(0, 0)]
	[InlineData(9, 49)]
	[InlineData(10, 50)]
	[InlineData(299, 0)]
	[InlineData(300, 0)]
	public void FirstStartGrantsTheStarAndClearedThresholds(int stars, int crowned)
	{
		Game.Fresh();
		// Keys interleave packages 0_0, 0_1 and 3_0 level by level, so the first crowned entries
		// spread over three packages.
		string[] levels = Enumerable.Range(0, 20).SelectMany(l => new[] { "0_0_" + l, "0_1_" + l, "3_0_" + l }).ToArray();
		for (int i = 0; i < crowned; i++) Level(levels[i], 0, true);
		// All stars sit on one level record, outside the crowned list.
		Level("2_0_0", stars, false);
		Game.Start();

		int[] thresholds = { 10, 25, 50, 100, 200, 300 };
		for (int i = 0; i < thresholds.Length; i++)
		{
			// Each reached threshold is saved as Achievement i = 1: 299 stars reach five
			// thresholds, 300 reach all six.
			Assert.Equal(stars >= thresholds[i], PlayerPrefs.GetInt("Achievement" + i) == 1);
		}
		string[] expected = Enumerable.Range(0, 6).Where(i => stars >= thresholds[i]).Select(i => "achievement_0" + i)
			.Concat(crowned >= 50 ? new[] { "achievement_36" } : new string[0]).ToArray();
		Assert.Equal(expected, Social.reportedProgress.Keys.OrderBy(k => k));
	}
}
