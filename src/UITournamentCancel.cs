/*
 * Stores the most recently awakened instance in the static cancelPopUp field.
 */
using UnityEngine;

public class UITournamentCancel : UIPopUp 
{
	#region members
	public static UIPopUp cancelPopUp;
	#endregion
	
	#region Unity methods
	
	protected override void Awake ()
	{
		cancelPopUp = this;
		base.Awake ();
	}
	
	#endregion
	
}
