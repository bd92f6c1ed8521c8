/*
 * Result popup that keeps its own object active but hides all its children until GuildData reports
 * a finished tournament with position 0. Close hides the children again.
 */
using UnityEngine;

public class UIGuildTournamentResultPopUp : UIPopUp 
{
	#region members
	
	public UIPopUp tournamentCancel;
	
	#endregion

	#region Unity methods
	
	protected override void Awake ()
	{
		base.Awake ();
		gameObject.SetActive (true);
		
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild (i).gameObject.SetActive (false);

		// Removed again in OnDestroy, so the event stops calling this popup once it is destroyed.
		GuildData.OnTournamentFinished += OnTournamentFinished;
	}

	void OnDestroy()
	{
		GuildData.OnTournamentFinished -= OnTournamentFinished;
	}
	
	#endregion
	
	#region public methods
	
	public override void Close ()
	{
		base.Close ();
		gameObject.SetActive (true);
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild (i).gameObject.SetActive (false);
	}
	
	#endregion
	
	#region private methods
	
	void OnTournamentFinished(GameData.GuildTournament tournament, int position)
	{
		// Any other position leaves the popup closed.
		if (position == 0)
		{
			Open ();
		}
	}
	
	#endregion
}
