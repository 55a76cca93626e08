/*
 * Package info popup that records it has been seen for the current package set and then decides
 * whether to open the daily reward popup. On the first visit it starts the reward calendar and
 * opens the reward popup. After that it opens the reward popup only on days 0–6 whose
 * "dailyReward{day}" flag is unset, and it unregisters notifications when doing so and once the
 * seven days are over.
 */
using System;
using UnityEngine;

public class PackageInfoPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField] private Camera cam;
    [SerializeField] private GameObject curtain;

    /// <summary>
    /// Do the data exchange.
    /// </summary>
    public void DoDataExchange()
    {   
    }

    /// <summary>
    /// Raises the enter popup event.
    /// </summary>
    public void OnEnterPopup(object param)
    {        
        // The key has the form "<package set name>_InfoPopupView".
        PlayerPrefs.SetInt(DataContainer<Data.Root>.Data.currentPackageset.name + "_InfoPopupView", 1);
        this.DailyReward();
    }

    /// <summary>
    /// Raises the leave popup event.
    /// </summary>
    public void OnLeavePopup()
    {
    }

    void OnClick_Close()
    {
        Scene.ClosePopup(null);
    }

    void DailyReward()
    {
        string startDate = PlayerPrefs.GetString("dailyRewardStartDate", "none");
        // On the first visit it stores now as the start date, so DailyRewardPopupHandler then
        // computes day 0.
        if (startDate.Equals("none"))
        {
            PlayerPrefs.SetString("dailyRewardStartDate", System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
            Scene.ShowPopup("DailyRewardPopup");
        }
        else
        {
            System.DateTime startDateTime;
            startDateTime = new System.DateTime();
            System.DateTime currentDate = System.DateTime.Now;
            System.TimeSpan dateDiff;
            
            if (System.DateTime.TryParse(startDate, out startDateTime))
            {
                dateDiff = currentDate - startDateTime;
            }
            else
            {
                // Uses the same fallback as DailyRewardPopupHandler: an unparseable date counts as
                // one day, so day index 1.
                dateDiff = currentDate - currentDate.AddDays(-1);
            }

            // For example, a start date 3 days and 5 hours ago gives index 3, so the check reads
            // "dailyReward3".
            if (dateDiff.Days <= 6)
            {
                int rewardHistory = PlayerPrefs.GetInt("dailyReward" + dateDiff.Days, 0);
                if (rewardHistory == 0)
                {
                    Notification.UnRegister();
                    Scene.ShowPopup("DailyRewardPopup");
                }
            }
            else
            {
                Notification.UnRegister();
            }
        }
    }
}
