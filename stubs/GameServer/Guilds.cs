// Stand-in game server: guilds, tournaments, team (guild) matches played by the server, social trainings.
using System;
using System.Collections.Generic;
using System.Linq;
using static GameServer.Content;

namespace GameServer
{
	public partial class StandInServer
	{
		const string GuildBlockFmt = "<256s 64s II 6s 6s 6s II 256s 5I A 64s 64s 64s 9I 6s 6s 6s 6s 6s 6s";
		readonly List<Guild> guilds = new List<Guild>();
		readonly List<TournamentRun> tournaments = new List<TournamentRun>();
		readonly List<GuildMatchRun> guildMatches = new List<GuildMatchRun>();
		readonly List<SocialRun> socialRuns = new List<SocialRun>();
		readonly List<PendingReward> pendingRewards = new List<PendingReward>();
		int nextId = 1;

		void SetUpTournaments()
		{
			foreach (var r in C.All("botguild"))
			{
				var g = new Guild { Bot = true, Name = r[1], Owner = "", Description = "", Level = N(r, 2), Shield = N(r, 7), Colors = new[] { r[8], r[9], r[10] } };
				for (int t = 0; t < 4; t++) g.BotTalents[t] = N(r, 3 + t);
				guilds.Add(g);
			}
			UpdateTournaments();
		}

		void RegisterGuildServices()
		{
			Reg("listGuildInfo", "<", true, (p, a) => Cat(Ok(), GuildInfo(p)));
			const string guildFields = "<256s 3I 6s 6s 6s 256s II";
			Reg("createGuild", guildFields, true, (p, a) =>
			{
				var name = Str(a[0]);
				if (p.Guild != null) return Fail("You are already in a guild.");
				if (name.Length == 0) return Fail("The guild needs a name.");
				if (GuildNamed(name) != null) return Head(RequestResponseType.GuildAlreadyExists);
				if (!new[] { 4, 5, 6 }.All(i => IsHex(Str(a[i])))) return Fail("Bad guild colours.");
				if (!Pay(p, C.P("createGuildPrice"), 0)) return Fail("Not enough soft currency.");
				var g = new Guild { Owner = p.Id };
				SetGuildFields(g, a);
				guilds.Add(g);
				Join(p, g);
				return Ok();
			});
			Reg("updateGuild", guildFields, true, (p, a) =>
			{
				var g = p.Guild;
				if (g == null || g.Owner != p.Id) return Fail("Only the guild owner can edit it.");
				var other = GuildNamed(Str(a[0]));
				if (other != null && other != g) return Head(RequestResponseType.GuildAlreadyExists);
				if (Str(a[0]).Length == 0 || !new[] { 4, 5, 6 }.All(i => IsHex(Str(a[i])))) return Fail("Bad guild fields.");
				SetGuildFields(g, a);
				return Ok();
			});
			Reg("applyForGuild", "<256s", true, (p, a) =>
			{
				var g = GuildNamed(Str(a[0]));
				if (g == null || g.Bot || p.Guild != null) return Fail("You cannot apply to that guild.");
				if (p.Fame < g.MinLevel) return Fail("Your fame is too low for that guild.");
				if (!g.Applications.Contains(p.Id)) g.Applications.Add(p.Id);
				return Ok();
			});
			Reg("joinGuild", "<256s", true, (p, a) =>
			{
				var g = GuildNamed(Str(a[0]));
				if (g == null || g.Bot || p.Guild != null) return Fail("You cannot join that guild.");
				if (g.Members.Count >= C.P("maxGuildMembers")) return Head(RequestResponseType.GuildFull);
				if (g.Approval == 1) return Fail("That guild needs the owner's approval.");
				if (p.Fame < g.MinLevel) return Fail("Your fame is too low for that guild.");
				Join(p, g);
				return Ok("<A 64s", Names(guilds.Where(x => x.Applications.Contains(p.Id)).Select(x => x.Name)));
			});
			Reg("acceptGuildApplication", "<64s", true, (p, a) =>
			{
				var g = OwnedGuild(p);
				var q = Who(Str(a[0]));
				if (g == null || q == null || !g.Applications.Contains(q.Id)) return Fail("No such application.");
				if (g.Members.Count >= C.P("maxGuildMembers")) return Head(RequestResponseType.GuildFull);
				g.Applications.Remove(q.Id);
				if (q.Guild != null) return Fail("That player is already in a guild.");
				Join(q, g);
				return Ok();
			});
			Reg("rejectGuildApplication", "<64s", true, (p, a) =>
			{
				var g = OwnedGuild(p);
				var q = Who(Str(a[0]));
				if (g == null || q == null || !g.Applications.Remove(q.Id)) return Fail("No such application.");
				return Ok();
			});
			Reg("invitePlayerForGuild", "<64s", true, (p, a) =>
			{
				var g = OwnedGuild(p);
				var q = Who(Str(a[0]));
				if (g == null || q == null || q.Guild != null) return Fail("That player cannot be invited.");
				if (!g.Invited.Contains(q.Id)) g.Invited.Add(q.Id);
				return Ok();
			});
			Reg("acceptGuildInvitation", "<256s", true, (p, a) =>
			{
				var g = GuildNamed(Str(a[0]));
				if (g == null || !g.Invited.Contains(p.Id) || p.Guild != null) return Fail("No such invitation.");
				if (g.Members.Count >= C.P("maxGuildMembers")) return Head(RequestResponseType.GuildFull);
				Join(p, g);
				return Cat(Ok(), GuildBlock(g));
			});
			Reg("rejectGuildInvitation", "<256s", true, (p, a) =>
			{
				var g = GuildNamed(Str(a[0]));
				if (g == null || !g.Invited.Remove(p.Id)) return Fail("No such invitation.");
				return Ok();
			});
			Reg("listGuildApplications", "<", true, (p, a) =>
			{
				var g = OwnedGuild(p);
				return Ok("<A 64s", Names(g == null ? new string[0] : g.Applications.Select(x => players[x].Name)));
			});
			Reg("listGuildInvitations", "<", true, (p, a) =>
			{
				var list = guilds.Where(g => g.Invited.Contains(p.Id)).ToList();
				var v = new Vals().U(list.Count);
				foreach (var g in list) v.S(g.Owner, 64).S(players[g.Owner].Name, 64).S(g.Name, 256).U(g.Shield).S(g.Colors[0], 6).S(g.Colors[1], 6).S(g.Colors[2], 6);
				return Ok("<A 64s 64s 256s I 6s 6s 6s", v);
			});
			Reg("searchGuildByName", "<256s II", true, (p, a) =>
			{
				var text = Str(a[0]);
				var found = guilds.Where(g => !g.Bot && g.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).OrderBy(g => g.Name).ToList();
				var page = found.Skip(U(a[1])).Take(U(a[2])).ToList();
				var v = new Vals().U(found.Count, page.Count);
				foreach (var g in page)
				{
					RefreshGuildLevel(g);
					v.S(g.Name, 256).S(g.Owner, 64).U(g.Level, g.Shield).S(g.Colors[0], 6).S(g.Colors[1], 6).S(g.Colors[2], 6).U(g.Pattern, g.Invert)
						.S(g.Description, 256).U(g.MinLevel, g.Victories, g.Goals, g.Approval, g.Members.Count, g.Trophies, g.Goals).U(GuildTalents(g));
				}
				return Ok("<I A 256s 64s II 6s 6s 6s II 256s 11I", v);
			});
			Reg("leaveGuild", "<", true, (p, a) =>
			{
				if (p.Guild == null) return Fail("You are not in a guild.");
				Leave(p);
				return Ok();
			});
			Reg("kickGuildMember", "<64s", true, (p, a) =>
			{
				var g = OwnedGuild(p);
				var q = Who(Str(a[0]));
				if (g == null || q == null || q == p || q.Guild != g) return Fail("That member cannot be kicked.");
				Leave(q);
				return Ok();
			});
			Reg("listGuildMissionStatus", "<", true, (p, a) =>
			{
				var g = p.Guild;
				var v = new Vals();
				var list = g == null ? new List<string[]>() : C.All("mission").Where(m => N(m, 6) == g.Level).ToList();
				v.U(list.Count);
				foreach (var m in list)
				{
					v.U(g.Level, N(m, 1));
					for (int k = 0; k < 8; k++) v.U(k == N(m, 3) ? Progress(g, k) : 0);
				}
				return Ok("<A 10I", v);
			});
			Reg("listGuildRanking", "<2I", true, (p, a) =>
			{
				var ranked = guilds.OrderByDescending(g => g.Trophies).ThenByDescending(g => g.Victories).ThenByDescending(g => g.Goals).ThenBy(g => g.Name).ToList();
				var page = ranked.Skip(U(a[0])).Take(U(a[1])).ToList();
				var v = new Vals().U(ranked.Count, page.Count);
				foreach (var g in page)
					v.S(g.Name, 256).U(g.Members.Count, g.Trophies, g.Goals).U(GuildTalents(g)).U(g.Shield).S(g.Colors[0], 6).S(g.Colors[1], 6).S(g.Colors[2], 6);
				return Ok("<I A 256s 8I 6s 6s 6s", v);
			});
			Reg("upgradeGuildCenter", "<", true, (p, a) =>
			{
				if (p.Guild == null) return Fail("You are not in a guild.");
				RefreshGuildLevel(p.Guild);
				return Ok();
			});

			Reg("listGuildTournaments", "<6I", true, (p, a) =>
			{
				UpdateTournaments();
				var from = DateArg(a, 0);
				var list = tournaments.Where(t => t.LastMatch >= from).ToList();
				var v = new Vals().U(list.Count);
				var now = Now();
				foreach (var t in list)
					v.Row(t.Row, 1, "I256s12I").Date(t.Start).U(Math.Max(0, (int)(t.Start - now).TotalSeconds), t.Finished ? 1 : 0, N(t.Row, 17)).Date(t.LastMatch);
				return Ok("<A I 256s 27I", v);
			});
			Reg("applyToTournament", "<I", true, (p, a) =>
			{
				UpdateTournaments();
				var g = OwnedGuild(p);
				var t = tournaments.FirstOrDefault(x => x.Id == U(a[0]));
				if (g == null || t == null || Now() >= t.Start) return Fail("The guild cannot apply to that tournament.");
				if (!t.Guilds.Contains(g)) Enter(t, g);
				return Ok();
			});
			Reg("payToEnterTournament", "<I", true, (p, a) =>
			{
				var t = tournaments.FirstOrDefault(x => x.Id == U(a[0]));
				var g = p.Guild;
				if (t == null || g == null || !t.Guilds.Contains(g)) return Fail("Your guild has not applied to that tournament.");
				var paid = t.Paid[g];
				if (paid.Contains(p.Id)) return Ok();
				if (!Pay(p, N(t.Row, 3), N(t.Row, 4))) return Fail("Not enough currency to enter the tournament.");
				paid.Add(p.Id);
				return Ok();
			});
			Reg("listPendingTournamentRewards", "<", true, (p, a) =>
			{
				UpdateTournaments();
				var mine = pendingRewards.Where(r => r.Player == p.Id).ToList();
				var v = new Vals().U(mine.Count);
				foreach (var r in mine) v.U(r.Id, r.Tournament.Id, r.Position);
				return Ok("<A 3I", v);
			});
			Reg("collectTournamentReward", "<I", true, (p, a) =>
			{
				var r = pendingRewards.FirstOrDefault(x => x.Id == U(a[0]) && x.Player == p.Id);
				if (r == null) return Fail("No such reward.");
				int k = Math.Min(r.Position, 4) - 1;
				AddSC(p, N(r.Tournament.Row, 7 + 2 * k));
				AddHC(p, N(r.Tournament.Row, 8 + 2 * k));
				pendingRewards.Remove(r);
				return Ok();
			});
			Reg("listTournamentPositions", "<I", true, (p, a) =>
			{
				UpdateTournaments();
				var t = tournaments.FirstOrDefault(x => x.Id == U(a[0]));
				var table = t == null ? new List<int[]>() : Table(t);
				var v = new Vals().U(table.Count);
				foreach (var row in table)
				{
					var g = t.Guilds[row[0]];
					v.S(g.Name, 256).U(row[1], row[2], row[3], row[4], g.Members.Count, g.Level, g.Shield).S(g.Colors[0], 6).S(g.Colors[1], 6).S(g.Colors[2], 6);
				}
				return Ok("<A 256s 7I 6s 6s 6s", v);
			});
			Reg("listTournamentMatches", "<I", true, (p, a) =>
			{
				UpdateTournaments();
				var t = tournaments.FirstOrDefault(x => x.Id == U(a[0]));
				var list = t == null ? new List<GuildMatchRun>() : guildMatches.Where(m => m.Tournament == t).OrderBy(m => m.Date).ToList();
				var v = new Vals().U(list.Count);
				foreach (var m in list)
					v.U(m.Id).S(m.A.Name, 256).S(m.B.Name, 256).U(Math.Min(4, (int)(m.Date - t.Start).TotalSeconds / C.P("tournamentMatchInterval")), m.Settled ? 1 : 0, m.GoalsA, m.GoalsB);
				var w = new Vals().U(t == null ? 0 : t.Guilds.Count);
				foreach (var g in t == null ? new List<Guild>() : t.Guilds)
				{
					w.S(g.Name, 256).I(g.Shield).S(g.Colors[0], 6).S(g.Colors[1], 6).S(g.Colors[2], 6).U(g.Pattern, g.Invert, t.Paid[g].Count);
					foreach (var id in t.Paid[g]) w.S(id, 64);
				}
				return Cat(Ok("<A I 256s 256s 4I", v), Pack("<A 256s i 6s 6s 6s 2I B 64s", w));
			});
			Reg("listGuildMatches", "<6I", true, (p, a) =>
			{
				UpdateTournaments();
				var from = DateArg(a, 0);
				var list = p.Guild == null ? new List<GuildMatchRun>() : guildMatches.Where(m => (m.A == p.Guild || m.B == p.Guild) && m.Date >= from).ToList();
				var v = new Vals().U(list.Count);
				foreach (var m in list)
				{
					bool sideA = m.A == p.Guild, seen = sideA ? m.ScoutA : m.ScoutB;
					v.U(m.Id, m.Settled ? 1 : 0, m.ScoutA ? 1 : 0, m.ScoutB ? 1 : 0);
					foreach (var g in new[] { m.A, m.B })
						v.S(g.Name, 256).U(g.Level).U(GuildTalents(g)).U(g.Shield).S(g.Colors[0], 6).S(g.Colors[1], 6).S(g.Colors[2], 6);
					v.Date(m.Date).U(m.Tournament.Id);
					foreach (var g in new[] { m.A, m.B })
					{
						bool hidden = g != p.Guild && !seen;
						v.U(g.Members.Count);
						foreach (var id in g.Members)
						{
							var s = hidden ? EmptySetup() : Setup(m, id);
							v.S(players[id].Name, 64).S(id, 64);
							foreach (var x in s) v.I(x);
						}
					}
				}
				return Ok("<A 4I 256s 6I 6s 6s 6s 256s 6I 6s 6s 6s 7I B 64s 64s 7i B 64s 64s 7i", v);
			});
			Reg("listGuildMatchesResults", "<", true, (p, a) =>
			{
				UpdateTournaments();
				var list = p.Guild == null ? new List<GuildMatchRun>() : guildMatches.Where(m => m.Settled && (m.A == p.Guild || m.B == p.Guild)).ToList();
				var v = new Vals().U(list.Count);
				foreach (var m in list) v.U(m.Id, m.GoalsA, m.GoalsB).U(m.StatsA).U(m.StatsB).U(GuildTalents(m.A)).U(GuildTalents(m.B));
				return Ok("<A 27I", v);
			});
			Reg("listGuildMatchEvents", "<I", true, (p, a) =>
			{
				UpdateTournaments();
				var m = guildMatches.FirstOrDefault(x => x.Id == U(a[0]));
				if (m == null) return Fail("No such guild match.");
				var events = m.Events ?? new List<object[]>();
				var v = new Vals().U(events.Count);
				foreach (var e in events) v.AddRange(e);
				return Ok("<A 2I i 64s i 64s 2I 64s I", v);
			});
			Reg("setGuildMatchBooster", "<I3i", true, (p, a) =>
			{
				var m = OpenMatch(p, U(a[0]));
				int talent = Si(a[1]), grade = Si(a[2]), slot = Si(a[3]);
				if (m == null || slot < 0 || slot >= BoosterSlots(p.Guild) || slot > 2) return Fail("The booster cannot be set.");
				var s = Setup(m, p.Id);
				if (talent >= 0 && (talent > 3 || grade < 0 || grade > 3 || p.Boosters[talent, grade] < 1)) return Fail("No such booster left.");
				if (s[slot * 2] >= 0) p.Boosters[s[slot * 2], s[slot * 2 + 1]]++;
				if (talent >= 0) p.Boosters[talent, grade]--;
				s[slot * 2] = talent >= 0 ? talent : -1;
				s[slot * 2 + 1] = talent >= 0 ? grade : -1;
				return Ok();
			});
			Reg("setGuildMatchSignatureMove", "<Ii", true, (p, a) =>
			{
				var m = OpenMatch(p, U(a[0]));
				int id = Si(a[1]);
				var move = C.Find("sigmove", id);
				if (m == null || (id >= 0 && (move == null || N(move, 21) != 1 || p.Talents[N(move, 6)] < N(move, 5)))) return Fail("The signature move cannot be set.");
				Setup(m, p.Id)[6] = id;
				return Ok();
			});
			Reg("buyScout", "<I", true, (p, a) =>
			{
				var m = guildMatches.FirstOrDefault(x => x.Id == U(a[0]) && (x.A == p.Guild || x.B == p.Guild));
				if (m == null || p.Guild == null) return Fail("No such guild match.");
				if (!Pay(p, N(m.Tournament.Row, 5), N(m.Tournament.Row, 6))) return Fail("Not enough currency to scout.");
				if (m.A == p.Guild) m.ScoutA = true; else m.ScoutB = true;
				return Ok();
			});

			Reg("startOrJoinSocialTraining", "<I", true, (p, a) =>
			{
				var st = C.All("socialtraining").FirstOrDefault(r => N(r, 2) == U(a[0]));
				if (st == null || p.Guild == null || p.Fame < N(st, 11)) return Fail("That social training is not available.");
				var run = socialRuns.FirstOrDefault(r => r.Guild == p.Guild && r.Index == N(st, 2));
				if (run != null && run.Members.Contains(p.Id)) return Fail("You already joined that social training.");
				if (p.SC < N(st, 6) || Energy(p) + 0.1 < N(st, 5)) return Fail("Not enough to join the social training.");
				Pay(p, N(st, 6), 0);
				SpendEnergy(p, N(st, 5));
				if (run == null) socialRuns.Add(run = new SocialRun { Id = nextId++, Guild = p.Guild, Index = N(st, 2), Talent = N(st, 7), Start = Now() });
				run.Members.Add(p.Id);
				if (!run.Started && run.Members.Count >= N(st, 10)) { run.Started = true; run.Start = Now(); }
				return Ok("<I", new Vals().U(run.Talent));
			});
			Reg("listSocialTrainings", "<", true, (p, a) =>
			{
				var list = socialRuns.Where(r => r.Guild == p.Guild && !r.Collected.Contains(p.Id)).ToList();
				var v = new Vals().U(list.Count);
				foreach (var r in list)
				{
					v.U(r.Id, r.Talent, r.Index).Date(r.Start).U(r.Started ? 1 : 0, r.Members.Count);
					foreach (var q in r.Members.Select(x => players[x])) { v.S(q.Id, 64); Avatar(v, q, false); }
				}
				return Ok("<A 10I B 64s 3I 6s 6s 6s 6s 6s 6s", v);
			});
			Reg("collectSocialTrainingResult", "<I", true, (p, a) =>
			{
				var r = socialRuns.FirstOrDefault(x => x.Id == U(a[0]) && x.Members.Contains(p.Id));
				var st = r == null ? null : C.All("socialtraining").First(x => N(x, 2) == r.Index);
				if (r == null || !r.Started || r.Collected.Contains(p.Id) || !Done(r.Start, N(st, 4))) return Fail("Nothing to collect.");
				AddBooster(p, r.Talent, N(st, 8), N(st, 9));
				p.SocialTrainings++;
				r.Collected.Add(p.Id);
				if (r.Collected.Count == r.Members.Count) socialRuns.Remove(r);
				return Ok();
			});
		}

		// --- guild membership

		Guild GuildNamed(string name) { return guilds.FirstOrDefault(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase)); }
		Guild OwnedGuild(Player p) { return p.Guild != null && p.Guild.Owner == p.Id ? p.Guild : null; }
		static Vals Names(IEnumerable<string> names) { var l = names.ToList(); var v = new Vals().U(l.Count); foreach (var n in l) v.S(n, 64); return v; }

		void SetGuildFields(Guild g, object[] a)
		{
			g.Name = Str(a[0]);
			g.Shield = U(a[1]);
			g.Pattern = U(a[2]);
			g.Invert = U(a[3]);
			g.Colors = new[] { Str(a[4]).ToUpperInvariant(), Str(a[5]).ToUpperInvariant(), Str(a[6]).ToUpperInvariant() };
			g.Description = Str(a[7]);
			g.Approval = U(a[8]);
			g.MinLevel = U(a[9]);
		}

		void Join(Player p, Guild g)
		{
			p.Guild = g;
			g.Members.Add(p.Id);
			foreach (var x in guilds) { x.Applications.Remove(p.Id); x.Invited.Remove(p.Id); }
		}

		void Leave(Player p)
		{
			var g = p.Guild;
			g.Members.Remove(p.Id);
			p.Guild = null;
			p.GuildGoals = 0;
			foreach (var r in socialRuns.Where(r => r.Guild == g)) r.Members.Remove(p.Id);
			socialRuns.RemoveAll(r => r.Guild == g && r.Members.Count == 0);
			if (g.Owner != p.Id) return;
			if (g.Members.Count > 0) g.Owner = g.Members[0];
			else guilds.Remove(g);
		}

		int Progress(Guild g, int kind) { return kind == 0 ? g.Members.Count : g.Counters[kind]; }

		/// <summary>A guild moves up a level once every mission of its level is met.</summary>
		void RefreshGuildLevel(Guild g)
		{
			while (true)
			{
				var missions = C.All("mission").Where(m => N(m, 6) == g.Level).ToList();
				if (missions.Count == 0 || missions.Any(m => Progress(g, N(m, 3)) < N(m, 4))) return;
				g.Level++;
			}
		}

		int BoosterSlots(Guild g) { return C.P("guildBoosterSlots") + C.All("guildreward").Where(r => N(r, 1) <= g.Level).Sum(r => N(r, 4)); }

		int[] GuildTalents(Guild g)
		{
			if (g.Bot) return g.BotTalents;
			return Enumerable.Range(0, 4).Select(t => g.Members.Sum(id => players[id].Talents[t])).ToArray();
		}

		/// <summary>The listGuildInfo payload: missions, level rewards, whether the player is in a guild, then the guild.</summary>
		byte[] GuildInfo(Player p)
		{
			if (p.Guild != null) RefreshGuildLevel(p.Guild);
			var parts = new List<byte[]> { Pack("<A I 256s 10I A 9I", GuildTables()), Pack("<I", new Vals().U(p.Guild != null ? 1 : 0)) };
			if (p.Guild != null) parts.Add(GuildBlock(p.Guild));
			return Cat(parts.ToArray());
		}

		/// <summary>Missions (8 counters, only the mission's kind set) and the level rewards.</summary>
		Vals GuildTables()
		{
			var v = new Vals().U(C.All("mission").Count);
			foreach (var m in C.All("mission"))
			{
				v.U(N(m, 1)).S(m[2], 256);
				for (int k = 0; k < 8; k++) v.U(k == N(m, 3) ? N(m, 4) : 0);
				v.U(N(m, 5), N(m, 6));
			}
			return v.Join(Rows("guildreward", "9I"));
		}

		byte[] GuildBlock(Guild g)
		{
			var v = new Vals().S(g.Name, 256).S(g.Owner, 64).U(g.Level, g.Shield).S(g.Colors[0], 6).S(g.Colors[1], 6).S(g.Colors[2], 6).U(g.Pattern, g.Invert)
				.S(g.Description, 256).U(g.MinLevel, g.Victories, g.Goals, BoosterSlots(g), g.Trophies).U(g.Members.Count);
			foreach (var q in g.Members.Select(x => players[x]))
			{
				v.S(q.Name, 64).S(q.Id, 64).S(q.FacebookId, 64).U(q.Fame, q.GuildGoals).U(q.Talents);
				Avatar(v, q, false);
			}
			return Pack(GuildBlockFmt, v);
		}

		// --- tournaments and guild matches

		static DateTime DateArg(object[] a, int i)
		{
			try { return new DateTime(U(a[i]), U(a[i + 1]), U(a[i + 2]), U(a[i + 3]), U(a[i + 4]), U(a[i + 5])); }
			catch (ArgumentException) { return DateTime.MinValue; }
		}

		/// <summary>Keeps one open run of every content tournament, plays due guild matches and closes finished tournaments.</summary>
		void UpdateTournaments()
		{
			var now = Now();
			int interval = C.P("tournamentMatchInterval");
			foreach (var row in C.All("tournament"))
			{
				if (tournaments.Any(t => t.Row[2] == row[2] && now < t.Start)) continue;
				var start = now.AddSeconds(-now.Second).AddMinutes(Math.Max(1, N(row, 15)));
				var run = new TournamentRun { Row = (string[])row.Clone(), Slots = N(row, 16), Start = start, LastMatch = start.AddSeconds(interval * Math.Max(0, N(row, 16) - 1)) };
				run.Id = nextId++;
				run.Row[1] = run.Id.ToString();
				tournaments.Add(run);
				foreach (var b in guilds.Where(g => g.Bot)) Enter(run, b);
			}
			foreach (var m in guildMatches)
			{
				if (m.Events == null && now >= m.Date) Play(m);
				if (!m.Settled && now >= m.Date.AddSeconds(C.P("guildMatchTime"))) Settle(m);
			}
			foreach (var t in tournaments.Where(t => !t.Finished && now >= t.LastMatch.AddSeconds(C.P("guildMatchTime")) && guildMatches.Where(m => m.Tournament == t).All(m => m.Settled)))
				Finish(t);
			foreach (var t in tournaments.Where(t => t.Finished && t.Guilds.All(g => g.Bot)).ToList())
			{
				tournaments.Remove(t);
				guildMatches.RemoveAll(m => m.Tournament == t);
			}
		}

		void Enter(TournamentRun t, Guild g)
		{
			int interval = C.P("tournamentMatchInterval"), slot = 0;
			foreach (var other in t.Guilds.ToList())
			{
				if (slot >= t.Slots) break;
				guildMatches.Add(new GuildMatchRun { Id = nextId++, Tournament = t, A = g, B = other, Date = t.Start.AddSeconds(interval * slot++) });
			}
			t.Guilds.Add(g);
			t.Paid[g] = new List<string>();
		}

		GuildMatchRun OpenMatch(Player p, int id)
		{
			var m = guildMatches.FirstOrDefault(x => x.Id == id && (x.A == p.Guild || x.B == p.Guild));
			return m != null && p.Guild != null && Now() < m.Date ? m : null;
		}

		static int[] EmptySetup() { return new[] { -1, -1, -1, -1, -1, -1, -1 }; }

		int[] Setup(GuildMatchRun m, string playerId)
		{
			int[] s;
			if (!m.Setups.TryGetValue(playerId, out s)) m.Setups[playerId] = s = EmptySetup();
			return s;
		}

		/// <summary>One side's points for a talent: the members' talents plus their boosters and signature moves for it.</summary>
		int SidePoints(GuildMatchRun m, Guild g, string[] ev, int talent, out int move, out string user)
		{
			int points = GuildTalents(g)[talent];
			move = -1;
			user = "";
			foreach (var id in g.Members)
			{
				var s = Setup(m, id);
				for (int k = 0; k < 3; k++) if (s[k * 2] == talent) points += C.PL("boosterGrades")[s[k * 2 + 1]];
				var sm = s[6] >= 0 ? C.Find("sigmove", s[6]) : null;
				if (sm != null && N(ev, 23) != 1 && Triggers(sm, ev, talent)) { points += N(sm, 9); move = s[6]; user = players[id].Name; }
			}
			return points;
		}

		/// <summary>Plays a guild match: the events move between the areas as in a match, each result from the two sides' points.</summary>
		void Play(GuildMatchRun m)
		{
			var rng = new Random(m.Id * 7919);
			int n = C.P("guildMatchEvents"), area = AreaNeutral, time = C.P("guildMatchTime");
			m.Events = new List<object[]>();
			for (int i = 0; i < n; i++)
			{
				var pool = C.All("event").Where(e => N(e, 3) == area).ToList();
				var ev = pool[rng.Next(pool.Count)];
				int ta = N(ev, 4), tb = N(ev, 5);
				int t = GuildTalents(m.A)[ta] >= GuildTalents(m.A)[tb] ? ta : tb;
				int moveA, moveB;
				string userA, userB;
				int a = SidePoints(m, m.A, ev, t, out moveA, out userA), b = SidePoints(m, m.B, ev, RivalTalent(t), out moveB, out userB);
				int result = Compare(a, b), next = area + Step(result);
				bool aWon = result >= 3;
				(aWon ? m.StatsA : m.StatsB)[4 + (aWon ? t : RivalTalent(t))]++;
				(aWon ? m.StatsA : m.StatsB)[3]++;
				if (N(ev, 22) == 1) (aWon ? m.StatsB : m.StatsA)[0]++;
				if (N(ev, 21) == 1) (aWon ? m.StatsA : m.StatsB)[2]++;
				if (area == AreaRivalGoal && aWon) m.StatsA[1]++;
				if (area == AreaPlayerGoal && !aWon) m.StatsB[1]++;
				int side = next > 4 ? 1 : next < 0 ? 2 : 0;
				string maker = "";
				if (side != 0)
				{
					var g = side == 1 ? m.A : m.B;
					maker = g.Members.Count > 0 ? players[g.Members[rng.Next(g.Members.Count)]].Name : g.Name;
					if (side == 1) m.GoalsA++; else m.GoalsB++;
				}
				area = side != 0 ? AreaNeutral : next;
				m.Events.Add(new object[] { (uint)N(ev, 1), (uint)result, moveA, Vals.Fit(userA, 64), moveB, Vals.Fit(userB, 64), (uint)(side != 0 ? 1 : 0), (uint)side, Vals.Fit(maker, 64), (uint)((i + 1) * time / n) });
			}
			m.StatsA[3] = m.StatsA[3] * 100 / n;
			m.StatsB[3] = 100 - m.StatsA[3];
		}

		/// <summary>Books a played guild match: guild and member victories and goals, mission counters.</summary>
		void Settle(GuildMatchRun m)
		{
			if (m.Events == null) Play(m);
			m.Settled = true;
			foreach (var e in m.Events.Where(e => (uint)e[7] != 0))
			{
				var q = players.Values.FirstOrDefault(x => x.Name == (string)e[8] && x.Guild == ((uint)e[7] == 1 ? m.A : m.B));
				if (q != null) { q.Goals++; q.GuildGoals++; q.Guild.Counters[3]++; }
			}
			m.A.Goals += m.GoalsA;
			m.B.Goals += m.GoalsB;
			if (m.GoalsA == m.GoalsB) return;
			var winner = m.GoalsA > m.GoalsB ? m.A : m.B;
			winner.Victories++;
			winner.Counters[5]++;
			foreach (var id in winner.Members) players[id].Victories++;
		}

		/// <summary>Standing rows: guild index, points (3 a win, 1 a draw), goals, matches, victories; best first.</summary>
		List<int[]> Table(TournamentRun t)
		{
			var rows = new List<int[]>();
			for (int i = 0; i < t.Guilds.Count; i++)
			{
				var g = t.Guilds[i];
				var played = guildMatches.Where(m => m.Tournament == t && m.Settled && (m.A == g || m.B == g)).ToList();
				int goals = 0, wins = 0, draws = 0;
				foreach (var m in played)
				{
					int mine = m.A == g ? m.GoalsA : m.GoalsB, theirs = m.A == g ? m.GoalsB : m.GoalsA;
					goals += mine;
					if (mine > theirs) wins++;
					if (mine == theirs) draws++;
				}
				rows.Add(new[] { i, wins * 3 + draws, goals, played.Count, wins });
			}
			return rows.OrderByDescending(r => r[1]).ThenByDescending(r => r[2]).ToList();
		}

		void Finish(TournamentRun t)
		{
			t.Finished = true;
			var table = Table(t);
			for (int pos = 1; pos <= table.Count; pos++)
			{
				var g = t.Guilds[table[pos - 1][0]];
				if (g.Bot) continue;
				g.Counters[4]++;
				if (pos <= 3) g.Counters[6]++;
				if (pos == 1) g.Trophies++;
				foreach (var id in t.Paid[g].Where(players.ContainsKey))
				{
					var q = players[id];
					q.Tournaments++;
					if (pos == 1) q.FirstPlaces++;
					pendingRewards.Add(new PendingReward { Id = nextId++, Player = id, Position = pos, Tournament = t });
				}
			}
		}

		Vals AppliedTournaments(Player p)
		{
			var list = p.Guild == null ? new List<TournamentRun>() : tournaments.Where(t => !t.Finished && t.Guilds.Contains(p.Guild)).ToList();
			var v = new Vals().U(list.Count);
			foreach (var t in list)
			{
				var paid = t.Paid[p.Guild];
				v.U(t.Id, paid.Count);
				foreach (var id in paid) v.S(id, 64);
			}
			return v;
		}
	}
}
