/*
 * Drives a Facebook connect dialog with four states. OnEnterPopup unboxes its parameter into a
 * FacebookConnectState, and SetLocale fills the title, message and both button labels for that
 * state, showing the close button only in the STEP1 states. The shared button callback acts on the
 * same stored state: it logs in, syncs progress and purchases after login, logs out, or simply
 * closes. Results go back through Scene.ClosePopup as true, false or null. The isClick flag blocks
 * repeated taps until the popup is left or entered again.
 */
using UnityEngine;

using Facebook.MiniJSON;
using PriveLio;
using PriveLio.Extensions;

public class FacebookConnectPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField] private Camera cam;
    [SerializeField] private GameObject curtain;

    FacebookConnectState facebookState;

    public tk2dTextMesh title;
    public tk2dTextMesh message;
    public tk2dTextMesh buttonText1;
    public tk2dTextMesh buttonText2;
    public GameObject closeBtn;

    bool isClick = false;

	public void DoDataExchange()
	{   
	}

	public void OnEnterPopup(object param)
	{
        isClick = false;
        // Unboxing throws if param is null or is not a boxed FacebookConnectState.
        facebookState = (FacebookConnectState)param;
        SetLocale();
	}

    public void OnLeavePopup()
    {
        isClick = false;
    }

    void SetLocale()
    {
        // A state outside the four cases leaves every text unchanged.
        switch (facebookState)
        {
            case FacebookConnectState.LOGIN_STEP1:
                message.text = "Would you like to play\nUnblock Red Block!\non all devices through\nlogin with Facebook?\nWe will Never post anything\nwithout your permission.";
                title.text = "Facebook connect";
                buttonText1.text = "CONNECT";
                buttonText2.text = "CONNECT";
                closeBtn.SetActive(true);
                break;
            case FacebookConnectState.LOGIN_STEP2:
                message.text = "Successfully connected\nto Facebook!\nAll game progress is now\nsynchronized with\nyour account.";
                title.text = "Success!";
                buttonText1.text = "OK";
                buttonText2.text = "OK";
                closeBtn.SetActive(false);
                break;
            case FacebookConnectState.LOGOUT_STEP1:
                message.text = "If you Facebook log out will no\nlonger be synchronized\nDo you want to disconnect?";
                title.text = "Data sync disconnect";
                buttonText1.text = "Disconnect";
                buttonText2.text = "Disconnect";
                closeBtn.SetActive(true);
                break;
            case FacebookConnectState.LOGOUT_STEP2:
                message.text = "Game progress will\nstill be synced if you connect to\nFacebook again.";
                title.text = "Log out!";
                buttonText1.text = "OK";
                buttonText2.text = "OK";
                closeBtn.SetActive(false);
                break;
        }
    }
    
    // event callback
    void OnClick_SyncData(tk2dUIItem item)
    {
        // Nothing in the asynchronous paths below clears this flag; only OnEnterPopup and
        // OnLeavePopup do.
        if (isClick) return;
        isClick = true;

        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
            Sound.Play("button_2");
        }       

        switch (facebookState)
        {
            case FacebookConnectState.LOGIN_STEP1:
                // When offline it shows an alert and closes with false.
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Platform.SystemAlert("error", "check_network", "ok");
                    Scene.ClosePopup(false);
                }
                else
                {
                    if (!FB.IsLoggedIn)
                    {
                        // blocked is true only when this call puts up the block, so only this call
                        // removes it; a scene that was already blocked stays blocked.
                        bool blocked = !Scene.IsBlocked;
                        if(blocked)
                        Scene.BlockWithMsg(Locale.GetString("gamecenter_loading"),Scene.PopupCamera);

                        // Requests "user_friends". The callback unblocks and then calls
                        // FacebookSync.LogIn. The popup closes with true only if FB reports a
                        // logged-in state afterwards; otherwise it stays open with isClick still
                        // set.
                        FB.Login("user_friends", delegate(FBResult result)
                        {
                            if (blocked)
                                Scene.UnBlock(Scene.PopupCamera);

                            FacebookSync.LogIn(delegate(bool success)
                            {
                                if (FB.IsLoggedIn)
                                {
                                    Scene.ClosePopup(true);
                                }
                            });
                        });
                    }
                    else
                    {
                        // If the user is already logged in, it closes with false.
                        Scene.ClosePopup(false);
                    }
                }
                break;

            case FacebookConnectState.LOGIN_STEP2:
                if (FacebookSync.IsLogin())
                {
                    bool blocked = !Scene.IsBlocked;
                    if (blocked)
                        Scene.BlockWithMsg("Data sync", Scene.PopupCamera);


                    // Clears the first-Facebook flag and saves the options the first time only.
                    if (DataContainer<Data.Root>.Data.options.record.isFacebookFirst)
                    {
                        DataContainer<Data.Root>.Data.options.record.isFacebookFirst = false;
                        DataContainer<Data.Root>.Data.options.SaveContext();
                    }

                    // Each package's clear info is saved on both the changed and the unchanged
                    // result; other messages are ignored. This callback neither unblocks nor
                    // closes the popup.
                    FacebookSync.SyncAllPackageLevelClearInfo(delegate(SYNC_MESSAGE sync, Data.Package package, bool isFinish)
                    {
                        if (sync == SYNC_MESSAGE.SUCCESS_CHANGED)
                        {
                            FacebookSync.SavePackageLevelClearInfo(package);
                            Debug.Log("Package Data Changed");
                        }
                        else if (sync == SYNC_MESSAGE.SUCCESS_NOTCHANGED)
                        {
                            FacebookSync.SavePackageLevelClearInfo(package);
                            Debug.Log("Package Data Not Changed");
                        }
                    });

                    // This purchase callback alone unblocks and closes with null, so it decides
                    // when the popup closes whether or not the package sync has finished.
                    FacebookSync.SyncPurchasedInfo(delegate(bool sync)
                    {
                        if (blocked)
                            Scene.UnBlock(Scene.PopupCamera);

                        if (sync)
                        {
                            FacebookSync.SavePurchasedInfo();
                            Debug.Log("Purchased Data Changed");
                        }
                        else
                        {
                            Debug.Log("Purchased Data Not Changed");
                        }

                        Scene.ClosePopup(null);

                    });
                }
                else
                {
                    Scene.ClosePopup(null);
                }
                break;

            case FacebookConnectState.LOGOUT_STEP1:
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Platform.SystemAlert("error", "check_network", "ok");
                    Scene.ClosePopup(false);
                }
                else
                {
                    // Logs out of both the SDK and FacebookSync, then closes with true.
                    FB.Logout();
                    FacebookSync.Logout();
                    Scene.ClosePopup(true);
                }
                break;

            case FacebookConnectState.LOGOUT_STEP2:
                Scene.ClosePopup(null);
                break;
        }
    }

    void OnClick_Close()
    {
        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
			Sound.Play("button_2");
        }

        // The close button reports false, the same value the cancel and offline paths use.
        Scene.ClosePopup(false);
    }
}
