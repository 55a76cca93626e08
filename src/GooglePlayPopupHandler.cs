/*
 * Google Play Games popup that shows layout1 when signed out and layout2 when signed in, based on
 * Social.localUser.authenticated. The layout is re-read on entry, after sign-out and after a
 * successful sign-in. The leaderboard and achievement buttons sign in first if needed, run
 * AchievementReporter.SyncSocial, and then open the platform UI. Each asynchronous path shows a
 * loading block on the popup camera and removes it in its callbacks.
 */
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using PriveLio;
using PriveLio.Extensions;


public class GooglePlayPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;

    public GameObject layout1;
    public GameObject layout2;

	public void DoDataExchange()
	{   
	}

	public void OnEnterPopup(object param)
	{
        SetLayout();
	}

    public void OnLeavePopup()
    {
    }

    /// <summary>
    /// Reads the live authentication flag on every call.
    /// </summary>
    void SetLayout()
    {
        if (Social.localUser.authenticated)
        {//login status
            layout1.SetActive(false);
            layout2.SetActive(true);
        }
        else
        {//logout status
            layout1.SetActive(true);
            layout2.SetActive(false);
        }
    }

    void OnClick_Close()
    {
        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
			Sound.Play("button_2");
        }

        Scene.ClosePopup(null);
    }

    void OnClick_Form_btn_Leaderboard()
    { 
        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
			Sound.Play("button_2");
        }

        if (Social.localUser.authenticated)// if the user is already authenticated 
        {
            // The block is removed only inside SyncSocial's callback, just before the leaderboard
            // UI opens.
            Scene.BlockWithMsg(Locale.GetString("gamecenter_loading"),Scene.PopupCamera);
            AchievementReporter.SyncSocial(delegate{
                Scene.UnBlock(Scene.PopupCamera);
                Social.ShowLeaderboardUI();

            });
        }
        else
        { 
            Scene.BlockWithMsg(Locale.GetString("gamecenter_loading"),Scene.PopupCamera);
            // On failure it removes the block and logs a warning; the layout is left unchanged.
            Social.localUser.Authenticate(delegate(bool success)
            {
                if (success)
                {
                    Debug.Log("SocialInit success");
                    AchievementReporter.SyncSocial(delegate{
                        Scene.UnBlock(Scene.PopupCamera);           
                        Social.ShowLeaderboardUI();
                        Social.localUser.Authenticate(null);

                    });
                }
                else
                {
                    Scene.UnBlock(Scene.PopupCamera);      
                    Debug.LogWarning("SocialInit Fail");
                }
            });
        }
    }

    /// <summary>
    /// Follows the same sign-in, sync and unblock flow as the leaderboard button, but opens the
    /// achievements UI.
    /// </summary>
    void OnClick_Form_btn_Achievement()
    { 
        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
			Sound.Play("button_2");
        }

        if (Social.localUser.authenticated)// if the user is already authenticated 
        {
            Scene.BlockWithMsg(Locale.GetString("gamecenter_loading"),Scene.PopupCamera);
            AchievementReporter.SyncSocial(delegate{
                Scene.UnBlock(Scene.PopupCamera);
                Social.ShowAchievementsUI();

            });
        }
        else
        { 
            Scene.BlockWithMsg(Locale.GetString("gamecenter_loading"),Scene.PopupCamera);
            Social.localUser.Authenticate(delegate(bool success)
            {
                if (success)
                {
                    Debug.Log("SocialInit success");
                    AchievementReporter.SyncSocial(delegate{
                        Scene.UnBlock(Scene.PopupCamera);           
                        Social.ShowAchievementsUI();
                        Social.localUser.Authenticate(null);

                    });
                }
                else
                {
                    Scene.UnBlock(Scene.PopupCamera);      
                    Debug.LogWarning("SocialInit Fail");
                }
            });
        }
    }

    void OnClick_SignOut()
    { 
        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
			Sound.Play("button_2");
        }

        // Signs out, then SetLayout redraws the popup from the authenticated flag.
        PlayGamesPlatform.Instance.SignOut();
        SetLayout();
    }

    void OnClick_SignIn()
    { 
        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
			Sound.Play("button_2");
        }

        Scene.BlockWithMsg(Locale.GetString("gamecenter_loading"),Scene.PopupCamera);
        // Both outcomes remove the block; only success redraws the layout.
        Social.localUser.Authenticate(delegate(bool success)
        {
            if (success)
            {
                Scene.UnBlock(Scene.PopupCamera);
                Social.localUser.Authenticate(null);
                SetLayout();
            }
            else
            {
                Scene.UnBlock(Scene.PopupCamera);
            }
        });
    }

    /// <summary>
    /// The escape key closes the popup with null like the close button, but without the click
    /// sound.
    /// </summary>
    void OnEscape()
    {
        Scene.ClosePopup(null);
    }
}
