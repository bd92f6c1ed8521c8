/*
 * Shows one match in the offline cup map and forwards clicks to its UIOfflineScreen. Setting
 * matchAvailability is what applies the visual and input state, so callers assign it after
 * TeamData and mapScreen are wired.
 */
using UnityEngine;

public class UIMatch : MonoBehaviour 
{
	public enum MatchAvailability 
	{
		Available = 0,
		Locked,
		Completed
	}

	public Collider colliderButton;
	public UISprite backgroundSprite;
	
	public Color disabledColor;
	public Color availableColor;
	public Color completedColor;

	GameData.OfflineTeam teamData;

	MatchAvailability _matchAvailability;

	public GameData.OfflineTeam TeamData
	{
		get {return teamData;}
		set
		{
			teamData = value;
		}
	}

	public UIOfflineScreen mapScreen;
	
	public MatchAvailability matchAvailability
	{
		get { return _matchAvailability; }
		set
		{
			_matchAvailability = value;
			
			// Completed matches keep their collider on and stay clickable, but Locked ones turn it
			// off so OnClick never fires for them.
			switch (_matchAvailability)
			{
			//Could Play
			case MatchAvailability.Available:
				colliderButton.enabled = true;
				backgroundSprite.color = availableColor;

				break;
			
			//Already played
			case MatchAvailability.Completed:
				colliderButton.enabled = true;
				backgroundSprite.color = completedColor;

				break;

			//Locked
			case MatchAvailability.Locked:
				colliderButton.enabled = false;
				backgroundSprite.color = disabledColor;

				break;
			}
		}
	}
	
	/// <summary>
	/// Passes no match identity; the map screen decides which opponent to play.
	/// </summary>
	void OnClick()
	{
		mapScreen.SelectMatch();
	}
}
