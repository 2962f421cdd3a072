/*
 * Keeps a queue of ready rewarded videos from two ad networks and shows or hides the reward
 * buttons depending on whether that queue holds anything. Chartboost callbacks are attached in
 * OnEnable and detached in OnDisable, while AdColony callbacks are assigned in StartCheck one
 * second after Start. A cache or availability callback enqueues an action that plays that
 * network's video, and SHOWVIDEO runs the oldest entry. The display and finish callbacks mute
 * audio and block input with bigCollider while a video runs, then grant the reward through Showed.
 * ShowButtons reruns every 60 seconds to keep the buttons in step with the queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ChartboostSDK;

public class ChartboostController : MonoBehaviour
{
    private CBInPlay inPlayAd;

    public GameObject coinButton;
    public GameObject mainCoinButton;
    public GameObject footerButtons;
    public GameObject looseButton;
    public GameObject mainMenuButtons;
    /// <summary>
    /// Mirrors whether the reward buttons were last shown; only ShowButtons writes it.
    /// </summary>
    public bool buttonState;
    public AudioSource audioSource;
    /// <summary>
    /// Enabled together with muting audioSource while a video plays, and disabled again when the
    /// video finishes or ColliderHide runs.
    /// </summary>
    public BoxCollider bigCollider;


    /// <summary>
    /// Set in Start rather than Awake, so it is still null while other objects run their Awake.
    /// </summary>
    public static ChartboostController instance { get; private set; }
    private bool adColonyConfigured;

    /// <summary>
    /// Turned on each time an AdColony reward result arrives and off again through AdcFixKill.
    /// </summary>
    public GameObject adcFix;

    public string appVersion = "1.0";
    public string appId = string.Empty;
    public string zoneId = string.Empty;

    /// <summary>
    /// Holds one action per ready video. Its count alone decides whether ShowButtons shows the
    /// reward buttons, and SHOWVIDEO consumes entries oldest first. Nothing checks for duplicates,
    /// so the same network can be queued several times.
    /// </summary>
    public Queue<Action> videoQueue = new Queue<Action>();


    /// <summary>
    /// Every handler added here is removed in OnDisable. The two lists must stay matched, or a
    /// disabled controller keeps receiving the static Chartboost events.
    /// </summary>
    void OnEnable()
    {
        Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
        Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
        Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
        Chartboost.didClickRewardedVideo += didClickRewardedVideo;
        Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
        Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
        Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
        Chartboost.willDisplayVideo += willDisplayVideo;
    }

    public void ConfigureZoneString()
    {
        appId = "YOUR_ADCOLONY_APP_ID";
        zoneId = "YOUR_ADCOLONY_ZONE_ID";
    }

    // Use this for initialization
    void Start()
    {
        instance = this;
        // Starts loading a Chartboost video; when loading succeeds, didCacheRewardedVideo enqueues
        // ShowChartboost.
        Chartboost.cacheRewardedVideo(CBLocation.Default);
        // Both calls fire one second after Start. StartCheck sets adColonyConfigured, which keeps
        // OnApplicationFocus idle until AdColony is configured.
        Invoke("StartButton", 1f);
        Invoke("StartCheck", 1f);
    }

    private void AdColonyStarted()
    {

        // Runs when an AdColony video begins. It removes the AdMob banner, then mutes audio and
        // blocks input the same way ColliderShow does.
        AdmobController.instance.DestroyAdmobBanner();
        audioSource.mute = true;
        bigCollider.enabled = true;
    }

    void AdColonyVideo()
    {
        AdColony.ShowV4VC(true, zoneId);
    }

    public void OnAdAvailabilityChange(bool available, string zoneIdChanged)
    {
        // Only an availability change for the configured zone adds an entry. Losing availability
        // removes nothing from videoQueue, so an earlier AdColony entry stays queued.
        if (available && zoneId == zoneIdChanged)
        {
            videoQueue.Enqueue(new Action(AdColonyVideo));
            StartButton();
            Debug.Log("ADColony: HAVE");
        }
        else
        {
            Debug.Log("ADColony: HAVE NOT");
        }
    }

    public void ColliderShow()
    {
        audioSource.mute = true;
        bigCollider.enabled = true;
    }

    public void ColliderHide()
    {
        audioSource.mute = false;
        bigCollider.enabled = false;
    }

    /// <summary>
    /// Grants the reward through Showed before unmuting audio and unblocking input.
    /// </summary>
    void OnAdcolonyFinish(AdColonyAd info)
    {
        Showed();
        audioSource.mute = false;
        bigCollider.enabled = false;
    }

    public void AdcFixKill()
    {
        adcFix.SetActive(false);
    }

    /// <summary>
    /// The parameters are ignored. The method reactivates adcFix and, if the zone already has
    /// another video ready, queues it for the next SHOWVIDEO.
    /// </summary>
    public void AdColonyShowed(bool success, string currencyName, int currencyAwarded)
    {
        adcFix.gameObject.SetActive(true);

        if (AdColony.IsV4VCAvailable(zoneId))
        {
            videoQueue.Enqueue(new Action(AdColonyVideo));
        }
    }

    /// <summary>
    /// Fills appId and zoneId, configures the SDK with them, and then hooks the four callbacks.
    /// adColonyConfigured is set last, so OnApplicationFocus never acts before this setup is done.
    /// </summary>
    void StartCheck()
    {
        ConfigureZoneString();
        AdColony.Configure(appVersion, appId, zoneId);
        AdColony.OnVideoStarted = AdColonyStarted;
        AdColony.OnAdAvailabilityChange = OnAdAvailabilityChange;
        AdColony.OnV4VCResult = AdColonyShowed;
        AdColony.OnVideoFinishedWithInfo = OnAdcolonyFinish;
        adColonyConfigured = true;
    }

    void OnApplicationFocus(bool focusStatus)
    {
        if (adColonyConfigured && focusStatus)
        {
            StartButton();
        }
    }

    void StartButton()
    {
        ShowButtons();
    }

    /// <summary>
    /// This is the shared completion path for both networks. It grants the video reward, refreshes
    /// the buttons from the queue and starts loading the next Chartboost video, whose cache
    /// callback will queue it again.
    /// </summary>
    void Showed()
    {
        Shop.instance.AddVideoReward();
        ShowButtons();
        Chartboost.cacheRewardedVideo(CBLocation.Default);
    }

    /// <summary>
    /// Plays the oldest queued video if there is one; the screen view is sent and the buttons
    /// refreshed even when the queue was empty. Example: a queue holding ShowChartboost then
    /// AdColonyVideo plays Chartboost now and leaves one entry, so the buttons stay visible.
    /// </summary>
    public void SHOWVIDEO()
    {
        if (videoQueue.Count > 0)
        {
            videoQueue.Dequeue().Invoke();
        }

        MyAnalitics.instance.SendScreen("RewardedVideo");
        ShowButtons();
    }

    void ShowChartboost()
    {
        Chartboost.showRewardedVideo(CBLocation.Default);
    }

    void OnDisable()
    {
        Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
        Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
        Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
        Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
        Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
        Chartboost.shouldDisplayRewardedVideo -= shouldDisplayRewardedVideo;
        Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
        Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;
        Chartboost.willDisplayVideo -= willDisplayVideo;
    }

    void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error)
    {
        Debug.Log(string.Format("didFailToLoadRewardedVideo: {0} at location {1}", error, location));
    }
    void didDismissRewardedVideo(CBLocation location)
    {
        Debug.Log("didDismissRewardedVideo: " + location);
    }
    void didCloseRewardedVideo(CBLocation location)
    {
        Debug.Log("didCloseRewardedVideo: " + location);
    }
    void didClickRewardedVideo(CBLocation location)
    {
        Debug.Log("didClickRewardedVideo: " + location);
    }
    void didCacheRewardedVideo(CBLocation location)
    {
        Debug.Log("didCacheRewardedVideo: " + location);

        // Enqueues ShowChartboost only if a video is ready at the default location, whatever
        // location the callback reports.
        if (Chartboost.hasRewardedVideo(CBLocation.Default))
        {
            videoQueue.Enqueue(new Action(ShowChartboost));
        }
    }

    bool shouldDisplayRewardedVideo(CBLocation location)
    {
        Debug.Log("shouldDisplayRewardedVideo: " + location);
        // Returning true lets Chartboost display every requested video.
        return true;
    }
    void didCompleteRewardedVideo(CBLocation location, int reward)
    {
        Debug.Log(string.Format("didCompleteRewardedVideo: reward {0} at location {1}", reward, location));
        // Grants the reward and refreshes the buttons via Showed, then undoes the muting and input
        // block set in didDisplayRewardedVideo.
        Showed();

        audioSource.mute = false;
        bigCollider.enabled = false;

    }
    void didDisplayRewardedVideo(CBLocation location)
    {
        Debug.Log("didDisplayRewardedVideo: " + location);
        bigCollider.enabled = true;


        audioSource.mute = true;
    }

    void willDisplayVideo(CBLocation location)
    {
        Debug.Log("willDisplayVideo: " + location);
    }

    /// <summary>
    /// Rebuilds the button state from videoQueue. It stops running tweens, shows the three reward
    /// buttons only when something is queued, resets their scale and slides the menu, footer and
    /// main coin button into one of two layouts.
    /// </summary>
    void ShowButtons()
    {
        bool active = false;

        // Stopping these tweens first keeps an earlier slide from running against the new one.
        iTween.Stop(coinButton);
        iTween.Stop(mainCoinButton);
        iTween.Stop(looseButton);

        if (videoQueue.Count > 0)
        {
            active = true;
        }
        else
        {
            active = false;
        }

        coinButton.SetActive(active);
        looseButton.SetActive(active);
        mainCoinButton.SetActive(active);
        buttonState = active;

        // When ads are off in Shop, the coin button is placed at a fixed local position.
        if (!Shop.instance.show_ads)
        {
            coinButton.transform.localPosition = new Vector3(0, -2, 0);
        }

        mainCoinButton.transform.localScale = new Vector3(1, 1, 1);
        looseButton.transform.localScale = new Vector3(1, 1, 1);
        coinButton.transform.localScale = new Vector3(1, 1, 1);

        // Example: with one queued entry, mainMenuButtons moves up to y 1.2 and mainCoinButton to
        // x 0 over 0.8 s. With an empty queue, the menu returns to y 0.5 and mainCoinButton slides
        // out to x -30.
        if (active)
        {
            iTween.MoveTo(mainMenuButtons, iTween.Hash("y", 1.2f, "time", .8f, "islocal", true));
            iTween.MoveTo(mainCoinButton, iTween.Hash("x", 0, "time", .8f, "islocal", true, "easetype", iTween.EaseType.easeInOutBack));
            iTween.MoveTo(footerButtons, iTween.Hash("y", -1, "time", .8f, "islocal", true));
        }
        else
        {
            iTween.MoveTo(mainMenuButtons, iTween.Hash("y", .5f, "time", .4f, "islocal", true));
            iTween.MoveTo(footerButtons, iTween.Hash("y", -0.12, "time", .4f, "islocal", true));
            iTween.MoveTo(mainCoinButton, iTween.Hash("x", -30, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeInOutBack));
        }

        // Schedules itself to run again 60 seconds later, so the buttons track the queue even
        // without a callback; each call adds another pending run.
        Invoke("ShowButtons", 60);
    }
}
