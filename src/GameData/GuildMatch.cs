/*
 * Parses guild match payloads into GuildMatch, its nested Member records and GuildMatchEventData.
 * A GuildMatch is read in one pass over a positional object[]: header flags, then each side's
 * name, level, talents, shield and colours, then the start time, tournament ID and both rosters.
 * Tournament and Result look up GuildData lists by ID on every read. MatchEvents asks the server
 * for the event list when none is loaded, and OnGuildMatchEvents stores the reply.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GameData
{
	public class GuildMatch
	{
		public int tournamentID;
		private GuildMatchEventData matchEvents;

		public GuildMatch()
		{
		}

		public GuildMatch(object[] data)
		{
			uint index = 0;
			
			ID = (int)(uint)data[index++];
			Finished = (uint)data[index++] == 1;
			GuildAScout = (uint)data[index++] == 1;
			GuildBScout = (uint)data[index++] == 1;

			// The trimmed name is written back into data before the cast, so the array kept in
			// Data holds trimmed names. Colour strings are trimmed only locally.
			data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
			GuildAName = (string)data[index++];
			GuildALevel = (int)(uint)data[index++];
			// The four arguments are evaluated left to right, so they take the next four slots in
			// order.
			GuildATalentPoints = new TalentPoints((int)(uint)data[index++], 
			                                      (int)(uint)data[index++],
			                                      (int)(uint)data[index++],
			                                      (int)(uint)data[index++]);
			GuildAShieldShape = (int)(uint)data[index++];
			GuildAColor1 = SolriMex.HexToColor((string)GameUtils.RemoveWhiteSpaces(data[index++]));
			GuildAColor2 = SolriMex.HexToColor((string)GameUtils.RemoveWhiteSpaces(data[index++]));
			GuildAColor3 = SolriMex.HexToColor((string)GameUtils.RemoveWhiteSpaces(data[index++]));

			data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
			GuildBName = (string)data[index++];
			GuildBLevel = (int)(uint)data[index++];
			GuildBTalentPoints = new TalentPoints((int)(uint)data[index++], 
			                                      (int)(uint)data[index++],
			                                      (int)(uint)data[index++],
			                                      (int)(uint)data[index++]);
			GuildBShieldShape = (int)(uint)data[index++];
			GuildBColor1 = SolriMex.HexToColor((string)GameUtils.RemoveWhiteSpaces(data[index++]));
			GuildBColor2 = SolriMex.HexToColor((string)GameUtils.RemoveWhiteSpaces(data[index++]));
			GuildBColor3 = SolriMex.HexToColor((string)GameUtils.RemoveWhiteSpaces(data[index++]));

			// The start time arrives as six uint slots, passed in year, month, day, hour, minute,
			// second order.
			Date = new DateTime((int)(uint)data[index++], (int)(uint)data[index++], (int)(uint)data[index++],
				(int)(uint)data[index++], (int)(uint)data[index++], (int)(uint)data[index++]);

			// Moves the start to 5 seconds past a whole minute, rounding up. Example: 12:30:17
			// loses 17 seconds to become 12:30:00, then gains 65 to become 12:31:05; 12:30:00
			// becomes 12:30:05.
			if ((Date.Second % 60) != 0)
			{
				Date = Date.Subtract(TimeSpan.FromSeconds(Date.Second % 60));
				Date = Date.AddSeconds(65);
			}
			else
			{
				Date = Date.AddSeconds(5);
			}

			tournamentID = (int)(uint)data[index++];

			// Each roster is a count followed by that many nested member records.
			GuildAMembers = new List<Member>();
			uint guildAMembersCount = (uint)data[index++];
			for (int i = 0; i < guildAMembersCount; i++)
			{
				object[] memberData = (object[])data[index++];
				GuildAMembers.Add(new Member(memberData));
			}

			GuildBMembers = new List<Member>();
			uint guildBMembersCount = (uint)data[index++];
			for (int i = 0; i < guildBMembersCount; i++)
			{
				object[] memberData = (object[])data[index++];
				GuildBMembers.Add(new Member(memberData));
			}
			
			this.Data = data;
		}

		public object[] Data { get; protected set; }
		public int ID { get; protected set; }
		public bool Finished { get; set; }
		public bool GuildAScout { get; set; }
		public bool GuildBScout { get; set; }
		public string GuildAName { get; set; }
		public int GuildALevel { get; set; }
		public TalentPoints GuildATalentPoints { get; set; }
		public int GuildAShieldShape { get; set; }
		public Color GuildAColor1 { get; set; }
		public Color GuildAColor2 { get; set; }
		public Color GuildAColor3 { get; set; }
		public List<Member> GuildAMembers { get; set; }
		public string GuildBName { get; set; }
		public int GuildBLevel { get; set; }
		public TalentPoints GuildBTalentPoints { get; set; }
		public int GuildBShieldShape { get; set; }
		public Color GuildBColor1 { get; set; }
		public Color GuildBColor2 { get; set; }
		public Color GuildBColor3 { get; set; }
		public List<Member> GuildBMembers { get; set; }
		public GuildMatchEventData MatchEvents
		{
			get
			{
				// Before all data is loaded, or while the tutorial is incomplete, the stored value
				// is returned and no request is sent.
				if (!DataManager.AllDataLoaded)
					return matchEvents;

				if (!UIGameData.DreamTeamTutorialCompleted())
					return matchEvents;
				
				// With no events yet, a ListGuildMatchEvents request for this ID is sent, and its
				// callback replaces matchEvents. The getter then returns matchEvents as it stands
				// once RequestSync returns, which may still be null.
				if (matchEvents == null || matchEvents.Events == null)
					Server.RequestSync(RequestType.ListGuildMatchEvents, OnGuildMatchEvents, false, (uint)ID);

				return matchEvents;
			}

			set
			{
				matchEvents = value;
			}
		}
		public DateTime Date { get; set; }
		/// <summary>
		/// Both lookups run on every read, and Find returns null when no entry matches.
		/// </summary>
		public GuildTournament Tournament { get { if (GuildData.Tournaments == null) return null; return GuildData.Tournaments.Find(t => t.ID == tournamentID); } }
		public GuildMatchResult Result { get { return GuildData.MatchesResults.Find(m => m.MatchID == ID); } }
		/// <summary>
		/// Sends the request even when events are already loaded; the callback replaces them.
		/// </summary>
		public void UpdateMatchEvents()
		{
			Server.RequestSync(RequestType.ListGuildMatchEvents, OnGuildMatchEvents, false, (uint)ID);
		}

		private void OnGuildMatchEvents(Server.RequestResponse response)
		{
			MatchEvents = new GuildMatchEventData(response.data);
		}

		public class Member
		{
			public Member()
			{
				Name = "Member";
				Boosters = new Booster[3];
				SignatureMove = null;
			}

			public Member(object[] data)
			{
				uint index = 0;

				// Name and ID are trimmed in place in data before the casts.
				data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
				data[index + 1] = GameUtils.RemoveWhiteSpaces(data[index + 1]);

				Name = (string)data[index++];
				ID = (string)data[index++];

				Boosters = new Booster[3];
				for (int i = 0; i < 3; i++)
				{
					// Each of the three boosters takes two slots, talent then type, both unboxed
					// as int. A talent of -1 means an empty slot, and its type slot is skipped so
					// the next booster stays aligned.
					int boosterTalent = (int)data[index++];

					if (boosterTalent == -1)
					{
						Boosters[i] = null;
                        index++;
					}
					else
					{
						Talent talent = (Talent)boosterTalent;
						BoosterType type = (BoosterType)((int)data[index++]);
						Boosters[i] = ParametersData.GetBooster(talent, type);
					}
				}

				// A value of -1 means no signature move.
				signatureMoveID = (int)data[index++];
			}

			public string Name { get; set; }
			public string ID { get; set; }
			public Booster[] Boosters { get; set; }

			private int signatureMoveID;
			public SignatureMove SignatureMove
			{
				get
				{
					if (signatureMoveID == -1)
						return null;
					
					// Every read resolves the ID through ParametersData.
					return ParametersData.GetSignatureMoveByID(signatureMoveID);
				}
				set
				{
					if (value == null)
						signatureMoveID = -1;
					else
						signatureMoveID = value.ID;
				}
			}
		}
	}

	public class GuildMatchEventData
	{
		/// <summary>
		/// An empty result whose Data is a single zero count, the same shape the parsing
		/// constructor reads for zero events.
		/// </summary>
		public GuildMatchEventData()
		{
			Events = new List<Event>();
			Data = new object[1];
			Data[0] = (uint)0;
		}

		public GuildMatchEventData(object[] data)
		{
			this.Data = data;

			this.Events = new List<Event>();
			uint index = 0;
			// Each event is a nested array of ten slots read in fixed order.
			uint eventsCount = (uint)data[index++];
			for (int i = 0; i < eventsCount; i++)
			{
				uint subIndex = 0;
				
				object[] eventD = (object[])data[index++];

				uint eventID = (uint)eventD[subIndex++];
				uint result = (uint)eventD[subIndex++];
				int signatureMoveGuildA = (int)eventD[subIndex++];
				string signatureMoveUserGuildA = (string)eventD[subIndex++];
				int signatureMoveGuildB = (int)eventD[subIndex++];
				string signatureMoveUserGuildB = (string)eventD[subIndex++];
				uint goal = (uint)eventD[subIndex++];
				uint guildGoal = (uint)eventD[subIndex++];
				string goalMaker = (string)GameUtils.RemoveWhiteSpaces(eventD[subIndex++]);
				uint eventTime = (uint)eventD[subIndex++];

				Event e = new Event();
				e.EventID = (int)eventID;
				e.Result = (int)result;
				e.SignatureMoveGuildA = signatureMoveGuildA;
				e.SignatureMoveUserGuildA = signatureMoveUserGuildA;
				e.SignatureMoveGuildB = signatureMoveGuildB;
				e.SignatureMoveUserGuildB = signatureMoveUserGuildB;
				e.Goal = goal != 0;
				// guildGoal names the scoring side, 1 for A and 2 for B, and counts only when goal
				// is nonzero.
				e.GuildAGoal = goal != 0 && guildGoal == 1;
				e.GuildBGoal = goal != 0 && guildGoal == 2;
				e.GoalMaker = goalMaker;
				e.EventTime = (int)eventTime;

				this.Events.Add(e);
			}
		}

		public object[] Data { get; private set; }
		public List<Event> Events { get; set; }

		public class Event
		{
			public Event()
			{
			}

			public int EventID { get; set; }
			public int Result { get; set; }
			public int SignatureMoveGuildA { get; set; }
			public string SignatureMoveUserGuildA { get; set; }
			public int SignatureMoveGuildB { get; set; }
			public string SignatureMoveUserGuildB { get; set; }
			public bool Goal { get; set; }
			public bool GuildAGoal { get; set; }
			public bool GuildBGoal { get; set; }
			public string GoalMaker { get; set; }
			public int EventTime { get; set; }
		}
	}
}
