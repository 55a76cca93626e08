/*
 * One-time hint tutorial: opening it stores HintTutorialView = 1, OK asks the assigned
 * PlaySceneHandler for a hint before closing, and Close only closes.
 */
using UnityEngine;

using PriveLio;
using PriveLio.Extensions;

public class HintTutorialPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField] private Camera cam;
    [SerializeField] private GameObject curtain;

    public PlaySceneHandler PS;

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        // Set on entry, so the tutorial counts as seen even if the player closes it without
        // pressing OK.
        PlayerPrefs.SetInt("HintTutorialView", 1);
    }

    public void OnLeavePopup()
    {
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

    void OnClick_Ok()
    {
        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
            Sound.Play("button_2");
        }

        // PS has to be assigned in the inspector; the hint is requested before the popup closes.
        PS.OnClick_hint();

        Scene.ClosePopup(null);
    }
}
