/*
 * Plays a Resources clip on this object's AudioSource from a random position and follows
 * SoundFXManager's mute state: muting saves the volume and sets 0, and unmuting restores it.
 */
using UnityEngine;

public class SoundRandomTime : MonoBehaviour
{
    [SerializeField]
    string soundName = null;
    float normalVolume;
    
    void Awake()
    {
        normalVolume = audio.volume;
        SoundFXManager.OnMute += OnMute;
        if(!SoundFXManager.Mute)
            PlaySound();
    }
    
    void OnDestroy()
    {
        audio.clip = null;
        SoundFXManager.OnMute -= OnMute;
    }
    
    
    void PlaySound()
    {
        audio.clip = Resources.Load(soundName) as AudioClip;
        audio.Play();
        audio.time = Random.Range(0,audio.clip.length);
    }
    
    void OnMute(bool mute)
    {
        if(mute)
        {
            normalVolume = audio.volume;
            audio.volume = 0;
        }
        else
        {
            // The clip is null here only when sound was muted at Awake, so playback starts on the
            // first unmute.
            if(audio.clip == null)
                PlaySound();
            audio.volume = normalVolume;
        }
    }
}
