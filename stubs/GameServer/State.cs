// Stand-in game server: the state it keeps in memory (accounts, clubs, matches, guilds, tournaments).
using System;
using System.Collections.Generic;

namespace GameServer
{
	public class Player
	{
		public string Id, Password, Name, Session;
		public string FacebookId = "", GameCenterId = "", GoogleId = "", AmazonId = "", PlayPhoneId = "", PushToken = "";
		public int SC, HC, Xp, Fame, TalentPoints, SigSlots, Victories, Goals, GuildGoals, HatTricks;
		public int[] Talents = new int[4];
		public double Energy;
		public DateTime EnergyTime, Created, LastR10 = new DateTime(2000, 1, 1);
		public int TutorialStep = -1, MarketingTutorialStep, GuildTutorialStep;
		public int ActiveContract = -1;
		public bool NeedsContract;
		public List<int> UsedContracts = new List<int>();
		public int[,] Boosters = new int[4, 4];
		public bool[,] UsedBoosters = new bool[4, 4];
		public int TotalBoosters, TotalSC, TotalHC, FirstPlaces, SocialTrainings, BoostersB, BoostersA, BoostersS, MarketingCycles, Tournaments;
		public List<Built> Structures = new List<Built>();
		public List<int> Slots = new List<int>();
		public int McLevel, McState, McCycle = -1;
		public DateTime McStart;
		public int[] Look = new int[4];            // hair, beard, uniform, shield shape
		public string[] Colors = new string[6];    // hair 1, hair 2, uniform 1-3, skin (RRGGBB)
		public List<string> Friends = new List<string>(), FriendRequests = new List<string>();
		public List<int> Achievements = new List<int>();
		public Guild Guild;
		public Rival Opponent;
		public OnlineMatch Match;
	}

	public class Built
	{
		public int Structure, State, Level, Slot, SlotType, Cycle = -1;
		public DateTime Start;
	}

	public class Rival
	{
		public string Name, FriendId;
		public int Fame;
		public int[] Talents = new int[4], Look = new int[4];
		public string[] Colors = new string[6];
	}

	public class OnlineMatch
	{
		public Rival Rival;
		public List<int> Moves = new List<int>();
		public int EventId, EventCount, TotalEvents, PlayerGoals, OwnGoals, RivalGoals, Wins, SuperWins;
		public bool LastEventOwnGoal;
	}

	public class Guild
	{
		public string Name, Owner, Description;
		public int Shield, Pattern, Invert, Approval, MinLevel, Level = 1, Victories, Goals, Trophies;
		public string[] Colors = new string[3];
		public List<string> Members = new List<string>(), Applications = new List<string>(), Invited = new List<string>();
		public int[] Counters = new int[8];        // mission kinds, in GuildMission.MissionType order
		public bool Bot;
		public int[] BotTalents = new int[4];
	}

	public class TournamentRun
	{
		public string[] Row;                      // tournament|id|desc|sc|hc|scoutSC|scoutHC|8 rewards|startMinutes|matches|cup
		public int Id, Slots;
		public DateTime Start, LastMatch;
		public List<Guild> Guilds = new List<Guild>();
		public Dictionary<Guild, List<string>> Paid = new Dictionary<Guild, List<string>>();
		public bool Finished;
	}

	public class GuildMatchRun
	{
		public int Id;
		public TournamentRun Tournament;
		public Guild A, B;
		public DateTime Date;
		public bool ScoutA, ScoutB, Settled;
		public Dictionary<string, int[]> Setups = new Dictionary<string, int[]>();   // player id: 3 x (talent, grade), signature move
		public List<object[]> Events;              // computed when the match has begun
		public int GoalsA, GoalsB;
		public int[] StatsA = new int[8], StatsB = new int[8];   // faults, shots, corners, possession, A/D/T/S wins
	}

	public class SocialRun
	{
		public int Id, Index, Talent;
		public Guild Guild;
		public DateTime Start;
		public bool Started;
		public List<string> Members = new List<string>(), Collected = new List<string>();
	}

	public class PendingReward
	{
		public int Id, Position;
		public string Player;
		public TournamentRun Tournament;
	}
}
