/*
 * Runs the match flow on the client side. It holds the score, event counters, rewards and rival
 * details that subclasses set. It links scene spawner avatar ids to entries in the player's team
 * list or in a generated 11-member rival list, with a separate map for each talent choice. A match
 * begins with StartMatch, or with RestoreMatch followed by StartRestoredMatch. SelectAction
 * records the chosen option and spends its booster. EventFinished and MatchFinished credit goals,
 * XP, currency and victories to PlayerData, then pass the outcome on to MatchData.
 */
using System.Collections.Generic;
using UnityEngine;
using GameData;

public abstract class MatchController
{
	public abstract void NewMatch ();

	public abstract void NewMatch (string friendID);

	public bool MatchRestored { get; protected set; }

	public bool DuringMatch { get; protected set; }

	public string RivalName { get; protected set; }

	public GameData.TalentPoints RivalTalentPoints { get; set; }

	public int TotalEvents { get; protected set; }

	/// <summary>
	/// Uses a backing field so the constructor and RestoreMatch can write it through the protected
	/// setter; it is -1 until an event count is assigned.
	/// </summary>
	public int EventCount { 
		get { return eventCount; }
		protected set { eventCount = value; }
	}

	public int EventID { get; protected set; }

	public int PlayerGoals { get; protected set; }

	public int OwnPlayerGoals { get; protected set; }

	public int RivalGoals { get; protected set; }

	public int WinCount { get; protected set; }

	public int SuperWinCount { get; protected set; }

	public int XpGained {
		get { return xpGained; }
		protected set { xpGained = value; }
	}

	public int CurrencyGained {
		get { return currencyGained; }
		protected set { currencyGained = value; }
	}

	public int HardCurrencyGained {
		get { return hardCurrencyGained; }
		protected set { hardCurrencyGained = value; }
	}

	public GameData.MatchEvent.Option LastOptionChoosed { get; protected set; }

	/// <summary>
	/// Built lazily from signatureMovesIDs only while the cached list is null. RestoreMatch changes
	/// the IDs but does not clear the cache, so a list that is already built stays in place unless
	/// StartMatch replaces it.
	/// </summary>
	public List<GameData.SignatureMove> SignatureMoves {
		get {
			if (signatureMoves == null)
			{
				signatureMoves = new List<GameData.SignatureMove>();
				signatureMovesIDs.ForEach (delegate(int id) {
					signatureMoves.Add (ParametersData.GetSignatureMoveByID (id));
				});
			}
			return signatureMoves;
		}
	}

	/// <summary>
	/// Holds 1 or 2 and is set by SelectAction according to whether option A or option B was
	/// picked.
	/// </summary>
	public int currentTalent = 1;

	/// <summary>
	/// Supplies the uniform and its three colours, which are copied onto every generated rival.
	/// </summary>
	protected PlayerData.AvatarData rivalBaseAvatar = new PlayerData.AvatarData ();

	/// <summary>
	/// Each map links a spawner avatarId to an index into PlayerAvatars or RivalAvatars. Each
	/// talent choice has its own map, but the "keeper" key holds the same index in both maps of a
	/// side.
	/// </summary>
	private Dictionary<string, int> playerAvatarsTalent1 = new Dictionary<string, int> ();
	private Dictionary<string, int> rivalAvatarsTalent1 = new Dictionary<string, int> ();
	private Dictionary<string, int> playerAvatarsTalent2 = new Dictionary<string, int> ();
	private Dictionary<string, int> rivalAvatarsTalent2 = new Dictionary<string, int> ();

	private List<PlayerData.AvatarData> playerAvatars;
	private List<PlayerData.AvatarData> rivalAvatars;
	protected List<GameData.Booster> usedBoosters;
	/// <summary>
	/// Pools of indices not yet handed out. An index is removed when it is assigned, so no two ids
	/// draw the same avatar while a pool lasts, even across both talent maps.
	/// </summary>
	private List<int> availablePlayerAvatars;
	private List<int> availableRivalAvatars;
	private List<GameData.SignatureMove> signatureMoves;
	private List<int> signatureMovesIDs;
	private int xpGained, currencyGained, hardCurrencyGained, eventCount;

	public MatchController ()
	{
		EventCount = -1;
	}

	public PlayerData.AvatarData GetRivalBaseAvatar ()
	{
		return rivalBaseAvatar;
	}

	public void SetRivalBaseAvatar (PlayerData.AvatarData avatar)
	{
		rivalBaseAvatar = avatar;
	}

	/// <summary>
	/// Not cached: every access returns PlayerData.TeamPlayers directly, so the indices stored in
	/// the maps refer to whatever that list holds at lookup time.
	/// </summary>
	public List<PlayerData.AvatarData> PlayerAvatars {
		get {
			return PlayerData.TeamPlayers;
		}
	}

    /// <summary>
    /// Generated once with 11 entries on first access. The uniform is copied from rivalBaseAvatar
    /// at that moment, so a later SetRivalBaseAvatar or RestoreMatch does not recolour rivals that
    /// already exist.
    /// </summary>
    public List<PlayerData.AvatarData> RivalAvatars {
		get {
			if (rivalAvatars == null)
			{
				rivalAvatars = new List<PlayerData.AvatarData> ();
				for (int i = 0; i < 11; i += 1)
				{
					PlayerData.AvatarData newAvatarData = PlayerData.GenerateTeamPlayer();

                    newAvatarData.uniform = rivalBaseAvatar.uniform;
                    newAvatarData.uniformColor1 = rivalBaseAvatar.uniformColor1;
                    newAvatarData.uniformColor2 = rivalBaseAvatar.uniformColor2;
                    newAvatarData.uniformColor3 = rivalBaseAvatar.uniformColor3;
                    rivalAvatars.Add(newAvatarData);
				}
			}
			return rivalAvatars;
		}
	}

	/// <summary>
	/// The first request for an id draws a random index from the shared pool and stores it, and
	/// later requests for that id return the same avatar.
	/// </summary>
	public PlayerData.AvatarData getPlayerAvatarTalent1 (string id)
	{
		if (playerAvatarsTalent1 == null)
		{
			return PlayerAvatars [0];
		}

		if (!playerAvatarsTalent1.ContainsKey (id))
		{
			if (availablePlayerAvatars == null)
			{
				availablePlayerAvatars = new List<int> ();
				for (int i = 0; i < PlayerAvatars.Count; i += 1)
				{
					availablePlayerAvatars.Add (i);
				}
			}
			// The int overload of Random.Range excludes its upper bound, so the result is a valid
			// position in the pool.
			int random = UnityEngine.Random.Range (0, availablePlayerAvatars.Count);
			playerAvatarsTalent1.Add (id, availablePlayerAvatars [random]);
			availablePlayerAvatars.RemoveAt (random);
		}

		return PlayerAvatars [playerAvatarsTalent1 [id]];
	}

	/// <summary>
	/// Same as the talent-1 lookup but uses its own map. It draws from the same pool, so an id used
	/// under both talents gets two different avatars.
	/// </summary>
	public PlayerData.AvatarData getPlayerAvatarTalent2 (string id)
	{
		if (playerAvatarsTalent2 == null)
		{
			return PlayerAvatars [0];
		}

		if (!playerAvatarsTalent2.ContainsKey (id))
		{
			if (availablePlayerAvatars == null)
			{
				availablePlayerAvatars = new List<int> ();
				for (int i = 0; i < PlayerAvatars.Count; i += 1)
				{
					availablePlayerAvatars.Add (i);
				}
			}
			int random = UnityEngine.Random.Range (0, availablePlayerAvatars.Count);
			playerAvatarsTalent2.Add (id, availablePlayerAvatars [random]);
			availablePlayerAvatars.RemoveAt (random);
		}

		return PlayerAvatars [playerAvatarsTalent2 [id]];
	}

    /// <summary>
    /// Once the pool is empty, returns a freshly generated rival in the base uniform and does not
    /// store it, so repeated calls for that id give a new object each time. For example, with 11
    /// rivals, the 12th distinct id gets a new avatar on every call.
    /// </summary>
    public PlayerData.AvatarData getRivalAvatarTalent1(string id)
    {
        if (rivalAvatarsTalent1 == null)
        {
            return RivalAvatars[0];
        }

        if (!rivalAvatarsTalent1.ContainsKey(id))
        {
            if (availableRivalAvatars == null)
            {
                availableRivalAvatars = new List<int>();
                for (int i = 0; i < RivalAvatars.Count; i += 1)
                {
                    availableRivalAvatars.Add(i);
                }
            }
            // Declared outside the branch so the removal below uses the same pool position that
            // was just stored.
            int random = 0;

            if (availableRivalAvatars.Count > 0)
            {
                random = UnityEngine.Random.Range(0, availableRivalAvatars.Count);
                rivalAvatarsTalent1.Add(id, availableRivalAvatars[random]);
            }
            else
            {
                PlayerData.AvatarData newAvatarData = PlayerData.GenerateTeamPlayer();

                newAvatarData.uniform = rivalBaseAvatar.uniform;
                newAvatarData.uniformColor1 = rivalBaseAvatar.uniformColor1;
                newAvatarData.uniformColor2 = rivalBaseAvatar.uniformColor2;
                newAvatarData.uniformColor3 = rivalBaseAvatar.uniformColor3;

                return newAvatarData;
            }

            if (availableRivalAvatars.Count > 0)
            {
                availableRivalAvatars.RemoveAt(random);
            }
        }

        return RivalAvatars[rivalAvatarsTalent1[id]];
    }

    /// <summary>
    /// Same rule as the talent-1 rival lookup: a stored index while the pool lasts, an unstored
    /// fresh rival once it is empty.
    /// </summary>
    public PlayerData.AvatarData getRivalAvatarTalent2(string id)
    {
        if (rivalAvatarsTalent2 == null)
        {
            return RivalAvatars[0];
        }

        if (!rivalAvatarsTalent2.ContainsKey(id))
        {
            if (availableRivalAvatars == null)
            {
                availableRivalAvatars = new List<int>();
                for (int i = 0; i < RivalAvatars.Count; i += 1)
                {
                    availableRivalAvatars.Add(i);
                }
            }
            if (availableRivalAvatars.Count > 0)
            {
                int random = UnityEngine.Random.Range(0, availableRivalAvatars.Count);
                rivalAvatarsTalent2.Add(id, availableRivalAvatars[random]);
                availableRivalAvatars.RemoveAt(random);
            }
            else
            {
                PlayerData.AvatarData newAvatarData = PlayerData.GenerateTeamPlayer();

                newAvatarData.uniform = rivalBaseAvatar.uniform;
                newAvatarData.uniformColor1 = rivalBaseAvatar.uniformColor1;
                newAvatarData.uniformColor2 = rivalBaseAvatar.uniformColor2;
                newAvatarData.uniformColor3 = rivalBaseAvatar.uniformColor3;

                return newAvatarData;
            }
        }

        return RivalAvatars[rivalAvatarsTalent2[id]];
    }

    /// <summary>
    /// Any talentChoice other than 1, including 0, is routed to the talent-2 map.
    /// </summary>
    public PlayerData.AvatarData getPlayerAvatar (int talentChoice, string id)
	{
		if (talentChoice == 1)
		{
			return getPlayerAvatarTalent1 (id);
		}
		else
		{
			return getPlayerAvatarTalent2 (id);
		}
	}

	public PlayerData.AvatarData getRivalAvatar (int talentChoice, string id)
	{
		if (talentChoice == 1)
		{
			return getRivalAvatarTalent1 (id);
		}
		else
		{
			return getRivalAvatarTalent2 (id);
		}
	}

	/// <summary>
	/// Tags every spawner with its talent choice and collects the distinct teammate and rival ids
	/// for each group. It then rebuilds both pools from scratch and assigns indices: talent-1 ids
	/// first, then talent-2 ids, then the keeper. Map entries are written with the indexer, so ids
	/// already present are overwritten rather than rejected.
	/// </summary>
	public void buildAvatarsDictionaries (GameObject talent1Group, GameObject talent2Group)
	{
		MatchPlayerSpawner[] talent1Spawns = talent1Group.GetComponentsInChildren<MatchPlayerSpawner> ();
		MatchPlayerSpawner[] talent2Spawns = talent2Group.GetComponentsInChildren<MatchPlayerSpawner> ();

		// Sets remove duplicates, so several spawners that share an avatarId draw one index and
		// show the same avatar.
		HashSet<string> playersForTalent1 = new HashSet<string> ();
		HashSet<string> playersForTalent2 = new HashSet<string> ();
		HashSet<string> rivalsForTalent1 = new HashSet<string> ();
		HashSet<string> rivalsForTalent2 = new HashSet<string> ();

		for (int i = 0; i < talent1Spawns.Length; i += 1)
		{
			talent1Spawns [i].talentChoice = 1;
			if (talent1Spawns [i].type == MatchPlayerSpawner.Type.Teammate)
			{
				playersForTalent1.Add (talent1Spawns [i].avatarId);
			}
			else if (talent1Spawns [i].type == MatchPlayerSpawner.Type.Rival)
			{
				rivalsForTalent1.Add (talent1Spawns [i].avatarId);
			}
		}

		for (int i = 0; i < talent2Spawns.Length; i += 1)
		{
			talent2Spawns [i].talentChoice = 2;
			if (talent2Spawns [i].type == MatchPlayerSpawner.Type.Teammate)
			{
				playersForTalent2.Add (talent2Spawns [i].avatarId);
			}
			else if (talent2Spawns [i].type == MatchPlayerSpawner.Type.Rival)
			{
				rivalsForTalent2.Add (talent2Spawns [i].avatarId);
			}
		}

		// Resetting the pools here lets this method reassign every index, whatever earlier lookups
		// took.
		availablePlayerAvatars = new List<int> ();
		availableRivalAvatars = new List<int> ();
		for (int i = 0; i < PlayerAvatars.Count; i += 1)
		{
			availablePlayerAvatars.Add (i);
		}
		for (int i = 0; i < RivalAvatars.Count; i += 1)
		{
			availableRivalAvatars.Add (i);
		}

		foreach (string p in playersForTalent1)
		{
			int random = UnityEngine.Random.Range (0, availablePlayerAvatars.Count);
			playerAvatarsTalent1 [p] = availablePlayerAvatars [random];
			availablePlayerAvatars.RemoveAt (random);
		}

		foreach (string p in playersForTalent2)
		{
			int random = UnityEngine.Random.Range (0, availablePlayerAvatars.Count);
			playerAvatarsTalent2 [p] = availablePlayerAvatars [random];
			availablePlayerAvatars.RemoveAt (random);
		}

		// keeper
		int randomPl = UnityEngine.Random.Range (0, availablePlayerAvatars.Count);
		playerAvatarsTalent1 ["keeper"] = availablePlayerAvatars [randomPl];
		playerAvatarsTalent2 ["keeper"] = availablePlayerAvatars [randomPl];
		availablePlayerAvatars.RemoveAt (randomPl);

		foreach (string p in rivalsForTalent1)
		{
			int random = UnityEngine.Random.Range (0, availableRivalAvatars.Count);
			rivalAvatarsTalent1 [p] = availableRivalAvatars [random];
			availableRivalAvatars.RemoveAt (random);
		}

		foreach (string p in rivalsForTalent2)
		{
			int random = UnityEngine.Random.Range (0, availableRivalAvatars.Count);
			rivalAvatarsTalent2 [p] = availableRivalAvatars [random];
			availableRivalAvatars.RemoveAt (random);
		}

		// keeper
		int randomRi = UnityEngine.Random.Range (0, availableRivalAvatars.Count);
		rivalAvatarsTalent1 ["keeper"] = availableRivalAvatars [randomRi];
		rivalAvatarsTalent2 ["keeper"] = availableRivalAvatars [randomRi];
		availableRivalAvatars.RemoveAt (randomRi);
		
		// Runs only after every map entry for both sides is written.
		foreach (MatchPlayerSpawner spawner in talent1Spawns)
		{
			spawner.UpdateMeshes ();
		}

		foreach (MatchPlayerSpawner spawner in talent2Spawns)
		{
			spawner.UpdateMeshes ();
		}
	}

	/// <summary>
	/// The supplied list replaces the cache, so SignatureMoves returns it without looking up any
	/// IDs.
	/// </summary>
	public virtual void StartMatch (List<GameData.SignatureMove> signatureMoves)
	{
		DuringMatch = true;
		this.signatureMoves = signatureMoves;
	}

	/// <summary>
	/// Copies the saved state but leaves DuringMatch false; StartRestoredMatch must follow to
	/// resume play. The new rivalBaseAvatar only affects RivalAvatars if that list has not been
	/// generated yet.
	/// </summary>
	public virtual void RestoreMatch (MatchData.MatchState state)
	{
		MatchRestored = true;

		RivalName = state.rivalName;
		RivalTalentPoints = state.rivalTalentPoints;
		EventCount = state.eventCount;
		PlayerGoals = state.playerGoals;
		OwnPlayerGoals = state.ownPlayerGoals;
		RivalGoals = state.rivalGoals;
		TotalEvents = state.totalEvents;
		EventID = state.eventID;
		signatureMovesIDs = state.signatureMoves;
		rivalBaseAvatar = state.rivalAvatar;
	}

	/// <summary>
	/// Reattaches MatchData's signature moves to the current event's options before signalling that
	/// the event has started.
	/// </summary>
	public virtual void StartRestoredMatch ()
	{
		DuringMatch = true;

		GameData.MatchEvent matchEvent = MatchData.MatchEvent;
		foreach (GameData.SignatureMove signatureMove in MatchData.SignatureMoves)
		{
			AssignSignatureMove (matchEvent, signatureMove);
		}
		MatchData.EventStarted (true);
	}

	/// <summary>
	/// Only an exact match with option A's talent selects option A; every other talent falls
	/// through to option B. The booster is stored even when it is null, which clears any booster
	/// left from earlier. Its count is decreased by one only when one is given.
	/// </summary>
	public virtual void SelectAction (Talent talent, GameData.Booster booster)
	{
		if (talent == MatchData.MatchEvent.OptionA.Talent)
		{
			currentTalent = 1;
			LastOptionChoosed = MatchData.MatchEvent.OptionA;
		}
		else
		{
			currentTalent = 2;
			LastOptionChoosed = MatchData.MatchEvent.OptionB;
		}

		LastOptionChoosed.Booster = booster;
		if (booster != null)
		{
			booster.Decrease (1, true);
		}
	}

	/// <summary>
	/// Resets the score and clears the signature IDs; XP, currency and event count are not touched
	/// here.
	/// </summary>
	public virtual void StartTutorialMatch ()
	{
		RivalName = string.Empty;
		PlayerGoals = 0;
		OwnPlayerGoals = 0;
		RivalGoals = 0;
		TotalEvents = 6;
		EventID = -100;
		signatureMovesIDs = null;
	}

	/// <summary>
	/// Outside the tutorial, a goal counts toward the player's own tally only when the option
	/// chosen is the same object as the option flagged for a player goal. PlayerGoals itself is not
	/// changed here.
	/// </summary>
	protected void EventFinished (GameData.MatchEvent matchEvent, MatchEventResult result, bool goal)
	{
		if (UIGameData.MatchType != MatchType.TutorialMatch && goal)
		{
			if ((matchEvent.PlayerGoalTalentA && LastOptionChoosed == matchEvent.OptionA) ||
			    (matchEvent.PlayerGoalTalentB && LastOptionChoosed == matchEvent.OptionB))
			{
				PlayerData.IncreaseGoals (1);
				OwnPlayerGoals++;
			}
		}

		MatchData.EventFinished (matchEvent, result, goal);
	}

	protected virtual void MatchFinished ()
	{
		MatchRestored = false;
		DuringMatch = false;

		// For example, a score of 2 to 2 keeps Draw, 3 to 1 gives Win and 0 to 1 gives Lose.
		MatchResult result = MatchResult.Draw;
		if (PlayerGoals > RivalGoals)
		{
			result = MatchResult.Win;
		}
		else if (RivalGoals > PlayerGoals)
		{
			result = MatchResult.Lose;
		}

		if (UIGameData.MatchType != MatchType.TutorialMatch)
		{
			PlayerData.IncreaseXP (XpGained);
			PlayerData.SoftCurrency += CurrencyGained;

			// The victory count uses MatchData's goal totals, not this class's PlayerGoals and
			// RivalGoals; HardCurrencyGained is not credited in this method.
			if (MatchData.PlayerGoals > MatchData.RivalGoals)
			{
				PlayerData.IncreaseVictories (1);
			}
		}

		MatchData.MatchFinished (result);
	}

	/// <summary>
	/// Checks each option on its own, so one move can attach to both options when both pass the
	/// trigger check. A null move changes nothing.
	/// </summary>
	protected void AssignSignatureMove (GameData.MatchEvent matchEvent, GameData.SignatureMove signatureMove)
	{
		if (signatureMove == null)
		{
			return;
		}

		if (SignatureMoveTriggerValid (signatureMove, matchEvent.OptionA.Talent, matchEvent))
		{
			matchEvent.OptionA.SignatureMove = signatureMove;
		}
		if (SignatureMoveTriggerValid (signatureMove, matchEvent.OptionB.Talent, matchEvent))
		{
			matchEvent.OptionB.SignatureMove = signatureMove;
		}
	}

	/// <summary>
	/// A move triggers only when its talent matches, its offense or defense flag covers the event,
	/// and its flag for the event's area is set. For example, an offensive event in RivalGoal needs
	/// TriggerOnOffense and TriggerOnRivalGoalArea.
	/// </summary>
	private bool SignatureMoveTriggerValid (GameData.SignatureMove signatureMove, Talent talent, GameData.MatchEvent evt)
	{
		if (signatureMove.Talent != talent)
		{
			return false;
		}
		if (evt.Offensive && !signatureMove.TriggerOnOffense)
		{
			return false;
		}
		if (!evt.Offensive && !signatureMove.TriggerOnDefense)
		{
			return false;
		}
		switch (evt.EventArea)
		{
		case MatchEventArea.PlayerGoal:
			return signatureMove.TriggerOnPlayerGoalArea;

		case MatchEventArea.PlayerMid:
			return signatureMove.TriggerOnPlayerMidArea;

		case MatchEventArea.Neutral:
			return signatureMove.TriggerOnNeutralArea;

		case MatchEventArea.RivalMid:
			return signatureMove.TriggerOnRivalMidArea;

		case MatchEventArea.RivalGoal:
			return signatureMove.TriggerOnRivalGoalArea;
		}
		// An area not listed in the switch never triggers a move.
		return false;
	}
}
