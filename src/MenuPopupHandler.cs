using UnityEngine;
using PriveLio;
using PriveLio.Extensions;

public class MenuPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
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
    }

    /// <summary>
    /// Raises the leave popup event.
    /// </summary>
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

    // event callback
    void OnClick_Level()
    {
        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
			Sound.Play("button_2");
        }

        // The stage is recorded as not cleared before leaving the level.
        DWATTHelper.endStageEvent(false);
        // The scene change is requested before the popup closes; both scene buttons keep this
        // order.
        Scene.ChangeTo("LevelScene");
        Scene.ClosePopup(null);
    }

    // event callback
    void OnClick_MainMenu()
    {
        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
			Sound.Play("button_2");
        }

        DWATTHelper.endStageEvent(false);
        Scene.ChangeTo("MainScene");
        Scene.ClosePopup(null);
    }

    void OnEscape()
    {
        Scene.ClosePopup(null);
    }
}
