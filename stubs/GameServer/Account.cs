// Stand-in game server: accounts, sessions, the login reply and the 29-section StartData reply.
using System;
using System.Collections.Generic;
using System.Linq;
using static GameServer.Content;

namespace GameServer
{
	public partial class StandInServer
	{
		void RegisterAccountServices()
		{
			Reg("getServerAddress", "<", false, (p, a) => Ok("<I128s", new Vals().U(1).S("127.0.0.1:" + Port, 128)));
			Reg("checkServerStatus", "<", false, (p, a) => Ok("<II", new Vals().U(C.P("appVersion"), 1)));
			Reg("createUser", "<64s64s", false, CreateUser);
			Reg("login,loginV2", "<64s64s", false, (p, a) =>
			{
				var user = Str(a[0]);
				Player q;
				if (!players.TryGetValue(user, out q)) return Head(RequestResponseType.FacebookIdNotUsed);
				if (q.Password != Str(a[1])) return Fail("Wrong user name or password.");
				return LoginReply(q);
			});
			Reg("loginWithFacebook,loginWithFacebookV2", "<256s", false, (p, a) => LoginWith(Str(a[0]), x => x.FacebookId));
			Reg("loginWithGameCenter", "<256s", false, (p, a) => LoginWith(Str(a[0]), x => x.GameCenterId));
			Reg("loginWithGoogle", "<256s", false, (p, a) => LoginWith(Str(a[0]), x => x.GoogleId));
			Reg("loginWithAmazon", "<256s", false, (p, a) => LoginWith(Str(a[0]), x => x.AmazonId));
			Reg("loginWithPlayPhone", "<256s", false, (p, a) => LoginWith(Str(a[0]), x => x.PlayPhoneId));
			Reg("startData,startDataV2", "<", true, (p, a) => Cat(Ok(), StartData(p)));
			Reg("setTutorialStep", "<i", true, (p, a) => { p.TutorialStep = Si(a[0]); return Ok(); });
			Reg("changeName", "<64s", true, (p, a) =>
			{
				var name = Str(a[0]);
				if (name.Length == 0) return Fail("The name is empty.");
				var other = players.Values.FirstOrDefault(x => x != p && string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
				if (other != null) return Head(RequestResponseType.NameAlreadyUsed);
				p.Name = name;
				return Ok();
			});
			Reg("setAvatar", "<III 6s 6s 6s 6s 6s 6s I", true, (p, a) =>
			{
				for (int i = 0; i < 6; i++)
					if (!IsHex(Str(a[3 + i]))) return Fail("Bad colour " + Str(a[3 + i]));
				p.Look = new[] { U(a[0]), U(a[1]), U(a[2]), U(a[9]) };
				for (int i = 0; i < 6; i++) p.Colors[i] = Str(a[3 + i]).ToUpperInvariant();
				return Ok();
			});
			RegisterSections();
			Reg("startPromotion", "<II", true, (p, a) => Ok());
			Reg("setGCMToken", "<256s", true, (p, a) => { p.PushToken = Str(a[0]); return Ok(); });
			Reg("setIOSToken", "<64s", true, (p, a) => { p.PushToken = Str(a[0]); return Ok(); });
			Reg("updateFacebookId,updateFacebookIdV2", "<256s", true, (p, a) =>
			{
				var id = Str(a[0]);
				if (id.Length == 0 || players.Values.Any(x => x != p && x.FacebookId == id)) return Head(RequestResponseType.MultipleFacebookId);
				if (p.FacebookId.Length == 0) AddSC(p, C.P("facebookSCReward"));
				p.FacebookId = id;
				return Ok();
			});
			Reg("updateGoogleId", "<256s", true, (p, a) => SetPlatformId(p, Str(a[0]), x => x.GoogleId, (x, v) => x.GoogleId = v));
			Reg("updateGameCenterId", "<256s", true, (p, a) => SetPlatformId(p, Str(a[0]), x => x.GameCenterId, (x, v) => x.GameCenterId = v));
			Reg("updateAmazonId", "<256s", true, (p, a) => SetPlatformId(p, Str(a[0]), x => x.AmazonId, (x, v) => x.AmazonId = v));
			Reg("updatePlayPhoneId", "<256s", true, (p, a) => SetPlatformId(p, Str(a[0]), x => x.PlayPhoneId, (x, v) => x.PlayPhoneId = v));
			Reg("getServerTime", "<", true, (p, a) => Ok("<6I", new Vals().Date(Now())));
			Reg("getAvailableTalentPoints", "<", true, (p, a) => Ok("<I", new Vals().U(p.TalentPoints)));
			Reg("getExperience", "<", true, (p, a) => Ok("<I", new Vals().U(p.Xp)));
			Reg("getPlayerGameState", "<64s", true, (p, a) =>
			{
				var q = Who(Str(a[0]));
				if (q == null) return Fail("No such player.");
				return Ok("<I 256s 4I", GameStateOf(new Vals(), q));
			});
			Reg("getGuildMembersGameState", "<64s", true, (p, a) =>
			{
				var name = Str(a[0]);
				var g = guilds.FirstOrDefault(x => x.Name == name) ?? (Who(name) ?? p).Guild;
				var v = new Vals();
				var members = g == null ? new List<Player>() : g.Members.Select(m => players[m]).ToList();
				v.U(members.Count);
				foreach (var m in members) GameStateOf(v, m);
				return Ok("<A I 256s 4I", v);
			});
		}

		byte[] CreateUser(Player none, object[] a)
		{
			string user = Str(a[0]), password = Str(a[1]);
			if (user.Length == 0) return Fail("The user name is empty.");
			if (players.ContainsKey(user)) return Fail("The user " + user + " already exists.");
			var now = Now();
			var p = new Player
			{
				Id = user, Password = password, Created = now, EnergyTime = now, McStart = now,
				SC = C.P("startSC"), HC = C.P("startHC"), Energy = C.P("startEnergy"), SigSlots = C.P("startSigSlots"),
				TalentPoints = C.P("startTalentPoints"), ActiveContract = C.Text("startContract").Length > 0 ? C.P("startContract") : -1,
				McState = C.P("stateIdle"), Talents = C.PL("startTalents")
			};
			p.Name = user.Length <= 16 && Who(user) == null ? user : "Player" + (players.Count + 1);
			while (Who(p.Name) != null) p.Name += "x";
			var look = C.Text("startAvatar").Split(',');
			for (int i = 0; i < 4; i++) p.Look[i] = int.Parse(look[i]);
			for (int i = 0; i < 6; i++) p.Colors[i] = look[4 + i];
			p.Slots = C.All("slot").Where(s => N(s, 6) == 1).Select(s => N(s, 1)).ToList();
			players[user] = p;
			p.Session = NewSession();
			sessions[p.Session] = p;
			return Ok("<22s 6I", new Vals().S(p.Session, 22).Date(now));
		}

		byte[] LoginWith(string id, Func<Player, string> field)
		{
			if (id.Length == 0) return Head(RequestResponseType.FacebookIdNotUsed);
			var found = players.Values.Where(x => field(x) == id).ToList();
			if (found.Count == 0) return Head(RequestResponseType.FacebookIdNotUsed);
			if (found.Count > 1) return Head(RequestResponseType.MultipleFacebookId);
			return LoginReply(found[0]);
		}

		byte[] SetPlatformId(Player p, string id, Func<Player, string> get, Action<Player, string> set)
		{
			if (id.Length > 0 && players.Values.Any(x => x != p && get(x) == id)) return Fail("The id is used by another player.");
			set(p, id);
			return Ok();
		}

		byte[] LoginReply(Player p)
		{
			if (p.Session != null) sessions.Remove(p.Session);
			p.Session = NewSession();
			sessions[p.Session] = p;
			var m = p.Match;
			var v = new Vals().S(p.Session, 22).S(p.Id, 64).S(p.Name, 64).S(p.FacebookId, 256).S(p.GameCenterId, 256).S(p.GoogleId, 256).S(p.AmazonId, 256)
				.U(p.SC, p.HC).I(p.TutorialStep).I(p.MarketingTutorialStep).I(p.GuildTutorialStep)
				.U(p.Created.Year, p.Created.Month, p.Created.Day, 0, p.LastR10.Year, p.LastR10.Month, p.LastR10.Day).Date(Now()).U(m != null ? 1 : 0);
			var body = Ok("<22s 64s 64s 256s 256s 256s 256s 2I3i14I", v);
			if (m == null) return body;
			var r = m.Rival;
			var mv = new Vals().S(r.Name, 64).U(r.Talents).U(r.Look[0], r.Look[1], r.Look[2]);
			foreach (var c in r.Colors) mv.S(c, 6);
			mv.U(m.EventCount, m.PlayerGoals, m.OwnGoals, m.RivalGoals, m.TotalEvents, m.SuperWins, m.Wins, m.EventId, m.Moves.Count).U(m.Moves.ToArray());
			return Cat(body, Pack("<64s 7I 6s6s6s6s6s6s 8I A I", mv));
		}

		static bool IsHex(string s) { return s.Length == 6 && s.All(c => Uri.IsHexDigit(c)); }

		Vals Avatar(Vals v, Player p, bool withShield)
		{
			v.U(p.Look[0], p.Look[1], p.Look[2]);
			if (withShield) v.U(p.Look[3]);
			foreach (var c in p.Colors) v.S(c, 6);
			return v;
		}

		Vals GameStateOf(Vals v, Player q) { return v.U(q.Fame).S(C.Text("photo"), 256).U(q.Talents); }

		// --- StartData: the sections in the order DataManager.OnStartData reads them; each is also a service of its own

		static readonly string[] StartSections = { "listAvailableStructures", "listStructures", "getGameState", "listBoosters", "listAvailableSignatureMoves",
			"listLevelUpInfo", "listAvailableMatchEvents", "listContracts", "listAlreadyUsedContracts", "getGameParameters", "listOfflineTeamNames",
			"listOfflineTeams", "listOfflineCups", "listFixedStructuresLevelInfo", "listMarketingCycles", "getMarketingCenterInfo", "listGuildInfo",
			"listFriends", "listFriendRequests", "listGuildInvitedPlayers", "listPlayerApplications", "listOwnedSlots", "listAppliedTournaments",
			"listSlotInfo", "listClubLevelUpInfo", "listAvailableSocialTrainings", "getAvatar", "listAvailableAchievements", "listCompletedAchievements" };

		void RegisterSections()
		{
			foreach (var name in StartSections.Where(n => n != "listGuildInfo"))
			{
				var n = name;
				Reg(n == "listAvailableAchievements" ? n + "," + n + "V2" : n, "<", true, (p, a) => { string fmt; var v = Section(p, n, out fmt); return Ok(fmt, v); });
			}
			Reg("listAssetBundles", "<", true, (p, a) => Ok("<A256sII", Bundles()));
		}

		byte[] StartData(Player p)
		{
			var parts = new List<byte[]> { Pack("<A256sII", Bundles()) };
			foreach (var name in StartSections)
			{
				if (name == "listGuildInfo")
				{
					parts.Add(Cat(new byte[8], GuildInfo(p)));
					continue;
				}
				string fmt;
				var v = Section(p, name, out fmt);
				parts.Add(Sec(fmt, v));
			}
			return Cat(parts.ToArray());
		}

		Vals Bundles() { return Rows("bundle", "256sII"); }

		Vals Section(Player p, string name, out string fmt)
		{
			var g = p.Guild;
			var v = new Vals();
			switch (name)
			{
				case "listAvailableStructures":
					fmt = "<A I32s256sII B 6I256s B I256s10I";
					v.U(C.Structures.Count);
					foreach (var s in C.Structures)
					{
						v.Row(s.Row, 1, "I32s256sII").U(s.Levels.Count);
						foreach (var l in s.Levels) v.Row(l, 2, "6I256s");
						v.U(s.Cycles.Count);
						foreach (var c in s.Cycles) v.Row(c, 2, "I256s10I");
					}
					return v;
				case "listStructures":
					fmt = "<A4Ii6I";
					v.U(p.Structures.Count);
					foreach (var b in p.Structures) v.U(b.Structure, b.State, b.Level, b.Slot).I(b.Cycle).Date(b.Start);
					return v;
				case "getGameState":
					fmt = "<20Ii27I";
					double e = Energy(p), whole = Math.Floor(e);
					v.U(p.Xp, p.Fame, p.TalentPoints).U(p.Talents).U((int)whole).Date(Now().AddSeconds(-Math.Floor((e - whole) * C.P("secondsToNewEnergy"))))
						.U(p.SigSlots, p.Victories, p.Goals, p.GuildGoals, p.TutorialStep >= C.P("tutorialDoneStep") ? 1 : 0, p.NeedsContract ? 1 : 0)
						.I(p.ActiveContract).U(p.HatTricks);
					for (int t = 0; t < 4; t++) for (int k = 0; k < 4; k++) v.U(p.UsedBoosters[t, k] ? 1 : 0);
					return v.U(p.TotalBoosters, p.TotalSC, p.TotalHC, p.FirstPlaces, p.SocialTrainings, p.BoostersB, p.BoostersA, p.BoostersS, p.MarketingCycles, p.Tournaments);
				case "listBoosters":
					fmt = "<AII";
					var rows = new Vals();
					for (int t = 0; t < 4; t++) for (int k = 0; k < 4; k++) for (int n = 0; n < p.Boosters[t, k]; n++) rows.U(t, k);
					return v.U(rows.Count / 2).Join(rows);
				case "listAvailableSignatureMoves": fmt = "<A I 32s 256s 256s 17I"; return Rows("sigmove", "I32s256s256s17I");
				case "listLevelUpInfo":
					fmt = "<A 6I B 2I";
					v.U(C.FameUps.Count);
					foreach (var f in C.FameUps)
					{
						var boosters = f.Length > 7 && f[7].Length > 0 ? f[7].Split(',') : new string[0];
						v.Row(f, 1, "6I").U(boosters.Length);
						foreach (var b in boosters) v.U(Ints(b.Replace(':', ',')));
					}
					return v;
				case "listAvailableMatchEvents":
					fmt = "<A I 256s 3I 256s 256s II 32s32s32s32s32s32s32s32s32s32s32s 4I";
					return Rows("event", "I256s3I256s256sII32s32s32s32s32s32s32s32s32s32s32s4I");
				case "listContracts":
					fmt = "<A I256s10I A 8I A I256s10I";
					return Rows("league", "I256s10I").Join(Rows("bonus", "8I")).Join(Rows("contract", "I256s10I"));
				case "listAlreadyUsedContracts": fmt = "<A I"; return v.U(p.UsedContracts.Count).U(p.UsedContracts.ToArray());
				case "getGameParameters":
					fmt = "<16I ABI A3I";
					v.U(C.P("secondsToNewEnergy"), C.P("maxEnergy"), C.P("matchEnergy")).U(C.PL("boosterGrades"))
						.U(C.P("superPercentage"), C.P("maxGuildMembers"), C.P("scoutCostSC"), C.P("scoutCostHC"), C.P("createGuildPrice"),
							C.P("facebookSCReward"), C.P("videoAdSCReward"), C.P("videoAdHCReward"), C.P("friendMatchDivider"));
					v.U(C.All("matchtime").Count);
					foreach (var r in C.All("matchtime")) { var mins = MatchMinutes(r); v.U(mins.Length).U(mins); }
					return v.Join(Rows("speedup", "3I"));
				case "listOfflineTeamNames": fmt = "<A 32s"; return Rows("teamname", "32s");
				case "listOfflineTeams": fmt = "<A 5I"; return Rows("team", "5I");
				case "listOfflineCups": fmt = "<A 32s 5I"; return Rows("cup", "32s5I");
				case "listFixedStructuresLevelInfo": fmt = "<A 5I 256s A 5I 256s A 5I 256s"; return Rows("mclevel", "5I256s").U(0, 0);
				case "listMarketingCycles": fmt = "<A I256s7I"; return Rows("mccycle", "I256s7I");
				case "getMarketingCenterInfo": fmt = "<8Ii"; return v.U(p.McLevel, p.McState).Date(p.McStart).I(p.McCycle);
				case "listFriends":
					fmt = "<A 64s 64s 64s 2I";
					return PlayerRows(v, p.Friends.Select(x => players[x]).ToList());
				case "listFriendRequests":
					fmt = "<A 64s 64s I";
					v.U(p.FriendRequests.Count);
					foreach (var f in p.FriendRequests.Select(x => players[x])) v.S(f.Id, 64).S(f.Name, 64).U(f.Fame);
					return v;
				case "listGuildInvitedPlayers":
					fmt = "<A 64s64s";
					var invited = g != null && g.Owner == p.Id ? g.Invited : new List<string>();
					v.U(invited.Count);
					foreach (var q in invited.Select(x => players[x])) v.S(q.Name, 64).S(q.Id, 64);
					return v;
				case "listPlayerApplications": fmt = "<A 64s"; return Names(guilds.Where(x => x.Applications.Contains(p.Id)).Select(x => x.Name));
				case "listOwnedSlots":
					fmt = "<A II";
					v.U(p.Slots.Count);
					foreach (var s in p.Slots) v.U(s, N(C.Find("slot", s), 2));
					return v;
				case "listAppliedTournaments": fmt = "<A I B 64s"; return AppliedTournaments(p);
				case "listSlotInfo": fmt = "<A IIIII"; return Rows("slot", "5I");
				case "listClubLevelUpInfo": fmt = "<A II 256s"; return Rows("clublevel", "II256s");
				case "listAvailableSocialTrainings": fmt = "<A II 256s 8I"; return Rows("socialtraining", "II256s8I");
				case "getAvatar": fmt = "<IIII 6s 6s 6s 6s 6s 6s"; return Avatar(v, p, true);
				case "listAvailableAchievements":
					fmt = "<A I256s256s256s256s256s256s19Ii";
					v.U(C.All("achievement").Count);
					foreach (var r in C.All("achievement"))
					{
						v.Row(r, 1, "I256s256s256s256s256s256s");
						for (int k = 0; k < 17; k++) v.U(k == N(r, 8) ? N(r, 9) : 0);
						v.U(N(r, 10), N(r, 11)).I(N(r, 12));
					}
					return v;
				default:
					fmt = "<A I";
					return v.U(p.Achievements.Count).U(p.Achievements.ToArray());
			}
		}

		/// <summary>All rows of a kind as a list: count, then each row's fields from index 1.</summary>
		Vals Rows(string kind, string fmt)
		{
			var v = new Vals().U(C.All(kind).Count);
			foreach (var r in C.All(kind)) v.Row(r, 1, fmt);
			return v;
		}

		/// <summary>The minute labels of a match-time row; without a list they are spread evenly over 90 minutes.</summary>
		static int[] MatchMinutes(string[] r)
		{
			int n = N(r, 1);
			if (r.Length > 2 && r[2].Length > 0) return Ints(r[2]);
			return Enumerable.Range(1, n).Select(i => (int)Math.Round(90.0 * i / n)).ToArray();
		}
	}

	static class ValsExtensions
	{
		public static Vals Join(this Vals a, IEnumerable<object> b) { a.AddRange(b); return a; }
	}
}
