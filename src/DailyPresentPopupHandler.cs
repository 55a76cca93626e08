/*
 * Shows the daily present popup. On entry it resets the UI to the closed-box state. The GetPresent
 * click callback rolls a random hint reward, stores the claim time, re-registers notifications,
 * credits the wallet and starts RunEffect. RunEffect animates the box opening, then fades in the
 * result sprite, the close button and the congratulations text. The isClick flag, cleared on each
 * entry, limits the reward to one claim per showing.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;

using PriveLio;
using PriveLio.Extensions;

public class DailyPresentPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField] private Camera cam;
    [SerializeField] private GameObject curtain;

    public GameObject btnClose;
    public tk2dSprite btnCloseImg;
    public tk2dSprite btnOpenImg;
    public tk2dSprite presentBox;
    public tk2dSprite presentBoxResult;
    public GameObject particle;

    public tk2dSprite hintLight;
    public tk2dTextMesh hintCount;

    public tk2dTextMesh congratulations;

    public bool isClick;

	public void DoDataExchange()
	{   
	}

	public void OnEnterPopup(object param)
	{
        // Cleared every time the popup opens so a new showing can be claimed; GetPresent sets it.
        isClick = false;

        btnClose.SetActive(false);
        btnOpenImg.gameObject.SetActive(true);
        congratulations.gameObject.SetActive(false);   
        hintCount.gameObject.SetActive(false);   

        // Restores full opacity because RunEffect leaves presentBox transparent and sets
        // presentBoxResult to transparent before fading it in.
        presentBox.color = new Color(1f, 1f, 1f, 1f);
        presentBoxResult.color = new Color(1f, 1f, 1f, 1f);
	}

    public void OnLeavePopup()
    {
    }

    // event callback
    void GetPresent()
    {
        // Blocks repeated clicks while the effect runs; without it a second click would roll and
        // credit hints again.
        if (isClick) return;
        isClick = true;

        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
            Sound.Play("button_2");
        }

        btnOpenImg.gameObject.SetActive(false);
        // The claim moment is stored as a formatted local-time string under "dailyRewardDateTime".
        PlayerPrefs.SetString("dailyRewardDateTime" , System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));

        Notification.UnRegister();
        Notification.PresentRegister(false);
        
        // The integer Range excludes 100, so rand is 0–99 and the last band covers 97–99. The odds
        // are 0–60 → 1 (61%), 61–76 → 2 (16%), 77–90 → 3 (14%), 91–96 → 4 (6%) and 97–99 → 5 (3%).
        // For example, rand 80 gives 3 hints.
        int rand = UnityEngine.Random.Range(0, 100);
        int addHintCount = 0;
        if (rand > 60 && rand <= 76)
        {
            addHintCount = 2;
        }
        else if (rand > 76 && rand <= 90)
        {
            addHintCount = 3;
        }
        else if (rand > 90 && rand <= 96)
        {
            addHintCount = 4;
        }
        else if (rand > 96 && rand <= 100)
        {
            addHintCount = 5;
        }
        else
        {
            addHintCount = 1;
        }

        hintCount.text = string.Format("x{0}", addHintCount.ToString());
        hintCount.gameObject.SetActive(true);

        // The wallet is credited in this same call, so the hints are granted right away rather
        // than after the animation finishes.
        StartCoroutine(RunEffect(addHintCount));
        Wallet.Gain("hint", addHintCount);
    }

    IEnumerator RunEffect(int presentCount)
    {
        var seq = new Sequence();
        // Both tweens are inserted at time 0, so the bounce and the shake play together.
        seq.Insert(0, presentBox.gameObject.Bounce(0.4f, 5, 0.2f));
        seq.Insert(0, presentBox.gameObject.ShakeRot(2f, 15f));

        presentBox.gameObject.transform.localRotation = Quaternion.identity;

        seq.Play();

        // Gives the bounce and shake 1.3 s before the particle burst and the fade-out.
        yield return new WaitForSeconds(1.3f);

        // The particle instance is parented to the box at local zero so it emits from the box's
        // position; it is not destroyed here.
        GameObject obj = Instantiate(particle) as GameObject;
        obj.transform.parent = presentBox.gameObject.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.particleEmitter.emit = true;

        presentBox.color = new Color(1f, 1f, 1f, 1f);
        // The box fades out over 0.5 s; one second later the result sprite fades in over 3 s.
        HOTween.To(presentBox, 0.5f, "color", new Color(1f, 1f, 1f, 0f));
        
        yield return new WaitForSeconds(1f);

        presentBoxResult.color = new Color(1f, 1f, 1f, 0f);
        HOTween.To(presentBoxResult, 3f, "color", new Color(1f, 1f, 1f, 1f));

        // The close button stays hidden until the end of the effect and then fades in over 1 s.
        btnClose.SetActive(true);
        btnCloseImg.color = new Color(1f, 1f, 1f, 0f);
        HOTween.To(btnCloseImg, 1f, "color", new Color(1f, 1f, 1f, 1f));

        congratulations.gameObject.SetActive(true);
        congratulations.color = new Color(1f, 1f, 1f, 0f);
        HOTween.To(congratulations, 1f, "color", new Color(1f, 1f, 1f, 1f));
    }

    void OnClick_Close()
    {
        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
            Sound.Play("button_2");
        }

        Scene.ClosePopup(null);
    }
}
