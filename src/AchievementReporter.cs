using System;
using UnityEngine;
using PriveLio;

/// <summary>
/// The chain runs SyncSocial, then SyncStarLeaderboard, then SyncCrownLeaderboard, then funcEnd.
/// </summary>
public static class AchievementReporter
{
	public static int achieveCount = 0;

	/// <summary>
	/// SyncSocial 
	/// 1. 달성한 업적을 소셜 플랫폼에 보고
	/// 2. SyncStarLeaderboard 호출
	/// </summary>
	/// <param name="funcEnd">Func end.</param>
	public static void SyncSocial(Action funcEnd)
	{
		// When the user is not authenticated, funcEnd is never called.
		if (Social.localUser.authenticated == false)
		{
			return;
		}

		for(int i = 0; i < Context.SocialPlatformBase.achievements.Length ; i++ )
		{
			int db = PlayerPrefs.GetInt("Achievement"+i, 0);
			
			if(db > 0)
			{
				string achieveID = Context.SocialPlatformBase.achievements[i].id;
				SocialInfoReporter.ReportProgress(100, achieveID);
			}
		}
		
		SyncStarLeaderboard( funcEnd);
	}

	/// <summary>
	/// SyncStarLeaderboard
	/// 1. 리더보드의 Star count 항목에 대해서 보고
	/// 2. SyncCrownLeaderboard로 콜백
	/// </summary>
	/// <param name="funcEnd">Func end.</param>
	public static void SyncStarLeaderboard(Action funcEnd)
	{
		int total_star_count = 0;
		int total_crown_count = 0;

		// 현재 시즌이 아닌 루키 시즌은 카운트에서 제외
		int current_season_idx = AccessOption.GetSeedIndex();
		
		for(int s = 0 ; s < Root.Data.packagesets.Length; s++)
		{
			// "Rookie" sets count only at the index from GetSeedIndex.
			if( Root.Data.packagesets[s].name.Equals("Rookie") == true && s != current_season_idx )
				continue;
			
			for(int p = 0; p < Root.Data.packagesets[s].packages.Length; p++)
			{
				for(int l = 0 ; l < Root.Data.packagesets[s].packages[p].levels.Length; l++)
				{
					if (Root.Data.packagesets[s].packages[p].levels[l].record.crown ) {
						total_crown_count++;
					}
					int current_star = Root.Data.packagesets[s].packages[p].levels[l].record.star;
					total_star_count = total_star_count + current_star;
				}
			}
		}
		
		// Stars are capped at 1020 and crowns at 340 before reporting.
		if (total_star_count >= 1020) {
			total_star_count = 1020;
		}

		if (total_crown_count >= 340) {
			total_crown_count = 340;
		}
		

		Social.ReportScore (total_star_count, "com.privelio.unblockredblock.leaderboard.star", (bool success) => {
			// The crown report and funcEnd run only when the star report succeeds.
			if(success == true){
				SyncCrownLeaderboard(funcEnd, total_crown_count);
			}
		});
	}

	public static void SyncCrownLeaderboard(Action funcEnd, int totalCrownCount)
	{
		Social.ReportScore (totalCrownCount, "com.privelio.unblockredblock.leaderboard.crown", (bool success) => {
			// Called whatever the result of the crown report.
			funcEnd();
		});
	}
}
