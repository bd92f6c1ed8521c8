/*
 * Holds a guild's data as a bag of named attributes and builds it from the positional object[]
 * payloads that different requests return. Each typed property reads its key from one shared
 * dictionary and falls back to a default when the key was never set, so a GuildInfo built from a
 * partial payload carries only the fields that payload had. Each static Create method walks one
 * payload layout with a running index. MergeWith lets a partial instance lay its set fields over a
 * fuller one. CreateWithListTournamentPositions also reads GuildData and GameTime to back out the
 * stats of matches still inside their play window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GameData
{
	public class GuildInfo
	{
		/// <summary>
		/// Keyed by property name. Values are boxed, and each getter unboxes with an exact-type
		/// cast, so a value stored under a key must be of that property's type (for example an int
		/// under Level, not a uint) or the getter throws InvalidCastException. The typed setters
		/// guarantee this, but MergeWith copies values as they are.
		/// </summary>
		private Dictionary<string, object> attributes;

		public GuildInfo()
		{
			attributes = new Dictionary<string, object>();
		}

		public string Name
		{
			get
			{
				// An absent key means the field was never set. The getter returns a default
				// without adding the key, so MergeWith will not carry that default over to another
				// instance.
				if (attributes.ContainsKey("Name"))
					return (string)attributes["Name"];

				return string.Empty;
			}

			set
			{
				AddOrModify("Name", value);
			}
		}

		public string Owner
		{
			get
			{
				if (attributes.ContainsKey("Owner"))
					return (string)attributes["Owner"];
				
				return string.Empty;
			}
			
			set
			{
				AddOrModify("Owner", value);
			}
		}

		public int Level
		{
			get
			{
				if (attributes.ContainsKey("Level"))
					return (int)attributes["Level"];

				return 0;
			}

			set
			{
				AddOrModify("Level", value);
			}
		}

		public int ShieldShape
		{
			get
			{
				if (attributes.ContainsKey("ShieldShape"))
					return (int)attributes["ShieldShape"];

				return 0;
			}

			set
			{
				AddOrModify("ShieldShape", value);
			}
		}

		public Color Color1
		{
			get
			{
				if (attributes.ContainsKey("Color1"))
					return (Color)attributes["Color1"];

				return Color.white;
			}
			
			set
			{
				AddOrModify("Color1", value);
			}
		}

		public Color Color2
		{ 
			get
			{
				if (attributes.ContainsKey("Color2"))
					return (Color)attributes["Color2"];

				return Color.white;
			}
			
			set
			{
				AddOrModify("Color2", value);
			}
		}

		public Color Color3
		{
			get
			{
				if (attributes.ContainsKey("Color3"))
					return (Color)attributes["Color3"];

				return Color.white;
			}

			set
			{
				AddOrModify("Color3", value);
			}
		}

		public int ColorPattern
		{
			get
			{
				if (attributes.ContainsKey("ColorPattern"))
					return (int)attributes["ColorPattern"];

				return 0;
			}

			set
			{
				AddOrModify("ColorPattern", value);
			}
		}

		public bool InvertColors
		{
			get
			{
				if (attributes.ContainsKey("InvertColors"))
					return (bool)attributes["InvertColors"];

				return false;
			}

			set
			{
				AddOrModify("InvertColors", value);
			}
		}

		public string Description
		{
			get
			{
				if (attributes.ContainsKey("Description"))
					return (string)attributes["Description"];

				return string.Empty;
			}

			set
			{
				AddOrModify("Description", value);
			}
		}

		public int MinimumLevel
		{
			get
			{
				if (attributes.ContainsKey("MinimumLevel"))
					return (int)attributes["MinimumLevel"];

				return 0;
			}

			set
			{
				AddOrModify("MinimumLevel", value);
			}
		}

		public int Victories
		{
			get
			{
				if (attributes.ContainsKey("Victories"))
					return (int)attributes["Victories"];

				return 0;
			}

			set
			{
				AddOrModify("Victories", value);
			}
		}

		public int Goals
		{
			get
			{
				if (attributes.ContainsKey("Goals"))
					return (int)attributes["Goals"];

				return 0;
			}

			set
			{
				AddOrModify("Goals", value);
			}
		}

		public int BoosterSlots
		{
			get
			{
				if (attributes.ContainsKey("BoosterSlots"))
					return (int)attributes["BoosterSlots"];
				
				// An unset BoosterSlots reads as 3, not 0.
				return 3;
			}
			
			set
			{
				AddOrModify("BoosterSlots", value);
			}
		}

		public int Trophies
		{
			get
			{
				if (attributes.ContainsKey("Trophies"))
					return (int)attributes["Trophies"];

				return 0;
			}

			set
			{
				AddOrModify("Trophies", value);
			}
		}

		public bool ApprovalNeeded
		{
			get
			{
				if (attributes.ContainsKey("ApprovalNeeded"))
					return (bool)attributes["ApprovalNeeded"];

				return false;
			}

			set
			{
				AddOrModify("ApprovalNeeded", value);
			}
		}

		public int Members
		{
			get
			{
				if (attributes.ContainsKey("Members"))
					return (int)attributes["Members"];
				
				// An unset Members reads as 1. CreateWithCreateGuild stores 0 explicitly, which
				// overrides this default.
				return 1;
			}
			
			set
			{
				AddOrModify("Members", value);
			}
		}

		public List<GuildMemberInfo> MembersInfo
		{
			get
			{
				// Unlike the other getters, this one stores the empty list it creates. Adding to
				// the returned list therefore persists, and later reads see the same list.
				if (!attributes.ContainsKey("MembersInfo"))
					attributes.Add("MembersInfo", new List<GuildMemberInfo>());
				
				return (List<GuildMemberInfo>)attributes["MembersInfo"];
			}
			
			set
			{
				AddOrModify("MembersInfo", value);
			}
		}

		public TalentPoints TalentPoints
		{
			get
			{
				if (attributes.ContainsKey("TalentPoints"))
					return (TalentPoints)attributes["TalentPoints"];
				
				// While the key is unset, each read builds a new TalentPoints(0, 0, 0, 0) and
				// stores nothing.
				return new TalentPoints(0, 0, 0, 0);
			}
			
			set
			{
				AddOrModify("TalentPoints", value);
			}
		}

		public int TournamentPoints
		{
			get
			{
				if (attributes.ContainsKey("TournamentPoints"))
					return (int)attributes["TournamentPoints"];
				
				return 0;
			}
			
			set
			{
				AddOrModify("TournamentPoints", value);
			}
		}

		public int TournamentGoals
		{
			get
			{
				if (attributes.ContainsKey("TournamentGoals"))
					return (int)attributes["TournamentGoals"];
				
				return 0;
			}
			
			set
			{
				AddOrModify("TournamentGoals", value);
			}
		}

		public int TournamentVictories
		{
			get
			{
				if (attributes.ContainsKey("TournamentVictories"))
					return (int)attributes["TournamentVictories"];
				
				return 0;
			}
			
			set
			{
				AddOrModify("TournamentVictories", value);
			}
		}

		public int Matches
		{
			get
			{
				if (attributes.ContainsKey("Matches"))
					return (int)attributes["Matches"];
				
				return 0;
			}
			
			set
			{
				AddOrModify("Matches", value);
			}
		}

		public List<string> AppliedMembers
		{
			get
			{
				if (attributes.ContainsKey("AppliedMembers"))
					return (List<string>)attributes["AppliedMembers"];
				
				// This empty list is not stored, so adding to it leaves the guild unchanged.
				// Assign a list through the setter first, as CreateWithTournamentMatchesData does.
				return new List<string>();
			}
			
			set
			{
				AddOrModify("AppliedMembers", value);
			}
		}

		/// <summary>
		/// Copies every attribute set on info into this instance, replacing values under the same
		/// key and keeping any keys info lacks. Reference values such as the MembersInfo list end
		/// up shared by both instances. Example: this has Name and Level, and info has Level and
		/// Trophies; afterwards Name is kept, while Level and Trophies come from info.
		/// </summary>
		public void MergeWith(GuildInfo info)
		{
			foreach (KeyValuePair<string, object> att in info.attributes)
			{
				AddOrModify(att.Key, att.Value);
			}
		}

		/// <summary>
		/// Builds an avatar whose hair, beard and skin come from PlayerData.Avatar. The uniform
		/// pattern and its three colours come from this guild's ColorPattern and Color1 to Color3,
		/// which read as white if never set.
		/// </summary>
		public PlayerData.AvatarData ToAvatarData()
		{
			return new PlayerData.AvatarData()
			{
				hair = PlayerData.Avatar.hair,
				hairColor1 = PlayerData.Avatar.hairColor1,
				hairColor2 = PlayerData.Avatar.hairColor2,
				beard = PlayerData.Avatar.beard,
				uniform = ColorPattern,
				uniformColor1 = Color1,
				uniformColor2 = Color2,
				uniformColor3 = Color3,
				skinColor = PlayerData.Avatar.skinColor
			};
		}

		/// <summary>
		/// The payload order is name, owner, level, shield shape, three colour strings, colour
		/// pattern, invert flag, description, minimum level, victories, goals, booster slots,
		/// trophies, member count, then one nested object[] per member. The order of the reads is
		/// the layout, so these statements cannot be reordered.
		/// </summary>
		public static GuildInfo CreateWithStartData(object[] data)
		{
			GuildInfo result = new GuildInfo();
			
			uint index = 0;
			
			result.Name = (string)GameUtils.RemoveWhiteSpaces(data[index++]);
			result.Owner = (string)GameUtils.RemoveWhiteSpaces(data[index++]);
			// Numeric slots arrive boxed as uint. Unboxing must name uint before converting to
			// int, because casting the object straight to int would throw.
			result.Level = (int)(uint)data[index++];
			result.ShieldShape = (int)(uint)data[index++];
			result.Color1 = SolriMex.HexToColor((string)GameUtils.RemoveWhiteSpaces(data[index++]));
			result.Color2 = SolriMex.HexToColor((string)GameUtils.RemoveWhiteSpaces(data[index++]));
			result.Color3 = SolriMex.HexToColor((string)GameUtils.RemoveWhiteSpaces(data[index++]));
			result.ColorPattern = (int)(uint)data[index++];
			// Only the value 1 turns the flag on; any other number reads as false.
			result.InvertColors = (uint)data[index++] == 1;
			result.Description = (string)GameUtils.RemoveWhiteSpaces(data[index++]);
			result.MinimumLevel = (int)(uint)data[index++];
			result.Victories = (int)(uint)data[index++];
			result.Goals = (int)(uint)data[index++];
			result.BoosterSlots = (int)(uint)data[index++];
			result.Trophies = (int)(uint)data[index++];
			result.Members = (int)(uint)data[index++];
			
			result.MembersInfo = new List<GuildMemberInfo>();
			// The member count just read decides how many nested records follow; with a count of 0
			// the list stays empty.
			for (int i = 0; i < result.Members; i++)
				result.MembersInfo.Add(new GuildMemberInfo((object[])data[index++]));

			return result;
		}

		/// <summary>
		/// Matches the CreateWithStartData layout up to goals and then differs. An approval flag
		/// takes the booster-slot position, members comes before trophies, a further slot is read
		/// into Goals, and talent points end the record. No member records are read.
		/// </summary>
		public static GuildInfo CreateWithSearchData(object[] data)
		{
			GuildInfo result = new GuildInfo();
			
			uint index = 0;
			result.Name = (string)GameUtils.RemoveWhiteSpaces(data[index++]);
			result.Owner = (string)GameUtils.RemoveWhiteSpaces(data[index++]);
			result.Level = (int)(uint)data[index++];
			result.ShieldShape = (int)(uint)data[index++];
			result.Color1 = SolriMex.HexToColor((string)GameUtils.RemoveWhiteSpaces(data[index++]));
			result.Color2 = SolriMex.HexToColor((string)GameUtils.RemoveWhiteSpaces(data[index++]));
			result.Color3 = SolriMex.HexToColor((string)GameUtils.RemoveWhiteSpaces(data[index++]));
			result.ColorPattern = (int)(uint)data[index++];
			result.InvertColors = (uint)data[index++] == 1;
			result.Description = (string)GameUtils.RemoveWhiteSpaces(data[index++]);
			result.MinimumLevel = (int)(uint)data[index++];
			result.Victories = (int)(uint)data[index++];
			result.Goals = (int)(uint)data[index++];
			result.ApprovalNeeded = (uint)data[index++] == 1;
			result.Members = (int)(uint)data[index++];
			result.Trophies = (int)(uint)data[index++];
			result.Goals = (int)(uint)data[index++];
			// TalentPoints takes index by ref and reads its slots from the current position
			// onward.
			result.TalentPoints = new TalentPoints(data, ref index);
			
			return result;
		}

		/// <summary>
		/// Reads a standings row: name, points, goals, matches, victories, members, level, shield
		/// shape and three colours. It then subtracts the results of this guild's matches in the
		/// given tournament that have a result and whose play window contains the current game
		/// time. Level is not stored, so it reads as 0.
		/// </summary>
		public static GuildInfo CreateWithListTournamentPositions(GuildTournament tournament, object[] data)
		{
			GuildInfo info = new GuildInfo();

			uint index = 0;
			info.Name = (string)GameUtils.RemoveWhiteSpaces(data[index++]);
			info.TournamentPoints = (int)(uint)data[index++];
			info.TournamentGoals = (int)(uint)data[index++];
			info.Matches = (int)(uint)data[index++];
			info.Victories = (int)(uint)data[index++];
			info.Members = (int)(uint)data[index++];
			index++; //Skip Level			
			info.ShieldShape = (int)(uint)data[index++];
			// These colour slots go to HexToColor without RemoveWhiteSpaces, unlike the other
			// readers in this class.
			info.Color1 = SolriMex.HexToColor((string)data[index++]);
			info.Color2 = SolriMex.HexToColor((string)data[index++]);
			info.Color3 = SolriMex.HexToColor((string)data[index++]);

			// HACK: It seems that the server is not removing matches from the tournament correctly so
			// we have to remove matches not played from the amount of matches we have.
			if (GuildData.Matches != null)
			{
				// Get all matches of the current tournament
				List<GuildMatch> tournamentMatchesToBeRemoved =
					GuildData.Matches.FindAll(delegate(GuildMatch m)
					{
						return m.tournamentID == tournament.ID;
					});

				// Filter current guilds matches
				tournamentMatchesToBeRemoved = tournamentMatchesToBeRemoved.FindAll(delegate(GuildMatch m)
					{
						return m.GuildAName == info.Name || m.GuildBName == info.Name;
					});

				// Check matches still in progress
				foreach (GuildMatch match in tournamentMatchesToBeRemoved)
				{
					GuildMatchResult matchResult = match.Result;
					DateTime matchStartTime = match.Date;

					// A match's window runs from its Date for ParametersData.GuildMatchTime
					// seconds. Matches whose window does not contain GameTime.Date stay in the
					// totals.
					DateTime matchEndTime = matchStartTime.AddSeconds(ParametersData.GuildMatchTime);

					// Validate that the game time is inside the time interval of the match
					if ((GameTime.Date < matchStartTime ||	GameTime.Date > matchEndTime))
						continue;
					
					// A match inside its window with no result yet has nothing to subtract.
					if (matchResult == null)
						continue;

					// Each remaining match is backed out: one match, this guild's goals, and for a
					// win 3 points and a victory. Example: as GuildA winning 2-1, Matches drops by
					// 1, TournamentGoals by 2, TournamentPoints by 3 and Victories by 1. Losing
					// 1-2 removes only the match and 1 goal.
					info.Matches--;

					if (info.Name == match.GuildAName)
					{
						info.TournamentGoals -= matchResult.GuildAStatistics.Goals;

						if (matchResult.GuildAStatistics.Goals > matchResult.GuildBStatistics.Goals)
						{
							info.TournamentPoints -= 3;
							info.Victories -= 1;
						}
					}
					else
					{
						info.TournamentGoals -= matchResult.GuildBStatistics.Goals;

						if (matchResult.GuildBStatistics.Goals > matchResult.GuildAStatistics.Goals)
						{
							info.TournamentPoints -= 3;
							info.Victories -= 1;
						}
					}

					// The draw check runs after the side branch and applies to either side.
					// Example: a 1-1 draw removes 1 match, 1 goal and 1 point.
					if (matchResult.GuildAStatistics.Goals == matchResult.GuildBStatistics.Goals)
						info.TournamentPoints -= 1;
				}
			}

			return info;
		}

		/// <summary>
		/// Builds a guild from the creation inputs. Members, Trophies and Goals are stored as 0,
		/// while level, victories and every other unset field read their getter defaults.
		/// </summary>
		public static GuildInfo CreateWithCreateGuild(string name, int shieldShape, int colorPattern, bool invertColors,
			Color color1, Color color2, Color color3, string description, bool approvalNeeded, int minimumLevel, string owner)
		{
			return new GuildInfo()
			{
				Name = name,
				ShieldShape = shieldShape,
				ColorPattern = colorPattern,
				InvertColors = invertColors,
				Color1 = color1,
				Color2 = color2,
				Color3 = color3,
				Description = description,
				ApprovalNeeded = approvalNeeded,
				MinimumLevel = minimumLevel,
				Owner = owner,
				Members = 0,
				Trophies = 0,
				Goals = 0
			};
		}

		/// <summary>
		/// Only Name is set; every other property reads its default.
		/// </summary>
		public static GuildInfo CreateWithJoinGuild(string name)
		{
			return new GuildInfo()
			{
				Name = name
			};
		}

		/// <summary>
		/// Ranking rows put talent points between goals and shield shape. The TalentPoints call
		/// must stay in this position so that index lands on the shield shape slot.
		/// </summary>
		public static GuildInfo CreateWithGuildRankingData(object[] data)
		{
			GuildInfo result = new GuildInfo();
			
			uint index = 0;
			
			result.Name = (string)GameUtils.RemoveWhiteSpaces(data[index++]);
			result.Members = (int)(uint)data[index++];
			result.Trophies = (int)(uint)data[index++];
			result.Goals = (int)(uint)data[index++];
			result.TalentPoints = new TalentPoints(data, ref index);
			result.ShieldShape = (int)(uint)data[index++];
			result.Color1 = SolriMex.HexToColor((string)GameUtils.RemoveWhiteSpaces(data[index++]));
			result.Color2 = SolriMex.HexToColor((string)GameUtils.RemoveWhiteSpaces(data[index++]));
			result.Color3 = SolriMex.HexToColor((string)GameUtils.RemoveWhiteSpaces(data[index++]));
			
			return result;
		}

		/// <summary>
		/// Reads name, shield shape, colours, pattern and invert flag. Then comes a count and that
		/// many nested records; only the first element of each record is used, as an applied
		/// member's name.
		/// </summary>
		public static GuildInfo CreateWithTournamentMatchesData(object[] data)
		{
			GuildInfo result = new GuildInfo();
			
			uint index = 0;
			
			result.Name = (string)GameUtils.RemoveWhiteSpaces(data[index++]);
			result.ShieldShape = (int)data[index++];
			result.Color1 = SolriMex.HexToColor((string)GameUtils.RemoveWhiteSpaces(data[index++]));
			result.Color2 = SolriMex.HexToColor((string)GameUtils.RemoveWhiteSpaces(data[index++]));
			result.Color3 = SolriMex.HexToColor((string)GameUtils.RemoveWhiteSpaces(data[index++]));
			result.ColorPattern = (int)(uint)data[index++];
			result.InvertColors = (uint)data[index++] == 1;

			result.AppliedMembers = new List<string>();
			uint appliedMembersCount = (uint)data[index++];
			for (int i = 0; i < appliedMembersCount; i++)
			{
				object[] appliedMemberData = (object[])data[index++];

				string appliedMemberName = (string)GameUtils.RemoveWhiteSpaces(appliedMemberData[0]);
				result.AppliedMembers.Add(appliedMemberName);
			}
			
			return result;
		}

		/// <summary>
		/// Sets the value whether or not the key exists, so setting an existing key never throws as
		/// Dictionary.Add would.
		/// </summary>
		private void AddOrModify(string key, object value)
		{
			// If the key exists just modify it
			if (attributes.ContainsKey(key))
				attributes[key] = value;
			else // Add it
				attributes.Add(key, value);
		}
	}
}
