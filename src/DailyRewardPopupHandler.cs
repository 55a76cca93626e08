/*
 * Grants the seven-day login reward. On entry it counts whole days since "dailyRewardStartDate"
 * and maps that day index to a hint amount and to one of seven light sprites. It then credits the
 * hints, marks "dailyReward{day}" in PlayerPrefs, and redraws all seven lights from those flags.
 * Notifications are re-registered while days remain and switched to the present reminder from day
 * six on. Today's light first shows its particle in the off state, and after 3 s SetParticle turns
 * it on; currentLight carries that sprite between the two calls.
 */
using UnityEngine;
using PriveLio;
using PriveLio.Extensions;

using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;

public class DailyRewardPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField] private Camera cam;
    [SerializeField] private GameObject curtain;

    public tk2dTextMesh todayBonusText;
    public tk2dSprite day1Light;
    public tk2dSprite day2Light;
    public tk2dSprite day3Light;
    public tk2dSprite day4Light;
    public tk2dSprite day5Light;
    public tk2dSprite day6Light;
    public tk2dSprite day7Light;

    public tk2dTextMesh nextBonusMsg;
    public tk2dSprite btnImg;

    private tk2dSprite currentLight;

	public void DoDataExchange()
	{   
	}

	public void OnEnterPopup(object param)
	{
        string startDate = PlayerPrefs.GetString("dailyRewardStartDate", "none");
        System.DateTime startDateTime;
        startDateTime = new System.DateTime();
        System.DateTime currentDate = System.DateTime.Now;
        System.TimeSpan dateDiff;
        
        // An unparseable string, including the default "none", gives a difference of exactly one
        // day, so the popup acts as day index 1.
        if (System.DateTime.TryParse(startDate, out startDateTime))
        {
            dateDiff = currentDate - startDateTime;
        }
        else
        {
            dateDiff = currentDate - currentDate.AddDays(-1);
        }

        // Days is truncated to whole days; for example, 2 days 23 hours gives index 2 and 5 hints.
        // An index above 6 gives 0 hints.
        int todayRewardHintCount = GetRewardHintCount(dateDiff.Days);
        // Index 6 is the seventh and last rewarded day.
        if (dateDiff.Days >= 6)
        {
            nextBonusMsg.text = "You received all bonus. Thank you.";
            nextBonusMsg.Commit();
        }
        else
        {
            nextBonusMsg.text = "Come every day to get all rewards.";
            nextBonusMsg.Commit();
        }
        
        todayBonusText.text = string.Format("x{0}", todayRewardHintCount.ToString());
        todayBonusText.Commit();

        currentLight = GetLightSprite(dateDiff.Days);

        // This credit does not check the day's flag. PackageInfoPopupHandler.DailyReward opens
        // this popup only when that flag is still 0.
        Wallet.Gain("hint", todayRewardHintCount);
        
        // Writes keys such as "dailyReward3"; SetRewardInfo reads only keys 0–6.
        PlayerPrefs.SetInt("dailyReward" + dateDiff.Days, 1);

        if (dateDiff.Days < 6)
        {
            Notification.Register();
        }
        else
        {
            Notification.UnRegister();
            Notification.PresentRegister();
        }

        // Runs after the flag is written so today's light is drawn as claimed; the next line then
        // overrides it to off for the particle phase.
        SetRewardInfo();

        currentLight.SetSprite("popup_hint_off");
        currentLight.gameObject.transform.Find("particle").gameObject.SetActive(true);

        // Invoke finds the method by name, so renaming SetParticle breaks this call silently.
        Invoke("SetParticle", 3f);
	}

    public void OnLeavePopup()
    {
    }
    
    void SetParticle()
    {
        currentLight.SetSprite("popup_hint_on");
        currentLight.gameObject.transform.Find("particle").gameObject.SetActive(false);
    }

    /// <summary>
    /// Maps day index 0–6 to day1Light through day7Light; any other index, including a negative
    /// one, falls back to day1Light.
    /// </summary>
    tk2dSprite GetLightSprite(int idx)
    {
        tk2dSprite lightSprite = day1Light;
        if (idx == 0)       lightSprite = day1Light;
        else if (idx == 1)  lightSprite = day2Light;
        else if (idx == 2)  lightSprite = day3Light;
        else if (idx == 3)  lightSprite = day4Light;
        else if (idx == 4)  lightSprite = day5Light;
        else if (idx == 5)  lightSprite = day6Light;
        else if (idx == 6)  lightSprite = day7Light;
        else                lightSprite = day1Light;

        return lightSprite;
    }

    /// <summary>
    /// Index 0–6 gives index + 3 hints (3 to 9); any other index gives 0.
    /// </summary>
    int GetRewardHintCount(int idx)
    {
        int hintCount = 0;
        if (idx == 0)       hintCount = 3;
        else if (idx == 1)  hintCount = 4;
        else if (idx == 2)  hintCount = 5;
        else if (idx == 3)  hintCount = 6;
        else if (idx == 4)  hintCount = 7;
        else if (idx == 5)  hintCount = 8;
        else if (idx == 6)  hintCount = 9;
        else                hintCount = 0;

        return hintCount;
    }

    void SetRewardInfo()
    {
        int dayCount = 7;

        // Always walks the seven keys dailyReward0 through dailyReward6.
        for (int i = 0; i < dayCount; i++)
        {
            int rewardHistory = PlayerPrefs.GetInt("dailyReward" + i, 0);
            tk2dSprite lightSprite = GetLightSprite(i);

            if (rewardHistory == 1)
            {
                lightSprite.SetSprite("popup_hint_on");
            }
            else
            {
                lightSprite.SetSprite("popup_hint_off");
            }
        }
    }

    // event callback
    void OnClick_Close()
    {
        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
            Sound.Play("button_2");
        }

        Scene.ClosePopup(null);
    }

    /// <summary>
    /// Only closes the popup; the hints were already credited in OnEnterPopup.
    /// </summary>
    void OnClick_Reward()
    {
        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
            Sound.Play("button_2");
        }

        Scene.ClosePopup(null);
    }
}
