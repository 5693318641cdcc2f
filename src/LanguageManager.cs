using System.Collections.Generic;

/// <summary>
/// Texts shown to the player, by key. The placeholders {0}..{3} are filled by each caller.
/// </summary>
public static class LanguageManager
{
    private static readonly Dictionary<string, string> English = new Dictionary<string, string>
    {
        // {0} is the percentage and {1} the animated dots.
        { "Downloading", "Downloading {0}{1}" },
        { "RestoreSuccessTitle", "Purchases restored" },
        { "RestoreSuccessCentral", "Your purchases have been restored." },
        { "RestoreFailedTitle", "Restore failed" },
        { "RestoreFailedCentral", "Your purchases could not be restored." },
        // {0} is the quantity and {1} the product.
        { "WatchVideo", "Watch a video" },
        { "WatchVideoText", "Watch a video to get {0} {1}." },
        // {2} is the cost and {3} the resource it is paid with.
        { "ConfirmPurchase", "Confirm purchase" },
        { "ConfirmPurchaseText", "Buy {0} {1} for {2} {3}?" },
        { "Coins", "coins" },
        { "Energy", "fuel" },
        { "XPPoints", "XP" },
        { "PurchaseCompleted", "Purchase completed." },
        { "PurchaseFailed", "You don't have enough to buy this." },
        // {0} is the product.
        { "VirtualPurchaseCompleted", "{0} purchased." },
        { "VirtualPurchaseFailed", "The purchase of {0} failed." },
        { "Victory", "Victory!" },
        { "Loss", "Defeat" },
        // {0} is the coins won and {1} the track unlocked.
        { "RaceReward1", "You win {0} coins." },
        { "RaceReward2", "You win {0} coins and unlock {1}." },
        { "ConnecWithGooglePlay", "Connect with Google Play" },
        { "Connected", "Connected" },
        { "Fuel", "fuel" },
        { "XP", "XP" },
        { "coins", "coins" }
    };

    /// <summary>
    /// An unknown key is returned as it is.
    /// </summary>
    public static string GetTranslatedText(string key)
    {
        string text;
        return English.TryGetValue(key, out text) ? text : key;
    }
}
