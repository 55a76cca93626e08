// Stand-in for local notifications: keeps the scheduled reminders in a list instead of the device's scheduler.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Notification
{
	/// <summary>A scheduled reminder: what it is, when it fires, and whether it repeats daily.</summary>
	public sealed record Reminder(string What, DateTime When, bool RepeatsDaily);

	/// <summary>The reminders scheduled now.</summary>
	public static List<Reminder> scheduled = new List<Reminder>();

	/// <summary>Schedules the daily-reward reminder 24 hours ahead.</summary>
	public static void Register()
	{
		Schedule("daily reward", false);
	}

	/// <summary>Cancels every scheduled reminder.</summary>
	public static void UnRegister()
	{
		int count = scheduled.Count;
		scheduled.Clear();
		Debug.Log("[notification] cancelled " + count + " reminder(s)");
	}

	/// <summary>Schedules the daily-present reminder 24 hours ahead, repeating daily when asked.</summary>
	public static void PresentRegister(bool repeating = true)
	{
		Schedule("daily present", repeating);
	}

	static void Schedule(string what, bool repeating)
	{
		scheduled.RemoveAll(r => r.What == what);
		Reminder reminder = new Reminder(what, DateTime.Now.AddHours(24), repeating);
		scheduled.Add(reminder);
		Debug.Log("[notification] " + what + " reminder scheduled for " + reminder.When.ToString("yyyy-MM-dd HH:mm") + (repeating ? ", repeating daily" : ""));
	}
}
