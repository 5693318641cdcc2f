/*
 * Shop screen that sells fuel and XP packs for coins or rewarded videos, and reports store
 * purchases and restores. Each Buy or Watch method stages one offer in ConfirmPurchasePanel's
 * static fields, including the Add method that grants it, and then opens that panel. Each Add
 * method raises a ResourcesManager value and saves at once. While enabled, the panel shows the
 * live coin total through ResourcesManager.OnCoinsChange. It also opens the confirmation panel for
 * restore results from IAPButton.
 */
using System;
using IberianSystem;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ShopPanel : Panel
{
    /// <summary>
    /// Initialized with empty handlers so the event can be raised even when nothing has subscribed,
    /// without a null check.
    /// </summary>
    public static event Action OnVirtualPurchaseCompleted = () =>
    {
    };

    public static event Action OnVirtualPurchaseFailed = () =>
    {
    };


    public Text coinsUI;

    public void OnEnable()
    {
        Singleton<AdsManager>.Instance.ShowBanner();

        UpdateCoins(Singleton<ResourcesManager>.Instance.Coins);

        // Paired with the removals in OnDisable, so only an enabled shop reacts to coin changes
        // and restore results.
        ResourcesManager.OnCoinsChange += UpdateCoins;

        IAPButton.OnRestoreFailed += RestoreFailed;
        IAPButton.OnRestoreCompleted += RestoreCompleted;
    }

    public void OnDisable()
    {
        ResourcesManager.OnCoinsChange -= UpdateCoins;

        IAPButton.OnRestoreFailed -= RestoreFailed;
        IAPButton.OnRestoreCompleted -= RestoreCompleted;
    }

    public void UpdateCoins(int value)
    {
        // For example, 250 coins shows as "250 $".
        coinsUI.text = value + " $";
    }

    /// <summary>
    /// Offers 2 fuel for 100 coins, or 50 coins each; AddGasPack1 grants the same 2 units.
    /// </summary>
    public void BuyGasPack1()
    {
        ConfirmPurchasePanel.actionPurchase = AddGasPack1;
        ConfirmPurchasePanel.productName = LanguageManager.GetTranslatedText("Fuel");
        ConfirmPurchasePanel.quant = 2;
        ConfirmPurchasePanel.cost = 100;
        ConfirmPurchasePanel.typeOfPayment = ResourcesType.Coins;
        ConfirmPurchasePanel.rewardedVideoPurchase = false;
        ConfirmPurchasePanel.confirmRestore = false;

        OpenPanel(typeof(ConfirmPurchasePanel));
    }

    /// <summary>
    /// Offers 10 fuel for 300 coins, or 30 coins each, which is cheaper per unit than BuyGasPack1.
    /// </summary>
    public void BuyGasPack2()
    {
        ConfirmPurchasePanel.actionPurchase = AddGasPack2;
        ConfirmPurchasePanel.productName = LanguageManager.GetTranslatedText("Fuel");
        ConfirmPurchasePanel.quant = 10;
        ConfirmPurchasePanel.cost = 300;
        ConfirmPurchasePanel.typeOfPayment = ResourcesType.Coins;
        ConfirmPurchasePanel.rewardedVideoPurchase = false;
        ConfirmPurchasePanel.confirmRestore = false;

        OpenPanel(typeof(ConfirmPurchasePanel));
    }

    /// <summary>
    /// Offers 50 upgrade points for 1000 coins, or 20 coins each.
    /// </summary>
    public void BuyXPPack1()
    {
        ConfirmPurchasePanel.actionPurchase = AddXPPack1;
        ConfirmPurchasePanel.productName = LanguageManager.GetTranslatedText("XP");
        ConfirmPurchasePanel.quant = 50;
        ConfirmPurchasePanel.cost = 1000;
        ConfirmPurchasePanel.typeOfPayment = ResourcesType.Coins;
        ConfirmPurchasePanel.rewardedVideoPurchase = false;
        ConfirmPurchasePanel.confirmRestore = false;

        OpenPanel(typeof(ConfirmPurchasePanel));
    }

    /// <summary>
    /// Offers 100 upgrade points for 1750 coins, or 17.5 coins each.
    /// </summary>
    public void BuyXPPack2()
    {
        ConfirmPurchasePanel.actionPurchase = AddXPPack2;
        ConfirmPurchasePanel.productName = LanguageManager.GetTranslatedText("XP");
        ConfirmPurchasePanel.quant = 100;
        ConfirmPurchasePanel.cost = 1750;
        ConfirmPurchasePanel.typeOfPayment = ResourcesType.Coins;
        ConfirmPurchasePanel.rewardedVideoPurchase = false;
        ConfirmPurchasePanel.confirmRestore = false;

        OpenPanel(typeof(ConfirmPurchasePanel));
    }


    /// <summary>
    /// Video offers set rewardedVideoPurchase instead of a cost and payment type. quant matches
    /// what the paired Add method grants: 10 XP here, then 50 coins and 1 fuel in the next two
    /// methods.
    /// </summary>
    public void WatchXPPackVideo()
    {
        ConfirmPurchasePanel.actionPurchase = AddXPPackVideo;
        ConfirmPurchasePanel.productName = LanguageManager.GetTranslatedText("XP");
        ConfirmPurchasePanel.quant = 10;
        ConfirmPurchasePanel.rewardedVideoPurchase = true;
        ConfirmPurchasePanel.confirmRestore = false;
        OpenPanel(typeof(ConfirmPurchasePanel));
    }

    public void WatchCoinsPackVideo()
    {
        Debug.Log("WatchCoinsPackVideo");
        ConfirmPurchasePanel.actionPurchase = AddCoinsPackVideo;
        ConfirmPurchasePanel.productName = LanguageManager.GetTranslatedText("coins");
        ConfirmPurchasePanel.quant = 50;
        ConfirmPurchasePanel.rewardedVideoPurchase = true;
        ConfirmPurchasePanel.confirmRestore = false;

        OpenPanel(typeof(ConfirmPurchasePanel));
    }

    public void WatchGasPackVideo()
    {
        ConfirmPurchasePanel.actionPurchase = AddGasPackVideo;
        ConfirmPurchasePanel.productName = LanguageManager.GetTranslatedText("Fuel");
        ConfirmPurchasePanel.quant = 1;
        ConfirmPurchasePanel.rewardedVideoPurchase = true;
        ConfirmPurchasePanel.confirmRestore = false;

        OpenPanel(typeof(ConfirmPurchasePanel));
    }

    /// <summary>
    /// Each Add method saves straight away, so the granted amount is written without waiting for
    /// another save.
    /// </summary>
    public void AddGasPackVideo()
    {
        // Shop fuel goes to OverdoseEnergy, the same property BuildGameDataFromPlayerData fills
        // from stored energy.
        Singleton<ResourcesManager>.Instance.OverdoseEnergy++;
        Debug.Log("Recieve 1 Gas");
        Singleton<PlayerDataLogic>.Instance.Save();
    }

    public void AddCoinsPackVideo()
    {
        Singleton<ResourcesManager>.Instance.Coins += 50;
        Debug.Log("Recieve 50 coins");
        Singleton<PlayerDataLogic>.Instance.Save();
    }

    public void AddXPPackVideo()
    {
        Singleton<ResourcesManager>.Instance.XPPoints += 10;
        Debug.Log("Recieve 10 XP");
        Singleton<PlayerDataLogic>.Instance.Save();
    }

    public void AddGasPack1()
    {
        Singleton<ResourcesManager>.Instance.OverdoseEnergy += 2;
        Debug.Log("Recieve 2 Gas");
        Singleton<PlayerDataLogic>.Instance.Save();
    }

    public void AddGasPack2()
    {
        Singleton<ResourcesManager>.Instance.OverdoseEnergy += 10;
        Debug.Log("Recieve 10 Gas");
        Singleton<PlayerDataLogic>.Instance.Save();
    }

    public void AddXPPack1()
    {
        Singleton<ResourcesManager>.Instance.XPPoints += 50;
        Debug.Log("Recieve 50 upgrade points");
        Singleton<PlayerDataLogic>.Instance.Save();
    }

    public void AddXPPack2()
    {
        Singleton<ResourcesManager>.Instance.XPPoints += 100;
        Debug.Log("Recieve 100 upgrade points");
        Singleton<PlayerDataLogic>.Instance.Save();
    }

    /// <summary>
    /// Store callback that takes the Unity IAP Product so the confirmation can show its localized
    /// title. AddCoinsPack1 to 3 share this body and raise OnVirtualPurchaseCompleted after opening
    /// the panel.
    /// </summary>
    public void AddCoinsPack1(Product product)
    {
        ConfirmPurchasePanel.productName = product.metadata.localizedTitle;
        ConfirmPurchasePanel.rewardedVideoPurchase = false;
        ConfirmPurchasePanel.confirmRestore = false;
        OpenPanel(typeof(ConfirmPurchasePanel));

        OnVirtualPurchaseCompleted();
    }

    public void AddCoinsPack2(Product product)
    {
        ConfirmPurchasePanel.productName = product.metadata.localizedTitle;
        ConfirmPurchasePanel.rewardedVideoPurchase = false;
        ConfirmPurchasePanel.confirmRestore = false;
        OpenPanel(typeof(ConfirmPurchasePanel));

        OnVirtualPurchaseCompleted();
    }

    public void AddCoinsPack3(Product product)
    {
        ConfirmPurchasePanel.productName = product.metadata.localizedTitle;
        ConfirmPurchasePanel.rewardedVideoPurchase = false;
        ConfirmPurchasePanel.confirmRestore = false;
        OpenPanel(typeof(ConfirmPurchasePanel));

        OnVirtualPurchaseCompleted();
    }

    /// <summary>
    /// Mirrors the success callbacks but raises OnVirtualPurchaseFailed; the reason argument is not
    /// read.
    /// </summary>
    public void FailedVirtualPurchase(Product product, PurchaseFailureReason reason)
    {
        ConfirmPurchasePanel.rewardedVideoPurchase = false;
        ConfirmPurchasePanel.confirmRestore = false;
        ConfirmPurchasePanel.productName = product.metadata.localizedTitle;
        OpenPanel(typeof(ConfirmPurchasePanel));

        OnVirtualPurchaseFailed();
    }

    /// <summary>
    /// Restore results reuse ConfirmPurchasePanel with confirmRestore set, carrying the outcome in
    /// restoreSucceded.
    /// </summary>
    public void RestoreFailed()
    {
        ConfirmPurchasePanel.confirmRestore = true;
        ConfirmPurchasePanel.restoreSucceded = false;
        OpenPanel(typeof(ConfirmPurchasePanel));
    }

    public void RestoreCompleted()
    {
        ConfirmPurchasePanel.confirmRestore = true;
        ConfirmPurchasePanel.restoreSucceded = true;
        OpenPanel(typeof(ConfirmPurchasePanel));
    }
}
