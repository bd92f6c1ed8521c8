/*
 * Shows one guild member's name and destroys the remove button wherever it must not appear.
 */
using UnityEngine;

public class UIGuildMember : MonoBehaviour 
{
	# region Public members

	public UILabel nameLabel;
	public UIGuildPopUp2 popup;
	public GameObject removeButton;

	#endregion

	#region Unity methods

	void OnEnable()
	{
		// Only the guild owner keeps the button; for anyone else it is destroyed when the row is
		// enabled.
		if (!GuildData.IsGuildOwner)
			Destroy(removeButton);
	}

	#endregion

	#region Public methods

	public void Set(string name)
	{
		// The player's own row loses it too, so no one is offered removal of themselves.
		if (SessionManager.PlayerName.Equals(name))
			Destroy(removeButton);
		
		nameLabel.text = name;
	}

	public void Remove()
	{
	}

	#endregion
}
