/*
 * Out-of-energy prompt that offers one energy for watching a rewarded video. WatchRewardedVideo
 * subscribes to the AdsManager video events and then shows the video. Every outcome, and closing
 * the panel, runs ResetWaitForVideo, which drops all three subscriptions.
 */
using UnityEngine;

public class WithOutEnergyPanel : Panel
{
    private bool waitForVideoResult;

    public void OnEnable()
    {
        waitForVideoResult = false;
    }

    public void OnDisable()
    {
        ResetWaitForVideo();
    }

    public void WatchRewardedVideo()
    {
        // Guards against a second tap subscribing the handlers twice while a video is pending.
        if (!waitForVideoResult)
        {
            waitForVideoResult = true;
            Debug.Log("Watch Rewarded Video");
            AdsManager.OnVideoCompleted += ReclaimEnergy;
            AdsManager.OnVideoFailed += ResetWaitForVideo;
            AdsManager.OnVideoSkipped += ResetWaitForVideo;
            Singleton<AdsManager>.Instance.ShowRewardedVideo();
        }
    }

    public void ResetWaitForVideo()
    {
        AdsManager.OnVideoCompleted -= ReclaimEnergy;
        AdsManager.OnVideoFailed -= ResetWaitForVideo;
        AdsManager.OnVideoSkipped -= ResetWaitForVideo;
        waitForVideoResult = false;
    }

    public void ReclaimEnergy()
    {
        // Unsubscribes first, then grants one energy, saves and closes the panel.
        ResetWaitForVideo();
        Singleton<ResourcesManager>.Instance.Energy++;
        Singleton<PlayerDataLogic>.Instance.Save();
        ClosePanel();
    }
}
