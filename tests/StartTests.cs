/*
 * Checks the first scene chosen at start: the tutorial with no saved data, the level menu once
 * package 0 is unlocked.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FreshStartEndsInTheTutorial()
	{
		Game.Fresh();
		Game.Start();

		Assert.Equal("TutorialScene", Game.SceneName);
		// The tutorial board is built, so its BlockBox4 exists.
		Assert.NotNull(GameObject.Find("BlockBox4"));
	}

	[Fact]
	public void StartWithTheFirstPackageUnlockedOpensTheLevelMenu()
	{
		Game.Fresh();
		PlayerPrefs.SetString("Package0_0", "{\"isUnlockedPackage\":true}");
		Game.Start();

		Assert.Equal("LevelScene", Game.SceneName);
	}
}
