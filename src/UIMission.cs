/*
 * Displays one mission description, given through Set, in a label.
 */
using UnityEngine;

public class UIMission : MonoBehaviour {

	public UILabel missionLabel;
	public UIGuildPopUp2 popup;
	
	void OnEnable () {
			
	}
	
	public void Set (string desc){
		this.missionLabel.text = desc;
	}
}
