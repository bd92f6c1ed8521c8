// Stand-in game server: online matches (opponent, start, one computed result per choice, final rewards) and offline progress.
using System;
using System.Collections.Generic;
using System.Linq;
using static GameServer.Content;

namespace GameServer
{
	public partial class StandInServer
	{
		const int AreaPlayerGoal = 0, AreaPlayerMid = 1, AreaNeutral = 2, AreaRivalMid = 3, AreaRivalGoal = 4;

		void RegisterMatchServices()
		{
			const string rivalFmt = "<256s4I3I6s6s6s6s6s6sI";
			Reg("findOpponent", "<", true, (p, a) =>
			{
				var others = players.Values.Where(x => x != p && Math.Abs(x.Fame - p.Fame) <= C.P("opponentFameRange")).ToList();
				Rival r;
				if (others.Count > 0) r = RivalOf(others[rnd.Next(others.Count)]);
				else
				{
					var rows = C.All("rival");
					if (rows.Count == 0) return Fail("No opponent found.");
					int best = rows.Min(x => Math.Abs(N(x, 2) - p.Fame));
					var near = rows.Where(x => Math.Abs(N(x, 2) - p.Fame) == best).ToList();
					var row = near[rnd.Next(near.Count)];
					r = new Rival { Name = row[1], Fame = N(row, 2) };
					for (int i = 0; i < 4; i++) { r.Talents[i] = N(row, 3 + i); r.Look[i] = N(row, 7 + i); }
					for (int i = 0; i < 6; i++) r.Colors[i] = row[11 + i];
				}
				p.Opponent = r;
				p.Match = null;
				return Ok(rivalFmt, RivalVals(r));
			});
			Reg("setFriendOpponent", "<64s", true, (p, a) =>
			{
				var f = Who(Str(a[0]));
				if (f == null || !p.Friends.Contains(f.Id)) return Fail("That player is not a friend.");
				p.Opponent = RivalOf(f);
				p.Opponent.FriendId = f.Id;
				p.Match = null;
				return Ok(rivalFmt, RivalVals(p.Opponent));
			});
			Reg("startMatch", "<AI", true, (p, a) =>
			{
				if (p.Opponent == null) return Fail("No opponent was found for this match.");
				var moves = a.Skip(1).OfType<object[]>().Select(x => U(x[0])).ToList();
				if (moves.Count > p.SigSlots) return Fail("Too many signature moves.");
				foreach (var id in moves)
				{
					var s = C.Find("sigmove", id);
					if (s == null || p.Talents[N(s, 6)] < N(s, 5)) return Fail("Signature move " + id + " is not available.");
				}
				if (!SpendEnergy(p, C.P("matchEnergy"))) return Fail("Not enough energy.");
				var counts = C.PL("onlineEvents");
				p.Match = new OnlineMatch { Rival = p.Opponent, Moves = moves, TotalEvents = counts[rnd.Next(counts.Length)], EventId = NextEvent(AreaNeutral) };
				return Ok("<II", new Vals().U(p.Match.EventId, p.Match.TotalEvents));
			});
			Reg("sendChoice", "<Ii", true, SendChoice);
			Reg("offlineProgress", "<II", true, (p, a) =>
			{
				SetEnergy(p, Energy(p) - C.P("matchEnergy"));
				AddSC(p, Math.Min(U(a[1]), C.P("offlineMaxSC")));
				AddXp(p, Math.Min(U(a[0]), C.P("offlineMaxXP")));
				return Ok();
			});
		}

		Rival RivalOf(Player q)
		{
			var r = new Rival { Name = q.Name, Fame = q.Fame, Talents = TotalTalents(q), Look = (int[])q.Look.Clone(), Colors = (string[])q.Colors.Clone() };
			return r;
		}

		Vals RivalVals(Rival r)
		{
			var v = new Vals().S(r.Name, 256).U(r.Talents).U(r.Look[0], r.Look[1], r.Look[2]);
			foreach (var c in r.Colors) v.S(c, 6);
			return v.U(r.Look[3]);
		}

		/// <summary>PlayerData.TotalTalentPoints: own points plus the active contract's bonus.</summary>
		int[] TotalTalents(Player p)
		{
			var c = C.Find("contract", p.ActiveContract);
			return Enumerable.Range(0, 4).Select(t => p.Talents[t] + (c == null ? 0 : N(c, 4 + t))).ToArray();
		}

		int NextEvent(int area)
		{
			var list = C.All("event").Where(e => N(e, 3) == area).ToList();
			return N(list[rnd.Next(list.Count)], 1);
		}

		static int RivalTalent(int t) { return t == 0 ? 1 : t == 1 ? 0 : t == 2 ? 3 : 2; }

		/// <summary>MatchController's trigger rule: same talent, offence/defence flag, and the flag of the event's area.</summary>
		static bool Triggers(string[] move, string[] ev, int talent)
		{
			if (N(move, 6) != talent) return false;
			if (N(ev, 24) == 1 ? N(move, 19) != 1 : N(move, 20) != 1) return false;
			return N(move, 14 + N(ev, 3)) == 1;
		}

		/// <summary>Result codes as OnlineMatchController reads them: 0 super lose, 1 lose, 3 win, 4 super win (a tie loses).</summary>
		int Compare(int mine, int theirs)
		{
			bool super = Math.Abs(mine - theirs) >= Math.Min(mine, theirs) * C.P("superPercentage") / 100.0;
			return mine > theirs ? (super ? 4 : 3) : (super ? 0 : 1);
		}

		static int Step(int result) { return result == 4 ? 2 : result == 3 ? 1 : result == 1 ? -1 : -2; }

		byte[] SendChoice(Player p, object[] a)
		{
			var m = p.Match;
			if (m == null) return Fail("No match in play.");
			var ev = C.Find("event", m.EventId);
			int option = U(a[0]), grade = Si(a[1]);
			int talent = N(ev, option == 0 ? 4 : 5);
			int mine = TotalTalents(p)[talent];
			var move = m.Moves.Select(id => C.Find("sigmove", id)).LastOrDefault(s => Triggers(s, ev, talent));
			if (move != null && N(ev, 23) != 1) mine += N(move, 9);
			if (grade >= 0)
			{
				if (grade > 3 || p.Boosters[talent, grade] < 1) return Fail("No such booster left.");
				p.Boosters[talent, grade]--;
				p.UsedBoosters[talent, grade] = true;
				mine += C.PL("boosterGrades")[grade];
			}
			int result = Compare(mine, m.Rival.Talents[RivalTalent(talent)]);
			if (result == 4) m.SuperWins++;
			if (result == 3) m.Wins++;
			int area = N(ev, 3);
			bool lost = result <= 1;
			bool rivalGoal = (area == AreaPlayerGoal && lost) || (area == AreaPlayerMid && result == 0);
			bool playerGoal = (area == AreaRivalMid && result == 4) || (area == AreaRivalGoal && !lost);
			if (rivalGoal) m.RivalGoals++;
			if (playerGoal) m.PlayerGoals++;
			m.LastEventOwnGoal = (rivalGoal || playerGoal) && N(ev, option == 0 ? 8 : 9) == 1;
			if (m.LastEventOwnGoal) m.OwnGoals++;
			m.EventCount++;
			if (m.EventCount < m.TotalEvents)
			{
				m.EventId = NextEvent(rivalGoal || playerGoal ? AreaNeutral : Math.Max(0, Math.Min(4, area + Step(result))));
				return Ok("<III", new Vals().U(result, 0, m.EventId));
			}
			int xp, sc;
			MatchRewards(p, m, out xp, out sc);
			var reply = Ok("<IIII", new Vals().U(result, 1, p.Xp + xp, p.SC + sc));
			bool won = m.PlayerGoals > m.RivalGoals;
			if (won) p.Victories++;
			p.Goals += m.OwnGoals;
			if (m.OwnGoals >= 3) p.HatTricks++;
			if (p.Guild != null) { if (won) p.Guild.Counters[1]++; p.Guild.Counters[2] += m.OwnGoals; }
			AddSC(p, sc);
			AddXp(p, xp);
			p.Match = null;
			p.Opponent = null;
			return reply;
		}

		/// <summary>League pay for the result, per won event and super win, the contract bonuses, signature-move goal pay and the guild's win extras; friend matches use the friend's contract tier and the divider.</summary>
		void MatchRewards(Player p, OnlineMatch m, out int xp, out int sc)
		{
			string[] contract;
			int divider = 1;
			if (m.Rival.FriendId != null)
			{
				contract = C.All("contract").OrderBy(c => N(c, 3)).FirstOrDefault(c => m.Rival.Fame >= N(c, 3));
				divider = Math.Max(1, C.P("friendMatchDivider"));
			}
			else contract = C.Find("contract", p.ActiveContract);
			xp = sc = 0;
			if (contract == null) return;
			var league = C.Find("league", N(contract, 10));
			bool won = m.PlayerGoals > m.RivalGoals, draw = m.PlayerGoals == m.RivalGoals;
			int k = won ? 2 : draw ? 1 : 0;
			xp = N(league, 3 + k) + N(league, 12) * m.Wins + N(league, 10) * m.SuperWins;
			sc = N(league, 6 + k) + N(league, 11) * m.Wins;
			foreach (var b in Bonuses(contract))
			{
				xp += N(b, 2) + (won ? N(b, 3) : 0);
				sc += N(b, 4) + (won ? N(b, 5) : 0);
			}
			foreach (var s in m.Moves.Select(id => C.Find("sigmove", id)))
			{
				if (m.LastEventOwnGoal) { xp += N(s, 7); sc += N(s, 8); }
				if (m.PlayerGoals >= Math.Max(1, N(s, 13)) && m.PlayerGoals >= N(s, 11) && m.OwnGoals >= N(s, 12)) sc += N(s, 10) * m.PlayerGoals;
			}
			if (won && p.Guild != null)
				foreach (var r in C.All("guildreward").Where(r => N(r, 1) <= p.Guild.Level)) { xp += N(r, 2); sc += N(r, 3); }
			xp /= divider;
			sc = sc / divider + N(league, 9) / divider * m.SuperWins;
		}
	}
}
