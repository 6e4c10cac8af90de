/*
 * Asset holding all clips and playlists as serialized lists. Initialize builds name-keyed
 * dictionaries from them, and GetClip looks names up there, so Initialize must run first. Clip and
 * playlist names share one namespace: the name checks append a counter value whenever a name
 * collides across either list. CheckPlaylistIntegrity drops playlist entries whose clip name is no
 * longer in the clip list.
 */
#region Imports
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
#endregion

[System.Serializable]
public class ClipsLibrary : ScriptableObject
{
    public List<ClipAudio> clipsList;
    public List<AudioPlaylist> playlistList;
    public Dictionary<string, ClipAudio> clips;
    public Dictionary<string, AudioPlaylist> playlists;

    [SerializeField]
    private int uniqueCounter;

    /// <summary>
    /// Each read increments and returns the serialized counter, so every call yields a new number,
    /// which persists with the asset.
    /// </summary>
    public string UniqueCounter
    {
        get
        {
            uniqueCounter ++ ;
            return uniqueCounter.ToString();
        } 
    }

    public void OnEnable()
    {
        if (clipsList == null)
            clipsList = new List<ClipAudio>();

        if (playlistList == null)
            playlistList = new List<AudioPlaylist>();
        hideFlags = HideFlags.NotEditable;
    }

    public void Initialize()
    {
        if (clips != null)
        {
            clips.Clear();
        }
        // ToDictionary throws if two clips share a name, and likewise for playlists, so names must
        // be unique before this runs.
        clips = clipsList.ToDictionary(s => s.clipName);
                
        if (playlists != null)
        {
            playlists.Clear();
        }
        playlists = playlistList.ToDictionary(p => p.playlistName );
    }

    /// <summary>
    /// Clip names are checked before playlist names. A playlist name returns a random track from
    /// that playlist. Unknown names and empty playlists return null.
    /// </summary>
    public ClipAudio GetClip(string name)
    {
        if (clips.ContainsKey(name))
        {
            return clips[name];
        }
        else if (playlists.ContainsKey(name) && playlists[name].playlist.Count > 0)
        {
            // Play a random track from playlist
            int rnd = Random.Range(0, playlists[name].playlist.Count);
            return playlists[name].playlist[rnd];
        }

        return null;
    }
    
    public string CheckUniquePlaylistName(string nameToCheck)
    {
        if (!string.IsNullOrEmpty(nameToCheck))
        {
            // A playlist name gets a suffix if any clip uses it or if at least two playlists use
            // it; an empty name becomes just the counter value.
            if (clipsList.Exists(c => string.Equals(c.clipName, nameToCheck)) || playlistList.FindAll( p => string.Equals(p.playlistName, nameToCheck)).Count > 1)
            {
                nameToCheck += UniqueCounter;
            }
        }
        else
            nameToCheck = UniqueCounter;
        return nameToCheck;
    }

    public string CheckUniqueClipName(string nameToCheck)
    {
        if (!string.IsNullOrEmpty(nameToCheck))
        {
            // A clip name gets a suffix if any playlist or any clip already uses it.
            if (playlistList.Exists(p => string.Equals(p.playlistName, nameToCheck)) || clipsList.FindAll( c => string.Equals(c.clipName, nameToCheck)).Count > 0)
            {
                nameToCheck += UniqueCounter;
            }
        }
        else
            nameToCheck = UniqueCounter;
        return nameToCheck;
    }

    public void CheckPlaylistIntegrity()
    {
        string debug = string.Empty;
        clipsList.ForEach( s => debug += s.clipName + " " );

        for (int i = 0; i < playlistList.Count; i++)
        {
            for (int j = 0; j < playlistList[i].playlist.Count; j++)
            {
                // Entries are matched by clip name only. After a removal, j is stepped back so the
                // entry that moved into slot j is checked next.
                if (!clipsList.Exists(s => string.Equals(s.clipName, playlistList[i].playlist[j].clipName)))
                {
                    playlistList[i].playlist.RemoveAt(j);
                    j--;
                }
            }
        }
    }
}
