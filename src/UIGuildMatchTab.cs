/*
 * Drives a guild-versus-guild match screen. It picks which scheduled match to show, fills both
 * teams' names, crests, members and talent totals, and plays the match back over time on a
 * progress slider with event markers and a running score. GuildData.OnMatchesUpdated feeds
 * HandleOnMatchesUpdated, which sorts the matches and chooses currentMatch. UpdateMatch then
 * redraws the static parts, while Update redraws the clock, markers and score every frame from
 * GameTime. Before kickoff the local player can equip a signature move and three boosters and can
 * buy scouting; each edit goes through GuildData or Server, is mirrored into the local match data,
 * and sets skipUpdate so the next refresh is ignored once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameData;

/// <summary>
/// The index fields currentMatch, nextMatch and lastMatch point into the date-sorted guildMatches
/// list, with -1 meaning none. Most click handlers read guildMatches[currentMatch] and need a match
/// to be selected. While the tutorial is incomplete, a single tutorial match replaces the real list
/// and several handlers take a shorter tutorial path.
/// </summary>
public class UIGuildMatchTab : UITab {
	
	/// <summary>
	/// Seconds that must remain before the effective kickoff (match date plus timeToAddInMatchTime)
	/// for boosters and signature moves to be changed. It is also the point where the countdown
	/// label switches to the plain starting text.
	/// </summary>
	private const float minTimeToEquipItems = 60;
	
	/// <summary>
	/// Delay in seconds added to each match date before play is shown as started, so the live
	/// clock, the equip window and the end of the live state all count from Date plus 15 seconds.
	/// </summary>
	private const float timeToAddInMatchTime = 15;

	public GameObject maskBg;

	/// <summary>
	/// Length in seconds of the on-screen playback. Elapsed time divided by this gives the slider
	/// fraction, so with 120 a match that is 60 seconds in shows 0.5.
	/// </summary>
	public int matchProgressTime = 120;

	/// <summary>
	/// Inventory count labels for each talent, indexed by booster type position 0 to 3. The label
	/// text also serves as the stock count: UpdateBoostersButtons parses it, and the select and
	/// unselect handlers change it by one.
	/// </summary>
	public UILabel[] attackBoosters;
	public UILabel[] defenseBoosters;
	public UILabel[] techniqueBoosters;
	public UILabel[] speedBoosters;
	
	/// <summary>
	/// Buttons paired index for index with the count labels above; a button is enabled only while
	/// its count is above zero.
	/// </summary>
	public Collider[] attackButtons;
	public Collider[] defenseButtons;
	public Collider[] techniqueButtons;
	public Collider[] speedButtons;

	/// <summary>
	/// Row widgets filled from the member lists, with row i showing members[i]; the booster
	/// handlers rely on this when they write back by row index.
	/// </summary>
	public UIGuildMatchMember[] myGuildMembers;
	public UIGuildMatchMember[] opponentGuildMembers;

	public UILabel myGuildName;
	public UILabel opponentGuildName;

	public UILabel myScore;
	public UILabel opponentScore;

	public UIShieldBuilder myShield;
	public UIShieldBuilder opponentShield;

	public UISlider progressSlider;
	public GameObject clock;

	public UILabel dateLabel;

	public UILabel[] tournamentNameLabel;

	public UILabel[] myAttack;
	public UILabel[] myDefense;
	public UILabel[] myTechnique;
	public UILabel[] mySpeed;

	public GameObject myAttackUp;
	public GameObject myDefenseUp;
	public GameObject myTechniqueUp;
	public GameObject mySpeedUp;

	public UILabel[] opponentAttack;
	public UILabel[] opponentDefense;
	public UILabel[] opponentTechnique;
	public UILabel[] opponentSpeed;

	public GameObject opponentAttackUp;
	public GameObject opponentDefenseUp;
	public GameObject opponentTechniqueUp;
	public GameObject opponentSpeedUp;

	public UILabel[] noMatchesFoundLabel;
	public GameObject currentMatchContent;

	public GameObject prevMatchButton;
	public GameObject nextMatchButton;

	/// <summary>
	/// Indices into guildMatches, -1 when unset: currentMatch is the one on screen, lastMatch the
	/// latest that has already begun, and nextMatch the earliest still ahead.
	/// </summary>
	private int currentMatch = -1;
	private int nextMatch = -1;
	private int lastMatch = -1;

	/// <summary>
	/// Length of the match timeline in game minutes. UpdateMatch resets it to 90 and raises it to
	/// the latest event time, and it scales both the clock label and the marker positions.
	/// </summary>
	private int minutes = 90;

	public GameObject matchEventPrefab;

	public TweenPosition boosterScreenTween;
	public UIGuildSignatureMoves signatureMovesPopup;
	public UIScoutPopUp scoutPopUp;
	public GameObject scoutButton;
	
	/// <summary>
	/// Booster slot 0 to 2 that was last clicked; SelectBooster and UnselectBooster use it to know
	/// which slot to write.
	/// </summary>
	private int selectedBooster;

	/// <summary>
	/// Boosters picked in this tab for each slot, kept so UnselectBooster can return exactly that
	/// booster to its count label. HandleOnMatchesUpdated clears them whenever it rebuilds the
	/// list.
	/// </summary>
	private GameData.Booster[] slotBoosters = new GameData.Booster[3];

	/// <summary>
	/// Pool of event marker objects under the slider. It grows to the largest event count seen and
	/// is reused; extra markers stay hidden.
	/// </summary>
	private List<GameObject> currentEvents;

	private List<GuildMatch> guildMatches;

	private GuildInfo myGuildInfo;

	/// <summary>
	/// Set just before local edits are sent through GuildData. The next HandleOnMatchesUpdated call
	/// then clears it and returns without rebuilding, which keeps the current selection and slot
	/// records.
	/// </summary>
	private bool skipUpdate = false;

	/// <summary>
	/// True while more than minTimeToEquipItems seconds remain until Date plus 15 s. Example: a
	/// match at 12:00:00 has an effective start of 12:00:15. At 11:58:00 that leaves 135 s, so
	/// true; at 11:59:20 only 55 s remain, so false.
	/// </summary>
	private bool CanEquipItems { get { return (guildMatches[currentMatch].Date.AddSeconds (timeToAddInMatchTime) - GameTime.Date).TotalSeconds > minTimeToEquipItems; } }

	/// <summary>
	/// Subscribes to match list updates for the object's lifetime; OnDestroy removes the same
	/// handler.
	/// </summary>
	private void Awake () {
		GuildData.OnMatchesUpdated += HandleOnMatchesUpdated;
	}

	/// <summary>
	/// Rebuilds from a fresh match set and picks what to show. After the ascending sort, lastMatch
	/// ends as the latest match already past and nextMatch as the earliest still ahead.
	/// </summary>
	private void HandleOnMatchesUpdated (List<GameData.GuildMatch> matches) {
		if (skipUpdate) {
			skipUpdate = false;
			return;
		}
		// Clearing the slot records and reloading the inventory counts means boosters chosen
		// before this point are no longer tracked for return to their labels.
		guildMatches = null;
		currentMatch = -1;
		nextMatch = -1;
		lastMatch = -1;
		slotBoosters[0] = null;
		slotBoosters[1] = null;
		slotBoosters[2] = null;
		UpdateAllBoosters ();
		bool savedNextMatch = nextMatch != -1;
        // Sorting ascending lets the loop keep overwriting lastMatch, so it finishes on the last
        // past index.
        guildMatches = matches.OrderBy(m => m.Date).ToList();
		for (int i = 0; i < guildMatches.Count; i++) {
			DateTime date = GameTime.Date;
			if (guildMatches[i].Date < date) {
				lastMatch = i;
			} else {
				if (nextMatch == -1 || guildMatches[i].Date < guildMatches[nextMatch].Date) {
					nextMatch = i;
				}
			}
		}
		// A match that began less than matchProgressTime plus 15 seconds ago is still playing and
		// takes the screen. Example with matches at 10:00, 12:00 and 14:00: at 12:01 the 12:00
		// match is 60 s old, under 135, so it is shown live. At 12:10 it is 600 s old, and the
		// 14:00 match is chosen below instead.
		if (lastMatch != -1) {
			TimeSpan timeSpan = GameTime.Date - guildMatches[lastMatch].Date;
			if (timeSpan.TotalSeconds < matchProgressTime + timeToAddInMatchTime) {
				currentMatch = lastMatch;
				UpdateMatch ();
				return;
			} else {
				if (currentMatch == -1) {
					currentMatch = lastMatch;
				}
			}
		}
		// An upcoming match replaces a finished one unless savedNextMatch is set. With nothing
		// upcoming, the latest finished match stays. With no matches at all, currentMatch stays -1
		// and UpdateMatch shows the empty state.
		if (nextMatch != -1 && !savedNextMatch) {
			currentMatch = nextMatch;
		}
		UpdateMatch ();
	}
	
	/// <summary>
	/// Shows the tab, reloads the booster counts and chooses the data source depending on tutorial
	/// progress.
	/// </summary>
	public override void Open() {
		maskBg.SetActive (true);
		base.Open();
		UpdateAllBoosters();
		
		// Tutorial path: the list holds only the tutorial match, and the local player is added to
		// its side A. The match is moved a day ahead so it counts as not started, and the scout
		// popup is forced open with a scoutHC of 0 and hiding disabled.
		if (!UIGameData.DreamTeamTutorialCompleted()) {
			GuildMatch match = TutorialManager.Instance.tutorialMatch;
			guildMatches = new List<GuildMatch>();
			guildMatches.Add(match);
			GameData.GuildMatch.Member playerMember = new GameData.GuildMatch.Member();
			playerMember.ID = SessionManager.PlayerID;
			playerMember.Name = SessionManager.PlayerName;
			TutorialManager.Instance.tutorialMatch.GuildAMembers.Add(playerMember);
			TutorialManager.Instance.tutorialMatch.Date = GameTime.Date.AddHours(24);
			currentMatch = 0;
			scoutPopUp.gameObject.SetActive(true);
			scoutPopUp.canHide = false;
			scoutPopUp.scoutHC = 0;
			scoutPopUp.Open();
			DreamTeamTutorial dreamTeamTutorial = TutorialManager.Instance.GetTutorial().GetComponentInChildren<DreamTeamTutorial>();
			dreamTeamTutorial.NextStep();
			// The tutorial's guild stands in as the viewer's guild, so the name comparisons in the
			// fill and score code resolve against it.
			myGuildInfo = TutorialManager.Instance.r10Guild;
			UpdateMatch();
		} else {
			myGuildInfo = GuildData.PlayerGuildInfo;
			HandleOnMatchesUpdated(GuildData.Matches);
		}
	}
	
	public override void Close() {
		base.Close();
	}
	
	/// <summary>
	/// Tutorial-only flag set by SelectBooster. While it is false the tutorial clock shows the
	/// starting text, and it is cleared when playback reaches the end.
	/// </summary>
	private bool tutorialMatchStarted = false;
	
	/// <summary>
	/// Redraws the clock, event markers, scores and slider every frame. The slider is reset to 0
	/// first, and only the playing branches set it again.
	/// </summary>
	private void Update () {
		progressSlider.sliderValue = 0;
		// Tutorial playback counts from the match date itself, with no 15 s delay, and fills the
		// slider over 10 seconds. Five seconds after start gives 0.5, which with minutes at 90
		// shows as 45'.
		if (!UIGameData.DreamTeamTutorialCompleted()) {
			GuildMatch guildMatch = guildMatches[0];
			if (!tutorialMatchStarted) {
				dateLabel.text = Localization.Localize("matchStarting");
			} else {
				int numGoalsA = 0;
				int numGoalsB = 0;
				if (currentEvents == null) {
					currentEvents = new List<GameObject>();
				}
				// Markers are created on demand, parked far from the slider and hidden until the
				// loop below places them.
				while (currentEvents.Count < guildMatch.MatchEvents.Events.Count) {
					GameObject newEvent = (GameObject)Instantiate(matchEventPrefab);
					newEvent.transform.parent = progressSlider.transform;
					newEvent.transform.localScale = Vector3.one;
					newEvent.transform.localPosition = new Vector3(10000, 10000, 10000);
					newEvent.SetActive(false);
					currentEvents.Add(newEvent);
				}
				for (int i = 0; i < currentEvents.Count; i++) {
					currentEvents[i].SetActive(false);
				}
				// Counts from the date that SelectBooster set to the moment tutorial play began.
				TimeSpan matchTime = GameTime.Date - guildMatch.Date;
				
				float percentage = 1;
				if (matchTime.TotalSeconds > matchProgressTime)  {
					dateLabel.text = Localization.Localize("guildMatchFinishedTime").Replace("#value", RoundTimeSpan.ToRoundTimeSpan(matchTime));
				} else {
					float totalSeconds = (float)matchTime.TotalSeconds;
					percentage = Mathf.Min(totalSeconds / 10f, 1);
					dateLabel.text = ((int)(percentage * minutes)).ToString() + "'";
				}
				for (int i = 0; i < guildMatch.MatchEvents.Events.Count; i++) {
					GameData.GuildMatchEventData.Event matchEvent = guildMatch.MatchEvents.Events[i];
					// Events must come in ascending EventTime, because the first one past the
					// current minute plus one ends the loop. At 0.5 of a 90-minute timeline,
					// events up to minute 46 are drawn.
					if (matchEvent.EventTime > (int)(minutes * percentage + 1)) {
						break;
					}
					currentEvents[i].SetActive(true);
					currentEvents[i].transform.localPosition = new Vector3(824f * matchEvent.EventTime / minutes, 0, -1f);
					UISprite resultIcon = currentEvents[i].transform.FindChild("EventIcon").GetComponent<UISprite>();
					if (resultIcon != null) {
						// Goals get the goal icon and results 0 and 4 get the signature move icon;
						// any other event keeps its marker without an icon.
						if (matchEvent.Result == 0 || matchEvent.Result == 4 || matchEvent.Goal) {
							resultIcon.gameObject.SetActive(true);
							resultIcon.spriteName = matchEvent.Goal ? "dreamTeam_preMatch_iconGoal" : "dreamTeam_preMatch_iconSignatureMove";
							resultIcon.CreatePanel();
						} else {
							resultIcon.gameObject.SetActive(false);
						}
					}
					// numGoalsA counts goals for the viewer's guild on whichever side it plays,
					// and numGoalsB counts the opponent's, matching the my and opponent score
					// labels.
					if (matchEvent.Goal) {
						if (matchEvent.GuildAGoal) {
							if (myGuildInfo.Name == guildMatch.GuildAName) {
								numGoalsA++;
							} else {
								numGoalsB++;
							}
						} else {
							if (myGuildInfo.Name == guildMatch.GuildBName) {
								numGoalsA++;
							} else {
								numGoalsB++;
							}
						}
					}
				}
				myScore.text = numGoalsA.ToString();
				opponentScore.text = numGoalsB.ToString();
				progressSlider.sliderValue = percentage;
				// Reaching the end stops tutorial playback and opens the reward popup.
				if (percentage >= 1) {
					tutorialMatchStarted = false;
					UIGuildRewardPopUp.Instance.Open();
				}
			}
		} else {
			// Live path: kickoff is Date plus timeToAddInMatchTime, and nothing is drawn while no
			// match is selected.
			if (currentMatch != -1) {
				GuildMatch guildMatch = guildMatches[currentMatch];
				DateTime matchDate = guildMatch.Date.AddSeconds (timeToAddInMatchTime);
				DateTime dateNow = GameTime.Date;
				
				int numGoalsA = 0;
				int numGoalsB = 0;
				if (currentEvents == null) {
					currentEvents = new List<GameObject>();
				}
				while (currentEvents.Count < guildMatch.MatchEvents.Events.Count) {
					GameObject newEvent = (GameObject)Instantiate(matchEventPrefab);
					newEvent.transform.parent = progressSlider.transform;
					newEvent.transform.localScale = Vector3.one;
					newEvent.transform.localPosition = new Vector3(10000, 10000, 10000);
					newEvent.SetActive(false);
					currentEvents.Add(newEvent);
				}
				for (int i = 0; i < currentEvents.Count; i++) {
					currentEvents[i].SetActive(false);
				}
				// Once kickoff has passed, all pre-match interaction is shut: the scout popup and
				// button, the signature move popup and the booster list.
				if (matchDate < dateNow) {
					if (scoutPopUp.IsOpen) {
						scoutPopUp.Close();
					}
					scoutButton.SetActive(false);
					if (signatureMovesPopup.IsOpen) {
						signatureMovesPopup.CloseSigMovePopup();
					}
					//Close booster list
					if (!boosterScreenTween.enabled) {
						// The list is toggled only when it is not animating and sits at a local x
						// below 50, which this code treats as the open position.
						if (boosterScreenTween.transform.localPosition.x < 50f) {
							boosterScreenTween.Toggle ();
						}
					}
					TimeSpan matchTime = dateNow - matchDate;
					
					float percentage = 1;
					// After matchProgressTime seconds the label shows how long ago the match
					// finished, and the slider stays full.
					if (matchTime.TotalSeconds > matchProgressTime)  {
						dateLabel.text = Localization.Localize("guildMatchFinishedTime").Replace("#value", RoundTimeSpan.ToRoundTimeSpan(matchTime));
					} else {
						float totalSeconds = (float)matchTime.TotalSeconds;
						// Example: 60 s after kickoff of a 120 s playback gives 0.5, shown as 45'
						// on a 90-minute timeline. A marker at minute 45 then sits at x = 824 * 45
						// / 90 = 412.
						percentage = Mathf.Min(totalSeconds / matchProgressTime, 1);
						dateLabel.text = ((int)(percentage * minutes)).ToString() + "'";
					}
					for (int i = 0; i < guildMatch.MatchEvents.Events.Count; i++) {
						GameData.GuildMatchEventData.Event matchEvent = guildMatch.MatchEvents.Events[i];
						if (matchEvent.EventTime > (int)(minutes * percentage + 1)) {
							break;
						}
						currentEvents[i].SetActive(true);
						currentEvents[i].transform.localPosition = new Vector3((824f * matchEvent.EventTime) / minutes, 0, -1f);
						UISprite resultIcon = currentEvents[i].transform.FindChild("EventIcon").GetComponent<UISprite>();
						if (matchEvent.Result == 0 || matchEvent.Result == 4 || matchEvent.Goal) {
							resultIcon.gameObject.SetActive (true);
							resultIcon.spriteName = matchEvent.Goal ? "dreamTeam_preMatch_iconGoal" : "dreamTeam_preMatch_iconSignatureMove";
							resultIcon.CreatePanel();
						} else {
							resultIcon.gameObject.SetActive (false);
						}
						if (matchEvent.Goal) {
							if (matchEvent.GuildAGoal) {
								if (myGuildInfo.Name == guildMatch.GuildAName) {
									numGoalsA++;
								} else {
									numGoalsB++;
								}
							} else {
								if (myGuildInfo.Name == guildMatch.GuildBName) {
									numGoalsA++;
								} else {
									numGoalsB++;
								}
							}
						}
					}
					progressSlider.sliderValue = percentage;
				} else {
					// Before kickoff both score labels get 0. The label counts down while more
					// than minTimeToEquipItems seconds remain, then switches to the starting text
					// for the final minute.
					TimeSpan addedTimeBeforeMatch = matchDate - dateNow;
					int timeInSeconds = (int)addedTimeBeforeMatch.TotalSeconds; //How many seconds are left
					if (timeInSeconds > minTimeToEquipItems) {
						dateLabel.text = Localization.Localize("matchStartingCountdown").Replace("#value", RoundTimeSpan.ToRoundTimeSpan(addedTimeBeforeMatch));
					} else {
						dateLabel.text = Localization.Localize("matchStarting");
					}
					
				}
				myScore.text = numGoalsA.ToString();
				opponentScore.text = numGoalsB.ToString();
			}
		}
	}
	
	private void OnDestroy () {
		GuildData.OnMatchesUpdated -= HandleOnMatchesUpdated;
	}
	
	/// <summary>
	/// Redraws the static part of the selected match: the empty state, navigation, tournament name,
	/// scouting state and both teams. It also sets up the marker pool and timeline length that
	/// Update uses.
	/// </summary>
	public void UpdateMatch () {
		// Falls back to the player's guild when opening the tab did not set one.
		if (myGuildInfo == null) {
			myGuildInfo = GuildData.PlayerGuildInfo;
		}
		if (currentMatch == -1) {
			foreach (UILabel noMatchesLbl in noMatchesFoundLabel) {
				noMatchesLbl.gameObject.SetActive(true);
			}
			currentMatchContent.SetActive(false);
			prevMatchButton.SetActive(false);
			nextMatchButton.SetActive(false);
			return;
		} else {
			foreach (UILabel noMatchesLbl in noMatchesFoundLabel) {
				noMatchesLbl.gameObject.SetActive(false);
			}
			currentMatchContent.SetActive(true);
		}
		// The navigation buttons follow the same index bounds that GoToPrevMatch and GoToNextMatch
		// enforce.
		if (currentMatch < (guildMatches.Count - 1)) {
			nextMatchButton.SetActive(true);
		} else {
			nextMatchButton.SetActive(false);
		}
		if (currentMatch == 0) {
			prevMatchButton.SetActive(false);
		} else {
			prevMatchButton.SetActive(true);
		}
		
		if (currentMatch >= guildMatches.Count) {
			return;
		}
		GuildMatch guildMatch = guildMatches[currentMatch];
		GuildTournament tournament = guildMatch.Tournament;
		string tournamentName = string.Empty;
		
		if (tournament != null) {
			tournamentName =  tournament.Description;
		}
		foreach (UILabel nameLbl in tournamentNameLabel) {
			nameLbl.text = tournamentName;
		}
		// A match at or past its date counts as scouted, so full rosters show. A future match
		// counts as scouted only when the viewer's own side has its scout flag set. This test uses
		// the raw Date, without the 15 s kickoff delay.
		bool matchScouted = true;
		if (guildMatch.Date > GameTime.Date) {
			matchScouted = false;
			if (!scoutPopUp.IsOpen) {
				scoutButton.SetActive(true);
			}
			if ((guildMatch.GuildAName == myGuildInfo.Name) && guildMatch.GuildAScout) {
				matchScouted = true;
			} else if ((guildMatch.GuildBName == myGuildInfo.Name) && guildMatch.GuildBScout) {
				matchScouted = true;
			}
		}
		if (matchScouted) {
			scoutButton.SetActive(false);
			if (scoutPopUp.IsOpen) {
				scoutPopUp.Close();
			}
		}
		
		// Sides A and B are mapped to mine and opponent by guild name; a name that matches neither
		// falls into the branch that treats side B as mine.
		if (guildMatch.GuildAName == myGuildInfo.Name) {
			FillMyGuild(guildMatch.GuildAName, "0", guildMatch.GuildAShieldShape, guildMatch.GuildAColor1, guildMatch.GuildAColor2, guildMatch.GuildAColor3, guildMatch.GuildATalentPoints, guildMatch.GuildAMembers);
			if (matchScouted) {
				FillOpponentGuild(guildMatch.GuildBName, "0", guildMatch.GuildBShieldShape, guildMatch.GuildBColor1, guildMatch.GuildBColor2, guildMatch.GuildBColor3, guildMatch.GuildBTalentPoints, guildMatch.GuildBMembers);
			} else {
				FillOpponentGuildNoScout(guildMatch.GuildBName, "0", guildMatch.GuildBShieldShape, guildMatch.GuildBColor1, guildMatch.GuildBColor2, guildMatch.GuildBColor3, guildMatch.GuildBTalentPoints, guildMatch.GuildBMembers);
			}
		} else {
			FillMyGuild(guildMatch.GuildBName, "0", guildMatch.GuildBShieldShape, guildMatch.GuildBColor1, guildMatch.GuildBColor2, guildMatch.GuildBColor3, guildMatch.GuildBTalentPoints, guildMatch.GuildBMembers);
			if (matchScouted) {
				FillOpponentGuild(guildMatch.GuildAName, "0", guildMatch.GuildAShieldShape, guildMatch.GuildAColor1, guildMatch.GuildAColor2, guildMatch.GuildAColor3, guildMatch.GuildATalentPoints, guildMatch.GuildAMembers);
			} else {
				FillOpponentGuildNoScout(guildMatch.GuildAName, "0", guildMatch.GuildAShieldShape, guildMatch.GuildAColor1, guildMatch.GuildAColor2, guildMatch.GuildAColor3, guildMatch.GuildATalentPoints, guildMatch.GuildAMembers);
			}
		}
		
		// Growing the pool here makes sure Update finds a marker for every event index of this
		// match.
		if (currentEvents == null) {
			currentEvents = new List<GameObject>();
		}
		while (currentEvents.Count < guildMatch.MatchEvents.Events.Count) {
			GameObject newEvent = (GameObject)Instantiate(matchEventPrefab);
			newEvent.transform.parent = progressSlider.transform;
			newEvent.transform.localScale = Vector3.one;
			newEvent.transform.localPosition = new Vector3(10000, 10000, 10000);
			newEvent.SetActive(false);
			currentEvents.Add(newEvent);
		}
		// The timeline is at least 90 minutes and stretches to the latest event. An event at
		// minute 120 makes minutes 120, and the clock and markers scale to it.
		minutes = 90;
		for (int i = 0; i < guildMatch.MatchEvents.Events.Count; i++) {
			minutes = Math.Max(guildMatch.MatchEvents.Events[i].EventTime, minutes);
		}
	}
	
	/// <summary>
	/// Fills the viewer's team. Talent totals start from the guild's points and add each equipped
	/// booster's bonus to its talent, lighting that talent's up arrow. For example, attack 20 with
	/// boosters of +3 and +5 attack shows 28.
	/// </summary>
	private void FillMyGuild (string name, string score, int shieldShape, Color color1, Color color2, Color color3, TalentPoints talentPoints, List<GameData.GuildMatch.Member> members) {
		myGuildName.text = name;
		myScore.text = score;
		myShield.CrestPattern = shieldShape;
		myShield.CrestColor1 = color1;
		myShield.CrestColor2 = color2;
		myShield.CrestColor3 = color3;
		int attack = talentPoints.Attack;
		int defense = talentPoints.Defense;
		int technique = talentPoints.Technique;
		int speed = talentPoints.Speed;
		myAttackUp.SetActive(false);
		myDefenseUp.SetActive(false);
		myTechniqueUp.SetActive(false);
		mySpeedUp.SetActive(false);
		// Rows beyond the member count are hidden; earlier rows each show the member at the same
		// index.
		for (int i = 0; i < myGuildMembers.Length; i++) {
			if (i < members.Count) {
				myGuildMembers[i].gameObject.SetActive(true);
				myGuildMembers[i].name.text = members[i].Name;
				UpdateMemberPhoto(myGuildMembers[i], members[i]);
				bool matchNotStarted = (guildMatches[currentMatch].Date > GameTime.Date);
				// Only the local player's row gets the marker. Its slots are clickable and show
				// plus icons only before the match date; every other row is read-only.
				if (members[i].ID == SessionManager.PlayerID) {
					// When the local player has at least one picture of their own, its first photo
					// overrides the result of UpdateMemberPhoto; with no pictures, that result
					// stands.
					if (FacebookController.Instance.MyFBPictures.Count > 0) {
						if (FacebookController.Instance.MyFBPictures[0].photo != null) {
							myGuildMembers[i].fbPhoto.mainTexture = FacebookController.Instance.MyFBPictures[0].photo;
							myGuildMembers[i].fbPhoto.gameObject.SetActive(true);
							myGuildMembers[i].avatar.gameObject.SetActive(false);
						} else {
							myGuildMembers[i].fbPhoto.gameObject.SetActive(false);
							myGuildMembers[i].avatar.gameObject.SetActive(true);
						}
					}
					myGuildMembers[i].playerMarker.SetActive(true);
					if (matchNotStarted) {
						myGuildMembers[i].signatureMovePlusIcon.SetActive(true);
						myGuildMembers[i].boosterPlusIcons[0].SetActive(true);
						myGuildMembers[i].boosterPlusIcons[1].SetActive(true);
						myGuildMembers[i].boosterPlusIcons[2].SetActive(true);
						myGuildMembers[i].signatureMoveObject.GetComponent<Collider>().enabled = true;
						myGuildMembers[i].boosterObjects[0].GetComponent<Collider>().enabled = true;
						myGuildMembers[i].boosterObjects[1].GetComponent<Collider>().enabled = true;
						myGuildMembers[i].boosterObjects[2].GetComponent<Collider>().enabled = true;
					} else {
						myGuildMembers[i].signatureMovePlusIcon.SetActive(false);
						myGuildMembers[i].boosterPlusIcons[0].SetActive(false);
						myGuildMembers[i].boosterPlusIcons[1].SetActive(false);
						myGuildMembers[i].boosterPlusIcons[2].SetActive(false);
						myGuildMembers[i].signatureMoveObject.GetComponent<Collider>().enabled = false;
						myGuildMembers[i].boosterObjects[0].GetComponent<Collider>().enabled = false;
						myGuildMembers[i].boosterObjects[1].GetComponent<Collider>().enabled = false;
						myGuildMembers[i].boosterObjects[2].GetComponent<Collider>().enabled = false;
					}
				} else {
					myGuildMembers[i].signatureMovePlusIcon.SetActive(false);
					myGuildMembers[i].playerMarker.SetActive(false);
					myGuildMembers[i].boosterPlusIcons[0].SetActive(false);
					myGuildMembers[i].boosterPlusIcons[1].SetActive(false);
					myGuildMembers[i].boosterPlusIcons[2].SetActive(false);
					myGuildMembers[i].signatureMoveObject.GetComponent<Collider>().enabled = false;
					myGuildMembers[i].boosterObjects[0].GetComponent<Collider>().enabled = false;
					myGuildMembers[i].boosterObjects[1].GetComponent<Collider>().enabled = false;
					myGuildMembers[i].boosterObjects[2].GetComponent<Collider>().enabled = false;
				}
				if (members[i].SignatureMove != null) {
					myGuildMembers[i].signatureMoveSprite.gameObject.SetActive(true);
					myGuildMembers[i].signatureMoveSprite.spriteName = members[i].SignatureMove.IconName;
				} else {
					myGuildMembers[i].signatureMoveSprite.gameObject.SetActive(false);
				}
				// Three booster slots are read per member, indexed 0 to 2 alike in Boosters,
				// boosterIcons and boosterPlusIcons.
				for (int j = 0; j < 3; j++) {
					if (members[i].Boosters[j] != null) {
						GameData.Booster booster = members[i].Boosters[j];
						myGuildMembers[i].boosterIcons[j].gameObject.SetActive(true);
						myGuildMembers[i].boosterIcons[j].Set(booster, false);
						if (booster.Talent == Talent.Attack) {
							attack += booster.TalentPointsBonus;
							myAttackUp.SetActive(true);
						} else if (booster.Talent == Talent.Defense) {
							defense += booster.TalentPointsBonus;
							myDefenseUp.SetActive(true);
						} else if (booster.Talent == Talent.Technique) {
							technique += booster.TalentPointsBonus;
							myTechniqueUp.SetActive(true);
						} else if (booster.Talent == Talent.Speed) {
							speed += booster.TalentPointsBonus;
							mySpeedUp.SetActive(true);
						}
					} else {
						myGuildMembers[i].boosterIcons[j].gameObject.SetActive(false);
					}
				}
			} else {
				myGuildMembers[i].gameObject.SetActive(false);
			}
		}
		foreach (UILabel attackLbl in myAttack) {
			attackLbl.text = attack.ToString();
		}
		foreach (UILabel defenseLbl in myDefense) {
			defenseLbl.text = defense.ToString();
		}
		foreach (UILabel techniqueLbl in myTechnique) {
			techniqueLbl.text = technique.ToString();
		}
		foreach (UILabel speedLbl in mySpeed) {
			speedLbl.text = speed.ToString();
		}
	}

	/// <summary>
	/// Fills an unscouted opponent. Names become ???, moves and boosters are hidden behind plus
	/// icons, and the talents show only base points, with no booster bonuses and the up arrows off.
	/// </summary>
	private void FillOpponentGuildNoScout (string name, string score, int shieldShape, Color color1, Color color2, Color color3, TalentPoints talentPoints, List<GameData.GuildMatch.Member> members) {
		opponentGuildName.text = name;
		opponentScore.text = score;
		opponentShield.CrestPattern = shieldShape;
		opponentShield.CrestColor1 = color1;
		opponentShield.CrestColor2 = color2;
		opponentShield.CrestColor3 = color3;
		opponentAttackUp.SetActive(false);
		opponentDefenseUp.SetActive(false);
		opponentTechniqueUp.SetActive(false);
		opponentSpeedUp.SetActive(false);
		for (int i = 0; i < opponentGuildMembers.Length; i++) {
			if (i < members.Count) {
				opponentGuildMembers[i].gameObject.SetActive(true);
				opponentGuildMembers[i].name.text = "???";
				opponentGuildMembers[i].playerMarker.SetActive(false);
				opponentGuildMembers[i].signatureMoveSprite.gameObject.SetActive(false);
				opponentGuildMembers[i].signatureMovePlusIcon.gameObject.SetActive(true);
				for (int j = 0; j < 3; j++) {
					opponentGuildMembers[i].boosterIcons[j].gameObject.SetActive(false);
					opponentGuildMembers[i].boosterPlusIcons[j].gameObject.SetActive(true);
				}
				UpdateMemberPhoto(opponentGuildMembers[i], members[i]);
			} else {
				opponentGuildMembers[i].gameObject.SetActive(false);
			}
		}
		foreach (UILabel attackLbl in opponentAttack) {
			attackLbl.text = talentPoints.Attack.ToString();
		}
		foreach (UILabel defenseLbl in opponentDefense) {
			defenseLbl.text = talentPoints.Defense.ToString();
		}
		foreach (UILabel techniqueLbl in opponentTechnique) {
			techniqueLbl.text = talentPoints.Technique.ToString();
		}
		foreach (UILabel speedLbl in opponentSpeed) {
			speedLbl.text = talentPoints.Speed.ToString();
		}
	}

	/// <summary>
	/// Fills a scouted opponent, totalling talents the same way FillMyGuild does but with no player
	/// marker and no clickable slots.
	/// </summary>
	private void FillOpponentGuild (string name, string score, int shieldShape, Color color1, Color color2, Color color3, TalentPoints talentPoints, List<GameData.GuildMatch.Member> members) {
		opponentGuildName.text = name;
		opponentScore.text = score;
		opponentShield.CrestPattern = shieldShape;
		opponentShield.CrestColor1 = color1;
		opponentShield.CrestColor2 = color2;
		opponentShield.CrestColor3 = color3;
		int attack = talentPoints.Attack;
		int defense = talentPoints.Defense;
		int technique = talentPoints.Technique;
		int speed = talentPoints.Speed;
		opponentAttackUp.SetActive(false);
		opponentDefenseUp.SetActive(false);
		opponentTechniqueUp.SetActive(false);
		opponentSpeedUp.SetActive(false);
		for (int i = 0; i < opponentGuildMembers.Length; i++) {
			if (i < members.Count) {
				opponentGuildMembers[i].gameObject.SetActive(true);
				opponentGuildMembers[i].name.text = members[i].Name;
				opponentGuildMembers[i].playerMarker.SetActive(false);
				if (members[i].SignatureMove != null) {
					opponentGuildMembers[i].signatureMoveSprite.gameObject.SetActive(true);
					opponentGuildMembers[i].signatureMoveSprite.spriteName = members[i].SignatureMove.IconName;
				} else {
					opponentGuildMembers[i].signatureMoveSprite.gameObject.SetActive(false);
				}
				opponentGuildMembers[i].signatureMovePlusIcon.gameObject.SetActive(false);
				for (int j = 0; j < 3; j++) {
					opponentGuildMembers[i].boosterPlusIcons[j].gameObject.SetActive(false);
					if (members[i].Boosters[j] != null) {
						GameData.Booster booster = members[i].Boosters[j];
						opponentGuildMembers[i].boosterIcons[j].gameObject.SetActive(true);
						opponentGuildMembers[i].boosterIcons[j].Set(booster, false);
						if (booster.Talent == Talent.Attack) {
							attack += booster.TalentPointsBonus;
							opponentAttackUp.SetActive(true);
						} else if (booster.Talent == Talent.Defense) {
							defense += booster.TalentPointsBonus;
							opponentDefenseUp.SetActive(true);
						} else if (booster.Talent == Talent.Technique) {
							technique += booster.TalentPointsBonus;
							opponentTechniqueUp.SetActive(true);
						} else if (booster.Talent == Talent.Speed) {
							speed += booster.TalentPointsBonus;
							opponentSpeedUp.SetActive(true);
						}
					} else {
						opponentGuildMembers[i].boosterIcons[j].gameObject.SetActive(false);
					}
				}
				UpdateMemberPhoto(opponentGuildMembers[i], members[i]);
			} else {
				opponentGuildMembers[i].gameObject.SetActive(false);
			}
		}
		foreach (UILabel attackLbl in opponentAttack) {
			attackLbl.text = attack.ToString();
		}
		foreach (UILabel defenseLbl in opponentDefense) {
			defenseLbl.text = defense.ToString();
		}
		foreach (UILabel techniqueLbl in opponentTechnique) {
			techniqueLbl.text = technique.ToString();
		}
		foreach (UILabel speedLbl in opponentSpeed) {
			speedLbl.text = speed.ToString();
		}
	}
	
	/// <summary>
	/// Re-enables each of the 4 by 4 booster buttons from the count shown in its label. Row i is
	/// the talent, in the order attack, defense, technique, speed, and column j is the type. The
	/// labels must hold integer text, or int.Parse throws.
	/// </summary>
	public void UpdateBoostersButtons () {
		for (int i = 0; i < 4; i++) {
			for (int j = 0; j < 4; j++) {
				if (i == 0) {
                    attackButtons[j].enabled = (int.Parse(attackBoosters[j].text) > 0);
				} else if (i == 1) {
                    defenseButtons[j].enabled = (int.Parse(defenseBoosters[j].text) > 0);
				} else if (i == 2) {
                    techniqueButtons[j].enabled = (int.Parse(techniqueBoosters[j].text) > 0);
				} else {
                    speedButtons[j].enabled = (int.Parse(speedBoosters[j].text) > 0);
				}
			}
		}
	}
	
	/// <summary>
	/// Reloads the counts from ParametersData, reading talent (Talent)i for row i. Each list needs
	/// at least four entries, and position j must match the (int)Type index that the select and
	/// unselect handlers use to find a label.
	/// </summary>
	public void UpdateAllBoosters() {
		for (int i = 0; i < 4; i++) {
            List<GameData.Booster> boosters = ParametersData.GetBoosters((Talent)i);
			for (int j = 0; j < 4; j++) {
				if (i == 0) {
					attackBoosters[j].text = boosters[j].Amount.ToString();
					attackButtons[j].enabled = (boosters[j].Amount > 0);
				} else if (i == 1) {
					defenseBoosters[j].text = boosters[j].Amount.ToString();
					defenseButtons[j].enabled = (boosters[j].Amount > 0);
				} else if (i == 2) {
					techniqueBoosters[j].text = boosters[j].Amount.ToString();
					techniqueButtons[j].enabled = (boosters[j].Amount > 0);
				} else {
					speedBoosters[j].text = boosters[j].Amount.ToString();
					speedButtons[j].enabled = (boosters[j].Amount > 0);
				}
			}
		}
	}
	
	/// <summary>
	/// Steps back one match when a match is shown and it is not the first.
	/// </summary>
	public void GoToPrevMatch () {
		if (currentMatch != -1) {
			if (currentMatch > 0) {
				currentMatch--;
				UpdateMatch();
			}
		}
	}
	
	/// <summary>
	/// Steps forward one match when a match is shown and it is not the last.
	/// </summary>
	public void GoToNextMatch () {
		if (currentMatch != -1) {
			if (currentMatch < (guildMatches.Count - 1)) {
				currentMatch++;
				UpdateMatch();
			}
		}
	}
	
	/// <summary>
	/// Clicking the signature move slot clears a move already equipped on the local player's row;
	/// otherwise it opens the picker. Once the equip window has closed, the click does nothing.
	/// </summary>
	public void SignatureMoveClicked () {
		if (!CanEquipItems) {
			return;
		}
		for (int i = 0; i < myGuildMembers.Length; i++) {
			if (myGuildMembers[i].gameObject.activeSelf && myGuildMembers[i].playerMarker.activeSelf && myGuildMembers[i].signatureMoveSprite.gameObject.activeSelf) { 
				skipUpdate = true;
				GuildData.SetMatchSignatureMove(guildMatches[currentMatch], null);
				myGuildMembers[i].signatureMoveSprite.gameObject.SetActive(false);
				return;
			}
		}
		signatureMovesPopup.Open();
	}
	
	/// <summary>
	/// Called with the picked move. It shows the move's icon on the first active row that has the
	/// player marker, then stores the move for the current match through GuildData.
	/// </summary>
	public void SelectSignatureMove (GameData.SignatureMove signatureMove) {
		for (int i = 0; i < myGuildMembers.Length; i++) {
			if (myGuildMembers[i].gameObject.activeSelf && myGuildMembers[i].playerMarker.activeSelf) {
				myGuildMembers[i].signatureMoveSprite.gameObject.SetActive(true);
				myGuildMembers[i].signatureMoveSprite.spriteName = signatureMove.IconName;
				break;
			}
		}
		skipUpdate = true;
		GuildData.SetMatchSignatureMove(guildMatches[currentMatch], signatureMove);
	}
	
	/// <summary>
	/// A tutorial booster click opens the list and leaves only the fourth technique button enabled,
	/// pointing the tutorial arrow at it.
	/// </summary>
	private void TutorialBoosterClicked() {
		boosterScreenTween.Toggle ();
		DreamTeamTutorial dreamTeamTutorial = TutorialManager.Instance.GetTutorial().GetComponentInChildren<DreamTeamTutorial>();
		dreamTeamTutorial.GetCurrentStep().arrowTarget = techniqueButtons[3].gameObject;
		for (int j = 0; j < 4; j++) {
			attackButtons[j].enabled = false;
			speedButtons[j].enabled = false;
			defenseButtons[j].enabled = false;
			if (j < 3) {
				techniqueButtons[j].enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Slot 0 click: a filled slot on the player's row is emptied, and an empty one opens the
	/// booster list. In the tutorial, the tutorial handler takes over instead.
	/// </summary>
	public void BoosterClicked0 () {
		if (!CanEquipItems) {
			return;
		}
		selectedBooster = 0;
		if (!UIGameData.DreamTeamTutorialCompleted()) {
			TutorialBoosterClicked();
			return;
		}
		for (int i = 0; i < myGuildMembers.Length; i++) {
			if (myGuildMembers[i].gameObject.activeSelf && myGuildMembers[i].playerMarker.activeSelf && myGuildMembers[i].boosterIcons[0].gameObject.activeSelf) { 
				UnselectBooster(0);
				return;
			}
		}
		boosterScreenTween.Toggle ();
	}
	
	/// <summary>
	/// Same flow as slot 0, for slot 1.
	/// </summary>
	public void BoosterClicked1 () {
		if (!CanEquipItems) {
			return;
		}
		selectedBooster = 1;
		if (!UIGameData.DreamTeamTutorialCompleted()) {
			TutorialBoosterClicked();
			return;
		}
		for (int i = 0; i < myGuildMembers.Length; i++) {
			if (myGuildMembers[i].gameObject.activeSelf && myGuildMembers[i].playerMarker.activeSelf && myGuildMembers[i].boosterIcons[1].gameObject.activeSelf) { 
				UnselectBooster(1);
				return;
			}
		}
		boosterScreenTween.Toggle ();
	}
	
	/// <summary>
	/// Same flow as slot 0, for slot 2.
	/// </summary>
	public void BoosterClicked2 () {
		if (!CanEquipItems) {
			return;
		}
		selectedBooster = 2;
		if (!UIGameData.DreamTeamTutorialCompleted()) {
			TutorialBoosterClicked();
			return;
		}
		for (int i = 0; i < myGuildMembers.Length; i++) {
			if (myGuildMembers[i].gameObject.activeSelf && myGuildMembers[i].playerMarker.activeSelf && myGuildMembers[i].boosterIcons[2].gameObject.activeSelf) { 
				UnselectBooster(2);
				return;
			}
		}
		boosterScreenTween.Toggle ();
	}
	
	/// <summary>
	/// Empties a booster slot through GuildData. It returns one to the count label only when
	/// slotBoosters recorded a pick for that slot, then clears the local member data and redraws.
	/// The member write uses selectedBooster, which the slot handlers set to the same slot
	/// beforehand.
	/// </summary>
	public void UnselectBooster (int slot) {
		skipUpdate = true;
		GuildData.SetMatchBooster(guildMatches[currentMatch], null, slot);
		if (slotBoosters[slot] != null) {
			UILabel boosterLabel = null;
			switch (slotBoosters[slot].Talent) {
			case Talent.Attack:
				boosterLabel = attackBoosters[(int)slotBoosters[slot].Type];
				break;
			case Talent.Defense:
				boosterLabel = defenseBoosters[(int)slotBoosters[slot].Type];
				break;
			case Talent.Technique:
				boosterLabel = techniqueBoosters[(int)slotBoosters[slot].Type];
				break;
			case Talent.Speed:
				boosterLabel = speedBoosters[(int)slotBoosters[slot].Type];
				break;
			}
			// Example: a label showing 2 becomes 3, and UpdateBoostersButtons then re-enables its
			// button if it had been at 0.
			boosterLabel.text = (int.Parse(boosterLabel.text) + 1).ToString();
			slotBoosters[slot] = null;
		}
		UpdateBoostersButtons();
		// Row i maps to member i of the viewer's side, the same mapping FillMyGuild used to fill
		// it.
		for (int i = 0; i < myGuildMembers.Length; i++) {
			if (myGuildMembers[i].gameObject.activeSelf && myGuildMembers[i].playerMarker.activeSelf) { 
				if (myGuildInfo.Name == guildMatches[currentMatch].GuildAName) {
					guildMatches[currentMatch].GuildAMembers[i].Boosters[selectedBooster] = null;
				} else {
					guildMatches[currentMatch].GuildBMembers[i].Boosters[selectedBooster] = null;
				}
				UpdateMatch();
			}
		}
	}
	
	/// <summary>
	/// Equips a booster from the list into the slot in selectedBooster; the call is ignored while
	/// the list is still animating.
	/// </summary>
	public void SelectBooster (Talent talent, BoosterType type) {
		if (boosterScreenTween.enabled) {
			return;
		}
		// In the tutorial this starts playback by moving the match date to now. That leaves 15 s
		// to kickoff, under minTimeToEquipItems, so the check below closes the list and returns
		// without equipping.
		if (!UIGameData.DreamTeamTutorialCompleted()) {
			DreamTeamTutorial dreamTeamTutorial = TutorialManager.Instance.GetTutorial().GetComponentInChildren<DreamTeamTutorial>();
			dreamTeamTutorial.NextStep();
			tutorialMatchStarted = true;
			guildMatches[0].Date = GameTime.Date;
		}
		if (!CanEquipItems) {
			boosterScreenTween.Toggle ();
			return;
		}
		// Stores the choice, records it for a later return, takes one from the count label and
		// mirrors it into the local member data before redrawing.
		skipUpdate = true;
		GuildData.SetMatchBooster(guildMatches[currentMatch], ParametersData.GetBooster(talent, type), selectedBooster);
		GameData.Booster booster = ParametersData.GetBooster(talent, type);
		slotBoosters[selectedBooster] = booster;
		UILabel boosterLabel = null;
		switch (slotBoosters[selectedBooster].Talent) {
		case Talent.Attack:
			boosterLabel = attackBoosters[(int)booster.Type];
			break;
		case Talent.Defense:
			boosterLabel = defenseBoosters[(int)booster.Type];
			break;
		case Talent.Technique:
			boosterLabel = techniqueBoosters[(int)booster.Type];
			break;
		case Talent.Speed:
			boosterLabel = speedBoosters[(int)booster.Type];
			break;
		}
		// The count drops by one; a count that reaches 0 disables its button in the next call.
		boosterLabel.text = (int.Parse(boosterLabel.text) - 1).ToString();
		UpdateBoostersButtons();
		for (int i = 0; i < myGuildMembers.Length; i++) {
			if (myGuildMembers[i].gameObject.activeSelf && myGuildMembers[i].playerMarker.activeSelf) {
				if (myGuildInfo.Name == guildMatches[currentMatch].GuildAName) {
					guildMatches[currentMatch].GuildAMembers[i].Boosters[selectedBooster] = ParametersData.GetBooster(talent, type);
				} else {
					guildMatches[currentMatch].GuildBMembers[i].Boosters[selectedBooster] = ParametersData.GetBooster(talent, type);
				}
				UpdateMatch();
			}
		}
		boosterScreenTween.Toggle ();
	}
	
	/// <summary>
	/// Button entry points, one for each talent and type pair, each forwarding to SelectBooster.
	/// </summary>
	public void SelectBoosterAttackA () {
		SelectBooster (Talent.Attack, BoosterType.A);
	}
	
	public void SelectBoosterAttackB () {
		SelectBooster (Talent.Attack, BoosterType.B);
	}
	
	public void SelectBoosterAttackC () {
		SelectBooster (Talent.Attack, BoosterType.C);
	}
	
	public void SelectBoosterAttackS () {
		SelectBooster (Talent.Attack, BoosterType.S);
	}
	
	public void SelectBoosterDefenseA () {
		SelectBooster (Talent.Defense, BoosterType.A);
	}
	
	public void SelectBoosterDefenseB () {
		SelectBooster (Talent.Defense, BoosterType.B);
	}
	
	public void SelectBoosterDefenseC () {
		SelectBooster (Talent.Defense, BoosterType.C);
	}
	
	public void SelectBoosterDefenseS () {
		SelectBooster (Talent.Defense, BoosterType.S);
	}
	
	public void SelectBoosterTechniqueA () {
		SelectBooster (Talent.Technique, BoosterType.A);
	}
	
	public void SelectBoosterTechniqueB () {
		SelectBooster (Talent.Technique, BoosterType.B);
	}
	
	public void SelectBoosterTechniqueC () {
		SelectBooster (Talent.Technique, BoosterType.C);
	}
	
	public void SelectBoosterTechniqueS () {
		SelectBooster (Talent.Technique, BoosterType.S);
	}
	
	public void SelectBoosterSpeedA () {
		SelectBooster (Talent.Speed, BoosterType.A);
	}
	
	public void SelectBoosterSpeedB () {
		SelectBooster (Talent.Speed, BoosterType.B);
	}
	
	public void SelectBoosterSpeedC () {
		SelectBooster (Talent.Speed, BoosterType.C);
	}
	
	public void SelectBoosterSpeedS () {
		SelectBooster (Talent.Speed, BoosterType.S);
	}
	
	/// <summary>
	/// Shows the scout price from the current match's tournament, so a selected match with a
	/// tournament is needed.
	/// </summary>
	public void OpenScoutPopUp () {
		scoutPopUp.scoutHC = guildMatches[currentMatch].Tournament.ScoutHCPrice;
		if (!scoutPopUp.IsOpen) {
			scoutPopUp.Open();
		}
	}
	
	/// <summary>
	/// Buys scouting for the current match. The tutorial path is free: it advances the tutorial,
	/// reloads the counts, lets the popup close and sets the viewer's scout flag.
	/// </summary>
	public void BuyScout () {
		if (!UIGameData.DreamTeamTutorialCompleted()) {
			DreamTeamTutorial dreamTeamTutorial = TutorialManager.Instance.GetTutorial().GetComponentInChildren<DreamTeamTutorial>();
			dreamTeamTutorial.NextStep();
			UpdateAllBoosters();
			scoutPopUp.canHide = true;
			scoutPopUp.Close();
			if (myGuildInfo.Name == guildMatches[currentMatch].GuildAName) {
				guildMatches[currentMatch].GuildAScout = true;
			} else {
				guildMatches[currentMatch].GuildBScout = true;
			}
			UpdateMatch();
			return;
		}
		int sc = guildMatches[currentMatch].Tournament.ScoutSCPrice;
		int hc = guildMatches[currentMatch].Tournament.ScoutHCPrice;
		// Both currencies must cover their price. A shortfall opens the upsell popup with the
		// missing amount, soft currency first and then hard.
		if (PlayerData.SoftCurrency < sc) {
			UIUpSellPopUp.Instance.SetAndOpen(0, (sc - PlayerData.SoftCurrency));
			return;
		}
		if (PlayerData.HardCurrency < hc) {
			UIUpSellPopUp.Instance.SetAndOpen((hc - PlayerData.HardCurrency), 0);
			return;
		}
		// The local flag is set and the match redrawn before the request goes out; both prices are
		// then taken from the player's balances.
		skipUpdate = true;
		if (myGuildInfo.Name == guildMatches[currentMatch].GuildAName) {
			guildMatches[currentMatch].GuildAScout = true;
		} else {
			guildMatches[currentMatch].GuildBScout = true;
		}
		UpdateMatch();
		Server.Request(RequestType.BuyScout, new object[] {((uint)guildMatches[currentMatch].ID)});
		PlayerData.SoftCurrency -= sc;
		PlayerData.HardCurrency -= hc;
		scoutPopUp.Close();
	}
	
	/// <summary>
	/// Shows the member's picture when one is found for their ID, otherwise the avatar. A Texture
	/// converts to false when it is null.
	/// </summary>
	private void UpdateMemberPhoto(UIGuildMatchMember uiMember, GameData.GuildMatch.Member dataMember) {
		Texture texture = GetFacebookPhoto(dataMember.ID);
		uiMember.fbPhoto.gameObject.SetActive(texture);
		uiMember.avatar.gameObject.SetActive(!texture);
		if (texture) {
			uiMember.fbPhoto.mainTexture = texture;
		}
	}
	
	/// <summary>
	/// Finds the picture whose deviceID equals the given member ID. It returns null when no entry
	/// matches or when the matching entry has no photo.
	/// </summary>
	private Texture GetFacebookPhoto(string deviceID) {
		FacebookController.FacebookPictureItem photoItem = FacebookController.Instance.MyFBPictures.Find((pic) => { return (pic.deviceID == deviceID); });
		if (photoItem == null) {
			return null;
		}
		return photoItem.photo;
	}
}
