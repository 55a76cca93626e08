/*
 * Marks an achievement as done by reporting 100 progress for its platform id and setting its
 * "Achievement"+idx PlayerPrefs flag to 1.
 */
using UnityEngine;

public class AchievementHelper
{
	public static void SetAchievement(int idx)
	{
		string achieveID = PriveLio.Context.SocialPlatformBase.achievements[idx].id;
		PriveLio.SocialInfoReporter.ReportProgress(100, achieveID);
		PlayerPrefs.SetInt("Achievement"+idx, 1);
	}
}
