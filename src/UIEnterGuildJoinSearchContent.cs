/*
 * Lists guilds that match the typed name. Show resets the input to the localized placeholder, sets
 * the title and starts a search at once. SearchButton shows a spinning loader, clears the rows and
 * calls GuildData.SearchGuild with arguments 0 and 50. Its callback hides the loader, drops the
 * answer if the page is no longer shown, and otherwise rebuilds one row per guild. While the Dream
 * Team tutorial is unfinished, a tutorial guild is put first, only that row reacts to clicks, and
 * the tutorial arrow points at it.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class UIEnterGuildJoinSearchContent : UIPopUpContent
{
	public UIInput guildName;
	public GameObject uiGuildPrefab;
	public Transform uiGuildsParent;
	public GameObject loadingParent;
	public Transform loadingIcon;

	private List<GameData.GuildInfo> guilds = new List<GameData.GuildInfo>();
	private List<UIGuild> uiGuilds = new List<UIGuild>();

	private Vector3 loadingRotation;

	private void Start()
	{
		guildName.defaultText = Localization.Localize("EnterGuildSearch");
		guildName.text = guildName.defaultText;
	}

	private void Update()
	{
		if(!loadingParent.activeSelf) return;
		// Turns the icon by 180 degrees a second around z; at 60 frames a second each frame takes
		// off 3 degrees.
		loadingRotation -= Quaternion.Euler(0, 0, Time.deltaTime * 180).eulerAngles;
		loadingIcon.localEulerAngles = loadingRotation;
	}
		
	public override void Show (params object[] info)
	{
		guildName.defaultText = Localization.Localize("EnterGuildSearch");
		guildName.text = guildName.defaultText;
				
		base.Show ();
		
		(popup as UIEnterGuildPopUp).titleLabel.ToList().ForEach(t => t.text = Localization.Localize("EnterGuildJoinTitle"));
		
		SearchButton();
	}
	
	public override void Hide ()
	{
		base.Hide();
	}
	
	public void BackButton()
	{
		(popup as UIEnterGuildPopUp).SetContent(UIEnterGuildPopUp.ContentName.Initial);
	}
	
	public void SearchButton()
	{
		loadingParent.SetActive(true);
		
		string searchString = guildName.text;
		// The placeholder counts as an empty query, so typing exactly that text searches for
		// everything.
		if(searchString == Localization.Localize("EnterGuildSearch")) searchString = string.Empty;

		foreach(UIGuild uiGuild in uiGuilds)
		{
			Destroy(uiGuild.gameObject);
		}
		uiGuilds.Clear();
		GuildData.SearchGuild(searchString, 0, 50, delegate(List<GameData.GuildInfo> result) {

			loadingParent.SetActive(false);
			// The loader is hidden first, so it also stops for a page that was closed before the
			// answer came.
			if(!showing) return;

			// Each answer replaces the rows, so answers to searches sent in a row do not add up.
			foreach(UIGuild uiGuild in uiGuilds)
			{
				Destroy(uiGuild.gameObject);
			}
			uiGuilds.Clear();
			guilds = result;
			UpdateUIGuilds();
		});
	}

	private void UpdateUIGuilds()
	{
        if (!UIGameData.DreamTeamTutorialCompleted())
        {
            // This changes the result list itself: the tutorial guild takes index 0 and every
            // found guild moves down by one.
            guilds.Insert(0, TutorialManager.Instance.r10Guild);
        }
        for (int i = 0; i < guilds.Count; i++)
		{
			uiGuilds.Add(((GameObject)Instantiate(uiGuildPrefab)).GetComponent<UIGuild>());
            uiGuilds[i].transform.parent = uiGuildsParent;
			uiGuilds[i].transform.localScale = Vector3.one * 0.95f;
			// The count after Add is i + 1, so row 0 sits at y = -180 + 485 = 305, row 1 at 125
			// and row 2 at -55.
			uiGuilds[i].transform.localPosition = new Vector3(0, -180 * (uiGuilds.Count) + 485, -1);
			uiGuilds[i].Set(UIGuild.ViewType.SearchGuild, guilds[i], i);
            uiGuilds[i].index = i;
			// Once the tutorial is done, any row opens its details. During the tutorial only the
			// row at index 0 reacts, and it also moves the tutorial on.
			uiGuilds[i].OnClicked += delegate(UIGuild uiGuild) {
                if (UIGameData.DreamTeamTutorialCompleted())
                {
                    (popup as UIEnterGuildPopUp).SetContent(UIEnterGuildPopUp.ContentName.JoinDetails, uiGuild.guildInfo);
                }
                else if (uiGuild.index == 0)
                {
                    (popup as UIEnterGuildPopUp).SetContent(UIEnterGuildPopUp.ContentName.JoinDetails, uiGuild.guildInfo);
                    DreamTeamTutorial tutorial = TutorialManager.Instance.GetTutorial().GetComponentInChildren<DreamTeamTutorial>();
                    tutorial.NextStep();
                }
            };
            // The current tutorial step's arrow is pointed at the first row and the step is shown
            // again.
            if (i == 0 && !UIGameData.DreamTeamTutorialCompleted())
            {
                DreamTeamTutorial tutorial = TutorialManager.Instance.GetTutorial().GetComponentInChildren<DreamTeamTutorial>();
                tutorial.GetCurrentStep().arrowTarget = uiGuilds[i].gameObject;
                tutorial.GetCurrentStep().SetAsCurrent();
            }
        }
	}
}
