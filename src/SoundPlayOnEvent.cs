/*
 * Plays or stops sounds in response to the object's lifecycle and UI events. Each entry in events
 * flags which triggers it answers to. Every Unity callback below walks the list and calls DoAction
 * on each flagged entry, so one trigger can fire several entries in list order. DoAction picks the
 * clip name and dispatches to the sound managers by eventType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
 

public class SoundPlayOnEvent : MonoBehaviour {

	[System.Serializable]
	public class EventInformation {
		public bool OnEnable;
		public bool OnDisable;
		public bool OnButtonPress;
		public bool OnButtonClick;
		public bool OnInputChange;
		public enum EventTypeSound { PlayFX, PlayFXContinuous, PlayMusic, StopFX, StopFXContinuous,StopAllFX,StopMusic,PlayRandomStart,PlayRandomStartInGame,PlayRandomDelay}
		public EventTypeSound eventType;
		public string audioAlias;
		public List<string> audioAliasList;

		[ System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
		public void DoAction()
		{
			// One list entry is used as is, several give a uniform random pick, and an empty list
			// falls back to audioAlias.
			string audioName;
			if(audioAliasList.Count == 1){
				audioName = audioAliasList[0];
			}else if(audioAliasList.Count > 0){
				audioName = audioAliasList[UnityEngine.Random.Range(0, audioAliasList.Count)];
			}else{
				audioName = audioAlias;
			}

			switch (eventType) {
				case EventTypeSound.PlayFX:
					SoundFXManager.Play (audioName, 0);
					break;
				case EventTypeSound.PlayFXContinuous:
					SoundFXManager.PlayContinuous (audioName);
					break;
				case EventTypeSound.PlayMusic:
					SoundMusicManager.Play(audioName, true, 0);
					break;
				case EventTypeSound.StopFX:
					SoundFXManager.Stop (audioName);
					break;
				case EventTypeSound.StopFXContinuous:
					SoundFXManager.StopContinuous (audioName);
				    break;
				case EventTypeSound.StopAllFX:
					SoundFXManager.StopAll ();
                    break;
				case EventTypeSound.StopMusic:
					SoundMusicManager.Stop ();
				    break;
				case EventTypeSound.PlayRandomStart:
					PlayRandomStart(audioName);
                    break;
				case EventTypeSound.PlayRandomStartInGame:
					PlayRandomStartInGame(audioName);
                    break;
				case EventTypeSound.PlayRandomDelay:
					PlayRandomDelay(audioName);
                    break;
			}
		}

		/// <summary>
		/// Random.Range with ints excludes the max, so prefix "hit" plays "hit0", "hit1" or "hit2";
		/// the in-game variant picks 0 to 4.
		/// </summary>
		void PlayRandomStart(string prefix)
		{
			int num = UnityEngine.Random.Range(0, 3);
			SoundFXManager.Play(prefix+num.ToString(), 0);
		}
		
		void PlayRandomStartInGame(string prefix)
		{
			int num = UnityEngine.Random.Range(0, 5);
			SoundFXManager.Play(prefix+num.ToString(), 0);
		}
		
		/// <summary>
		/// Passes a random value between 0 and the clip length (float Range includes both ends) as
		/// Play's second argument.
		/// </summary>
		void PlayRandomDelay(string audioName)
		{
			float audioLength = SoundFXManager.GetLength(audioName);
			float randomDelay = UnityEngine.Random.Range(0, audioLength);
			SoundFXManager.Play(audioName, randomDelay);
		}

	}
	public List<EventInformation> events;
	UIInput input;
	
	/// <summary>
	/// Subscribes only when a UIInput sits on the same object; OnDestroy removes the same handler.
	/// </summary>
	void Awake(){
		input = GetComponent<UIInput>();
		if(input){
			input.onChange += OnInputChange;
		}
	}
	void OnDestroy(){
		if(input){
			input.onChange -= OnInputChange;
		}
	}
	void OnEnable(){
		foreach(EventInformation eventInc in events){
			if(eventInc.OnEnable){
				eventInc.DoAction();
			}
		}
	}
	void OnDisable(){
		foreach(EventInformation eventInc in events){
			if(eventInc.OnDisable){
				eventInc.DoAction();
			}
		}
	}
	void OnPress(){
		foreach(EventInformation eventInc in events){
			if(eventInc.OnButtonPress){
				eventInc.DoAction();
			}
		}
	}
	void OnClick(){
		foreach(EventInformation eventInc in events){
			if(eventInc.OnButtonClick){
				eventInc.DoAction();
			}
		}
	}
	void OnInputChange(){
		foreach(EventInformation eventInc in events){
			if(eventInc.OnInputChange){
				eventInc.DoAction();
			}
		}
	}
}
