/*
 * Exercises the main menu on a freshly started game: energy recharge and the due flags as the
 * recharge clock is moved back, the settings toggles and what they save, the vehicle showcase, and
 * the frame rate counter. Each test calls Game.Start, so it begins from a reset engine and a new
 * data folder. It then advances frames by hand or through Game.Tap, which runs one frame after the
 * host handles the line, and checks scene objects and the saved player data.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void EnergyRefillsAndDailyRewardAndRateMeComeDueOverTime()
    {
        Game.Start();
        ResourcesManager.Instance.SpendEnergy(5);
        RechargeTimeManager recharge = RechargeTimeManager.Instance;

        // Moves the last check back by 9.5 * 60 * 1000 = 570000. A single frame must then credit
        // the recharge: energy is expected at 8 after the five spent, the rate-me prompt due and
        // the daily reward not yet.
        recharge.lastTimeChecked -= 9.5 * 60 * 1000;
        Engine.Frame(Game.FrameTime);
        Assert.Equal(8, ResourcesManager.Instance.Energy);
        Assert.True(GameLogicManager.Instance.showRateMe);
        Assert.False(GameLogicManager.Instance.dailyRewardAble);

        // A further 25 * 60 * 60 * 1000 = 90000000 back: energy is expected full at 10, the daily
        // reward due and its accumulator back at 0.
        recharge.lastTimeChecked -= 25 * 60 * 60 * 1000.0;
        Engine.Frame(Game.FrameTime);
        Assert.Equal(10, ResourcesManager.Instance.Energy);
        Assert.True(GameLogicManager.Instance.dailyRewardAble);
        Assert.Equal(0, recharge.dailyRewardAccumulator);
    }

    [Fact]
    public void SettingsChangeSoundControlsAndNameSaveOnCloseAndConnect()
    {
        Game.Start();
        Game.Tap("MainMenu.OpenPanel SettingsPanel");
        Assert.Equal(Color.green, Game.ImageColor("MusicButton"));
        Assert.Equal(Color.green, Game.ImageColor("TouchButton"));
        Assert.Equal("Connect with Google Play", Game.Text("ConnectButtonText"));

        // After music is switched off and tilt chosen, music and touch show red, tilt green, and
        // the sound effects button keeps its green.
        Game.Tap("SettingsPanel.ChangeMusicStatus");
        Game.Tap("SettingsPanel.SetToTilt");
        Game.Tap("PlayerName.EndEdit Ana");
        Assert.Equal(Color.red, Game.ImageColor("MusicButton"));
        Assert.Equal(Color.green, Game.ImageColor("FXButton"));
        Assert.Equal(Color.red, Game.ImageColor("TouchButton"));
        Assert.Equal(Color.green, Game.ImageColor("TiltButton"));

        // The name and the sound and control choices are expected in the saved data once the panel
        // closes.
        Game.Tap("SettingsPanel.ClosePanel");
        Assert.True(Game.Shown("MainMenu"));
        Assert.Equal("Ana", Game.Saved.playerName);
        Assert.False(Game.Saved.audioMusic);
        Assert.False(Game.Saved.touchOrTilt);

        Game.Tap("MainMenu.OpenPanel SettingsPanel");
        // After SwitchToAuth, reopening the panel must still show the saved name, show the connect
        // text as connected and leave the button disabled.
        Game.Tap("SettingsPanel.SwitchToAuth");
        Game.Tap("MainMenu.OpenPanel SettingsPanel");
        Assert.Equal("Ana", Game.Find("PlayerName").GetComponent<UnityEngine.UI.InputField>().text);
        Assert.Equal("Connected", Game.Text("ConnectButtonText"));
        Assert.False(Game.Find("ConnectButton").GetComponent<UnityEngine.UI.Button>().interactable);

        Game.Tap("SettingsPanel.ClosePanel");
        Game.Tap("MainMenu.OpenPanel SelectTrackPanel");
        Game.Tap("SelectTrackPanel.GoToRace");
        Engine.Frame(Game.FrameTime);
        // From the starting grid the panel shows the sound buttons but hides the name field and
        // the connect button, and switching music back on still saves true when the panel closes.
        Game.Tap("StartingGridPanel.OpenPanel SettingsPanel False");
        Assert.True(Game.Shown("MusicButton"));
        Assert.False(Game.Shown("PlayerName"));
        Assert.False(Game.Shown("ConnectButton"));
        Game.Tap("SettingsPanel.ChangeMusicStatus");
        Game.Tap("SettingsPanel.ClosePanel");
        Assert.True(Game.Saved.audioMusic);
    }

    [Fact]
    public void ShowcaseShowsTheSelectedVehicleTurningOnItsStand()
    {
        Game.Start();
        ShowCaseVehicles showCase = Object.FindObjectOfType<ShowCaseVehicles>();
        GameObject car = showCase.garageVehicles[0], motorbike = showCase.garageVehicles[1];

        Assert.True(car.activeSelf);
        Assert.False(motorbike.activeSelf);
        Assert.Equal(4.2f, car.transform.localPosition.z);
        Assert.Null(car.GetComponent("Car_Controller"));
        Assert.Null(car.GetComponent("Rigidbody"));
        // Layer 8 is what NameToLayer gives for "Bike" in the stub's table.
        Assert.All(car.transform.GetComponentsInChildren<MeshRenderer>(), r => Assert.Equal(8, r.gameObject.layer));

        Assert.Equal("Model", motorbike.name);
        Assert.Same(showCase.transform, motorbike.transform.parent);
        Assert.Equal("Stand", motorbike.transform.GetChild(1).gameObject.name);
        Assert.Equal(8, motorbike.transform.GetChild(0).gameObject.layer);

        Quaternion before = car.transform.rotation;
        // 0.5 s at 0.05 s a frame is 10 frames, after which the car's rotation must have changed.
        Game.Run(0.5f);
        Assert.NotEqual(before, car.transform.rotation);
        Assert.NotEqual(0f, car.transform.rotation.w);

        // No frame runs before the asserts, so the switch of active vehicles must take effect
        // within the call itself.
        showCase.ShowSelectedVehicle(1);
        Assert.True(motorbike.activeSelf);
        Assert.False(car.activeSelf);
    }

    [Fact]
    public void FramerateCounterShowsTheAverageInItsColour()
    {
        Game.Start();
        UnityEngine.UI.Text counter = Game.Find("FramerateCounter").GetComponent<UnityEngine.UI.Text>();

        // 48 frames of 1/32 s cover 1.5 s, and the counter must read 32 FPS in green.
        for (int i = 0; i < 48; i++) Engine.Frame(1 / 32f);
        Assert.Equal("32 FPS", counter.text);
        Assert.Equal(Color.green, counter.color);

        // Another 1.5 s at 1/16 s a frame must bring the text to 16 FPS, so the earlier faster
        // frames no longer weigh in the average, and the colour turns red.
        for (int i = 0; i < 24; i++) Engine.Frame(1 / 16f);
        Assert.Equal("16 FPS", counter.text);
        Assert.Equal(Color.red, counter.color);
    }
}
