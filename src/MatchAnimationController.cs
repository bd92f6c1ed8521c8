/*
 * MatchAnimationController plays named Animation components in response to match events: Start
 * indexes the inspector list by object name and subscribes to the static MatchData events, and
 * OnDestroy removes those handlers so the static events stop calling a destroyed object. Handlers
 * are attached only in Start, so events raised earlier are not seen.
 */
using System.Collections.Generic;
using UnityEngine;
using GameData;

public class MatchAnimationController : MonoBehaviour 
{
	public List<Animation> animations;
	private Dictionary<string, Animation> outcomes;
	
	void Start () 
	{
		outcomes = new Dictionary<string, Animation>();
		for (int i = 0; i < animations.Count; i++)
		{
			// Two animations with the same name make Dictionary.Add throw ArgumentException.
			outcomes.Add(animations[i].name, animations[i]);
		}
		
		MatchData.OnEventStarted += EventBeganAnimation;
		MatchData.OnEventFinished += EventFinishedAnimation;
	}

	private void OnDestroy()
	{
		MatchData.OnEventStarted -= EventBeganAnimation;
		MatchData.OnEventFinished -= EventFinishedAnimation;
	}
	
	void EventBeganAnimation(MatchEvent data, bool firstEvent) 
	{
		// A name missing from the dictionary throws KeyNotFoundException, here and in each outcome
		// case below.
		outcomes[data.AnimationName].Play();
		Debug.Log("Playing: "+data.AnimationName);
	}
	
	void EventFinishedAnimation (MatchEvent data, MatchEvent.Option option, MatchEventResult result, bool goal) 
	{
		switch (result) 
		{
			case MatchEventResult.Lose:
			outcomes[option.LoseAnimationName].Play();
			Debug.Log("Playing: "+option.LoseAnimationName);
			break;
			
			case MatchEventResult.SuperLose:
			outcomes[option.SuperLoseAnimationName].Play();
			Debug.Log("Playing: "+option.SuperLoseAnimationName);
			break;
			
			case MatchEventResult.Win:
			outcomes[option.WinAnimationName].Play();
			Debug.Log("Playing: "+option.WinAnimationName);
			break;
			
			case MatchEventResult.SuperWin:
			outcomes[option.SuperWinAnimationName].Play();
			Debug.Log("Playing: "+option.SuperWinAnimationName);
			break;
			
			// Any other result value plays nothing.
			default:
			break;
		}
	}
}
