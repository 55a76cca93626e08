/*
 * Confirms quitting: OK plays the click sound when sound effects are on and quits the application,
 * while No only closes the popup.
 */
using UnityEngine;

using PriveLio;
using PriveLio.Extensions;

public class ExitPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField] private Camera cam;
    [SerializeField] private GameObject curtain;

	public void DoDataExchange()
	{   
	}

	public void OnEnterPopup(object param)
	{
	}

    public void OnLeavePopup()
    {
    }

    // event callback
    void OnClick_Ok()
    { 
        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
			Sound.Play("button_2");
        }

        // Application.Quit has no effect when running inside the Unity editor.
        Application.Quit();
    }

    void OnClick_No()
    { 
        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
			Sound.Play("button_2");
        }

        Scene.ClosePopup(null);
    }
}
