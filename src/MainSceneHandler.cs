/*
 * Runs the main menu. It hooks the escape key while the scene is active, shows one social button
 * chosen by store type, and checks the daily reward schedule on entry. Buttons play a click sound
 * when the sfx option is on, then pick a package set and open LevelScene, open other scenes or
 * popups, or reach the platform social UI through ShowSocial. ShowSocial signs in if needed, syncs
 * achievements and then shows achievements or leaderboards.
 */
using System;
using UnityEngine;

using DataBuilder;
using PriveLio;

public class MainSceneHandler : MonoBehaviour, IHandlerBase,IGameScene
{
	/// <summary>
	/// cam and curtain stay private but are serialized so the inspector can set them.
	/// </summary>
	[SerializeField] private Camera cam;
	[SerializeField] private GameObject curtain;

    public GameObject btnGooglePlay;
    public GameObject btnGameCircle;
	public GameObject btnGameCenter;
	
	public MainSceneHandler()
	{
	}

	#region Data 교환
	
    public void DoDataExchange()
    {
			
    }

	#endregion

	#region Interface
	
	public void OnEnterScene(System.Object param)
	{
		// This is subscribed on each entry and removed in OnLeaveScene, so the handler is not left
		// attached after the scene.
		InputManager.onEscape += OnMsgEscape;
		
        // Setting Social View
        btnGooglePlay.SetActive(false);
        btnGameCircle.SetActive(false);
		btnGameCenter.SetActive(false);

        // All three buttons are hidden first so at most one shows. A store type outside these
        // three leaves none visible.
        if (Info.storeType == PlatformContext.StoreType.GoogleStore)
        {
            btnGooglePlay.SetActive(true);
        }
        else if (Info.storeType == PlatformContext.StoreType.AmazonStore)
        {
            btnGameCircle.SetActive(true);
        }
        else if (Info.storeType == PlatformContext.StoreType.AppleStore)
        {
            btnGameCenter.SetActive(true);
        }

		DailyReward();
	}

	public void OnLeaveScene()
	{
		InputManager.onEscape -= OnMsgEscape;
	}
	
	private void OnMsgEscape()
	{
		// Escape closes an open popup; otherwise it asks to exit.
		if (Scene.IsPopupOpen())
		{
			Scene.ClosePopup();
		}
		else
		{
			Scene.ShowPopup("ExitPopup");
		}
	}

	#endregion
	
	#region Function
	
	private void SetFacebookStatus()
	{

	}
	
	private void OnClick_FacebookConnect()
	{
		if (DataContainer<Data.Root>.Data.options.record.sfx)
		{
			Sound.Play("button_2");
		}
		
		// Logging in and logging out take two popup steps each, and the second step opens only
		// when the first reports true through its callback argument.
		if (!FB.IsLoggedIn)
		{
			Scene.ShowPopup("FacebookConnectPopup", FacebookConnectState.LOGIN_STEP1, (login) =>
			{
				// Any block left by the popup is lifted before the next step.
				if (Scene.IsBlocked)
				{
					Scene.UnBlock(Scene.SceneCamera);
				}
				
				if ((bool)login)
				{
					Scene.ShowPopup("FacebookConnectPopup", FacebookConnectState.LOGIN_STEP2, (close) =>
					{
						if (Scene.IsBlocked)
						{
							Scene.UnBlock(Scene.SceneCamera);
						}
						
						SetFacebookStatus();
					});
				}
			});
		}
		else
		{
			Scene.ShowPopup("FacebookConnectPopup", FacebookConnectState.LOGOUT_STEP1, (logout) =>
			{
				if ((bool)logout)
				{
					Scene.ShowPopup("FacebookConnectPopup", FacebookConnectState.LOGOUT_STEP2, (close) =>
					{
						SetFacebookStatus();
					});
				}
			});
		}
	}

	private void OnClick_Play()
	{
		if (DataContainer<Data.Root>.Data.options.record.sfx)
		{
			Sound.Play("button_2");
		}

		// Reopens the set last recorded by LevelSceneHandler. "Master" uses set 2, "Rookie" uses
		// the index from AccessOption.GetSeedIndex, and anything else, including the "none"
		// default, uses set 0.
		var lastPlayingPackage = PlayerPrefs.GetString("LastPlayPackage", "none");
		
		if (lastPlayingPackage.Equals("Master"))
		{
			DataContainer<Data.Root>.Data.currentPackageset = DataContainer<Data.Root>.Data.packagesets[2];	
		}
		else if (lastPlayingPackage.Equals("Rookie"))
		{
			int seedIndex = AccessOption.GetSeedIndex();
			DataContainer<Data.Root>.Data.currentPackageset = DataContainer<Data.Root>.Data.packagesets[seedIndex];
		}
		else
		{
			DataContainer<Data.Root>.Data.currentPackageset = DataContainer<Data.Root>.Data.packagesets[0];
		}
		
		Scene.ChangeTo("LevelScene");
	}

	private void OnClick_Package()
	{
		if (DataContainer<Data.Root>.Data.options.record.sfx)
		{
			Sound.Play("button_2");
		}
		
		Scene.ChangeTo("PackageScene");
	}

	private void OnClick_Store()
	{
		if (DataContainer<Data.Root>.Data.options.record.sfx)
		{
			Sound.Play("button_2");
		}
		
		Scene.ShowPopup("StorePopup");
	}

	private void OnClick_GameCenter()
	{
		if (DataContainer<Data.Root>.Data.options.record.sfx)
		{
			Sound.Play("button_2");
		}
		
		// Passing false makes ShowSocial open leaderboards rather than achievements.
		ShowSocial(false);
	}

	private void OnClick_GooglePlay()
	{
		if (DataContainer<Data.Root>.Data.options.record.sfx)
		{
			Sound.Play("button_2");
		}
		
		Scene.ShowPopup("GooglePlayPopup");
	}

	private void OnClick_GameCircle()
	{
		if (DataContainer<Data.Root>.Data.options.record.sfx)
		{
			Sound.Play("button_2");
		}
		
		// The default true opens achievements.
		ShowSocial();
	}
	
	private void ShowSocial(bool Achieve = true)
	{
		// The screen is blocked with a loading message during sign-in and sync, and every path
		// unblocks it, including a failed sign-in.
		if (!Social.localUser.authenticated)
		{
			Scene.BlockWithMsg(Locale.GetString("Loading"), Scene.SceneCamera);
			Social.localUser.Authenticate((bool success) =>
			{
				Social.localUser.Authenticate(null);
				
				if (success)
				{
					Debug.Log("SocialInit success");
					// Either UI opens only after SyncSocial calls back.
					AchievementReporter.SyncSocial(() =>
					{
						Scene.UnBlock(Scene.SceneCamera);
						
						if (Achieve)
						{
							Social.ShowAchievementsUI();
						}
						else
						{
							Social.ShowLeaderboardUI();
						}
					});
				}
				else
				{
					Scene.UnBlock(Scene.SceneCamera);
					Debug.LogWarning("SocialInit Fail");
				}
			});
		}
		else
		{
			Scene.BlockWithMsg(Locale.GetString("Loading"), Scene.SceneCamera);
			AchievementReporter.SyncSocial(() =>
			{
				Scene.UnBlock(Scene.SceneCamera);
				
				if (Achieve)
				{
					Social.ShowAchievementsUI();
				}
				else
				{
					Social.ShowLeaderboardUI();
				}
			});
		}
	}

	/// <summary>
	/// DailyReward 표시
	/// </summary>
	private void DailyReward()
	{
		// Follows the same schedule as LevelSceneHandler.DailyReward with the same PlayerPrefs
		// keys, so both scenes share one state. On a first run, the start date is stored and the
		// first reward popup is shown.
		var date = PlayerPrefs.GetString("dailyRewardStartDate", "none");
		if (date.Equals("none"))
		{
			Notification.UnRegister();
			PlayerPrefs.SetString("dailyRewardStartDate", System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
			Scene.ShowPopup("DailyRewardPopup");
		}
		else
		{
			System.DateTime startDate = new System.DateTime();
			System.DateTime currentDate = System.DateTime.Now;
			System.TimeSpan diff;
			if (System.DateTime.TryParse(date, out startDate))
			{
				diff = currentDate - startDate;
			}
			else
			{
				// An unparsable start date counts as one day old.
				diff = currentDate - currentDate.AddDays(-1);
			}

			// Days 0 to 6 show DailyRewardPopup while that day's "dailyReward" + n flag is 0;
			// later days switch to DailyPresentPopup.
			if (diff.Days <= 6)
			{
				var rewardFlag = PlayerPrefs.GetInt("dailyReward" + diff.Days, 0);
				if (rewardFlag == 0)
				{
					Notification.UnRegister();
					Scene.ShowPopup("DailyRewardPopup");
				}
			}
			else
			{
				var lastClickInfo = PlayerPrefs.GetString("dailyRewardDateTime", "none");
				if (lastClickInfo.Equals("none"))
				{
					PlayerPrefs.SetString("dailyRewardDateTime", System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
					Notification.UnRegister();
					Scene.ShowPopup("DailyPresentPopup");
				}
				else
				{
					System.DateTime lastDate = new System.DateTime();
					System.TimeSpan lastDiff;
					if (System.DateTime.TryParse(lastClickInfo, out lastDate))
					{
						lastDiff = currentDate - lastDate;
					}
					else
					{
						// The same one-day fallback applies to the last present time. The popup
						// returns once Days reaches 1, for example 24 hours after the stored time.
						lastDiff = currentDate - currentDate.AddDays(-1);
					}

					if (lastDiff.Days >= 1)
					{
						Notification.UnRegister();
						Scene.ShowPopup("DailyPresentPopup");
					}
					else
					{
						// 아직 일정 시간이 지나지 않음.
					}
				}
			}
		}
	}
	#endregion
}
