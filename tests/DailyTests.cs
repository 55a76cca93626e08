/*
 * Checks the daily reward and daily present popups. Player builds a fresh install past the
 * tutorial with a chosen cycle start date and claimed-day keys, then starts the game. The tests
 * read the top popup, the hint count, sprites and scheduled reminders.
 */
using System;
using PriveLio;
using UnityEngine;
using Xunit;

public class DailyTests
{
	/// <summary>A player past the tutorial whose daily cycle started daysAgo (-1: an unreadable date, null: not yet).</summary>
	static void Player(int? daysAgo, params string[] claimed)
	{
		Game.Fresh();
		PlayerPrefs.SetString("Package0_0", "{\"isUnlockedPackage\":true}");
		if (daysAgo != null)
		{
			// The date is written as yyyy/MM/dd HH:mm:ss, and the string someday stands for a date
			// that cannot be read.
			PlayerPrefs.SetString("dailyRewardStartDate", daysAgo < 0 ? "someday" : DateTime.Now.AddDays(-daysAgo.Value).ToString("yyyy/MM/dd HH:mm:ss"));
		}
		foreach (string key in claimed) PlayerPrefs.SetInt(key, 1);
		Game.Start();
	}

	[Fact]
	public void TheFirstDailyRewardGrantsThreeHintsThatStay()
	{
		Player(null);

		Assert.Equal("DailyRewardPopup", Game.TopPopup);
		Assert.Equal(3, Wallet.GetItemCount("hint"));
		Game.Run(3);
		Assert.Equal("popup_hint_on", GameObject.Find("day1Light").GetComponent<tk2dSprite>().spriteName);
		Game.Click("OnClick_Reward");
		Assert.Null(Game.TopPopup);

		// A restart on the same day shows no popup and grants no more hints.
		Game.Restart();

		Assert.Null(Game.TopPopup);
		Assert.Equal(3, Wallet.GetItemCount("hint"));
	}

	[Fact]
	public void TheDailyPresentGrantsOncePerShowing()
	{
		Player(7);
		Assert.Equal("DailyPresentPopup", Game.TopPopup);
		DailyPresentPopupHandler present = (DailyPresentPopupHandler)Game.Popups()[0];

		Game.Click("GetPresent");
		int hints = Wallet.GetItemCount("hint");
		// A second tap must not grant again, so hints stay at the first tap's count, which lies
		// between 1 and 5.
		Game.Click("GetPresent");

		Assert.InRange(hints, 1, 5);
		Assert.Equal(hints, Wallet.GetItemCount("hint"));
		Assert.Equal("x" + hints, present.hintCount.text);
		Assert.Equal("daily present", Notification.scheduled[0].What);
		// After six seconds the box has faded out, the result is fully shown and the box's scale
		// is back to one.
		Game.Run(6);
		Assert.Equal(0f, present.presentBox.color.a);
		Assert.Equal(1f, present.presentBoxResult.color.a);
		Assert.Equal(Vector3.one, present.presentBox.transform.localScale);
		Assert.True(present.congratulations.gameObject.activeSelf);
		Game.Click("OnClick_Close");

		Game.Restart();

		Assert.Null(Game.TopPopup);
		Assert.Equal(hints, Wallet.GetItemCount("hint"));
	}

	/// <summary>
	/// An unreadable date gives the reward popup with 4 hints and a daily reward reminder. A start
	/// six days back gives 9 hints and a daily present reminder. Day three already claimed shows
	/// nothing, grants nothing and schedules nothing.
	/// </summary>
	[Theory]
	[InlineData(-1, "", "DailyRewardPopup", 4, "daily reward")]
	[InlineData(6, "", "DailyRewardPopup", 9, "daily present")]
	[InlineData(3, "dailyReward3", null, 0, "")]
	public void TheDayIndexPicksThePopupAndItsHints(int daysAgo, string claimed, string popup, int hints, string reminder)
	{
		Player(daysAgo, claimed == "" ? new string[0] : new[] { claimed });

		Assert.Equal(popup, Game.TopPopup);
		Assert.Equal(hints, Wallet.GetItemCount("hint"));
		Assert.Equal(reminder, string.Join(",", Notification.scheduled.ConvertAll(r => r.What)));
	}
}
