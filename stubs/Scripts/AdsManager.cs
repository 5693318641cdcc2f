// Stand-in for the ad network's manager, which can't be had here: no ads are shown, and a rewarded
// video counts as watched to the end.
using System;

public class AdsManager : Singleton<AdsManager>
{
    public static event Action OnVideoCompleted = delegate { };
    public static event Action OnVideoFailed = delegate { };
    public static event Action OnVideoSkipped = delegate { };

    public void ShowRewardedVideo()
    {
        OnVideoCompleted();
    }

    public void ShowBanner()
    {
    }

    public void HideBanner()
    {
    }
}
