/*
 * Popup whose Open and Close do nothing, since neither calls the base.
 */
using UnityEngine;

public class UIInitialGuildPopUp : UIPopUp {
	
	public override void Open ()
	{
	}

	public override void Close ()
	{
	}
}
