/*
 * Shows one guild's details from the GuildInfo passed as info[0], writing each value into every
 * label of the matching array. Join takes one of three paths. During the tutorial it opens the
 * guild popup without a request. For a guild that needs approval it applies and closes the popup.
 * Otherwise it sends a join request and opens the guild popup from its callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UIEnterGuildJoinDetailsContent : UIPopUpContent
{
	public GameObject uiMemberPrefab;
	public Transform uiMembersParent;
	public ShieldBuilder shieldBuilder;
	public UILabel[] nameLabel;
	public UILabel[] membersLabel;
	public UILabel[] trophiesLabel;
	public UILabel[] goalsLabel;
	public UILabel[] typeLabel;
	public UILabel[] fameLabel;
	public UILabel[] attackLabel;
	public UILabel[] defenseLabel;
	public UILabel[] speedLabel;
	public UILabel[] techniqueLabel;
	public GameObject joinButton;
	
	private GameData.GuildInfo guildInfo;
	private List<UIGuildMember2> uiGuildMembers;
	
	public override void Show (params object[] info)
	{
		base.Show ();
		
		joinButton.SetActive(true);

		(popup as UIEnterGuildPopUp).titleLabel.ToList().ForEach(t => t.text = Localization.Localize("EnterGuildJoinTitle"));

		// Show needs a GuildInfo as its first argument. A missing argument or another type throws
		// here.
		guildInfo = (GameData.GuildInfo)info[0];
		shieldBuilder.SetWithGuildInfo(guildInfo);
		
		foreach(UILabel label in nameLabel) label.text = guildInfo.Name;
		// Shows the member count against the limit, for example "12/" followed by
		// GuildData.MaxMembers.
		foreach(UILabel label in membersLabel) label.text = guildInfo.Members + "/" + GuildData.MaxMembers;
		foreach(UILabel label in trophiesLabel) label.text = guildInfo.Trophies.ToString();
		foreach(UILabel label in goalsLabel) label.text = guildInfo.Goals.ToString();
		foreach(UILabel label in typeLabel) label.text = (guildInfo.ApprovalNeeded) ? Localization.Localize("guildTypePrivate") : Localization.Localize("guildTypePublic");
		foreach(UILabel label in fameLabel) label.text = guildInfo.MinimumLevel.ToString();
		foreach(UILabel label in attackLabel) label.text = guildInfo.TalentPoints.Attack.ToString();
		foreach(UILabel label in defenseLabel) label.text = guildInfo.TalentPoints.Defense.ToString();
		foreach(UILabel label in speedLabel) label.text = guildInfo.TalentPoints.Speed.ToString();
		foreach(UILabel label in techniqueLabel) label.text = guildInfo.TalentPoints.Technique.ToString();

        if (!UIGameData.DreamTeamTutorialCompleted())
        {
            // While the tutorial runs, the back button is hidden, so leaving this page goes only
            // through Join.
            transform.FindChild("BackButton").gameObject.SetActive(false);
        }
    }
	
	public override void Hide ()
	{
		base.Hide();
	}
	
	public void BackButton()
	{
		(popup as UIEnterGuildPopUp).SetContent(UIEnterGuildPopUp.ContentName.JoinSearch);
	}
	
	public void JoinButton()
	{
        // In the tutorial no apply or join is sent; the guild popup opens directly.
        if (!UIGameData.DreamTeamTutorialCompleted())
        {
            (popup as UIEnterGuildPopUp).OpenGuildPopup();
            return;
        }
        else if(guildInfo.ApprovalNeeded)
		{
			// Approval guilds only get an application, and the popup closes without showing a
			// guild.
			GuildData.Apply(guildInfo);
			popup.Close();
			return;
		}
	
		// Hidden while the join request is pending, so further taps send nothing. The next Show
		// turns it on again.
		joinButton.SetActive(false);
		GuildData.Join(guildInfo, delegate(GameData.GuildInfo playerGuildInfo) {
			(popup as UIEnterGuildPopUp).OpenGuildPopup();
		});
	}

	private void UpdateUIMembers()
	{
	}
}
