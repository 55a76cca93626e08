/*
 * Runs the package-set selection screen. On entry it shows "new" labels for sets not yet bought,
 * shows one social button by store type, and hooks the escape key. Choosing a set stores it as
 * currentPackageset. For paid sets, it checks the Wallet: when the set is owned, it unlocks and
 * saves the set, all its packages and the first level, then opens LevelScene; otherwise it opens a
 * purchase popup. isFacebookPopupView is raised while the Facebook connect popups run so escape
 * cannot close them midway.
 */
using System;
using UnityEngine;

using DataBuilder;
using PriveLio;

public class PackageSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	[SerializeField] private Camera cam;
	[SerializeField] private GameObject curtain;
	
	public GameObject newtext1;
	public GameObject newtext2;
	public GameObject newtextRookie1;
	public GameObject newtextRookie2;
    public GameObject btnCheat;

    public GameObject btnGooglePlay;
    public GameObject btnGameCircle;
    public GameObject btnGameCenter;
	
	/// <summary>
	/// True from the Facebook button until the last popup of its login or logout flow reports back;
	/// while it is true, escape leaves open popups alone.
	/// </summary>
	private bool isFacebookPopupView;
	
	public PackageSceneHandler()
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
        // Secret Button Setting
        btnCheat.SetActive(false);

		// The "new" labels appear only while the matching item count is zero.
		if (Wallet.GetItemCount("masterpackage") > 0)
		{
			newtext1.SetActive(false);
			newtext2.SetActive(false);	
		}
		else
		{
			newtext1.SetActive(true);	
			newtext2.SetActive(true);	
		}
		
		if (Wallet.GetItemCount("rookiepackage") > 0)
		{
			newtextRookie1.SetActive(false);
			newtextRookie2.SetActive(false);	
		}
		else
		{
			newtextRookie1.SetActive(true);	
			newtextRookie2.SetActive(true);	
		}
        
        // Setting Social View
        btnGooglePlay.SetActive(false);
        btnGameCircle.SetActive(false);
        btnGameCenter.SetActive(false);

        // After all three are hidden, at most one button is shown for the store type.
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
        
	
		// This is removed again in OnLeaveScene.
		InputManager.onEscape += OnMsgEscape;
	}

	public void OnLeaveScene()
	{
		InputManager.onEscape -= OnMsgEscape;
	}

	#endregion

	#region Click Event

	private void OnClick_Main()
	{
		if (DataContainer<Data.Root>.Data.options.record.sfx)
		{
			Sound.Play("button_2");
		}
		
		Scene.ChangeTo("MainScene");
	}
		
	private void OnClick_ClassicPackage()
	{
		if (DataContainer<Data.Root>.Data.options.record.sfx)
		{
			Sound.Play("button_2");
		}
		
		// The classic set is index 0 and opens without a wallet check.
		DataContainer<Data.Root>.Data.currentPackageset = DataContainer<Data.Root>.Data.packagesets[0];
		Scene.ChangeTo("LevelScene");
	}

	private void OnClick_RookiePackage()
	{
		if (DataContainer<Data.Root>.Data.options.record.sfx)
		{
			Sound.Play("button_2");
		}
		
		// The set is selected before the ownership check, so it stays current even when the info
		// popup is shown instead.
		var seedIndex = AccessOption.GetSeedIndex();
		DataContainer<Data.Root>.Data.currentPackageset = DataContainer<Data.Root>.Data.packagesets[seedIndex];
		
		// The unlock flags are written and saved on every entry while the item is owned, so
		// repeated entries rewrite the same true values.
		if (Wallet.GetItemCount("rookiepackage") > 0)
		{
			DataContainer<Data.Root>.Data.currentPackageset.record.isUnlockedPackageset = true;
			DataContainer<Data.Root>.Data.currentPackageset.SaveContext();

			for (var i = 0; i < DataContainer<Data.Root>.Data.currentPackageset.packages.Length; i++)
			{
				DataContainer<Data.Root>.Data.currentPackageset.packages[i].record.isUnlockedPackage = true;
				DataContainer<Data.Root>.Data.currentPackageset.packages[i].SaveContext();
			}
			
			// Package 0, level 0 is unlocked explicitly; later levels unlock in
			// LevelSceneHandler.OnUpdateLevel as earlier ones are cleared.
			DataContainer<Data.Root>.Data.currentPackageset.packages[0].levels[0].record.unlock = true;
			DataContainer<Data.Root>.Data.currentPackageset.packages[0].levels[0].SaveContext();

			Scene.ChangeTo("LevelScene");
		}
		else
		{
			Scene.ShowPopup("PackageInfoPopup");
		}
	}

	private void OnClick_MasterPackage()
	{
		if (DataContainer<Data.Root>.Data.options.record.sfx)
		{
			Sound.Play("button_2");
		}
		
		// The master set is index 2, matching the "Master" choice in
		// MainSceneHandler.OnClick_Play.
		DataContainer<Data.Root>.Data.currentPackageset = DataContainer<Data.Root>.Data.packagesets[2];
		
		if (Wallet.GetItemCount("masterpackage") > 0)
		{
			DataContainer<Data.Root>.Data.currentPackageset.record.isUnlockedPackageset = true;
			DataContainer<Data.Root>.Data.currentPackageset.SaveContext();

			for (var i = 0; i < DataContainer<Data.Root>.Data.currentPackageset.packages.Length; i++)
			{
				DataContainer<Data.Root>.Data.currentPackageset.packages[i].record.isUnlockedPackage = true;
				DataContainer<Data.Root>.Data.currentPackageset.packages[i].SaveContext();
			}
			
			DataContainer<Data.Root>.Data.currentPackageset.packages[0].levels[0].record.unlock = true;
			DataContainer<Data.Root>.Data.currentPackageset.packages[0].levels[0].SaveContext();

			Scene.ChangeTo("LevelScene");
		}
		else
		{
			// Without the item, the store popup opens instead of the level scene.
			Scene.ShowPopup("PackageStorePopup");
		}
	}
	
	private void OnMsgEscape()
	{
		if (Scene.IsPopupOpen())
		{
			// While a Facebook flow runs, escape does nothing when a popup is open.
			if (!isFacebookPopupView) Scene.ClosePopup();	
		}
		else
		{
			Scene.ShowPopup("ExitPopup");
		}
	}

    /// <summary>
    /// Debug Button
    /// </summary>
    private void OnClick_Cheat()
    {
    }
	#endregion

	#region Function

	private void OnClick_FacebookConnect()
	{
		if (DataContainer<Data.Root>.Data.options.record.sfx)
		{
			Sound.Play("button_2");
		}

		// Set before any popup opens; each branch below clears it in its last callback, whether
		// the user confirms or cancels.
		isFacebookPopupView = true;
		if (!FB.IsLoggedIn)
		{
			Scene.ShowPopup("FacebookConnectPopup", FacebookConnectState.LOGIN_STEP1, (login) =>
			{
				// Lifts any block left by the first step before showing or finishing the next one.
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
						
						isFacebookPopupView = false;
					});
				}
				else
				{
					isFacebookPopupView = false;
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
						isFacebookPopupView = false;
					});
				}
				else
				{
					isFacebookPopupView = false;
				}
			});
		}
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
		
		ShowSocial();
	}
	
	private void ShowSocial(bool Achieve = true)
	{
		if (!Social.localUser.authenticated)
		{
			// Shows a loading block while signing in and syncing; both the failure path and the
			// sync callback remove it.
			Scene.BlockWithMsg(Locale.GetString("Loading"), Scene.SceneCamera);
			Social.localUser.Authenticate((bool success) =>
			{
				Social.localUser.Authenticate(null);
				
				if (success)
				{
					Debug.Log("SocialInit success");
					AchievementReporter.SyncSocial(() =>
					{
						Scene.UnBlock(Scene.SceneCamera);
						
						// Achieve true (the GameCircle button) opens achievements, and false (the
						// GameCenter button) opens leaderboards.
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
			// When already signed in, only the sync runs before the UI opens.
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

	#endregion
}
