/*
 * Pre-match screen that requests a new match of the chosen type, shows both crests and the
 * player's signature move slots, and then starts the match. Open sends the request and fills the
 * slots. MatchData events then either reveal the rival and enable kick-off, or report a failure
 * and return to the club scene. Slot clicks open the signature move popup, which calls back
 * through SigMoveSelected, and the chosen moves are written to UIGameData.SelectedSignatureMoves.
 * KickOff starts the match with those moves, and OnKickOff is raised once the server confirms the
 * start.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIKickOffScreen : UIScreen
{
	#region members

	public TweenScale signatureMovesPopup;
	public UITalentPoints playerStats;
	public UITalentPoints opponentStats;
	public UILabel playerTeamLabel;
	public UILabel opponentTeamLabel;
	
	public GameObject kickOffButton;
	public GameObject scoutButton;
	
	public List<UISprite> sigMoves;
	public List<UISprite> icons;
	public List<UILabel> unlockLevels;
	public UIShieldBuilder myShield;
	public UIShieldBuilder opponentShield;
	
	bool opponentFound = false;
	
	/// <summary>
	/// Slot sprites are compared against these names: a slot showing emptyAssetName is free, and
	/// any other sprite on an unlocked slot is a chosen move's icon.
	/// </summary>
	string emptyAssetName = "prematch_new_signatureMovesSlot_common";
	string lockedAssetName = "prematch_new_signatureMovesSlot_locked";
	string fameStarAssetname = "prematch_new_requiredLevel";
	string plusAssetName = "prematch_new_btAddSlot";
	
	/// <summary>
	/// Zero-based index of the last clicked slot; SigMoveSelected places the new icon there.
	/// </summary>
	int clickedSigMove;
	
	List<GameData.SignatureMove> selectedSigMoves = new List<GameData.SignatureMove>();
	UISignatureMovePopup sigMovePopup;
	/// <summary>
	/// Raised from OnStartMatchSuccess when the server confirms the match start.
	/// </summary>
	public static event Action OnKickOff;
	#endregion
	
	#region Unity methods

	protected override void Awake ()
	{
		base.Awake ();
		
		// All three handlers are removed in OnDestroy.
		MatchData.OnNewMatchSuccess += OnNewMatchSuccess;
		MatchData.OnNewMatchError += OnNewMatchError;
		MatchData.OnStartMatchSuccess += OnStartMatchSuccess;
		
		sigMovePopup = signatureMovesPopup.GetComponent<UISignatureMovePopup>();
	}

	void OnDestroy()
	{
		MatchData.OnNewMatchSuccess -= OnNewMatchSuccess;
		MatchData.OnNewMatchError -= OnNewMatchError;
		MatchData.OnStartMatchSuccess -= OnStartMatchSuccess;
	}
	
	protected override void Update ()
	{
		//Em vez de falar com o rest kit cada frame, esperar uma resposta antes de fazer nova request.
		if (UIWaitingServerPopup.IsOpen)
			return;
		// The first Escape closes an open popup. Otherwise it sets backPressed, which makes later
		// presses ignored, and loads the club.
		if (Input.GetKeyDown(KeyCode.Escape) && !backPressed && IsOpen)
		{
			if (UIPopupProxy.Instance.Popup.IsOpen)
				UIPopupProxy.Instance.Popup.Close();
			else
			{
				backPressed = true;
				UILoadingPopup.LoadClub();
			}
		}
	}
	#endregion
	
	#region public methods
	
	public override void Open ()
	{
		
		playerStats.TalentPoints = PlayerData.TotalTalentPoints;
		// The rival's talent points stay hidden until ScoutButton runs.
		opponentStats.TalentPoints = null;
		selectedSigMoves = UIGameData.SelectedSignatureMoves;

		// The loading popup appears only if no match response arrives within half a second; both
		// response handlers cancel this call.
		Invoke("WaitServerResponse", 0.5f);

		scoutButton.SetActive(false);
		
		playerTeamLabel.text = SessionManager.PlayerName;
		myShield.CrestColor1 = PlayerData.Avatar.uniformColor1;
		myShield.CrestColor2 = PlayerData.Avatar.uniformColor2;
		myShield.CrestColor3 = PlayerData.Avatar.uniformColor3;
		myShield.CrestPattern = PlayerData.Avatar.shieldShape;

		// Enabled only in OnNewMatchSuccess.
		kickOffButton.SetActive(false);
		
		if (UIGameData.MatchType == MatchType.OfflineMatch)
		{
			// The next offline rival is the cup team at the index given by the current victory
			// count.
			MatchData.NewOfflineMatch(OfflineData.CurrentCup.Teams[OfflineData.CurrentCup.Victories].Name,
			                          OfflineData.CurrentCup.Teams[OfflineData.CurrentCup.Victories].Talents);
		}
		else if (UIGameData.MatchType == MatchType.RandomMatch)
		{
			MatchData.NewOnlineMatch();
		}
		else if (UIGameData.MatchType == MatchType.FriendMatch)
		{
			MatchData.NewFriendMatch();
		}
		
		List<int> fameSlotsLockedLevels = new List<int>();
		
		// Collects, in FameUps order, the fame values above the player's that unlock slots. Each
		// locked slot takes the next one in turn.
		foreach(GameData.FameUp fu in ParametersData.FameUps.FindAll(delegate(GameData.FameUp f) { return f.SignatureMoveSlotsUnlocked > 0;}))
		{
			if (fu.Fame > PlayerData.Fame)
				fameSlotsLockedLevels.Add(fu.Fame);
		}
		
		// Example: with 4 slots, 2 unlocked and pending fame values 5 and 8, slots 0 and 1 are
		// empty, slot 2 shows 5 and slot 3 shows 8. Any further locked slots would show the plus
		// icon.
		for (int j = 0; j < sigMoves.Count; j++)
		{
			if (j < PlayerData.SignatureMoveSlotsUnlocked)
			{
				sigMoves[j].spriteName = emptyAssetName;
				icons[j].enabled = false;
				unlockLevels[j].text = string.Empty;
			}
			else
			{
				if (fameSlotsLockedLevels.Count > 0)
				{
					sigMoves[j].spriteName = lockedAssetName;
					icons[j].enabled = true;
					icons[j].spriteName = fameStarAssetname;
					unlockLevels[j].text = fameSlotsLockedLevels[0].ToString();
					fameSlotsLockedLevels.RemoveAt(0);
				}
				else
				{
					sigMoves[j].spriteName = lockedAssetName;
					icons[j].enabled = true;
					icons[j].spriteName = plusAssetName;
					unlockLevels[j].text = string.Empty;
				}
			}
		}
		
		// Earlier choices fill the first slots, replacing the empty sprite with each move's icon.
		for (int j = 0; j < selectedSigMoves.Count; j++)
		{
			sigMoves[j].spriteName = selectedSigMoves[j].IconName;
		}

		// If the match tutorial is not completed, the screen opens now; otherwise it waits for
		// OnNewMatchSuccess to open.
		if (!UIGameData.MatchTutorialCompleted())
		{
			base.Open ();
		}
	}
				
	#endregion

	#region private methods

	void KickOff()
	{
		// Hiding the button keeps a second press from sending another start request.
		kickOffButton.SetActive(false);
		MatchData.StartMatch(selectedSigMoves);
	}
	
	void OnNewMatchSuccess()
	{
		opponentFound = true;
		kickOffButton.SetActive(true);
		opponentTeamLabel.text = MatchData.RivalName;
		
		PlayerData.AvatarData avatarData = MatchData.GetController().GetRivalBaseAvatar();
		opponentShield.CrestColor1 = avatarData.uniformColor1;
		opponentShield.CrestColor2 = avatarData.uniformColor2;
		opponentShield.CrestColor3 = avatarData.uniformColor3;
		opponentShield.CrestPattern = avatarData.shieldShape;
		
		// Cancels the delayed loading popup if it has not appeared yet, and hides it if it has.
		CancelInvoke("WaitServerResponse");
		WaitingServerPopupProxy.Instance.WaitingServerPopup.HideLoading();
		if (UIGameData.MatchTutorialCompleted())
		{
			base.Open();
		}
	}
	
	void OnNewMatchError()
	{
		CancelInvoke("WaitServerResponse");
		WaitingServerPopupProxy.Instance.WaitingServerPopup.HideLoading();
		// Once the player confirms the message, the Club scene is loaded.
		UIPopupProxy.Instance.Popup.ShowMessage("warningPopupNoOpponent", true, () =>
		                                        {
			UnityEngine.Application.LoadLevel("Club");
		});
	}
	
	void OnStartMatchSuccess()
	{
		if(OnKickOff != null)
			OnKickOff();
	}
	
	void ScoutButton()
	{
		if(!opponentFound)
			return;
		
		opponentStats.TalentPoints = MatchData.RivalTalentPoints;
	}
	
	public void SigMoveSelected(GameData.SignatureMove sigMoveSelected)
	{
		selectedSigMoves.Add(sigMoveSelected);
		// Writing the list back keeps the choices for the next Open, which reads them from
		// UIGameData.
		UIGameData.SelectedSignatureMoves = selectedSigMoves;
		
		sigMoves[clickedSigMove].spriteName = sigMoveSelected.IconName;
	}
	
	void SigMoveClicked(GameObject btn)
	{
		// Slot names carry a 1-based number, so "SigMove3" maps to slot 2. Clicks on locked slots
		// do nothing.
		clickedSigMove = int.Parse(btn.name.Replace("SigMove", string.Empty)) - 1;
		
		if (clickedSigMove < PlayerData.SignatureMoveSlotsUnlocked)
		{
			if (sigMoves[clickedSigMove].spriteName == emptyAssetName)
			{
				sigMovePopup.Open();
				
				sigMovePopup.UpdateAvailableSigMoves();
			}
			else
			{
				// The chosen move is found by matching its IconName to the slot's sprite name and
				// removed, and the slot is reset to empty. The popup's list is refreshed
				// afterwards.
				selectedSigMoves.Remove(selectedSigMoves.Find(delegate(GameData.SignatureMove s) { return s.IconName == sigMoves[clickedSigMove].spriteName;}));
				
				UIGameData.SelectedSignatureMoves = selectedSigMoves;
				sigMoves[clickedSigMove].spriteName = emptyAssetName;
				
				sigMovePopup.UpdateAvailableSigMoves();
			}
		}
	}

	void WaitServerResponse()
	{
		WaitingServerPopupProxy.Instance.WaitingServerPopup.ShowLoading(Localization.Localize("waitingServerPopupFinding"));
	}

	#endregion
}
