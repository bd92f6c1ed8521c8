/*
 * List entry that can invite a player to the guild. Non-owners lose the invite buttons when the
 * entry is enabled, and the buttons are also destroyed after an invite.
 */
using UnityEngine;

public class UIPlayer : MonoBehaviour {

	public UILabel nameLabel;
	public UIGuildPopUp2 popup;

	private string playerID;
	
	public GameObject[] buttonsToDestroy;
	void OnEnable () {
		if (!GuildData.IsGuildOwner)
		{
			foreach(GameObject go in buttonsToDestroy){
				Destroy(go);
			}
		}
	
	}
	
	public void Set(string name, string id)
	{
		nameLabel.text = name;
		playerID = id;
	}
	
	public void Invite()
	{
		GuildData.InvitePlayer(playerID, nameLabel.text);
		foreach(GameObject go in buttonsToDestroy){
			Destroy(go);
		}
	}
}
