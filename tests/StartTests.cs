/*
 * Tests the loading scene's definition downloads with retry, the DynamicAssetManager's load, cache
 * and error events keyed by request id, and save persistence across two starts. Bundle fixtures
 * are read from the Bundles folder beside the test binaries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    /// <summary>
    /// Builds a file URI for a fixture in that Bundles folder.
    /// </summary>
    private static string BundleUri(string file) => new Uri(Path.Combine(AppContext.BaseDirectory, "Bundles", file)).AbsoluteUri;

    [Fact]
    public void DownloadsEveryDefinitionRetryingAFailedOneThenOpensTheMainMenu()
    {
        // This file does not exist yet, so the second vehicle's definition download keeps failing.
        // The test counts the failures reported through OnLoadFail.
        string missing = Path.Combine(Game.NewDataFolder(), "motorbike.json");
        Game.Load(Game.NewDataFolder());
        VehiclesManager.Instance.vehicles[1].staticData.definitionPath.androidResourcePath = new Uri(missing).AbsoluteUri;
        int failures = 0;
        BundleDownloader.Instance.OnLoadFail += () => failures++;

        // After two failures, showing the download is retried, the text reads 50% and the scene is
        // still Loading.
        Game.RunUntil(() => failures >= 2);
        Assert.StartsWith("Downloading 50%", Game.Text("LoadingText"));
        Assert.Equal("Loading", Game.Scene);

        // Once the file exists, the next retry succeeds, every vehicle gets its definition and the
        // main menu opens.
        File.Copy(Path.Combine(AppContext.BaseDirectory, "Bundles", "motorbike.json"), missing);
        Game.RunUntil(() => Game.Scene == "MainMenu");
        Assert.All(VehiclesManager.Instance.vehicles, v => Assert.NotNull(v.staticData.VehicleDefinition));
        Assert.Equal("Motorbike", VehiclesManager.Instance.vehicles[1].staticData.VehicleDefinition.prefab.name);
    }

    [Fact]
    public void DynamicAssetManagerLoadsFromBundlesAndResourcesAndKeepsTheCache()
    {
        Game.Start();
        DynamicAssetManager assets = DynamicAssetManager.Instance;
        var loaded = new Dictionary<int, UnityEngine.Object>();
        var cached = new List<int>();
        assets.OnAssetLoadSuccess += (id, asset) => loaded[id] = asset;
        assets.OnBundleCachingSuccess += id => cached.Add(id);
        string car = BundleUri("car.json"), motorbike = BundleUri("motorbike.json");

        // The start has already cached the car bundle. DeleteCache clears it, and loading by URI
        // caches it again.
        Assert.True(assets.IsBundleCached(car));
        assets.DeleteCache();
        Assert.False(assets.IsBundleCached(car));

        int byUri = assets.LoadAssetFromBundleAsync<VehicleDefinition>(car, "VehicleBundle");
        Game.RunUntil(() => loaded.ContainsKey(byUri));
        Assert.Equal("Car", ((VehicleDefinition)loaded[byUri]).prefab.name);
        Assert.True(assets.IsBundleCached(car));

        // CacheBundle returns the request id that OnBundleCachingSuccess later reports.
        int caching = assets.CacheBundle(motorbike);
        Game.RunUntil(() => cached.Contains(caching));
        Assert.True(assets.IsBundleCached(motorbike));

        // Kart.json is written into the Resources folder beside the binaries for the Resources
        // location to read. The AssetBundle location reads the named asset from bundleUri.
        Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "Resources"));
        File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Kart.json"), "{\"prefab\": {\"name\": \"Kart\"}}");
        int fromResources = assets.LoadAssetAsync<VehicleDefinition>(new ResourcePath { location = ResourceLocation.Resources, assetName = "Kart" });
        int byPath = assets.LoadAssetAsync<VehicleDefinition>(new ResourcePath { location = ResourceLocation.AssetBundle, bundleUri = motorbike, assetName = "VehicleBundle" });
        Game.RunUntil(() => loaded.ContainsKey(fromResources) && loaded.ContainsKey(byPath));
        Assert.Equal("Kart", ((VehicleDefinition)loaded[fromResources]).prefab.name);
        Assert.Equal("Motorbike", ((VehicleDefinition)loaded[byPath]).prefab.name);
    }

    [Fact]
    public void DynamicAssetManagerReportsEachFailureUnderItsRequestId()
    {
        Game.Start();
        DynamicAssetManager assets = DynamicAssetManager.Instance;
        var errors = new Dictionary<int, string>();
        assets.OnAssetLoadError += (id, message) => errors[id] = message;
        // Both error events fill one dictionary, which relies on load and cache request ids being
        // distinct.
        assets.OnBundleCachingError += (id, message) => errors[id] = message;
        string notABundle = Path.Combine(Game.NewDataFolder(), "notes.txt");
        File.WriteAllText(notABundle, "not a bundle");
        string unreachable = new Uri(Path.Combine(Game.NewDataFolder(), "none.json")).AbsoluteUri;

        // The five failure cases are: a missing asset name, a text file that is not a bundle, an
        // unreachable URI, a missing resource and caching an unreachable URI.
        int[] ids =
        {
            assets.LoadAssetFromBundleAsync<VehicleDefinition>(BundleUri("car.json"), "Nothing"),
            assets.LoadAssetFromBundleAsync<VehicleDefinition>(new Uri(notABundle).AbsoluteUri, "VehicleBundle"),
            assets.LoadAssetFromBundleAsync<VehicleDefinition>(unreachable, "VehicleBundle"),
            assets.LoadAssetFromResourcesAsync<VehicleDefinition>("Nothing"),
            assets.CacheBundle(unreachable),
        };
        Game.RunUntil(() => ids.All(errors.ContainsKey));

        Assert.Contains("not found inside the bundle", errors[ids[0]]);
        Assert.Contains("cannot be readed", errors[ids[1]]);
        Assert.Contains("was not loaded", errors[ids[2]]);
        Assert.Contains("from resources was not loaded", errors[ids[3]]);
        Assert.Contains("was not cached", errors[ids[4]]);
        // A failed cache attempt leaves the bundle uncached.
        Assert.False(assets.IsBundleCached(unreachable));
    }

    [Fact]
    public void ProgressSavedInOneRunIsThereInTheNext()
    {
        string folder = Game.NewDataFolder();
        // Both starts use the same folder, so the second one reads what the first saved.
        Game.Start(folder);
        Game.Tap("MainMenu.OpenPanel ShopPanel");
        // This pack costs all 1000 coins and gives 50 XP, leaving 0 coins and 1050 XP after the
        // restart.
        Game.Tap("ShopPanel.BuyXPPack1");
        Game.Tap("ConfirmPurchasePanel.ConfirmPurchase");
        GameLogicManager.Instance.SelectedVehicleIndex = 1;
        TracksManager.Instance.tracks[2].stats.unlocked = true;
        // The vehicle index and track unlock are changed directly, so Save is called to write them
        // before the restart.
        PlayerDataLogic.Instance.Save();

        Game.Start(folder);
        Assert.Equal(0, ResourcesManager.Instance.Coins);
        Assert.Equal(1050, ResourcesManager.Instance.XPPoints);
        Assert.True(TracksManager.Instance.tracks[2].stats.unlocked);
        Assert.Equal(1, GameLogicManager.Instance.SelectedVehicleIndex);
        // The garage activates the model of the restored selected vehicle.
        Assert.True(UnityEngine.Object.FindObjectOfType<ShowCaseVehicles>().garageVehicles[1].activeSelf);
    }
}
