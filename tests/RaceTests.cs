/*
 * Drives the race flow through the Game test helper, which taps UI handlers, advances time and
 * reads scene names, texts and saved data. Each test calls Game.Start first. Tests cover track
 * selection, the starting grid and countdown, race rewards with their energy costs, and best
 * records with track order.
 */
using Xunit;

public class RaceTests
{
    [Fact]
    public void SelectsAnUnlockedTrackAndGoesToRaceForOneEnergy()
    {
        Game.Start();
        // The championship track index is zero-based, so 2 is shown as Track 3. In championship
        // mode the left arrow is hidden and the race button stays usable.
        GameLogicManager.Instance.CurrentChampionshipTrack = 2;
        Game.Tap("MainMenu.OpenPanel SelectTrackPanel");
        Assert.Equal("Track 3", Game.Text("TrackName"));
        Assert.False(Game.Shown("LeftButton"));
        Assert.True(Game.Find("RaceButton").GetComponent<UnityEngine.UI.Button>().interactable);

        Game.Tap("SelectTrackPanel.ClosePanel");
        // Outside championship mode the panel opens on Track 1 and the arrows browse every track.
        GameLogicManager.Instance.championshipOrFastRaceMode = false;
        Game.Tap("MainMenu.OpenPanel SelectTrackPanel");
        Assert.Equal("Track 1", Game.Text("TrackName"));
        // Going left from Track 1 wraps to Track 3, which is still locked, so the lock image shows
        // and the race button is disabled.
        Game.Tap("SelectTrackPanel.LeftTrack");
        Assert.Equal("Track 3", Game.Text("TrackName"));
        Assert.True(Game.Shown("LockImage"));
        Assert.False(Game.Find("RaceButton").GetComponent<UnityEngine.UI.Button>().interactable);

        // Two right taps go from Track 3 to Track 1 and then to Track 2, wrapping past the end.
        Game.Tap("SelectTrackPanel.RightTrack");
        Game.Tap("SelectTrackPanel.RightTrack");
        Assert.Equal("Track 2", Game.Text("TrackName"));
        Game.Tap("SelectTrackPanel.GoToRace");
        Assert.Equal("Track2", Game.Scene);
        // Entering a race costs one energy, from the starting 10 down to 9. The new value is
        // checked both in memory and in saved data.
        Assert.Equal(9, ResourcesManager.Instance.Energy);
        Assert.Equal(9, Game.Saved.energy);
    }

    /// <summary>
    /// Shared by the grid and reward tests: opens track selection, starts the race and advances one
    /// frame of Game.FrameTime.
    /// </summary>
    private static void GoToRace()
    {
        Game.Tap("MainMenu.OpenPanel SelectTrackPanel");
        Game.Tap("SelectTrackPanel.GoToRace");
        UnityEngine.Engine.Frame(Game.FrameTime);
    }

    [Fact]
    public void StartingGridFollowsTheRanksCountsDownAndExits()
    {
        Game.Start();
        GoToRace();
        Assert.Equal("Track1", Game.Scene);
        Assert.Equal("1", Game.Text("Position1"));
        Assert.Equal("You", Game.Text("Name1"));
        Assert.Equal("Motorbike", Game.Text("Vehicle2"));

        // Ranks set by tap reorder the grid. Racer3 at rank 1 moves to the first row, and the
        // player at rank 3 moves to the third.
        Game.Tap("Player.rank 3");
        Game.Tap("Racer3.rank 1");
        Assert.Equal("Racer3", Game.Text("Name1"));
        Assert.Equal("You", Game.Text("Name3"));

        Game.Tap("StartingGridPanel.Exit");
        Assert.Equal("MainMenu", Game.Scene);
        // Waits until the menu's ShowCaseVehicles reports initiated before entering a race again.
        Game.RunUntil(() => UnityEngine.Object.FindObjectOfType<ShowCaseVehicles>().initiated);

        GoToRace();
        // The countdown lasts 3 seconds. After 2.8 s the reward panel is still hidden, and it
        // appears once 3.0 s have passed.
        Game.Tap("StartingGridPanel.StartCountDown 3");
        Assert.False(Game.Shown("StartingGridPanel"));
        Game.Run(2.8f);
        Assert.False(Game.Shown("RaceRewardPanel"));
        Game.Run(0.2f);
        Assert.True(Game.Shown("RaceRewardPanel"));
    }

    [Fact]
    public void RaceRewardShowsTheResultAndLeadsOnForEnergy()
    {
        Game.Start();
        GoToRace();
        // A zero countdown ends the race at once. The player's default rank 1 gives a victory and
        // 400 coins.
        Game.Tap("StartingGridPanel.StartCountDown 0");
        Assert.Equal("Victory!", Game.Text("RaceResult"));
        Assert.Equal("You win 400 coins.", Game.Text("RewardText"));
        Assert.True(Game.Shown("NextRaceButton"));

        // In championship mode Next loads the following track and takes another energy, from 9 to
        // 8.
        Game.Tap("RaceRewardPanel.Next");
        Assert.Equal("Track2", Game.Scene);
        Assert.Equal(8, ResourcesManager.Instance.Energy);

        // Outside championship mode, rank 2 pays 300 coins and no Next button is offered.
        GameLogicManager.Instance.championshipOrFastRaceMode = false;
        Game.Tap("Player.rank 2");
        Game.Tap("StartingGridPanel.StartCountDown 0");
        Assert.Equal("You win 300 coins.", Game.Text("RewardText"));
        Assert.False(Game.Shown("NextRaceButton"));

        Game.Tap("RaceRewardPanel.Restart");
        // Restart costs energy (8 to 7), and rank 4 counts as a defeat worth 100 coins.
        Game.Tap("Player.rank 4");
        Game.Tap("StartingGridPanel.StartCountDown 0");
        Assert.Equal(7, ResourcesManager.Instance.Energy);
        Assert.Equal("Defeat", Game.Text("RaceResult"));
        Assert.Equal("You win 100 coins.", Game.Text("RewardText"));

        // Spending the remaining 7 leaves zero energy. Restart then opens the no-energy panel on
        // top of the reward panel instead of starting a race.
        ResourcesManager.Instance.SpendEnergy(7);
        Game.Tap("RaceRewardPanel.Restart");
        Assert.True(Game.Shown("WithOutEnergyPanel"));
        Assert.True(Game.Shown("RaceRewardPanel"));

        Game.Tap("RaceRewardPanel.Exit");
        Assert.Equal("MainMenu", Game.Scene);
    }

    [Fact]
    public void BestRecordKeepsTheLowestTimeAndTheLastTrackLeadsToTheFirst()
    {
        Game.Start();
        // The record keeps the lower time, so 70.1 does not replace 62.4. A track with no record
        // shows 10:00.000, and 62.4 s is formatted as 01:02.400.
        TracksManager.Instance.SetBestRecord("Track2", 62.4f);
        TracksManager.Instance.SetBestRecord("Track2", 70.1f);
        GameLogicManager.Instance.championshipOrFastRaceMode = false;
        Game.Tap("MainMenu.OpenPanel SelectTrackPanel");
        Assert.Equal("Record: 10:00.000", Game.Text("Record"));
        Game.Tap("SelectTrackPanel.RightTrack");
        Assert.Equal("Record: 01:02.400", Game.Text("Record"));

        // GetNextTrack wraps from the last track to the first and returns null for a scene that is
        // not a track.
        Assert.Equal("Track1", TracksManager.Instance.GetNextTrack("Track3").staticData.sceneName);
        Assert.Equal("Track3", TracksManager.Instance.GetNextTrack("Track2").staticData.sceneName);
        Assert.Null(TracksManager.Instance.GetNextTrack("MainMenu"));
    }
}
