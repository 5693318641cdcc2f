/*
 * Checks resource rules and the shop: the energy cap and its overdose limit, refused spends,
 * priced packs bought through the confirm panel, rewarded videos, store purchases and restore, and
 * the no-energy panel. Store results depend on the static IAPButton.paid list. Each test starts
 * from 1000 coins, 1000 XP and 10 energy.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    [Fact]
    public void ResourceRulesCapGainsAndRefuseShortSpends()
    {
        Game.Start();
        ResourcesManager resources = ResourcesManager.Instance;
        Game.Tap("MainMenu.OpenPanel ShopPanel");

        // Setting energy clamps it to the maximum: 13 becomes 10. Raising OverdoseEnergy to 12
        // lifts the cap, so 14 becomes 12, while 11 is kept as it is.
        resources.Energy = 8;
        resources.Energy = 13;
        Assert.Equal(10, resources.Energy);
        resources.OverdoseEnergy = 12;
        resources.Energy = 14;
        Assert.Equal(12, resources.Energy);
        resources.Energy = 11;
        Assert.Equal(11, resources.Energy);

        // A refused spend returns false and changes nothing. 1001 XP exceeds the 1000 held, while
        // spending 999 of 1000 coins leaves 1, shown as "1 $" because the shop panel is open.
        Assert.False(resources.SpendEnergy(12));
        Assert.Equal(11, resources.Energy);
        Assert.False(resources.SpendGenericResources(ResourcesType.XPPoints, 1001));
        Assert.True(resources.SpendGenericResources(ResourcesType.Coins, 999));
        Assert.Equal("1 $", Game.Text("Coins"));

        int shownXP = 0;
        // The handler receives the new XP total, 1000 + 5 = 1005. It is removed from the static
        // event afterwards so later tests do not call it.
        ResourcesManager.PropertyChangeAction showXP = value => shownXP = value;
        ResourcesManager.OnUpgradePointsChange += showXP;
        resources.AddGenericResources(ResourcesType.XPPoints, 5);
        ResourcesManager.OnUpgradePointsChange -= showXP;
        Assert.Equal(1005, shownXP);
    }

    [Fact]
    public void BuysFuelWithCoinsThroughTheConfirmPanelAndRefusesWhenShort()
    {
        Game.Start();
        Game.Tap("MainMenu.OpenPanel ShopPanel");
        // The pack costs 300 coins and gives 10 fuel: coins go from 1000 to 700 and energy from 10
        // to 20. Purchases can therefore exceed the cap of 10.
        Game.Tap("ShopPanel.BuyGasPack2");
        Assert.Equal("Buy 10 fuel for 300 coins?", Game.Text("Text"));

        Game.Tap("ConfirmPurchasePanel.ConfirmPurchase");
        Assert.Equal("Purchase completed.", Game.Text("Text"));
        Assert.Equal(700, ResourcesManager.Instance.Coins);
        Assert.Equal(20, ResourcesManager.Instance.Energy);
        Assert.Equal(700, Game.Saved.coins);

        Game.Tap("ConfirmPurchasePanel.ClosePanel");
        Assert.Equal("700 $", Game.Text("Coins"));
        // With 700 coins this pack is refused, and neither XP nor coins change.
        Game.Tap("ShopPanel.BuyXPPack1");
        Game.Tap("ConfirmPurchasePanel.ConfirmPurchase");
        Assert.Equal("You don't have enough to buy this.", Game.Text("Text"));
        Assert.Equal(1000, ResourcesManager.Instance.XPPoints);
        Assert.Equal(700, ResourcesManager.Instance.Coins);
    }

    [Fact]
    public void RewardedVideosGrantCoinsAndFuelPastTheMaximum()
    {
        Game.Start();
        Game.Tap("MainMenu.OpenPanel ShopPanel");
        // Video offers show the watch button in place of the confirm button. Watching one adds 50
        // coins, from 1000 to 1050.
        Game.Tap("ShopPanel.WatchCoinsPackVideo");
        Assert.Equal("Watch a video to get 50 coins.", Game.Text("Text"));
        Assert.True(Game.Shown("WatchVideoButton"));
        Assert.False(Game.Shown("ConfirmButton"));

        Game.Tap("ConfirmPurchasePanel.WatchRewardedVideo");
        Assert.Equal(1050, ResourcesManager.Instance.Coins);
        Assert.Equal("Purchase completed.", Game.Text("Text"));

        Game.Tap("ConfirmPurchasePanel.ClosePanel");
        // The fuel video adds one energy past the maximum, from 10 to 11, and the new value is
        // saved.
        Game.Tap("ShopPanel.WatchGasPackVideo");
        Game.Tap("ConfirmPurchasePanel.WatchRewardedVideo");
        Assert.Equal(11, ResourcesManager.Instance.Energy);
        Assert.Equal(11, Game.Saved.energy);
    }

    [Fact]
    public void CoinPacksAndRestoreFailWithTheUnpaidStore()
    {
        Game.Start();
        Game.Tap("MainMenu.OpenPanel ShopPanel");
        // An unpaid store product fails, leaves coins at 1000 and hides the confirm button.
        Game.Tap("CoinsPack1.Purchase");
        Assert.Equal("The purchase of coins_pack_1 failed.", Game.Text("Text"));
        Assert.False(Game.Shown("ConfirmButton"));
        Assert.Equal(1000, ResourcesManager.Instance.Coins);

        Game.Tap("ConfirmPurchasePanel.ClosePanel");
        Game.Tap("RestoreButton.Restore");
        Assert.Equal("Restore failed", Game.Text("Title"));
        Assert.Equal("Your purchases could not be restored.", Game.Text("Text"));

        // Marking coins_pack_2 as paid lets both the purchase and the restore succeed. The static
        // list is cleared in finally so other tests see an unpaid store.
        IAPButton.paid.Add("coins_pack_2");
        try
        {
            Game.Tap("ConfirmPurchasePanel.ClosePanel");
            Game.Tap("CoinsPack2.Purchase");
            Assert.Equal("coins_pack_2 purchased.", Game.Text("Text"));
            Game.Tap("ConfirmPurchasePanel.ClosePanel");
            Game.Tap("RestoreButton.Restore");
            Assert.Equal("Purchases restored", Game.Text("Title"));
        }
        finally
        {
            IAPButton.paid.Clear();
        }
    }

    [Fact]
    public void WithoutEnergyAVideoGivesOneAndReturnsToTrackSelection()
    {
        Game.Start();
        // With all 10 energy spent, GoToRace stays in the main menu and swaps track selection for
        // the no-energy panel. A video grants 1 energy, saves it and returns to track selection.
        ResourcesManager.Instance.SpendEnergy(10);
        Game.Tap("MainMenu.OpenPanel SelectTrackPanel");
        Game.Tap("SelectTrackPanel.GoToRace");
        Assert.Equal("MainMenu", Game.Scene);
        Assert.True(Game.Shown("WithOutEnergyPanel"));
        Assert.False(Game.Shown("SelectTrackPanel"));

        Game.Tap("WithOutEnergyPanel.WatchRewardedVideo");
        Assert.Equal(1, ResourcesManager.Instance.Energy);
        Assert.Equal(1, Game.Saved.energy);
        Assert.False(Game.Shown("WithOutEnergyPanel"));
        Assert.True(Game.Shown("SelectTrackPanel"));
    }
}
