/*
 * Drives the level-select screen for the current package set, where each unlocked package is one
 * scroll page of 20 level widgets. DoDataExchange sizes the pager and restores the saved page. The
 * pager then calls OnChangedPage, OnUpdatePage and OnUpdateLevel, which keep DataContainer's
 * currentPackage in step with the visible page and unlock a level once the level before it has a
 * best move below 9999. OnEnterScene may advance to and unlock the next package after a popup,
 * records the last played set, and checks the daily reward schedule. OnLeaveScene removes the
 * escape handler that OnEnterScene added.
 */
using System;
using UnityEngine;

using DataBuilder;
using PriveLio;

public class LevelSceneHandler : MonoBehaviour, IScrollPage, IScrollLevel, IHandlerBase, IGameScene
{
	// 4 * 5 * 20 (4; 가로 5; 세로  20; 1 group)
	public const int width = 4;
	public const int height = 5;
	/// <summary>
	/// Group is the number of levels per page; OnUpdateLevel subtracts pageIndex × group from a
	/// widget's level index to get the index within its package.
	/// </summary>
	public const int group = 20;

	/* public 필드는 inspector 에서 보여줌 */
	public ScrollView scrollView;
	public tk2dUIScrollPage pager;
	public GameObject pageIndicator;
	public Camera cam;
	public GameObject curtain;
	public TextMesh totalStar;
	public TextMesh totalCrown;
	public GameObject scoreArea;
	public GameObject tutorial;
	
	/* private 필드 */
	private GameObject pageIcons;
	
	public LevelSceneHandler()
	{
	}

	private void Start()
	{
	}
	
	#region Data 교환	
	
	public void DoDataExchange()
	{
		// A null set falls back to the first package set so the lookups below have a target.
		if (DataContainer<Data.Root>.Data.currentPackageset == null)
		{
			DataContainer<Data.Root>.Data.currentPackageset = 
				DataContainer<Data.Root>.Data.packagesets[0];
		}

		// Pages come only from unlocked packages, and the page icons are hidden when there is at
		// most one page.
		var pageCount = GetPageCount();
		pager.PageCount = pageCount;
		if(pageCount <= 1)
			transform.Find("Form").Find("AnchorMC").
			Find("scroll").Find("PageIcons").gameObject.SetActive(false);
		else transform.Find("Form").Find("AnchorMC").
			Find("scroll").Find("PageIcons").gameObject.SetActive(true);
		
		// pages[0] holds the saved page index. currentPackage must be set here, before
		// SetTotalStar, because SetTotalStar reads it.
		int currentPage = DataContainer<Data.Root>.Data.currentPackageset.record.pages[0];
		DataContainer<Data.Root>.Data.currentPackage = DataContainer<Data.Root>.Data.currentPackageset.packages[currentPage];
		pager.ChangePage(currentPage, false, 0.5f);
		SetTotalStar();
	}

	public int GetPageCount()
	{
		int pageCount = 0;
		// Counts unlocked packages wherever they sit in the array, so unlock flags true, false,
		// true give 2 pages.
		for (var i = 0; i < DataContainer<Data.Root>.Data.currentPackageset.packages.Length; i++)
		{
			var package = DataContainer<Data.Root>.Data.currentPackageset.packages[i];
			if (package.record.isUnlockedPackage) pageCount++;
			else continue;
		}
		return pageCount;
	}
	

	#endregion

	#region Scroll 관련


	public void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
	{
		// 지금 머무는 page 의 Package 차후에 레벨을 누르면 해당 레벨이 지금 Package 에 있는 레벨이므로 불러오려면 사용된다.
		DataContainer<Data.Root>.Data.currentPackage = DataContainer<Data.Root>.Data.
			currentPackageset.packages[pageIndex];
		// The totals are recomputed because currentPackage has just changed to this page's
		// package.
		SetTotalStar();
	}

	public void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
	{
		var set = page.transform.Find("Set").gameObject;
		// The page index maps to a letter from A to G, and any index above 6 falls back to "A".
		var title = "A";
		if (pageIndex == 	0) title = "A";
		else if (pageIndex == 1) title = "B";
		else if (pageIndex == 2) title = "C";
		else if (pageIndex == 3) title = "D";
		else if (pageIndex == 4) title = "E";
		else if (pageIndex == 5) title = "F";
		else if (pageIndex == 6) title = "G";
		else title = "A";
		
		// Sets named "Klotski" show the Set object and a letter-only classicTitle. Other sets show
		// title with the set name followed by the letter, so page 1 gives the name plus " B".
		if (DataContainer<Data.Root>.Data.currentPackageset.name.Equals("Klotski"))
		{
			set.SetActive(true);
			page.transform.Find("title").gameObject.SetActive(false);
			page.transform.Find("classicTitle").gameObject.SetActive(true);
			var tTitle = page.transform.Find("classicTitle").gameObject.GetComponent<tk2dTextMesh>();
			tTitle.text = title;
			// Commit makes the tk2dTextMesh rebuild with the new text.
			tTitle.Commit();
		}
		else
		{
			set.SetActive(false);
			page.transform.Find("title").gameObject.SetActive(true);
			page.transform.Find("classicTitle").gameObject.SetActive(false);
			var tTitle = page.transform.Find("title").gameObject.GetComponent<tk2dTextMesh>();
			tTitle.text = DataContainer<Data.Root>.Data.currentPackageset.name+" "+title;
			tTitle.Commit();
		}
	}

	// 여기서 LevelWidgetHandler 의 스크립트에서 Data 를 처리한다.
	public void OnUpdateLevel(tk2dUIScrollPage scrollPage, GameObject level, int pageIndex, int levelIndex,
		out bool enable)
	{
		// Widgets for page indices past the last package are disabled and get no data.
		int packageCount = DataContainer<Data.Root>.Data.currentPackageset.packages.Length;
		if (pageIndex > packageCount - 1) enable = false;
		else
		{
			enable = true;
			// 여기서 Handler 이용
			var levelHandler = level.GetComponent<LevelWidgetHandler>();
			// levelIndex counts across pages. For example, page 1 with levelIndex 23 gives modPage
			// 20, resultLevelIndex 3 and prevIndex 2, so level 2 of package 1 is checked.
			int modPage = pageIndex * group;
			int resultLevelIndex = levelIndex - modPage;
			int prevIndex = resultLevelIndex - 1;
			bool isPrevClear = false;
			// The first level of a page (prevIndex -1) looks at level 19, the last level of the
			// previous package. On page 0, prevPage is clamped to 0, so package 0 is read.
			if (prevIndex < 0)
			{
				int prevPage = pageIndex - 1;
				if (prevPage <= 0) prevPage = 0;
				int bestMove = DataContainer<Data.Root>.Data.currentPackageset.packages[prevPage].levels[19].record.bestmove;
				// A best move below 9999 counts as cleared.
				if (bestMove < 9999) isPrevClear = true;
			}
			else
			{
				int bestMove = DataContainer<Data.Root>.Data.currentPackageset.packages[pageIndex].levels[prevIndex].record.bestmove;
				if (bestMove < 9999) isPrevClear = true;
			}
			
			if (isPrevClear)
			{
				// The unlock is written and saved on every refresh while the previous level stays
				// cleared; nothing here sets a level back to locked.
				DataContainer<Data.Root>.Data.currentPackageset.packages[pageIndex].levels[resultLevelIndex].record.unlock = true;
				DataContainer<Data.Root>.Data.currentPackageset.packages[pageIndex].levels[resultLevelIndex].SaveContext();
				
			}
			// The widget gets the level object itself, which OnClick_stage later reads back
			// through handler.data.
			levelHandler.SetData(DataContainer<Data.Root>.Data.currentPackageset.packages[pageIndex].levels[resultLevelIndex]);
		}
	}

	#endregion
	
	#region Interface

	public void OnEnterScene(object _param)
	{
		tutorial.SetActive(false);
		// This is subscribed on every entry, so OnLeaveScene must unsubscribe it or later scenes
		// would still route escape here.
		InputManager.onEscape += OnMsgEscape;

		if (_param is string)
		{
			var msg = (string)_param;
			if (msg.Equals("UnlockPackage"))
			{
				// The "UnlockPackage" parameter shows UnlockPackagePopup, and once that popup
				// calls back, the unlock work is queued through PopupQueue.
				Scene.ShowPopup("UnlockPackagePopup", false, (obj) =>
				{
					PopupQueue.Run(() =>
					{
						// The swipe tutorial appears only the first time, guarded by a PlayerPrefs
						// flag.
						if (PlayerPrefs.GetInt("SwipeTutorial", 0) == 0)
						{
							PlayerPrefs.SetInt("SwipeTutorial", 1);
							tutorial.SetActive(true);
						}
						
						// Advancing needs the current package's position, and index + 1 must exist
						// in packages. The new page is stored in record.pages[0] so DoDataExchange
						// reopens on it.
						var currentPackageIndex = Array.IndexOf(DataContainer<Data.Root>.
							Data.currentPackageset.packages, DataContainer<Data.Root>.Data.currentPackage);

						// 다음 package pointing
						DataContainer<Data.Root>.Data.currentPackage = DataContainer<Data.Root>.Data.currentPackageset.
							packages[currentPackageIndex + 1];
						DataContainer<Data.Root>.Data.currentPackageset.record.pages[0] = currentPackageIndex + 1;
						DataContainer<Data.Root>.Data.currentPackageset.SaveContext();
						
						// package unlock
						DataContainer<Data.Root>.Data.currentPackage.record.isUnlockedPackage = true;
						DataContainer<Data.Root>.Data.currentPackage.SaveContext();

						// package 의 첫 Level unlock
						DataContainer<Data.Root>.Data.currentLevel = DataContainer<Data.Root>.Data.currentPackage.levels[0];
						// The first level of the new package becomes currentLevel and is unlocked,
						// and each change is saved through its own SaveContext.
						DataContainer<Data.Root>.Data.currentLevel.record.unlock = true;
						DataContainer<Data.Root>.Data.currentLevel.SaveContext();
					});
				});
			}
		}

		// Marks this set's package scene as visited, keyed by the set name.
		if (PlayerPrefs.GetInt(DataContainer<Data.Root>.Data.currentPackageset.name+ "_PackageScene", 0) == 0)
		{
			PlayerPrefs.SetInt(DataContainer<Data.Root>.Data.currentPackageset.name + "_PackageScene", 1);
		}
		
		// MainSceneHandler.OnClick_Play reads this name to choose which set to reopen.
		PlayerPrefs.SetString("LastPlayPackage",DataContainer<Data.Root>.Data.currentPackageset.name);
		
		DailyReward();
	}

	public void OnLeaveScene()
	{
		InputManager.onEscape -= OnMsgEscape;
	}

	#endregion

	#region Click Interface

	public void OnClick_stage(LevelWidgetHandler handler)
	{
		DataContainer<Data.Root>.Data.currentLevel = handler.data;
		Scene.ChangeTo("PlayScene");
	}
	
	private void OnClick_Scroll(tk2dUIItem item)
	{
	}

	private void OnClick_tutorial()
	{
		tutorial.SetActive(false);
	}
	#endregion

	#region Function

	/// <summary>
	/// Sums the star values and counts the crowned levels of currentPackage only. The totals 60 and
	/// 20 are fixed text, not derived from levels.Length.
	/// </summary>
	private void SetTotalStar()
	{
		int star = 0;
		int crown = 0;
		for (var i = 0; i < DataContainer<Data.Root>.Data.currentPackage.levels.Length; i++)
		{
			var level = DataContainer<Data.Root>.Data.currentPackage.levels[i];
			star += level.record.star;
			if (level.record.crown) crown++;
		}
		
		totalStar.text = string.Format("{0}/60", star.ToString());
		totalCrown.text = string.Format("{0}/20", crown.ToString());
	}
	
	/// <summary>
	/// Escape closes an open popup first, and only with none open does it leave for PackageScene.
	/// </summary>
	private void OnMsgEscape()
	{
		if (Scene.IsPopupOpen())
		{
			Scene.ClosePopup();
		}
		else
		{
			Scene.ChangeTo("PackageScene");
		}
	}

	private void OnClick_Back()
	{
		if (DataContainer<Data.Root>.Data.options.record.sfx)
		{
			Sound.Play("button_2");
		}
		
		Scene.ChangeTo("PackageScene");
	}
	
	/// <summary>
	/// DailyReward 표시
	/// </summary>
	private void DailyReward()
	{
		// A missing start date begins the schedule now and shows the first reward popup.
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
				// An unparsable start date is treated as exactly one day ago, so Days becomes 1.
				diff = currentDate - currentDate.AddDays(-1);
			}

			// Whole days since the start pick the step. For example, a start at 10:00 and a
			// current time three days later at 09:00 gives Days 2 and the key "dailyReward2"; the
			// popup shows while that flag is 0.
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
				// From day 7 on, DailyPresentPopup appears when no last time is stored, in which
				// case the current time is stored, or when at least one whole day has passed since
				// the stored time.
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
