/*
 * Collects a name and a public or private choice for a new guild, then sends them with the
 * player's avatar shield, uniform and three uniform colours to GuildData.Create. OnGuildCreated is
 * subscribed in Awake and removed in OnDestroy, so a created guild opens the guild popup only
 * while this object exists.
 */
using UnityEngine;
using System.Linq;

public class UIEnterGuildCreateContent : UIPopUpContent
{
	public UIInput nameInput;
	public UILabel typeLabel;
	private int typeSelected = 0;
	
	private void Awake()
	{
		GuildData.OnGuildCreated += OnCreateGuild;
	}

	private void OnDestroy()
	{
		GuildData.OnGuildCreated -= OnCreateGuild;
	}
		
	public override void Show (params object[] info)
	{
		base.Show ();
		
		(popup as UIEnterGuildPopUp).titleLabel.ToList().ForEach(t => t.text = "Create a Dream Team");
	}
	
	public override void Hide ()
	{
		base.Hide();
	}
	
	public void BackButton()
	{
		(popup as UIEnterGuildPopUp).SetContent(UIEnterGuildPopUp.ContentName.Initial);
	}
	
	public void TypeLeftButton()
	{
		// Only two types exist, so both arrows toggle between 0 (public) and 1 (private); private
		// is passed to Create as true.
		typeSelected = (typeSelected == 0) ? 1 : 0;
		UpdateTypeLabel();
	}
	
	public void TypeRightButton()
	{
		typeSelected = (typeSelected == 0) ? 1 : 0;
		UpdateTypeLabel();
	}
	
	public void CreateButton()
	{
		// An empty name sends nothing and gives no feedback.
		if(string.IsNullOrEmpty(nameInput.text)) return;
		GuildData.Create(nameInput.text, PlayerData.Avatar.shieldShape, PlayerData.Avatar.uniform, false, PlayerData.Avatar.uniformColor1, PlayerData.Avatar.uniformColor2, PlayerData.Avatar.uniformColor3, string.Empty, typeSelected == 1, 0);
	}
	
	private void OnCreateGuild(GameData.GuildInfo info)
	{
		(popup as UIEnterGuildPopUp).OpenGuildPopup();
	}
	
	private void UpdateTypeLabel()
	{
		typeLabel.text = (typeSelected == 0) ? "Public" : "Private";
	}
}
