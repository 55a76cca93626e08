/*
 * Runs startup for the game. Awake initializes the PriveLio platform, starts a cross-promotion
 * interstitial unless the player owns the "adfree" item, and sets up Playtomic stats. Start
 * repeats that ad-free check before creating a banner, then grants Rookie and Master package-set
 * unlocks from progress saved in DataContainer<Data.Root>.Data. It then opens the tutorial or
 * level scene. After that it applies crown-count unlocks, pushes achievements (only while the
 * SyncAchievement PlayerPrefs flag is unset), and syncs progress and purchases through Facebook.
 * Packageset 0 is the basic set, 2 is Master, and the Rookie set's index comes from
 * AccessOption.GetSeedIndex.
 */
using UnityEngine;
using System;
using PriveLio;
using Data;

public class Director : MonoBehaviour {
	/// <summary>
	/// Stays null when the player holds the "adfree" item, because Start assigns it only when that
	/// item count is zero or less.
	/// </summary>
	public static PriveLio.Promotion.Banner banner;
	
	void Awake() {
		// Called before any other PriveLio use in this class; Unity runs Awake before Start, so it
		// also precedes the banner creation there.
		PriveLio.Platform.Init();
		// A count of zero or less means no ad-free purchase; Start gates the banner on the same
		// test.
		if (Wallet.GetItemCount("adfree") <= 0) {
			PriveLio.Context.CrossPromotion.startCPInterstitial();
		}

		string URLExtends = "_private";
        string BaseURL = "http://stats.example:3000/";
		
		// Playtomic gets the app ID twice: once as is and once with the suffix appended. For
		// example, appID "abc" yields "abc" and "abc_private".
		Playtomic.Initialize(PriveLio.Context.BMPlatform.appID, PriveLio.Context.BMPlatform.appID + URLExtends, BaseURL);
	}
	
	// Use this for initialization
	void Start () {
		// Limits input to a single touch at a time.
		Input.multiTouchEnabled = false;

		// Gives the interstitial component the same wallet key that the checks here use to decide
		// whether ads are shown.
		AdInterstitial.Instance.adfreeItemName = "adfree";

		if (Wallet.GetItemCount("adfree") <= 0) {
			banner = PriveLio.Promotion.Banner.Create("admob", true);
		}
		
		// Both unlock checks write their flags before the scene switch is requested below.
		CheckUnlockRookiePackage();
		CheckUnlockMasterPackage();

		//첫 난이도 패키지를 열었는지 확인 후 튜토리얼씬 전환
		if ( DataContainer<Data.Root>.Data.packagesets[0].packages[0].record.isUnlockedPackage == false ){	//첫 난이도를 아직 오픈하지 않았다면
			// The tutorial is chosen while the first package of the basic set is still locked.
			Scene.ChangeTo( "TutorialScene", null );
		}else{	//아니라면
			// load package set
			string lastPackage = PlayerPrefs.GetString( "LastPlayPackage", "none" );
			// "LastPlayPackage" defaults to "none" when it was never saved, which falls through to
			// the basic set at index 0. "Master" maps to the fixed index 2.
			if ( lastPackage.Equals( "Master" ) ) {
				DataContainer<Data.Root>.Data.currentPackageset = DataContainer<Data.Root>.Data.packagesets[2];
			}
			else if ( lastPackage.Equals( "Rookie" ) ) {
				// Uses the same seed index as the unlock methods, so the Rookie set selected here
				// is the one they unlocked.
				int packsetIndex = AccessOption.GetSeedIndex();
				DataContainer<Data.Root>.Data.currentPackageset = DataContainer<Data.Root>.Data.packagesets[packsetIndex];
			}
			else {
				DataContainer<Data.Root>.Data.currentPackageset = DataContainer<Data.Root>.Data.packagesets[0];
			}
			Scene.ChangeTo( "LevelScene", null );
		}

		// Runs after the scene change is requested. It unlocks sets from the number of crowned
		// levels rather than from a cleared last level.
		CheckUnlockPackage();
		SyncAchievement();
		SyncData();
	}

	/// <summary>
	/// If the last level of the basic set's last package has a bestmove below 9999, which the code
	/// treats as cleared, it grants "masterpackage". It then marks set 2 unlocked, unlocks each of
	/// its packages, and unlocks only the first level of its first package. Each record is saved
	/// with SaveContext right after it changes.
	/// </summary>
	void CheckUnlockMasterPackage() {
		// Requires the basic set and its last package to be non-empty. An empty array gives an
		// index of -1, and the access below throws IndexOutOfRangeException.
		int packIndex = DataContainer<Data.Root>.Data.packagesets[0].packages.Length - 1;
		int levelIndex = DataContainer<Data.Root>.Data.packagesets[0].packages[packIndex].levels.Length - 1;

		//베이직셋 마스터 패키지 마지막 레벨을 깨면
		if (DataContainer<Data.Root>.Data.packagesets[0].packages[packIndex].levels[levelIndex].record.bestmove < 9999) {
			//마스터셋 아이템 구매
			Wallet.Gain("masterpackage", 1);

			DataContainer<Data.Root>.Data.packagesets[2].record.isUnlockedPackageset = true;
			DataContainer<Data.Root>.Data.packagesets[2].SaveContext();

			// Every package in set 2 is unlocked, but only the first level of package 0 is
			// unlocked below; the other levels keep their saved state.
			for (int i = 0; i < DataContainer<Data.Root>.Data.packagesets[2].packages.Length; i++) {
				DataContainer<Data.Root>.Data.packagesets[2].packages[i].record.isUnlockedPackage = true;
				DataContainer<Data.Root>.Data.packagesets[2].packages[i].SaveContext();
			}

			DataContainer<Data.Root>.Data.packagesets[2].packages[0].levels[0].record.unlock = true;
			DataContainer<Data.Root>.Data.packagesets[2].packages[0].levels[0].SaveContext();
		}
	}

	/// <summary>
	/// Mirrors the Master check, using the last level of the basic set's first package. It also
	/// requires the wallet to hold no "rookiepackage", so the grant happens only while that item is
	/// absent.
	/// </summary>
	void CheckUnlockRookiePackage() {
		int packsetIndex = AccessOption.GetSeedIndex();
		int packIndex = 0;
		int levelIndex = DataContainer<Data.Root>.Data.packagesets[0].packages[packIndex].levels.Length - 1;

		//베이직셋 루키 패키지 마지막 레벨을 깨면
		if (DataContainer<Data.Root>.Data.packagesets[0].packages[packIndex].levels[levelIndex].record.bestmove < 9999 &&
			Wallet.GetItemCount("rookiepackage") <= 0) {
			//루키셋 아이템 구매
			Wallet.Gain("rookiepackage", 1);

			// The target set is chosen by seed index, not a fixed slot, so this unlocks whichever
			// Rookie set AccessOption selects.
			DataContainer<Data.Root>.Data.packagesets[packsetIndex].record.isUnlockedPackageset = true;
			DataContainer<Data.Root>.Data.packagesets[packsetIndex].SaveContext();

			for (int i = 0; i < DataContainer<Data.Root>.Data.packagesets[packsetIndex].packages.Length; i++) {
				DataContainer<Data.Root>.Data.packagesets[packsetIndex].packages[i].record.isUnlockedPackage = true;
				DataContainer<Data.Root>.Data.packagesets[packsetIndex].packages[i].SaveContext();
			}

			DataContainer<Data.Root>.Data.packagesets[packsetIndex].packages[0].levels[0].record.unlock = true;
			DataContainer<Data.Root>.Data.packagesets[packsetIndex].packages[0].levels[0].SaveContext();
		}
	}

	/// <summary>
	/// Counts crowned levels across every package of the basic set. At 50 or more it unlocks the
	/// seed-chosen Rookie set, and at 90 or more it also unlocks Master. The two tests are
	/// independent, so 95 crowns triggers both blocks and 60 only the first.
	/// </summary>
	void CheckUnlockPackage() {
		int n = 0;
		for (int i = 0; i < DataContainer<Data.Root>.Data.packagesets[0].packages.Length; i++) {
			for (int j = 0; j < DataContainer<Data.Root>.Data.packagesets[0].packages[i].levels.Length; j++) {
				if (DataContainer<Data.Root>.Data.packagesets[0].packages[i].levels[j].record.crown) {
					n++;
				}
			}
		}

		// The threshold compares the running total from all packages of set 0; crowns in other
		// sets do not count here.
		if (n >= 50) {
			Wallet.Gain("rookiepackage", 1);

			int packsetIndex = AccessOption.GetSeedIndex();
			DataContainer<Data.Root>.Data.packagesets[packsetIndex].record.isUnlockedPackageset = true;
			DataContainer<Data.Root>.Data.packagesets[packsetIndex].SaveContext();

			for (int i = 0; i < DataContainer<Data.Root>.Data.packagesets[packsetIndex].packages.Length; i++) {
				DataContainer<Data.Root>.Data.packagesets[packsetIndex].packages[i].record.isUnlockedPackage = true;
				DataContainer<Data.Root>.Data.packagesets[packsetIndex].packages[i].SaveContext();
			}

			DataContainer<Data.Root>.Data.packagesets[packsetIndex].packages[0].levels[0].record.unlock = true;
			DataContainer<Data.Root>.Data.packagesets[packsetIndex].packages[0].levels[0].SaveContext();
		}

		if (n >= 90) {
			Wallet.Gain("masterpackage", 1);

			DataContainer<Data.Root>.Data.packagesets[2].record.isUnlockedPackageset = true;
			DataContainer<Data.Root>.Data.packagesets[2].SaveContext();

			for (int i = 0; i < DataContainer<Data.Root>.Data.packagesets[2].packages.Length; i++) {
				DataContainer<Data.Root>.Data.packagesets[2].packages[i].record.isUnlockedPackage = true;
				DataContainer<Data.Root>.Data.packagesets[2].packages[i].SaveContext();
			}

			DataContainer<Data.Root>.Data.packagesets[2].packages[0].levels[0].record.unlock = true;
			DataContainer<Data.Root>.Data.packagesets[2].packages[0].levels[0].SaveContext();
		}
	}

	void SyncAchievement() {
		// The flag is set before any scanning, so the pass runs once even if a later call throws.
		if ( PlayerPrefs.GetInt( "SyncAchievement", 0 ) > 0 )
			return;

		PlayerPrefs.SetInt( "SyncAchievement", 1 );

		int cleared = 0;
		int stars_gained = 0;

		// Each _AllCrown flag starts true and is cleared only by an uncrowned level. A package
		// name that never appears, or one with no levels, therefore counts as fully crowned. Each
		// _Completed flag starts false and needs the package's last level to be cleared.
		bool A_Completed = false;
		bool A_AllCrown = true;
		bool B_Completed = false;
		bool B_AllCrown = true;
		bool C_Completed = false;
		bool C_AllCrown = true;
		bool D_Completed = false;
		bool D_AllCrown = true;
		bool E_Completed = false;
		bool E_AllCrown = true;
		bool RA_Completed = false;
		bool RA_AllCrown = true;
		bool RB_Completed = false;
		bool RB_AllCrown = true;
		bool RC_Completed = false;
		bool RC_AllCrown = true;
		bool RD_Completed = false;
		bool RD_AllCrown = true;
		bool RE_Completed = false;
		bool RE_AllCrown = true;
		bool MA_Completed = false;
		bool MA_AllCrown = true;
		bool MB_Completed = false;
		bool MB_AllCrown = true;
		bool MC_Completed = false;
		bool MC_AllCrown = true;
		bool MD_Completed = false;
		bool MD_AllCrown = true;
		bool ME_Completed = false;
		bool ME_AllCrown = true;
		int RookieSetIndex = AccessOption.GetSeedIndex();
		// Every packageset is scanned except Rookie sets other than the one at the seed index, so
		// only one Rookie set contributes.
		foreach (var package in DataContainer<Data.Root>.Data.packagesets) {
			if (package.name.Equals("Rookie")) {
				// Compares by reference, so the set must be the very instance stored at that
				// index, not merely one with the same name.
				if (package != DataContainer<Data.Root>.Data.packagesets[RookieSetIndex])
					continue;
			}

			for (int i = 0; i < package.packages.Length; i++) {
				for (int j = 0; j < package.packages[i].levels.Length; j++) {
					if (package.name.Equals("Klotski") && package.packages[i].name.Equals("A") && package.packages[i].levels[j].record.crown == false) { A_AllCrown = false; }
					if (package.name.Equals("Klotski") && package.packages[i].name.Equals("B") && package.packages[i].levels[j].record.crown == false) { B_AllCrown = false; }
					if (package.name.Equals("Klotski") && package.packages[i].name.Equals("C") && package.packages[i].levels[j].record.crown == false) { C_AllCrown = false; }
					if (package.name.Equals("Klotski") && package.packages[i].name.Equals("D") && package.packages[i].levels[j].record.crown == false) { D_AllCrown = false; }
					if (package.name.Equals("Klotski") && package.packages[i].name.Equals("E") && package.packages[i].levels[j].record.crown == false) { E_AllCrown = false; }

					if (package.name.Equals("Rookie") && package.packages[i].name.Equals("Rookie_A") && package.packages[i].levels[j].record.crown == false) { RA_AllCrown = false; }
					if (package.name.Equals("Rookie") && package.packages[i].name.Equals("Rookie_B") && package.packages[i].levels[j].record.crown == false) { RB_AllCrown = false; }
					if (package.name.Equals("Rookie") && package.packages[i].name.Equals("Rookie_C") && package.packages[i].levels[j].record.crown == false) { RC_AllCrown = false; }
					if (package.name.Equals("Rookie") && package.packages[i].name.Equals("Rookie_D") && package.packages[i].levels[j].record.crown == false) { RD_AllCrown = false; }
					if (package.name.Equals("Rookie") && package.packages[i].name.Equals("Rookie_E") && package.packages[i].levels[j].record.crown == false) { RE_AllCrown = false; }

					if (package.name.Equals("Master") && package.packages[i].name.Equals("Master_A") && package.packages[i].levels[j].record.crown == false) { MA_AllCrown = false; }
					if (package.name.Equals("Master") && package.packages[i].name.Equals("Master_B") && package.packages[i].levels[j].record.crown == false) { MB_AllCrown = false; }
					if (package.name.Equals("Master") && package.packages[i].name.Equals("Master_C") && package.packages[i].levels[j].record.crown == false) { MC_AllCrown = false; }
					if (package.name.Equals("Master") && package.packages[i].name.Equals("Master_D") && package.packages[i].levels[j].record.crown == false) { MD_AllCrown = false; }
					if (package.name.Equals("Master") && package.packages[i].name.Equals("Master_E") && package.packages[i].levels[j].record.crown == false) { ME_AllCrown = false; }

					// Completion looks only at a package's last level; earlier levels do not
					// affect the _Completed flags.
					if (j == (package.packages[i].levels.Length - 1)) {
						if (package.name.Equals("Klotski") && package.packages[i].name.Equals("A") && package.packages[i].levels[j].record.bestmove < 9999) { A_Completed = true; }
						if (package.name.Equals("Klotski") && package.packages[i].name.Equals("B") && package.packages[i].levels[j].record.bestmove < 9999) { B_Completed = true; }
						if (package.name.Equals("Klotski") && package.packages[i].name.Equals("C") && package.packages[i].levels[j].record.bestmove < 9999) { C_Completed = true; }
						if (package.name.Equals("Klotski") && package.packages[i].name.Equals("D") && package.packages[i].levels[j].record.bestmove < 9999) { D_Completed = true; }
						if (package.name.Equals("Klotski") && package.packages[i].name.Equals("E") && package.packages[i].levels[j].record.bestmove < 9999) { E_Completed = true; }

						if (package.name.Equals("Rookie") && package.packages[i].name.Equals("Rookie_A") && package.packages[i].levels[j].record.bestmove < 9999) { RA_Completed = true; }
						if (package.name.Equals("Rookie") && package.packages[i].name.Equals("Rookie_B") && package.packages[i].levels[j].record.bestmove < 9999) { RB_Completed = true; }
						if (package.name.Equals("Rookie") && package.packages[i].name.Equals("Rookie_C") && package.packages[i].levels[j].record.bestmove < 9999) { RC_Completed = true; }
						if (package.name.Equals("Rookie") && package.packages[i].name.Equals("Rookie_D") && package.packages[i].levels[j].record.bestmove < 9999) { RD_Completed = true; }
						if (package.name.Equals("Rookie") && package.packages[i].name.Equals("Rookie_E") && package.packages[i].levels[j].record.bestmove < 9999) { RE_Completed = true; }

						if (package.name.Equals("Master") && package.packages[i].name.Equals("Master_A") && package.packages[i].levels[j].record.bestmove < 9999) { MA_Completed = true; }
						if (package.name.Equals("Master") && package.packages[i].name.Equals("Master_B") && package.packages[i].levels[j].record.bestmove < 9999) { MB_Completed = true; }
						if (package.name.Equals("Master") && package.packages[i].name.Equals("Master_C") && package.packages[i].levels[j].record.bestmove < 9999) { MC_Completed = true; }
						if (package.name.Equals("Master") && package.packages[i].name.Equals("Master_D") && package.packages[i].levels[j].record.bestmove < 9999) { MD_Completed = true; }
						if (package.name.Equals("Master") && package.packages[i].name.Equals("Master_E") && package.packages[i].levels[j].record.bestmove < 9999) { ME_Completed = true; }
					}

					// Stars and crowns are summed over every included set, not just the basic set.
					int star = package.packages[i].levels[j].record.star;
					bool crown = package.packages[i].levels[j].record.crown;
					if (crown) {
						cleared++;
					}
					stars_gained += star;
				}
			}
		}

		//별
		if (stars_gained >= 10) { AchievementHelper.SetAchievement(0); }
		// The star thresholds are cumulative. For example, 120 stars sets achievements 0, 1, 2 and
		// 3, and leaves 4 and 5 unset.
		if (stars_gained >= 25) { AchievementHelper.SetAchievement(1); }
		if (stars_gained >= 50) { AchievementHelper.SetAchievement(2); }
		if (stars_gained >= 100) { AchievementHelper.SetAchievement(3); }
		if (stars_gained >= 200) { AchievementHelper.SetAchievement(4); }
		if (stars_gained >= 300) { AchievementHelper.SetAchievement(5); }

		//Klotski
		if (A_Completed) { AchievementHelper.SetAchievement(6); }
		if (A_AllCrown) { AchievementHelper.SetAchievement(7); }
		if (B_Completed) { AchievementHelper.SetAchievement(8); }
		if (B_AllCrown) { AchievementHelper.SetAchievement(9); }
		if (C_Completed) { AchievementHelper.SetAchievement(10); }
		if (C_AllCrown) { AchievementHelper.SetAchievement(11); }
		if (D_Completed) { AchievementHelper.SetAchievement(12); }
		if (D_AllCrown) { AchievementHelper.SetAchievement(13); }
		if (E_Completed) { AchievementHelper.SetAchievement(14); }
		if (E_AllCrown) { AchievementHelper.SetAchievement(15); }

		//Master
		if (MA_Completed) { AchievementHelper.SetAchievement(16); }
		if (MA_AllCrown) { AchievementHelper.SetAchievement(17); }
		if (MB_Completed) { AchievementHelper.SetAchievement(18); }
		if (MB_AllCrown) { AchievementHelper.SetAchievement(19); }
		if (MC_Completed) { AchievementHelper.SetAchievement(20); }
		if (MC_AllCrown) { AchievementHelper.SetAchievement(21); }
		if (MD_Completed) { AchievementHelper.SetAchievement(22); }
		if (MD_AllCrown) { AchievementHelper.SetAchievement(23); }
		if (ME_Completed) { AchievementHelper.SetAchievement(24); }
		if (ME_AllCrown) { AchievementHelper.SetAchievement(25); }

		//Rookie
		if (RA_Completed) { AchievementHelper.SetAchievement(26); }
		if (RA_AllCrown) { AchievementHelper.SetAchievement(27); }
		if (RB_Completed) { AchievementHelper.SetAchievement(28); }
		if (RB_AllCrown) { AchievementHelper.SetAchievement(29); }
		if (RC_Completed) { AchievementHelper.SetAchievement(30); }
		if (RC_AllCrown) { AchievementHelper.SetAchievement(31); }
		if (RD_Completed) { AchievementHelper.SetAchievement(32); }
		if (RD_AllCrown) { AchievementHelper.SetAchievement(33); }
		if (RE_Completed) { AchievementHelper.SetAchievement(34); }
		if (RE_AllCrown) { AchievementHelper.SetAchievement(35); }

		// Here cleared counts crowned levels over all included sets, unlike CheckUnlockPackage,
		// which counts only the basic set.
		if (cleared >= 50) { AchievementHelper.SetAchievement(36); }
		// A set-wide achievement requires all five of that set's per-package all-crown flags.
		if (A_AllCrown && B_AllCrown && C_AllCrown && D_AllCrown && E_AllCrown) {
			AchievementHelper.SetAchievement(38);
		}
		if (RA_AllCrown && RB_AllCrown && RC_AllCrown && RD_AllCrown && RE_AllCrown) {
			AchievementHelper.SetAchievement(39);
		}
		if (MA_AllCrown && MB_AllCrown && MC_AllCrown && MD_AllCrown && ME_AllCrown) {
			AchievementHelper.SetAchievement(40);
		}
	}

	/// <summary>
	/// Does nothing when the device has no network or Facebook is not logged in. With no saved
	/// "MyFacebookName" it logs in first and syncs from the callback; otherwise it syncs at once.
	/// </summary>
	void SyncData() {
		// Connect to Facebook.
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			if (FB.IsLoggedIn == false) {
				return;
			}

			// Log-In Process.
			if (PlayerPrefs.GetString("MyFacebookName", string.Empty) == string.Empty) {
				// The login result flag is not checked, so the sync runs whether or not login
				// succeeded.
				FacebookSync.LogIn((bool login)=>{
					SyncDataInfo();
				});
			}
			else {
				SyncDataInfo();
			}
		}
	}

	void SyncDataInfo() {
		// Both success results save the package locally; FAIL and the isFinish flag are not acted
		// on.
		FacebookSync.SyncAllPackageLevelClearInfo(delegate(SYNC_MESSAGE sync, Data.Package package, bool isFinish) {
			if (sync == SYNC_MESSAGE.SUCCESS_CHANGED) {
				FacebookSync.SavePackageLevelClearInfo(package);
			}
			else if (sync == SYNC_MESSAGE.SUCCESS_NOTCHANGED) {
				FacebookSync.SavePackageLevelClearInfo(package);
			}
		});

		// Save to Facebook whether user has ad-free item.
		FacebookSync.SyncPurchasedInfo((bool sync)=>{
			// The purchase info is saved only when the sync callback reports true.
			if (sync) {
				FacebookSync.SavePurchasedInfo();
			}
		});
	}

	// Update is called once per frame
	void Update () {
	}

	void OnApplicationPause(bool pause) {
	}
	
	void OnApplicationQuit() {
		// The hint item count is logged as a string under "HintCount" when the application quits.
		DWATTHelper.logEvent("HintCount", "HintCount", Wallet.GetItemCount("hint").ToString());
	}
}
