/*
 * Parses a match result payload into per-guild statistics and talent points. Both sides' goals
 * come right after the match ID, followed by eight counters for guild A and eight for guild B.
 * Each side's TalentPoints are then read with a shared index. GuildMatch.Result finds these
 * results by MatchID, and GuildInfo reads their goals to back out tournament standings.
 */
using UnityEngine;

namespace GameData
{
	public class GuildMatchResult
	{
		public GuildMatchResult(object[] data)
		{
			uint index = 0;

			MatchID = (int)(uint)data[index++];

			// Guild B's goals are read here, before guild A's other counters, while B's remaining
			// counters come after A's. The slot order therefore cannot be regrouped by side.
			int aGoals = (int)(uint)data[index++];
			int bGoals = (int)(uint)data[index++];
			int aFaults = (int)(uint)data[index++];
			int aShoots = (int)(uint)data[index++];
			int aCorners = (int)(uint)data[index++];
			int aPossesion = (int)(uint)data[index++];
			int aAttackVictories = (int)(uint)data[index++];
			int aDefenseVictories = (int)(uint)data[index++];
			int aTechniqueVictories = (int)(uint)data[index++];
			int aSpeedVictories = (int)(uint)data[index++];

			int bFaults = (int)(uint)data[index++];
			int bShoots = (int)(uint)data[index++];
			int bCorners = (int)(uint)data[index++];
			int bPossesion = (int)(uint)data[index++];
			int bAttackVictories = (int)(uint)data[index++];
			int bDefenseVictories = (int)(uint)data[index++];
			int bTechniqueVictories = (int)(uint)data[index++];
			int bSpeedVictories = (int)(uint)data[index++];

			GuildAStatistics = new GuildMatchResult.GuildStatistics(aGoals, aFaults, aShoots, aCorners, aPossesion, 
				aAttackVictories, aDefenseVictories, aTechniqueVictories, aSpeedVictories);
			GuildBStatistics = new GuildMatchResult.GuildStatistics(bGoals, bFaults, bShoots, bCorners, bPossesion,
				bAttackVictories, bDefenseVictories, bTechniqueVictories, bSpeedVictories);

			// index is passed by ref, so guild B's talents are read from where guild A's reading
			// stopped.
			GuildATalents = new TalentPoints(data, ref index);
			GuildBTalents = new TalentPoints(data, ref index);

			this.Data = data;
		}

		public object[] Data { get; protected set; }
		public int MatchID { get; private set; }
		public GuildMatchResult.GuildStatistics GuildAStatistics { get; private set; }
		public TalentPoints GuildATalents { get; private set; }
		public GuildMatchResult.GuildStatistics GuildBStatistics { get; private set; }
		public TalentPoints GuildBTalents { get; private set; }

		/// <summary>
		/// Read-only per-side counters. The constructor arguments are positional, so passing them
		/// in the wrong order silently swaps counters.
		/// </summary>
		public class GuildStatistics
		{
			public GuildStatistics(int goals, int faults, int shoots, int corners, int possession,
			                       int attackVictories, int defenseVictories, int techniqueVictories, int speedVictories)
			{
				this.Goals = goals;
				this.Faults = faults;
				this.Shoots = shoots;
				this.Corners = corners;
				this.Possession = possession;
				this.AttackVictories = attackVictories;
				this.DefenseVictories = defenseVictories;
				this.TechniqueVictories = techniqueVictories;
				this.SpeedVictories = speedVictories;
			}

			public int Goals { get; private set; }
			public int Faults { get; private set; }
			public int Shoots { get; private set; }
			public int Corners { get; private set; }
			public int Possession { get; private set; }
			public int AttackVictories { get; private set; }
			public int DefenseVictories { get; private set; }
			public int TechniqueVictories { get; private set; }
			public int SpeedVictories { get; private set; }
		}
	}
}
