// Stand-in game server: friends and friend requests, player search, leaderboards, achievements, Facebook friends.
using System;
using System.Collections.Generic;
using System.Linq;
using static GameServer.Content;

namespace GameServer
{
	public partial class StandInServer
	{
		void RegisterSocialServices()
		{
			Reg("searchFriend,searchPlayer", "<64sII", true, (p, a) =>
			{
				var text = Str(a[0]);
				var found = players.Values.Where(x => x != p && (x.Id == text || x.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0))
					.OrderBy(x => x.Name).ToList();
				var page = found.Skip(U(a[1])).Take(U(a[2])).ToList();
				return Ok("<I A 64s 64s 64s 2I", PlayerRows(new Vals().U(found.Count), page));
			});
			Reg("sendFriendRequest", "<64s", true, (p, a) =>
			{
				var q = Who(Str(a[0]));
				if (q == null || q == p) return Fail("No such player.");
				if (p.Friends.Contains(q.Id)) return Fail("Already friends.");
				if (p.FriendRequests.Contains(q.Id)) MakeFriends(p, q);
				else if (!q.FriendRequests.Contains(p.Id)) q.FriendRequests.Add(p.Id);
				return Ok();
			});
			Reg("acceptFriend", "<64s", true, (p, a) =>
			{
				var q = Who(Str(a[0]));
				if (q == null || !p.FriendRequests.Contains(q.Id)) return Fail("No friend request from that player.");
				MakeFriends(p, q);
				return Ok();
			});
			Reg("rejectFriend", "<64s", true, (p, a) =>
			{
				var q = Who(Str(a[0]));
				if (q == null || !p.FriendRequests.Remove(q.Id)) return Fail("No friend request from that player.");
				return Ok();
			});
			Reg("removeFriend", "<64s", true, (p, a) =>
			{
				var q = Who(Str(a[0]));
				if (q == null || !p.Friends.Remove(q.Id)) return Fail("Not a friend.");
				q.Friends.Remove(p.Id);
				return Ok();
			});
			Reg("listPlayersByRanking", "<II", true, (p, a) => RankingPage(Ranked(players.Values), U(a[0]), U(a[1])));
			// The friends' ranking holds the friends only (the game places the player among them); positions are 0-based row offsets.
			Reg("listFriendPlayersByRanking", "<II", true, (p, a) => RankingPage(Ranked(p.Friends.Select(x => players[x])), U(a[0]), U(a[1])));
			Reg("getPlayerRankPosition", "<", true, (p, a) => Ok("<I", new Vals().U(Ranked(players.Values).IndexOf(p))));
			Reg("getFriendPlayerRankPosition", "<", true, (p, a) => Ok("<I", new Vals().U(Ranked(FriendsAndSelf(p)).IndexOf(p))));
			Reg("claimAchievement", "<I", true, (p, a) =>
			{
				var r = C.Find("achievement", U(a[0]));
				if (r == null || p.Achievements.Contains(N(r, 1))) return Fail("The achievement cannot be claimed.");
				int previous = N(r, 12);
				if (previous >= 0 && C.Find("achievement", previous) != null && !p.Achievements.Contains(previous)) return Fail("The previous achievement is not claimed.");
				p.Achievements.Add(N(r, 1));
				AddHC(p, N(r, 10));
				AddSC(p, N(r, 11));
				return Ok();
			});
			Reg("updateFacebookFriends", "<A64s", true, (p, a) =>
			{
				var ids = a.Skip(1).OfType<object[]>().Select(x => Str(x[0])).Where(x => x.Length > 0).ToList();
				var found = players.Values.Where(x => x != p && ids.Contains(x.FacebookId)).ToList();
				var v = new Vals().U(found.Count);
				// Facebook friends who play are friends in the game too (listFriends holds them).
				foreach (var q in found) { MakeFriends(p, q); v.S(q.Id, 64).S(q.FacebookId, 64); }
				return Ok("<A 64s 64s", v);
			});
		}

		Vals PlayerRows(Vals v, List<Player> list)
		{
			v.U(list.Count);
			foreach (var q in list) v.S(q.Id, 64).S(q.Name, 64).S(q.FacebookId, 64).U(q.Victories, q.Fame);
			return v;
		}

		void MakeFriends(Player p, Player q)
		{
			p.FriendRequests.Remove(q.Id);
			q.FriendRequests.Remove(p.Id);
			if (!p.Friends.Contains(q.Id)) p.Friends.Add(q.Id);
			if (!q.Friends.Contains(p.Id)) q.Friends.Add(p.Id);
		}

		IEnumerable<Player> FriendsAndSelf(Player p) { return p.Friends.Select(x => players[x]).Concat(new[] { p }); }

		static List<Player> Ranked(IEnumerable<Player> list)
		{
			return list.OrderByDescending(x => x.Victories).ThenByDescending(x => x.Goals).ThenByDescending(x => x.Fame).ThenBy(x => x.Name).ToList();
		}

		static byte[] RankingPage(List<Player> ranked, int start, int count)
		{
			var page = ranked.Skip(start).Take(count).ToList();
			var v = new Vals().U(ranked.Count, page.Count);
			foreach (var q in page) v.S(q.Name, 64).S(q.Id, 64).U(q.Victories, q.Goals);
			return Ok("<I A 64s64sII", v);
		}
	}
}
