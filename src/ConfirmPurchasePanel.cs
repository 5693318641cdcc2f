/*
 * A Unity panel that opens in one of three modes, chosen from static fields that callers set
 * before enabling it: a restore result, a rewarded-video offer, or a paid confirmation. A paid
 * confirmation spends resources through ResourcesManager, and the video offer waits on AdsManager
 * events. Both call the static actionPurchase on success, which is invoked without a null check,
 * so it must be assigned first. While enabled, the panel also listens to ShopPanel's virtual
 * purchase events and shows their outcome.
 */
using UnityEngine;
using UnityEngine.UI;



public class ConfirmPurchasePanel : Panel {
	public delegate void ActionPurchase();
	public static ActionPurchase actionPurchase;

	public Text textPurchase;
	public Text titlePurchasePanel;
	public GameObject confirmButton;
	public GameObject watchVideoButton;

	public static ResourcesType typeOfPayment;
	public static int cost = 0;
	public static int quant = 0;
	public static string productName = string.Empty;

	public static bool rewardedVideoPurchase = false;
	public static bool confirmRestore = false;
	public static bool restoreSucceded = false;

	bool waitForVideoResult = false;
	
	public void OnEnable()
	{
		// confirmRestore is cleared here so it applies to one opening only, and the next enable
		// shows a purchase mode.
		if (confirmRestore)
		{
			confirmRestore = false;
			confirmButton.SetActive(false);
			watchVideoButton.SetActive(false);

			if (restoreSucceded)
			{
				titlePurchasePanel.text = LanguageManager.GetTranslatedText("RestoreSuccessTitle");
				textPurchase.text = LanguageManager.GetTranslatedText("RestoreSuccessCentral");
			}
			else
			{
				titlePurchasePanel.text = LanguageManager.GetTranslatedText("RestoreFailedTitle");
				textPurchase.text = LanguageManager.GetTranslatedText("RestoreFailedCentral");
			}
		}
		else
		{
			if (rewardedVideoPurchase)
			{
				waitForVideoResult = false;
				titlePurchasePanel.text = LanguageManager.GetTranslatedText("WatchVideo");
				textPurchase.text = LanguageManager.GetTranslatedText("WatchVideoText");
				// Placeholders are filled by plain Replace rather than string.Format, so a missing
				// placeholder is simply left alone. For example, with quant 5, "{0} {1}" becomes
				// "5 {1}" and then "5 " followed by productName.
				textPurchase.text = textPurchase.text.Replace("{0}", quant.ToString());
				textPurchase.text = textPurchase.text.Replace("{1}", productName);
				confirmButton.SetActive(false);
				watchVideoButton.SetActive(true);
			}
			else
			{
				titlePurchasePanel.text = LanguageManager.GetTranslatedText("ConfirmPurchase");
				textPurchase.text = LanguageManager.GetTranslatedText("ConfirmPurchaseText");
				textPurchase.text = textPurchase.text.Replace("{0}", quant.ToString());
				textPurchase.text = textPurchase.text.Replace("{1}", productName);
				textPurchase.text = textPurchase.text.Replace("{2}", cost.ToString());
				// The payment type's enum name is itself used as the translation key.
				textPurchase.text = textPurchase.text.Replace("{3}", LanguageManager.GetTranslatedText(typeOfPayment.ToString()));
				confirmButton.SetActive(true);
				watchVideoButton.SetActive(false);
			}
		}
		// These handlers are added on enable and removed in OnDisable, so they run only while the
		// panel is shown and are not stacked across openings.
		ShopPanel.OnVirtualPurchaseCompleted += ConfirmVirtualPurchase;
		ShopPanel.OnVirtualPurchaseFailed += DenyVirtualPurchase;
	}

	public void OnDisable()
	{
		ShopPanel.OnVirtualPurchaseCompleted -= ConfirmVirtualPurchase;
		ShopPanel.OnVirtualPurchaseFailed -= DenyVirtualPurchase;
		// Disabling also drops any pending ad subscriptions, so a late video result cannot grant
		// the reward through a closed panel.
		ResetWaitForVideo();
	}

	public void ConfirmPurchase()
	{
		// actionPurchase runs only when SpendGenericResources returns true. Otherwise the confirm
		// button stays active.
		if (ResourcesManager.Instance.SpendGenericResources(typeOfPayment, cost))
		{
			confirmButton.SetActive(false);
			textPurchase.text = LanguageManager.GetTranslatedText("PurchaseCompleted");
			actionPurchase();
			Debug.Log("Purchase confirmed");
		}
		else
		{
			textPurchase.text = LanguageManager.GetTranslatedText("PurchaseFailed");
			Debug.Log("Purchase denied");
		}
	}

	public void ConfirmVirtualPurchase()
	{
		confirmButton.SetActive(false);
		textPurchase.text = LanguageManager.GetTranslatedText("VirtualPurchaseCompleted");
		textPurchase.text = textPurchase.text.Replace("{0}", productName);
	}

	public void DenyVirtualPurchase()
	{
		confirmButton.SetActive(false);
		watchVideoButton.SetActive(false);
		textPurchase.text = LanguageManager.GetTranslatedText("VirtualPurchaseFailed");
		textPurchase.text = textPurchase.text.Replace("{0}", productName);
	}

	public void WatchRewardedVideo()
	{
		Debug.Log("WatchRewardedVideo");
		Debug.Log("WatchRewardedVideo : waitForVideoResult  " + waitForVideoResult);
		// This flag stops repeated taps from subscribing the handlers twice or starting a second
		// video while one is pending.
		if (!waitForVideoResult)
		{
			waitForVideoResult = true;
			Debug.Log("Watch Rewarded Video");
			AdsManager.OnVideoCompleted += ReclaimVideoReward;
			AdsManager.OnVideoFailed += ResetWaitForVideo;
			AdsManager.OnVideoSkipped += ResetWaitForVideo;
			AdsManager.Instance.ShowRewardedVideo();
		}
	}

	public void ReclaimVideoReward()
	{
		Debug.Log("ReclaimVideoReward");
		// Unsubscribing first means the reward is granted once per completed video.
		ResetWaitForVideo();
		watchVideoButton.SetActive(false);
		confirmButton.SetActive(false);
		textPurchase.text = LanguageManager.GetTranslatedText("PurchaseCompleted");
		actionPurchase();
	}
	
	public void ResetWaitForVideo()
	{
		Debug.Log("ResetWaitForVideo");
		AdsManager.OnVideoCompleted -= ReclaimVideoReward;
		AdsManager.OnVideoFailed -= ResetWaitForVideo;
		AdsManager.OnVideoSkipped -= ResetWaitForVideo;
		waitForVideoResult = false;
	}

}
