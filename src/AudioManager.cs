using UnityEngine;

/// <summary>
/// Holds whether sound effects and music are on.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    public bool AudioFX { get; set; }
    public bool AudioMusic { get; set; }

    public void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }
}
