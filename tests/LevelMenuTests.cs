/*
 * Drives the level menu and play scene through saved player records, then checks what the game
 * writes back. StartInMenu builds a saved state (open package, level record, daily reward already
 * taken) before Game.Start, so any test can begin in the level menu. Solve replays a level's
 * stored solution through PuzzleTests.Replay, and Part reads a child object of a level button.
 * Several tests call Game.Restart after playing, so their assertions read the record as reloaded
 * from PlayerPrefs and not only the in-memory copy.
 */
using System;
using UnityEngine;
using Xunit;

public class LevelMenuTests
{
	/// <summary>Starts in the level menu of package A, the daily reward taken, with one level record saved and one more package open if asked.</summary>
	internal static void StartInMenu(string level, int bestmove, int page = 0, int open = 0)
	{
		// Prefs must be written after Game.Fresh and before Game.Start, because the game reads
		// them at start. Writing the daily reward date as now and marking dailyReward0 keeps the
		// reward popup from covering the menu.
		Game.Fresh();
		PlayerPrefs.SetString("Package0_0", "{\"isUnlockedPackage\":true}");
		// open adds a second unlocked package by index, so open = 1 also unlocks package 1; the
		// default 0 adds nothing, since package 0 is already open.
		if (open > 0) PlayerPrefs.SetString("Package0_" + open, "{\"isUnlockedPackage\":true}");
		// page is written into the set's pages list, which decides the page the menu shows first.
		PlayerPrefs.SetString("Packageset0", "{\"isUnlockedPackageset\":false,\"pages\":[" + page + "]}");
		// A bestmove of 9999 marks a level as unlocked but not yet cleared; smaller values count
		// as a clear with that many moves.
		PlayerPrefs.SetString(level, "{\"bestmove\":" + bestmove + ",\"star\":0,\"crown\":false,\"unlock\":true}");
		PlayerPrefs.SetString("dailyRewardStartDate", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
		PlayerPrefs.SetInt("dailyReward0", 1);
		Game.Start();
	}

	static void Solve(Data.Level level)
	{
		// Each step is applied in order, so a solution only works from the level's initial layout.
		foreach (int[] step in level.solution) PuzzleTests.Replay(step);
	}

	static GameObject Part(string cell, string part)
	{
		// Throws if either the cell or its child is missing, which fails the test at that point.
		return GameObject.Find(cell).transform.Find(part).gameObject;
	}

	[Fact]
	public void PlayingALevelRecordsItsResult()
	{
		StartInMenu("Level0_0_0", 9999);
		Game.Tap("Level1");
		Solve(Game.Data.currentLevel);
		// The restart makes the asserts below read the record saved to prefs.
		Game.Restart();

		Data.Level level = Game.Data.packagesets[0].packages[0].levels[0];
		// The stored solution takes 4 moves, and a 4-move clear earns 3 stars and the crown, which
		// also shows as 3 of the menu's 60-star total.
		Assert.Equal(4, level.record.bestmove);
		Assert.Equal("star_3", Part("Level1", "star").GetComponent<tk2dSprite>().spriteName);
		Assert.True(Part("Level1", "crown").activeSelf);
		Assert.False(Part("Level2", "lockIcon").activeSelf);
		Assert.Equal("3/60", ((LevelSceneHandler)Game.CurrentScene()).totalStar.text);
	}

	[Theory]
	[InlineData(9999, 2, 8, 2, false)]
	[InlineData(9999, 3, 10, 1, false)]
	[InlineData(4, 3, 4, 3, true)]
	public void TheRecordKeepsTheLeastMovesAndRatesThem(int saved, int detours, int best, int star, bool crown)
	{
		StartInMenu("Level0_0_0", saved);
		Game.Tap("Level1");
		// Each detour drags the block at (3,0) one cell left and back, adding 2 moves. With saved
		// 9999 and 2 detours the clear takes 4 + 4 = 8 moves and rates 2 stars; with a saved 4,
		// the lower saved value is kept.
		for (int i = 0; i < detours; i++)
		{
			Game.DragCell(3, 0, -1, 0);
			Game.DragCell(2, 0, 1, 0);
		}
		Data.Level level = Game.Data.currentLevel;
		Solve(level);

		Assert.Equal(best, level.record.bestmove);
		Assert.Equal(star, level.record.star);
		Assert.Equal(crown, level.record.crown);
	}

	[Fact]
	public void ATapWhileTheClearedBlockSlidesOutChangesNoRecord()
	{
		StartInMenu("Level0_0_0", 9999);
		Game.Tap("Level1");
		Data.Level level = Game.Data.currentLevel;
		// Only the first three solution steps are replayed; the fourth is done by the raw drag
		// below.
		for (int i = 0; i < 3; i++) PuzzleTests.Replay(level.solution[i]);
		Host.Drag(400, 320, 240, 320);
		// A drag that starts and ends on one point acts as a tap, made while the cleared block is
		// still sliding out; Game.Run(0.5f) then lets the slide finish.
		Host.Drag(80, 800, 80, 800);
		Game.Run(0.5f);

		Assert.Equal(4, level.record.bestmove);
		Assert.True(level.record.crown);
	}

	[Theory]
	[InlineData(15, "PlayScene")]
	[InlineData(9999, "LevelScene")]
	public void ThePackagesFirstLevelOpensOnceThePreviousPackagesLastIsCleared(int bestmove, string scene)
	{
		// The cleared level is the last of package 0, and open = 1 unlocks package 1. The swipe
		// moves the menu to the next page, where Level21 stands for package 1, level 0.
		StartInMenu("Level0_0_19", bestmove, 0, 1);
		Game.Drag(500, 500, 100, 500);
		// The lock icon stays only when the previous package's last level is uncleared (9999).
		Assert.Equal(bestmove == 9999, Part("Level21", "lockIcon").activeSelf);

		Game.Tap("Level21");
		Assert.Equal(scene, Game.SceneName);
		// A successful tap also makes package 1's first level the current level.
		if (bestmove < 9999) Assert.Same(Game.Data.packagesets[0].packages[1].levels[0], Game.Data.currentLevel);
	}

	[Fact]
	public void ClearingThePackagesLastLevelUnlocksTheNextPackage()
	{
		// Level0_0_18 is the 20th level of package 0, shown as button Level20; the saved 20 moves
		// make it already unlocked.
		StartInMenu("Level0_0_18", 20);
		Game.Tap("Level20");
		Solve(Game.Data.currentLevel);
		Assert.Equal("UnlockPackagePopup", Game.TopPopup);

		Game.Click("OnClick_Close");
		// After the restart the menu opens on page 1, so Page0 no longer exists.
		Game.Restart();
		Assert.True(Game.Data.packagesets[0].packages[1].record.isUnlockedPackage);
		Assert.True(Game.Data.packagesets[0].packages[1].levels[0].record.unlock);
		Assert.NotNull(GameObject.Find("Page1"));
		Assert.Null(GameObject.Find("Page0"));
	}

	[Theory]
	[InlineData(0)]
	[InlineData(4)]
	public void NoUnlockPopupWhenTheNextPackageIsOpenOrMissing(int package)
	{
		// Package 0 is paired with open = 1, so its next package is already unlocked; package 4
		// reaches its own last level (button package*20+20 = Level100), where the test expects no
		// next package.
		StartInMenu("Level0_" + package + "_18", 30, package, Math.Max(package, 1));
		Game.Tap("Level" + (package * 20 + 20));
		Solve(Game.Data.currentLevel);

		Assert.Equal("LevelScene", Game.SceneName);
		Assert.Null(Game.TopPopup);
	}

	[Fact]
	public void TheHintButtonSpendsAHintAndShowsTheGuideUntilNoneAreLeft()
	{
		StartInMenu("Level0_0_0", 9999);
		Game.Tap("Level1");
		PlaySceneHandler play = (PlaySceneHandler)Game.CurrentScene();
		// One move is made first, so the check on the move count below shows the hint reset it.
		Game.DragCell(3, 0, -1, 0);
		Game.Click("OnClick_hint");
		Assert.Equal("HintTutorialPopup", Game.TopPopup);

		// The hint is granted only after the tutorial popup appears and is spent by OK, leaving 0.
		PriveLio.Wallet.Gain("hint", 1);
		Game.Click("OnClick_Ok");
		Assert.Null(Game.TopPopup);
		Assert.Equal(0, PriveLio.Wallet.GetItemCount("hint"));
		Assert.Equal("0", play.moveCount.text);
		// Using the hint puts BlockBox1 back at (3,0) and the move count back to 0.
		Assert.Equal(new Point(3, 0), GameObject.Find("BlockBox1").GetComponent<BlockBoxHandler>().currentPoint[0]);
		Assert.True(play.puzzle.hintGuide.gameObject.activeSelf);

		Game.Click("OnClick_hint");
		// With no hints left, the hint button opens the purchase popup instead.
		Assert.Equal("HintPopup", Game.TopPopup);
	}

	[Fact]
	public void TheMenuPopupLeadsToTheLevelMenuAndTheMainMenu()
	{
		StartInMenu("Level0_0_0", 9999);
		Game.Tap("Level1");
		Game.Click("OnClick_Menu");
		Game.Click("OnClick_Level");
		Assert.Equal("LevelScene", Game.SceneName);

		Game.Tap("Level1");
		// Escape in the play scene opens the same menu popup as the menu button.
		Game.Escape();
		Assert.Equal("MenuPopup", Game.TopPopup);
		Game.Click("OnClick_MainMenu");
		Assert.Equal("MainScene", Game.SceneName);
		Assert.Null(Game.TopPopup);
	}
}
