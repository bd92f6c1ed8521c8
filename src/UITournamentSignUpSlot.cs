/*
 * One tournament card in the sign-up tab. SetContent stores the tournament and its tab, fills the
 * name, the first three rewards and the countdown. It then picks one of three states from guild
 * ownership and the guild's application. Update refreshes the countdown about once a second and
 * asks the tab to remove the card when start time is reached. SignUp opens the up-sell popup with
 * the missing amount, or sends the application inside the tab's waiting bracket, after which the
 * tab rebuilds every card.
 */
using UnityEngine;
using System;

public class UITournamentSignUpSlot : MonoBehaviour
{
	/// <summary>
	/// Serializable so each reward's label arrays can be assigned in the Unity Inspector.
	/// </summary>
	[Serializable]
	public class Reward
	{
		public UILabel[] softCurrency;
		public UILabel[] hardCurrency;
	}
	
	
	public UILabel[] tournamentName;
	public Reward firstReward;
	public Reward secondReward;
	public Reward thirdReward;
	public UIButton signUpButton;
	public UILabel signUpTime;
	public UILabel priceLabel;
	public UILabel priceLabelStroke;
	public UILabel[] signedInLabel;

	public UISprite[] playerFrames;
	public UISprite[] playerIcons;
	public UITexture[] playerPhotos;

	public GameObject signUpParent;
	public GameObject blockedParent;
	public GameObject waitingOwnerParent;

	private UITournamentSignUp uiTournamentSignUp;
	private GameData.GuildTournament tournament;
	/// <summary>
	/// Null when the guild has not applied to this tournament.
	/// </summary>
	private GameData.GuildAppliedTournament appliedTournament;
	
	private float timePassedSinceLastUpdate;

	private void Update()
	{
		// Does nothing until SetContent has given a tournament.
		if(tournament == null) return;
		timePassedSinceLastUpdate += Time.deltaTime;
		if(timePassedSinceLastUpdate < 1) return;
		// Reset to zero rather than reduced, so a frame at 1.02 seconds starts the next second
		// from 0.
		timePassedSinceLastUpdate = 0;
		TimeSpan remainder = tournament.StartDate - GameTime.Date;
		// Truncated: 0.9 seconds left becomes 0 and counts as finished.
		int totalSeconds = (int)remainder.TotalSeconds;
		if(totalSeconds <= 0)
		{
			// The tab destroys this object, so the label is not updated.
			uiTournamentSignUp.SignUpTimeFinished(this);
			return;
		}
		UpdateSignUpTime(remainder);
	}

	public void SetContent(GameData.GuildTournament tournament, UITournamentSignUp uiTournamentSignUp)
	{
		this.tournament = tournament;
		this.uiTournamentSignUp = uiTournamentSignUp;

		foreach(UILabel label in tournamentName)
		{
			label.text = tournament.Description;
		}

		// Rewards must hold at least three entries: index 0 to 2 for first to third place.
		foreach(UILabel label in firstReward.softCurrency)
		{
			// "¹" follows soft amounts and "²" hard amounts, as in the price label.
			label.text = tournament.Rewards[0].SoftCurrencyReward + " ¹";
		}
		foreach(UILabel label in firstReward.hardCurrency)
		{
			label.text = tournament.Rewards[0].HardCurrencyReward + " ²";
		}

		foreach(UILabel label in secondReward.softCurrency)
		{
			label.text = tournament.Rewards[1].SoftCurrencyReward + " ¹";
		}
		foreach(UILabel label in secondReward.hardCurrency)
		{
			label.text = tournament.Rewards[1].HardCurrencyReward + " ²";
		}

		foreach(UILabel label in thirdReward.softCurrency)
		{
			label.text = tournament.Rewards[2].SoftCurrencyReward + " ¹";
		}
		foreach(UILabel label in thirdReward.hardCurrency)
		{
			label.text = tournament.Rewards[2].HardCurrencyReward + " ²";
		}

		UpdateSignUpTime();

		// Looked up by tournament ID among the guild's applied tournaments.
		this.appliedTournament = GuildData.AppliedTournaments.Find(applied => applied.TournamentID == tournament.ID);

		// An owner sees Registered once the guild applied, otherwise Sign Up. A member waits for
		// the owner until the guild applies. After that, a member sees Registered if their player
		// ID is in MemberNames, otherwise Sign Up.
		if(GuildData.IsGuildOwner)
		{
			if(this.appliedTournament != null)
			{
				SetRegistered();
			}
			else
			{
				SetSignUp();
			}
		}
		else
		{
			if(this.appliedTournament == null)
			{
				SetWaitingOwner();
			}
			else
			{
				if(this.appliedTournament.MemberNames.Contains(SessionManager.PlayerID))
				{
					SetRegistered();
				}
				else
				{
					SetSignUp();
				}
			}
		}
	}

	private void UpdateSignUpTime()
	{
		UpdateSignUpTime(tournament.StartDate - GameTime.Date);
	}

	private void UpdateSignUpTime(TimeSpan remainder)
	{
		signUpTime.text = RoundTimeSpan.ToRoundTimeSpan(remainder);
	}
	
    private void SetWaitingOwner()
    {
        signUpParent.SetActive(false);
        blockedParent.SetActive(false);
        waitingOwnerParent.SetActive(true);
    }

    private void SetRegistered()
	{
		signUpParent.SetActive(true);
		blockedParent.SetActive(false);
        waitingOwnerParent.SetActive(false);

		signUpButton.gameObject.SetActive(false);

		foreach(UILabel label in signedInLabel)
		{
			label.gameObject.SetActive(true);
		}

		UpdatePhotos();
	}

	private void SetSignUp()
	{
		signUpParent.SetActive(true);
		blockedParent.SetActive(false);
        waitingOwnerParent.SetActive(false);
		
		signUpButton.gameObject.SetActive(true);
		
		foreach(UILabel label in signedInLabel)
		{
			label.gameObject.SetActive(false);
		}

		// A free tournament shows no price.
		if(tournament.HardCurrencyPrice == 0 && tournament.SoftCurrencyPrice == 0)
		{
			priceLabel.gameObject.SetActive(false);
			priceLabelStroke.gameObject.SetActive(false);
		}
		else
		{
			priceLabel.gameObject.SetActive(true);
			priceLabelStroke.gameObject.SetActive(true);

			string prefix = string.Empty;
			string price = string.Empty;
			string currency = string.Empty;

			// A hard price wins, so only one currency is shown; a hard price of 5 with a soft
			// price of 100 shows "5 ²".
			if(tournament.HardCurrencyPrice > 0)
			{
				// The NGUI colour prefix marks an amount the player cannot afford. "[FFFFFF]"
				// resets the colour before the symbol.
				if(PlayerData.HardCurrency < tournament.HardCurrencyPrice) prefix = "[BB3D13]";
				price = tournament.HardCurrencyPrice.ToString();
				currency = "²";
			}
			else
			{
				if(PlayerData.SoftCurrency < tournament.SoftCurrencyPrice) prefix = "[BB3D13]";
				price = tournament.SoftCurrencyPrice.ToString();
				currency = "¹";
			}

			// For example, a hard price of 20 with 10 owned gives "[BB3D13]20[FFFFFF] ²". The
			// stroke label gets "20 ²" with no colour tags.
			priceLabel.text = prefix + price + "[FFFFFF] " + currency;
			priceLabelStroke.text = price + " " + currency;
		}

		if(appliedTournament == null)
		{
			// Five player places; the frame and photo arrays need at least five entries.
			for(int i = 0; i < 5; i++)
			{
				playerFrames[i].gameObject.SetActive(false);
				playerPhotos[i].gameObject.SetActive(false);
			}
		}
		else
		{
			UpdatePhotos();
		}
	}

	private void UpdatePhotos()
	{
		for(int i = 0; i < 5; i++)
		{
			// Places beyond the member count are left as they were.
			bool member = appliedTournament.MemberNames.Count > i;

			if(!member) continue;

			playerFrames[i].gameObject.SetActive(true);

			// Without the player's own Facebook ID, frames show but no photos are looked up.
			if(string.IsNullOrEmpty(SessionManager.FacebookID)) continue;

			string facebookLink = null;

			string memberName = appliedTournament.MemberNames[i];
			// The player's own entry uses the session's Facebook ID. Others come from the guild's
			// member info and are skipped if not found.
			if(memberName == SessionManager.PlayerID)
			{
				facebookLink = SessionManager.FacebookID;
			}
			else
			{
				GameData.GuildMemberInfo memberInfo = GuildData.PlayerGuildInfo.MembersInfo.Find(m => m.ID == memberName);
				if(memberInfo != null)
				{
					facebookLink = memberInfo.FacebookLink;
				}
			}

			if(string.IsNullOrEmpty(facebookLink)) continue;

			// Only pictures already in MyFBPictures are used; a missing or empty one keeps the
			// default icon.
			FacebookController.FacebookPictureItem item = FacebookController.Instance.MyFBPictures.Find(f => f.facebookLink == facebookLink);

			if(item == null || item.photo == null) continue;

			// The photo replaces the default icon in this place.
			playerIcons[i].gameObject.SetActive(false);
			playerPhotos[i].gameObject.SetActive(true);
			playerPhotos[i].mainTexture = item.photo;
		}
	}

    private void SignUp()
    {
        // Hard currency is checked first. The up-sell gets the shortfall, so a price of 30 with 12
        // owned asks for 18 hard and 0 soft.
        if (PlayerData.HardCurrency < tournament.HardCurrencyPrice)
        {
            UIUpSellPopUp.Instance.SetAndOpen(tournament.HardCurrencyPrice - PlayerData.HardCurrency, 0);
        }
        else if (PlayerData.SoftCurrency < tournament.SoftCurrencyPrice)
        {
            UIUpSellPopUp.Instance.SetAndOpen(0, tournament.SoftCurrencyPrice - PlayerData.SoftCurrency);
        }
        else
        {
            // The tab shows its loader and hides every slot. The callback ends the wait whether or
            // not it succeeded, and the tab then rebuilds from GuildData.Tournaments, which may
            // refill this card.
            uiTournamentSignUp.StartWaitingTournamentChanges();
            GuildData.ApplyToTournament(tournament, delegate(bool success)
            {
                uiTournamentSignUp.StopWaitingTournamentChanges();
            });
        }
    }
}
