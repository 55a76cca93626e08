/*
 * Hint-wait popup. On entry it either offers a video ad for a free solution, with the light on and
 * the video button shown, or asks the player to wait, with the light off. The video button logs
 * the event to Flurry and DWATT with the current package name and the level number plus one.
 */
using UnityEngine;
using System;

using PriveLio;
using PriveLio.Extensions;

public class HintPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField] private Camera cam;
    [SerializeField] private GameObject curtain;
    [SerializeField] private tk2dTextMesh description;
    [SerializeField] private tk2dSprite lightSprite;
    [SerializeField] private GameObject btnVideoView;

    private int prevTime;
    private bool availableAD;
	private string popupType = "TimeLimit";
    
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
		// A param that is not a string makes the cast throw; a null param passes the cast, but the
		// Equals call below then throws.
		string type = (string)param;

        // Hidden first so that only the offer branch shows the video button.
        btnVideoView.SetActive(false);
        // The offer needs both the "ViewVideoAd" parameter and availableAD; otherwise the popup
        // shows the wait message.
        if (type.Equals("ViewVideoAd") && availableAD)
        {
            description.text = "Watch Video to\nGet Free Solution.";
            btnVideoView.SetActive(true);
            lightSprite.SetSprite("popup_hint_on");
        }
        else
        {
            description.text = "Please wait for\nthe next free\nsolution";
            lightSprite.SetSprite("popup_hint_off");
        }
    }

    /// <summary>
    /// Raises the leave popup event.
    /// </summary>
    public void OnLeavePopup()
    {
    }

    /// <summary>
    /// On Update.
    /// </summary>
    void Update()
    {

    }

    void OnClick_Close()
    {
        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
            Sound.Play("button_2");
        }

        Scene.ClosePopup(null);
    }

    void OnClick_VideoAd()
    {
        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
            Sound.Play("button_2");
        }

        // Builds a record such as "BMLog.VIDEOAD.<package>.5" when currentLevel.num is 4.
        FlurryLogSender.LogRecord(string.Format("BMLog.{0}.{1}.{2}", "VIDEOAD",
                                                                        DataContainer<Data.Root>.Data.currentPackage.name,
                                                                        DataContainer<Data.Root>.Data.currentLevel.num + 1), false);

        // The handler only logs the event; the popup stays open.
        DWATTHelper.logEvent("VIDEOAD", DataContainer<Data.Root>.Data.currentPackage.name, (DataContainer<Data.Root>.Data.currentLevel.num + 1).ToString());
    }
}
