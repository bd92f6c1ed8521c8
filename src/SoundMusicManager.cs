/*
 * Plays one background music track at a time through a single AudioSource, reached through static
 * methods that use a scene instance registered in Awake or found on demand. Clips are loaded by
 * name from Resources under Music/ on first play and kept in a dictionary until Unload empties it.
 * activeMusic holds the current name so a repeat request is ignored, and Stop or Unload reset it.
 * Volume doubles as the on/off switch, and fades are iTween volume tweens, with FadeOutIn delaying
 * the clip change through Invoke and two stored fields.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class SoundMusicManager : MonoBehaviour {
    static private SoundMusicManager _instance = null;

    public float fadeInTime;
    public float fadeOutTime;
    public AudioSource audioSource;

    private float initialVolume;
    private Dictionary<string, AudioClip> musicDictionary = new Dictionary<string, AudioClip>();

    private List<string> playList = null;
    private string activeMusic = GameConst.INVALIDSTRING;

    /// <summary>
    /// Arguments held for ChangeAndPlayWithDelay, which Invoke calls without parameters; a second
    /// FadeOutIn before it fires overwrites them.
    /// </summary>
    private string musicToChange;
    private bool   loopToChange;

    static private SoundMusicManager Instance
    {
        get 
        {
            if (_instance == null)
            {
                // Runs when Awake has not yet set the field or after OnDestroy cleared it; yields
                // null if no such component is in the scene, which most public methods check for.
                _instance = (SoundMusicManager) FindObjectOfType(typeof(SoundMusicManager));
            }

            return _instance;
        }
    }

    static public bool Mute
    {
        get    { return Instance.audioSource.mute; }
        set    { Instance.audioSource.mute = value; }
    }

    static public string ActiveMusic
    {
        get     { return Instance.activeMusic; }
        private set     { Instance.activeMusic = value; }
    }

    void Awake ()
    {
        _instance = this;
        initialVolume = audioSource.volume;
        musicDictionary = new Dictionary<string, AudioClip>();
    }

    void OnDestroy()
    {
        _instance = null;
    }

    static public void Unload()
    {
        if (Instance == null) { return; }

        // Emptying the cache makes the next play of any name load its clip again.
        Instance.musicDictionary.Clear();
        Instance.audioSource.clip = null;
        Instance.activeMusic = GameConst.INVALIDSTRING;
    }

    static public bool IsOn()
    {
        if (Instance == null) { return false; }

        return (Instance.audioSource.volume != 0.0f);
    }

    static public void ToggleOnOff()
    {
        if (Instance == null) { return; }

        // Flips between silence and the volume recorded in Awake: with initialVolume 0.8, volume
        // 0.8 becomes 0 and 0 becomes 0.8, while a volume left mid-fade at 0.3 becomes 0.5.
        Instance.audioSource.volume = Instance.initialVolume - Instance.audioSource.volume;
    }

    static public void ToggleOn()
    {
        if (Instance == null) { return; }

        Instance.audioSource.volume = Instance.initialVolume;
    }

    static public void ToggleOff()
    {
        if (Instance == null) { return; }

        Instance.audioSource.volume = 0.0f;
    }

    private void _Play(string name, bool loop = true,  ulong delay = 0)         // we want a single music active at a given time
    {
        // Requesting the track already active does nothing, so it is not restarted; Stop and
        // Unload reset activeMusic so the same name can start again.
        if (activeMusic == name) { return; }

        activeMusic = name;

        audioSource.loop = loop;

        audioSource.Stop();

        // Must run before the lookup below so the key exists; if loading failed the entry is null
        // and the source is left with no clip.
        LoadIfNecessary(name);

        audioSource.clip = musicDictionary[activeMusic];
        audioSource.Play(delay);
    }

    private void _Stop()
    {
        audioSource.Stop();
        activeMusic = GameConst.INVALIDSTRING;
    }

    private void ChangeAndPlayWithDelay()
    {
        _Play(musicToChange, loopToChange);
    }

    static public void FadeIn(string music, bool loop = true)
    {
        if (Instance == null) { return; }

        // Starts silent and tweens toward 1.0 over fadeInTime while the new track begins.
        Instance.audioSource.volume = 0.0f;
        iTween.AudioTo(Instance.audioSource.gameObject, iTween.Hash("volume", 1.0f, "time", Instance.fadeInTime));

        Instance._Play(music, loop);
    }

    static public void FadeOut()
    {
        // Only lowers the volume; the clip keeps playing and activeMusic stays set.
        iTween.AudioTo(Instance.audioSource.gameObject, iTween.Hash("volume", 0.0f, "time", Instance.fadeOutTime));
    }

    static public void FadeOutIn(string music, bool loop = true)
    {
        iTween.AudioTo(Instance.audioSource.gameObject, iTween.Hash("volume", 0.0f, "time", Instance.fadeOutTime));
        // The fade-in is delayed by fadeOutTime so it begins when the fade-out ends: with
        // fadeOutTime 1 and fadeInTime 2, volume reaches 0 at 1 s, the track switches then, and
        // full volume returns at 3 s.
        iTween.AudioTo(Instance.audioSource.gameObject, iTween.Hash("volume", 1.0f, "time", Instance.fadeInTime, "delay", Instance.fadeOutTime));

        Instance.musicToChange = music;
        Instance.loopToChange = loop;
        // Invoke looks the method up by this name string, so renaming ChangeAndPlayWithDelay
        // breaks the call.
        Instance.Invoke("ChangeAndPlayWithDelay", Instance.fadeOutTime); 
    }

    static public void Play(string music, bool loop = true, ulong delay = 0)
    {
        if (Instance == null) { return; }

        Instance._Play(music, loop, delay);
    }

    static public void Stop()
    {
        if (Instance == null) { return; }

        Instance._Stop();
    }

    static public AudioClip GetAudioClip(string name)
    {
        if (Instance == null) { return null; }

        // Returns only clips already cached and never loads one.
        if (Instance.musicDictionary.ContainsKey(name))
        {
            return Instance.musicDictionary[name];
        }

        return null;
    }

    static public bool IsPlaying()
    {
        if (Instance == null) { return false; }

        return Instance.audioSource.isPlaying;
    }
    
    private static void LoadIfNecessary(string music)
    {
        if (!Instance.musicDictionary.ContainsKey(music))
        {
            // Resources.Load gives null when no asset is at that path, and the as cast gives null
            // for an asset that is not a clip; the null is cached anyway.
            Instance.musicDictionary.Add(music, Resources.Load("Music/" + music) as AudioClip);
        }
        else if (Instance.musicDictionary[music] == null)     // reloaded only if it has been cleared from memory
        {
            // The entry exists but holds null, as after a failed load, so loading is tried again.
            Instance.musicDictionary[music] = Resources.Load("Music/" + music) as AudioClip;
        }
    }
}
