using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sound FX manager.
/// </summary>
public class SoundFXManager : MonoBehaviour
{
	/// <summary>
	/// Audio information.
	/// </summary>
	[System.Serializable]
	public class AudioInformation
	{
		public string name;
		public AudioClip audioClip;
	}
	
	/// <summary>
	/// One-shot sources are reused round robin; the source playing longest ago is overwritten
	/// whether it has finished or not.
	/// </summary>
	public List<AudioSource> audioSources;
	public List<AudioSource> loopedAudioSources;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; until Awake runs, the Instance getter looks up the
	/// scene object.
	/// </summary>
	private static SoundFXManager _instance;
	private Dictionary<string, AudioClip> audioDictionary;
	private int index;
	private int loopedIndex;
	private float initialVolume;
	private float initialVolumeLooped;
	
	/// <summary>
	/// Mute action.
	/// </summary>
	public static event System.Action<bool> OnMute;  

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	private static SoundFXManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = (SoundFXManager) FindObjectOfType(typeof(SoundFXManager));
			}
			
			return _instance;
		}
	}
  
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="SoundFXManager"/> mute.
	/// </summary>
	/// <value><c>true</c> if mute; otherwise, <c>false</c>.</value>
	public static bool Mute
	{
		get
		{
			// The first one-shot source stands for the mute state of all sources, so the list must
			// not be empty.
			return Instance.audioSources[0].mute;
		}
    
		set
		{
			// Unchanged values return early, so OnMute fires only on a real change.
			if(Instance.audioSources[0].mute == value)
			{
				return;
			}
      
			foreach(AudioSource audioSource in Instance.audioSources)
			{
				audioSource.mute = value;
			}

			foreach(AudioSource audioSource in Instance.loopedAudioSources)
			{
				audioSource.mute = value;
			}

			if(OnMute != null)
			{
				OnMute(value);
			}
		}
	}
  
	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake ()
	{
		_instance = this;
		index = loopedIndex = 0;
		if(audioSources.Count > 0)
		{
			// The first source's volume is the on-level that the toggle methods restore.
			initialVolume = audioSources[0].volume;
		}

		if(loopedAudioSources.Count > 0)
		{
			initialVolumeLooped = loopedAudioSources[0].volume;
		}

		Instance.audioDictionary = new Dictionary<string, AudioClip>();
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{
		_instance = null;
	}

	/// <summary>
	/// Plays the sound effect.
	/// </summary>
	/// <param name="fx">Fx.</param>
	private AudioSource _Play(string fx, float delay = 0)
	{
		// With an empty pool the index check always fails, so no sound plays.
		if(audioSources == null || index >= audioSources.Count)
		{
			return null;
		}

		// An unknown name is stored as null, and the clip assignment then leaves the source
		// silent.
		LoadIfNecessary(fx);

		audioSources[index].clip = audioDictionary[fx];
		audioSources[index].time = 0f;

		if(delay > 0f)
		{
			audioSources[index].PlayDelayed(delay);
		}
		else
		{
			audioSources[index].Play();
		}
		AudioSource audioSource = audioSources[index];
		// Round robin: with 3 sources, indices go 0, 1, 2, 0.
		index = (index + 1) % audioSources.Count;
		return audioSource;
	}

	/// <summary>
	/// Plays the the section.
	/// </summary>
	/// <param name="fx">Fx.</param>
	/// <param name="begin">Begin.</param>
	/// <param name="end">End.</param>
	private AudioSource _PlaySection(string fx, float begin, float end)
	{
		// There is no check for an empty pool here; an empty list throws.
		if(audioDictionary == null)
		{
			return null;
		}

		LoadIfNecessary(fx);

		audioSources[index].clip = audioDictionary[fx];
		audioSources[index].time = begin;
		audioSources[index].Play();
		AudioSource audioSource = audioSources[index];
		index = (index + 1) % audioSources.Count;
		// Stops after end minus begin seconds. Begin 1.5 and end 4 stop playback after 2.5
		// seconds.
		StartCoroutine(WaitAndStopFX(audioSource, end - begin));

		return audioSource;
	}

	/// <summary>
	/// Waits the and stop the FX.
	/// </summary>
	/// <returns>The and stop fx.</returns>
	/// <param name="audioSource">Audio source.</param>
	/// <param name="time">Time.</param>
	private IEnumerator WaitAndStopFX (AudioSource audioSource, float time)
	{
		yield return new WaitForSeconds(time);
		audioSource.Stop();
	}

	/// <summary>
	/// Play a continuous sound effect.
	/// Can be already playing.
	/// </summary>
	/// <param name="fx">Fx.</param>
	private void _PlayContinuous(string fx)
	{
		LoadIfNecessary(fx);

		foreach(AudioSource audioSource in loopedAudioSources)
		{
			// A clip already looping is not started a second time.
			if((audioSource.isPlaying) && (audioSource.clip == audioDictionary[fx]))
			{
				return;
			}
		}
    
		// Looks for a free looped source, trying each at most once; if all are busy, the source at
		// the current index is taken over.
		for(int i = 0; i < loopedAudioSources.Count; ++i)
		{
			if(loopedAudioSources[loopedIndex].isPlaying)
			{
				loopedIndex = (loopedIndex + 1) % loopedAudioSources.Count;
			}
			else
			{
				break;
			}
		}
		loopedAudioSources[loopedIndex].clip = audioDictionary[fx];
		loopedAudioSources[loopedIndex].Play();
		// The next search starts after the source just used.
		loopedIndex = (loopedIndex + 1) % loopedAudioSources.Count;
	}

	/// <summary>
	/// Stop a continuous sound effect.
	/// Effect must be already playing.
	/// </summary>
	/// <param name="fx">Fx.</param>
	private void _StopContinuous(string fx)
	{
		if(!audioDictionary.ContainsKey(fx))
		{
			return;
		}

		foreach(AudioSource audioSource in loopedAudioSources)
		{
			if((audioSource.isPlaying) && (audioSource.clip == audioDictionary[fx]))
			{
				audioSource.Stop();
			}
		}
	}

	/// <summary>
	/// Stop the specified fx.
	/// </summary>
	/// <param name="fx">Effect.</param>
	private void _Stop(string fx)
	{
		if(!audioDictionary.ContainsKey(fx))
		{
			return;
		}

		foreach(AudioSource audioSource in audioSources)
		{
			if((audioSource.isPlaying) && (audioSource.clip == audioDictionary[fx]))
			{
				audioSource.Stop();
			}
		}
	}
	
	/// <summary>
	/// Fades the out continuous.
	/// </summary>
	/// <returns>The out continuous.</returns>
	/// <param name="fx">Fx.</param>
    /// <param name="length">Fade time in seconds.</param>
    private System.Collections.IEnumerator _FadeOutContinuous(string fx, float length)
	{
		if(!audioDictionary.ContainsKey(fx))
		{
			yield break;
		}

		foreach(AudioSource audioSource in loopedAudioSources)
		{
			// Matches by clip asset name, not by the dictionary key used in the other stop
			// methods.
			if(audioSource.isPlaying && audioSource.clip.name.Equals(fx))
			{
				float startVolume = audioSource.volume;

				// Volume falls linearly to zero over length seconds. From 0.8 over 2 seconds, it
				// drops by 0.4 per second.
				while(audioSource.volume > 0)
				{
					audioSource.volume -= startVolume / length * Time.deltaTime;
					yield return null;
				}

				// The volume is restored after stopping, so later playback on this source starts
				// at the old level.
				audioSource.volume = startVolume;
				audioSource.Stop();
				// Only the first matching looped source is faded.
				break;
			}
		}
	}

	/// <summary>
	/// Stops all sounds.
	/// </summary>
	private void _StopAll()
	{
		foreach(AudioSource audioSource in audioSources)
		{
			if((audioSource != null) && (audioSource.isPlaying))
			{
				audioSource.Stop();
			}
		}
    
		foreach(AudioSource audioSource in loopedAudioSources)
		{
			if((audioSource != null) && (audioSource.isPlaying))
			{
				audioSource.Stop();
			}
		}
	}

	/// <summary>
	/// Load the specified soundNames.
	/// </summary>
	/// <param name="soundNames">Sound names.</param>
	public static void Load(List<string> soundNames)
	{
		if(Instance == null)
		{
			return;
		}

		foreach(string fx in soundNames)
		{
			LoadIfNecessary(fx);
		}

		// Clips not in the list are unloaded from memory, but their dictionary entries stay, so a
		// later play uses those unloaded clips.
		foreach(KeyValuePair<string, AudioClip> pair in Instance.audioDictionary)
		{
			if(soundNames.Contains(pair.Key))
			{
				continue;
			}
			else if(pair.Value != null)
			{
				Resources.UnloadAsset(pair.Value);
			}
		}
	}
  
	/// <summary>
	/// Unload this instance.
	/// </summary>
	public static void Unload()
	{
		if(Instance == null)
		{
			return;
		}

		// Clears the clips from one-shot sources only; looped sources keep their clips.
		Instance.audioDictionary.Clear();
		foreach(AudioSource audioSource in Instance.audioSources)
		{
			audioSource.clip = null;
		}
	}
  
	/// <summary>
	/// Check wether sound is on.
	/// </summary>
	/// <returns><c>true</c>, if on was ised, <c>false</c> otherwise.</returns>
	public static bool IsOn()
	{
		if (Instance == null)
		{
			return false;
		}

		bool on = true;
		foreach(AudioSource source in Instance.audioSources)
		{
			// Sound counts as on only when every one-shot source has non-zero volume; muting is
			// not considered.
			on = on && (source.volume != 0.0f);
		}

		return on;
	}

	/// <summary>
	/// Determines whether sound is playing.
	/// </summary>
	/// <returns><c>true</c> if is playing the specified fxName; otherwise, <c>false</c>.</returns>
	/// <param name="fxName">FX name.</param>
	public static bool IsPlaying(string fxName)
	{
		foreach(AudioSource source in Instance.audioSources)
		{
			// A source with a null clip throws here. Instance is also not null-checked.
			if(source.isPlaying && source.volume > 0.0f && source.clip.name == fxName)
			{
				return true;
			}
		}

		return false;
	}
  
	/// <summary>
	/// Toggles the on/off.
	/// </summary>
	public static void ToggleOnOff()
	{
		if (Instance == null)
		{
			return;
		}

		foreach(AudioSource source in Instance.audioSources)
		{
			// Subtracting from the initial volume swaps between off and on. With an initial volume
			// of 0.7, volume 0.7 becomes 0 and 0 becomes 0.7.
			source.volume = Instance.initialVolume - source.volume;
		}

		foreach(AudioSource source in Instance.loopedAudioSources)
		{
			source.volume = Instance.initialVolumeLooped - source.volume;
		}
	}
  
	/// <summary>
	/// Toggles the on.
	/// </summary>
	public static void ToggleOn()
	{
		if (Instance == null)
		{
			return;
		}
		foreach(AudioSource source in Instance.audioSources)
		{
			source.volume = Instance.initialVolume;
		}
    
		foreach(AudioSource source in Instance.loopedAudioSources)
		{
			source.volume = Instance.initialVolumeLooped;
		}
	}
  
	/// <summary>
	/// Toggles the off.
	/// </summary>
	public static void ToggleOff()
	{
		if (Instance == null)
		{
			return;
		}

		foreach(AudioSource source in Instance.audioSources)
		{
			source.volume = 0.0f;
		}
    
		foreach(AudioSource source in Instance.loopedAudioSources)
		{
			source.volume = 0.0f;
		}
	}

	/// <summary>
	/// Gets the length of the fx.
	/// </summary>
	/// <returns>The length.</returns>
	/// <param name="fx">Fx.</param>
	public static float GetLength(string fx)
	{
		if(Instance == null)
		{
			return 0.0f;
		}

		// Returns 0 for names never loaded, so the LoadIfNecessary call below only reloads entries
		// that are null.
		if(Instance.audioDictionary == null || !Instance.audioDictionary.ContainsKey(fx))
		{
			return 0.0f;
		}

		LoadIfNecessary(fx);

		return Instance.audioDictionary[fx].length;
	}

	/// <summary>
	/// Fades the out continuous.
	/// </summary>
	/// <param name="fx">Fx.</param>
	/// <param name="length">Length.</param>
	public static void FadeOutContinuous(string fx, float length)
	{
		if(Instance == null)
		{
			return;
		}

		Instance.StartCoroutine(Instance._FadeOutContinuous(fx, length));
	}
	
	/// <summary>
	/// Plays the sound effect.
	/// </summary>
	/// <param name="fx">Name.</param>
	/// <param name="delay">Delay.</param>
	public static AudioSource Play(string fx, float delay = 0)
	{
		if(Instance == null)
		{
			return null;
		}

		return Instance._Play(fx, delay);
	}

	/// <summary>
	/// Plays the the section.
	/// </summary>
	/// <param name="fx">Effect.</param>
	public static AudioSource PlaySection(string fx, float begin, float end)
	{
		if(Instance == null)
		{
			return null;
		}
    
		return Instance._PlaySection(fx, begin, end);
	}

	/// <summary>
	/// Play a continuous sound effect.
	/// Can be already playing.
	/// </summary>
	/// <param name="fx">Effect.</param>
	public static void PlayContinuous(string fx)
	{
		if(Instance == null)
		{
			return;
		}

		Instance._PlayContinuous(fx);
	}

	/// <summary>
	/// Stop a continuous sound effect.
	/// Effect must be already playing.
	/// </summary>
	/// <param name="fx">Effect.</param>
	public static void StopContinuous(string fx)
	{
		if(Instance == null)
		{
			return;
		}

		Instance._StopContinuous(fx);
	}

	/// <summary>
	/// Stop the specified fx.
	/// </summary>
	/// <param name="fx">Effect.</param>
	public static void Stop(string fx)
	{
		if(Instance == null)
		{
			return;
		}

		Instance._Stop(fx);
	}
  
	/// <summary>
	/// Stops all sounds.
	/// </summary>
	public static void StopAll()
	{
		if(Instance == null)
		{
			return;
		}

		Instance._StopAll();
	}
  
	/// <summary>
	/// Loads if necessary.
	/// </summary>
	/// <param name="fx">Fx.</param>
	private static void LoadIfNecessary(string fx)
	{
		// Clips load from Resources/FX/<fx>. A missing asset is stored as null and retried on the
		// next use.
		if(!Instance.audioDictionary.ContainsKey(fx))
		{
			Instance.audioDictionary.Add(fx, Resources.Load("FX/" + fx) as AudioClip);
		}
		else if(Instance.audioDictionary[fx] == null)
		{
			Instance.audioDictionary[fx] = Resources.Load("FX/" + fx) as AudioClip;
		}
	}
}
