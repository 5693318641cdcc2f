using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The tests share the engine's state, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does, on a fresh engine, and taps as a user would.</summary>
static class Game
{
    public const float FrameTime = 0.05f;

    public static string NewDataFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>Builds the first scene; the caller runs the frames.</summary>
    public static void Load(string dataFolder)
    {
        Engine.Reset();
        Application.persistentDataPath = dataFolder;
        Scenes.Register();
        SceneManager.LoadScene("Loading");
        Engine.Frame(FrameTime);
    }

    /// <summary>Runs the start up to the main menu with its showcase filled.</summary>
    public static void Start(string dataFolder = null)
    {
        Load(dataFolder ?? NewDataFolder());
        RunUntil(() => UnityEngine.Object.FindObjectOfType<ShowCaseVehicles>()?.initiated == true);
    }

    public static void RunUntil(Func<bool> done)
    {
        DateTime deadline = DateTime.UtcNow.AddSeconds(20);
        while (!done())
        {
            if (DateTime.UtcNow > deadline) throw new TimeoutException();
            Engine.Frame(FrameTime);
        }
    }

    public static void Run(float seconds)
    {
        for (float time = 0; time < seconds; time += FrameTime) Engine.Frame(FrameTime);
    }

    /// <summary>A line as the host takes it, then a frame.</summary>
    public static string Tap(string line)
    {
        string result = Program.Tap(line);
        Engine.Frame(FrameTime);
        return result;
    }

    public static string Scene => SceneManager.GetActiveScene().name;

    public static GameObject Find(string name) => Program.Find(name);

    public static bool Shown(string name) => Find(name).activeInHierarchy;

    public static string Text(string name) => Find(name).GetComponent<Text>().text;

    public static Color ImageColor(string name) => Find(name).GetComponent<Image>().color;

    public static PlayerDataLogic.PlayerData Saved => IberianSystem.IdentityManager.Instance.Load<PlayerDataLogic.PlayerData>();
}
