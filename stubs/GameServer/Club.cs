// Stand-in game server: the club (structures, slots, marketing centre), player progress, contracts and the store.
using System;
using System.Collections.Generic;
using System.Linq;
using static GameServer.Content;

namespace GameServer
{
	public partial class StandInServer
	{
		readonly HashSet<string> receipts = new HashSet<string>();
		int Idle { get { return C.P("stateIdle"); } }
		int Cycling { get { return C.P("stateCycle"); } }
		int Upgrading { get { return C.P("stateUpgrading"); } }

		void RegisterClubServices()
		{
			Reg("buildStructure", "<II", true, (p, a) =>
			{
				int slot = U(a[0]);
				var def = C.Structure(U(a[1]));
				if (def == null || def.Levels.Count == 0) return Fail("Unknown structure.");
				if (!p.Slots.Contains(slot)) return Fail("The slot is not owned.");
				if (At(p, slot, def.SlotType) != null) return Fail("The slot is taken.");
				var l0 = def.Levels[0];
				if (p.Fame < N(l0, 6)) return Fail("Not enough fame.");
				if (!Pay(p, N(l0, 3), 0)) return Fail("Not enough soft currency.");
				p.Structures.Add(new Built { Structure = def.Id, State = Upgrading, Level = -1, Slot = slot, SlotType = def.SlotType, Start = Now() });
				return Ok();
			});
			Reg("upgradeStructure", "<II", true, (p, a) =>
			{
				var b = At(p, U(a[0]), U(a[1]));
				if (b == null || b.State != Idle) return Fail("No idle structure there.");
				var def = C.Structure(b.Structure);
				if (b.Level + 1 >= def.Levels.Count) return Fail("Top level reached.");
				var next = def.Levels[b.Level + 1];
				if (p.Fame < N(next, 6)) return Fail("Not enough fame.");
				if (!Pay(p, N(next, 3), 0)) return Fail("Not enough soft currency.");
				b.State = Upgrading;
				b.Start = Now();
				return Ok();
			});
			Reg("upgradingDone", "<II", true, (p, a) =>
			{
				var b = At(p, U(a[0]), U(a[1]));
				if (b == null || b.State != Upgrading) return Fail("No upgrade there.");
				if (!Done(b.Start, Wait(b))) return Fail("The upgrade is not finished.");
				b.Level++;
				b.State = Idle;
				AddXp(p, N(C.Structure(b.Structure).Levels[b.Level], 5));
				return Ok();
			});
			Reg("startHarvest", "<III", true, (p, a) =>
			{
				var b = At(p, U(a[0]), U(a[1]));
				if (b == null || b.State != Idle) return Fail("No idle structure there.");
				var def = C.Structure(b.Structure);
				var c = def.Cycles.FirstOrDefault(x => N(x, 2) == U(a[2]));
				if (c == null) return Fail("Unknown training cycle.");
				if (b.Level < N(c, 4) || p.Fame < N(c, 5)) return Fail("The cycle is locked.");
				int used = N(c, 8), grade = N(c, 9);
				if (p.SC < N(c, 6) || Energy(p) + 0.1 < N(c, 7) || p.Boosters[def.Talent, grade] < used) return Fail("Not enough to start the cycle.");
				Pay(p, N(c, 6), 0);
				SpendEnergy(p, N(c, 7));
				p.Boosters[def.Talent, grade] -= used;
				b.State = Cycling;
				b.Cycle = N(c, 2);
				b.Start = Now();
				return Ok();
			});
			Reg("collectHarvest", "<II", true, (p, a) =>
			{
				var b = At(p, U(a[0]), U(a[1]));
				if (b == null || b.State != Cycling) return Fail("No training cycle there.");
				if (!Done(b.Start, Wait(b))) return Fail("The cycle is not finished.");
				var def = C.Structure(b.Structure);
				var c = def.Cycles.First(x => N(x, 2) == b.Cycle);
				AddBooster(p, def.Talent, N(c, 12), N(c, 11));
				if (p.Guild != null) p.Guild.Counters[7] += N(c, 11);
				AddXp(p, N(c, 13));
				b.State = Idle;
				b.Cycle = -1;
				return Ok();
			});
			Reg("speedUp", "<II", true, (p, a) =>
			{
				var b = At(p, U(a[0]), U(a[1]));
				if (b == null || b.State == Idle) return Fail("Nothing to speed up there.");
				var r = SpeedUpPay(p, (int)Math.Ceiling((b.Start.AddSeconds(Wait(b)) - Now()).TotalSeconds));
				if (r != null) return r;
				b.Start = new DateTime(1800, 1, 1);
				return Ok();
			});
			Reg("useR10", "<II", true, (p, a) =>
			{
				var b = At(p, U(a[0]), U(a[1]));
				if (b == null || b.State != Cycling) return Fail("No training cycle there.");
				if (p.LastR10.Date == Now().Date) return Fail("R10 already helped today.");
				p.LastR10 = Now().Date;
				b.Start = new DateTime(1800, 1, 1);
				return Ok();
			});
			Reg("moveStructure", "<3I", true, (p, a) =>
			{
				var b = At(p, U(a[0]), U(a[2]));
				int to = U(a[1]);
				if (b == null) return Fail("No structure there.");
				if (!p.Slots.Contains(to) || At(p, to, b.SlotType) != null) return Fail("The slot is not free.");
				b.Slot = to;
				return Ok();
			});
			Reg("sellStructure", "<II", true, (p, a) =>
			{
				var b = At(p, U(a[0]), U(a[1]));
				if (b == null) return Fail("No structure there.");
				p.Structures.Remove(b);
				if (b.Level >= 0) AddSC(p, N(C.Structure(b.Structure).Levels[b.Level], 7));
				return Ok();
			});
			Reg("buySlot", "<II", true, (p, a) =>
			{
				var s = C.Find("slot", U(a[0]));
				if (s == null || p.Slots.Contains(N(s, 1))) return Fail("The slot cannot be bought.");
				if (p.Fame < N(s, 3)) return Fail("Not enough fame.");
				if (!Pay(p, N(s, 4), N(s, 5))) return Fail("Not enough currency.");
				p.Slots.Add(N(s, 1));
				return Ok();
			});

			Reg("upgradeMarketingCenter", "<", true, (p, a) =>
			{
				var levels = C.All("mclevel");
				if (p.McState != Idle || p.McLevel >= levels.Count - 1) return Fail("The marketing center cannot be upgraded.");
				var l = levels[p.McLevel];
				if (p.Fame < N(l, 4)) return Fail("Not enough fame.");
				if (!Pay(p, N(l, 2), 0)) return Fail("Not enough soft currency.");
				p.McState = Upgrading;
				p.McStart = Now();
				return Ok();
			});
			Reg("doneUpgradingMarketingCenter", "<", true, (p, a) =>
			{
				if (p.McState != Upgrading) return Fail("No upgrade in progress.");
				var l = C.All("mclevel")[p.McLevel];
				if (!Done(p.McStart, N(l, 3))) return Fail("The upgrade is not finished.");
				AddXp(p, N(l, 5));
				p.McLevel++;
				p.McState = Idle;
				return Ok();
			});
			Reg("startMarketingCycle", "<I", true, (p, a) =>
			{
				var c = C.Find("mccycle", U(a[0]));
				if (c == null || p.McState != Idle || p.McLevel < N(c, 3)) return Fail("The cycle cannot start.");
				if (p.SC < N(c, 5) || Energy(p) + 0.1 < N(c, 6)) return Fail("Not enough to start the cycle.");
				Pay(p, N(c, 5), 0);
				SpendEnergy(p, N(c, 6));
				p.McState = Cycling;
				p.McCycle = N(c, 1);
				p.McStart = Now();
				return Ok();
			});
			Reg("collectMarketingCycleResult", "<", true, (p, a) =>
			{
				var c = C.Find("mccycle", p.McCycle);
				if (p.McState != Cycling || c == null) return Fail("No marketing cycle in progress.");
				if (!Done(p.McStart, N(c, 7))) return Fail("The cycle is not finished.");
				AddSC(p, N(c, 9));
				AddXp(p, N(c, 8));
				p.MarketingCycles++;
				p.McState = Idle;
				return Ok();
			});
			Reg("speedUpMarketingCenter", "<", true, (p, a) =>
			{
				if (p.McState == Idle) return Fail("Nothing to speed up.");
				int wait = p.McState == Upgrading ? N(C.All("mclevel")[p.McLevel], 3) : N(C.Find("mccycle", p.McCycle), 7);
				int left = (int)Math.Ceiling((p.McStart.AddSeconds(wait) - Now()).TotalSeconds);
				var r = SpeedUpPay(p, left);
				if (r != null) return r;
				p.McStart = new DateTime(1800, 1, 1);
				return Ok();
			});

			Reg("distributePoints", "<4I", true, (p, a) =>
			{
				var add = new[] { U(a[0]), U(a[1]), U(a[2]), U(a[3]) };
				if (add.Any(x => x < 0) || add.Sum() > p.TalentPoints) return Fail("Not enough talent points.");
				for (int t = 0; t < 4; t++) p.Talents[t] += add[t];
				p.TalentPoints -= add.Sum();
				return Ok();
			});
			Reg("selectContract", "<I", true, (p, a) =>
			{
				var c = C.Find("contract", U(a[0]));
				if (c == null) return Fail("The contract is not available.");
				if (p.ActiveContract == N(c, 1)) return Ok();
				// The game picks a fame-up's contract before it sends the collect that brings the XP: a contract above the fame held is that pick.
				bool fameUpPick = p.NeedsContract || N(c, 3) > p.Fame;
				if (!fameUpPick && !Pay(p, N(c, 11), N(c, 12))) return Fail("Not enough currency to change contracts.");
				if (!p.UsedContracts.Contains(N(c, 1)))
				{
					p.UsedContracts.Add(N(c, 1));
					foreach (var bonus in Bonuses(c)) { AddHC(p, N(bonus, 7)); AddSC(p, N(bonus, 8)); }
				}
				p.ActiveContract = N(c, 1);
				p.NeedsContract = false;
				return Ok();
			});

			Reg("listStoreItems,listStoreItemsV2", "<", true, (p, a) => Ok("<A 256s 256s 256s 256s 256s 2I i 24I", Rows("store", "256s256s256s256s256s2Ii24I")));
			Reg("buyStoreItem,buyStoreItemGoogle,buyStoreItemAmazon,buyStoreItemPlayPhone", "<256sI", true, Buy);
		}

		// store|id|playPhoneId|name|description|sprite|quantity|type|order|sc|hc|16 boosters (talent x grade)|energy|notIAP|scPrice|hcPrice|hidden|cents
		byte[] Buy(Player p, object[] a)
		{
			var item = C.All("store").FirstOrDefault(r => r[1] == Str(a[0]));
			if (item == null) return Fail("Unknown store item.");
			if (N(item, 28) > 0)
			{
				if (!Pay(p, N(item, 29), N(item, 30))) return Fail("Not enough currency.");
			}
			else
			{
				var rest = (byte[])a[2];
				int size = U(a[1]);
				string receipt = rest.Length >= 260 + size ? System.Text.Encoding.UTF8.GetString(rest, 260, size).Replace("\0", "").Trim() : "";
				if (receipt.Length == 0) return Fail("The purchase has no receipt.");
				if (!receipts.Add(receipt)) return Fail("The receipt was already used.");
			}
			AddSC(p, N(item, 9));
			AddHC(p, N(item, 10));
			for (int t = 0; t < 4; t++) for (int g = 0; g < 4; g++) AddBooster(p, t, g, N(item, 11 + t * 4 + g));
			if (N(item, 27) > 0) SetEnergy(p, Math.Min(Energy(p) + N(item, 27), MaxEnergy(p)));
			return Ok();
		}

		// --- helpers for the player's state

		Built At(Player p, int slot, int slotType) { return p.Structures.FirstOrDefault(b => b.Slot == slot && b.SlotType == slotType); }

		int Wait(Built b)
		{
			var def = C.Structure(b.Structure);
			if (b.State == Cycling) return N(def.Cycles.First(c => N(c, 2) == b.Cycle), 10);
			return N(def.Levels[b.Level + 1], 4);
		}

		bool Done(DateTime start, int wait) { return (Now() - start).TotalSeconds + C.P("timeTolerance") >= wait; }

		/// <summary>Charges the speed-up that applies to the time left (the first of the list, longest first, whose time it reaches).</summary>
		byte[] SpeedUpPay(Player p, int left)
		{
			var s = C.All("speedup").OrderByDescending(r => N(r, 1)).FirstOrDefault(r => Math.Max(left, 0) >= N(r, 1));
			if (s == null) return Fail("No speed-up applies.");
			if (!Pay(p, N(s, 2), N(s, 3))) return Fail("Not enough currency to speed up.");
			return null;
		}

		bool Pay(Player p, int sc, int hc)
		{
			if (p.SC < sc || p.HC < hc) return false;
			p.SC -= sc;
			p.HC -= hc;
			return true;
		}

		void AddSC(Player p, int x) { if (x <= 0) return; p.SC += x; p.TotalSC += x; }
		void AddHC(Player p, int x) { if (x <= 0) return; p.HC += x; p.TotalHC += x; }

		void AddBooster(Player p, int talent, int grade, int n)
		{
			if (n <= 0) return;
			p.Boosters[talent, grade] += n;
			p.TotalBoosters += n;
			if (grade == 1) p.BoostersB += n;
			if (grade == 2) p.BoostersA += n;
			if (grade == 3) p.BoostersS += n;
		}

		/// <summary>PlayerData.IncreaseXP on the server: fame-ups indexed by fame, with their rewards and the contract prompt.</summary>
		void AddXp(Player p, int amount)
		{
			if (amount < 1) return;
			p.Xp += amount;
			var ups = C.FameUps;
			if (p.Fame >= ups.Count - 1) return;
			var f = ups[p.Fame];
			bool up = false;
			while (p.Xp >= N(f, 2))
			{
				p.Fame++;
				p.TalentPoints += N(f, 5);
				p.SigSlots += N(f, 6);
				AddSC(p, N(f, 4));
				AddHC(p, N(f, 3));
				if (f.Length > 7 && f[7].Length > 0)
					foreach (var b in f[7].Split(',')) { var tg = Ints(b.Replace(':', ',')); AddBooster(p, tg[0], tg[1], 1); }
				up = true;
				f = ups[p.Fame];
				if (p.Fame == ups.Count - 1) break;
			}
			if (!up) return;
			var offer = AvailableContracts(p);
			if (offer.Count > 0 && N(offer[0], 3) == p.Fame && N(C.Find("contract", p.ActiveContract), 3) < p.Fame) p.NeedsContract = true;
		}

		List<string[]> AvailableContracts(Player p)
		{
			var list = new List<string[]>();
			for (int fame = p.Fame; list.Count == 0 && fame > 0; fame--)
				list = C.All("contract").Where(c => N(c, 3) == fame).ToList();
			list.RemoveAll(c => N(c, 1) == p.ActiveContract);
			return list;
		}

		IEnumerable<string[]> Bonuses(string[] contract)
		{
			foreach (var k in new[] { 8, 9 })
			{
				var b = C.Find("bonus", N(contract, k));
				if (b != null) yield return b;
			}
		}

		double MaxEnergy(Player p)
		{
			var c = C.Find("contract", p.ActiveContract);
			return C.P("maxEnergy") + (c == null ? 0 : Bonuses(c).Sum(b => N(b, 6)));
		}

		double Energy(Player p)
		{
			return Math.Min(p.Energy + (Now() - p.EnergyTime).TotalSeconds / Math.Max(1, C.P("secondsToNewEnergy")), MaxEnergy(p));
		}

		void SetEnergy(Player p, double e) { p.Energy = Math.Max(0, e); p.EnergyTime = Now(); }

		bool SpendEnergy(Player p, int cost)
		{
			double e = Energy(p);
			if (e + 0.1 < cost) return false;
			SetEnergy(p, e - cost);
			return true;
		}

		int ClubLevel(Player p)
		{
			var levels = C.All("clublevel").OrderBy(r => N(r, 1)).ToList();
			for (int i = 0; i < levels.Count - 1; i++)
				if (p.Fame < N(levels[i + 1], 2)) return N(levels[i], 1);
			return levels.Count == 0 ? 0 : N(levels[levels.Count - 1], 1);
		}
	}
}
