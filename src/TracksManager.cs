/*
 * Holds the track list, pairing each track's static scene data with its progression stats, and
 * keeps it across scenes. Awake indexes tracks by stats.ID so saved stats can be merged back in,
 * while GetTrackStats hands the same stats objects out for saving; lookups by scene name walk the
 * list in order.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Track {
    public TrackStaticData staticData;
    [SerializeField]
    public TrackStats stats;
}
/// This class is responsible to load the data scriptable object associated
/// to the selected track

/// Class that represent the track itself. Inherit from scriptable object
public class TrackStaticData : ScriptableObject {
    [Header("ID")]
    public int ID;


    [Header("Details")]
    public string trackName;
    public string sceneName;
    public Sprite image;

}

/// This class store the progression of the track
[System.Serializable]
public class TrackStats {
    
    [Header("ID")]
    public int ID;
    
    [Header("Details")]
    public bool unlocked;
    public float bestTimeFloat;
}


public class TracksManager : Singleton<TracksManager> {

    [SerializeField]
    public List<Track> tracks = new List<Track>();

    private Dictionary<int, Track> tracksDictionary = new Dictionary<int, Track>();

    public void Awake()
    {
        if (TracksManager.Instance != null && TracksManager.Instance != this)
        {
            Destroy(gameObject);
        }


        foreach (var item in tracks)
        {
            // Dictionary.Add throws on a repeated ID, so every track needs a distinct stats.ID.
            tracksDictionary.Add(item.stats.ID, item);
        }
        
        DontDestroyOnLoad(gameObject);

    }
    public void Start() {
        // Resets race setup preferences to no opponents and one lap.
        PlayerPrefs.SetInt("Opponents", 0);
        PlayerPrefs.SetInt("Laps", 1);

        DontDestroyOnLoad(gameObject);
    }

    public void SetTrackStats(List<TrackStats> trackStats) {
        if (trackStats == null)
            return;

        // Stats whose ID matches no track are ignored; matched tracks take the incoming object in
        // place of their own.
        foreach (TrackStats stat in trackStats) {
            if (tracksDictionary.ContainsKey(stat.ID)) {
                tracksDictionary[stat.ID].stats = stat;
            }
        }
    }

    public List<TrackStats> GetTrackStats()
    {
        List<TrackStats> trackStats = new List<TrackStats>();
        foreach (var item in tracks)
        {
            trackStats.Add(item.stats);
        }

        return trackStats;
    }

    public void SetBestRecord(string sceneName, float record) {
        foreach(Track track in tracks) {
            if (track.staticData.sceneName == sceneName) {
                // Only a smaller time replaces the stored one: best 62.5 with record 60.1 becomes
                // 60.1, while record 65 leaves 62.5.
                if (track.stats.bestTimeFloat > record)
                    track.stats.bestTimeFloat = record;
            }
        }
    }
    
    public Track GetNextTrack(string sceneName) {
        int i = 0;
        foreach(Track track in tracks) {
            if (track.staticData.sceneName == sceneName) {
                // With three tracks, the scene at index 1 yields tracks[2] and the scene at index
                // 2 wraps to tracks[0]; an unknown scene returns null.
                if ((i + 1) <= (tracks.Count -1))
                    return tracks[i+1];
                // se a pista esta no final da lista retorna a primeira pista
                else
                    return tracks[0];
            }
            i++;
        }
        return null;



    }
}
