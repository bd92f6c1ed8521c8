// Stand-in game server: the game content, read from content.txt (one "kind|field|field..." line per record).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace GameServer
{
	public class Content
	{
		readonly Dictionary<string, List<string[]>> kinds = new Dictionary<string, List<string[]>>();
		readonly Dictionary<string, string> pars = new Dictionary<string, string>();
		public readonly List<StructDef> Structures = new List<StructDef>();
		public readonly List<string[]> FameUps;

		public Content(string path)
		{
			foreach (var raw in File.ReadAllLines(path))
			{
				var line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				var f = line.Split('|');
				if (f[0] == "param") { pars[f[1]] = f[2]; continue; }
				if (!kinds.TryGetValue(f[0], out var list)) kinds[f[0]] = list = new List<string[]>();
				list.Add(f);
			}
			foreach (var r in All("structure"))
				Structures.Add(new StructDef
				{
					Row = r, Id = N(r, 1), Talent = N(r, 4), SlotType = N(r, 5),
					Levels = All("level").Where(l => N(l, 1) == N(r, 1)).OrderBy(l => N(l, 2)).ToList(),
					Cycles = All("cycle").Where(c => N(c, 1) == N(r, 1)).ToList()
				});
			FameUps = All("fameup").OrderBy(f => N(f, 1)).ToList();
		}

		public List<string[]> All(string kind) { return kinds.TryGetValue(kind, out var l) ? l : new List<string[]>(); }
		public string[] Find(string kind, int id) { return All(kind).FirstOrDefault(r => N(r, 1) == id); }
		public string Text(string name) { return pars.TryGetValue(name, out var v) ? v : ""; }
		public int P(string name) { return int.TryParse(Text(name), out var v) ? v : 0; }
		public int[] PL(string name) { return Ints(Text(name)); }
		public StructDef Structure(int id) { return Structures.FirstOrDefault(s => s.Id == id); }

		public static int N(string[] r, int i) { return r != null && i < r.Length && int.TryParse(r[i], out var v) ? v : 0; }
		public static int[] Ints(string s) { return s.Length == 0 ? new int[0] : s.Split(',').Select(x => int.Parse(x)).ToArray(); }
	}

	public class StructDef
	{
		public string[] Row;
		public int Id, Talent, SlotType;
		public List<string[]> Levels;   // level|structure|index|sc|wait|xp|fame|sell|asset
		public List<string[]> Cycles;   // cycle|structure|id|desc|level|fame|sc|energy|usedCount|usedGrade|wait|madeCount|madeGrade|xp
	}

	/// <summary>Values for CustomPacker.Pack: uint for I, int for i, strings cut to their field width.</summary>
	public class Vals : List<object>
	{
		public Vals U(params int[] xs) { foreach (var x in xs) Add(unchecked((uint)x)); return this; }
		public Vals I(int x) { Add(x); return this; }
		public Vals S(string s, int width) { Add(Fit(s, width)); return this; }
		public Vals Date(DateTime d) { return U(d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second); }

		/// <summary>Adds the fields of a content row, from index <paramref name="from"/>, as the element format says (I, i, Ns).</summary>
		public Vals Row(string[] r, int from, string fmt)
		{
			fmt = fmt.Replace(" ", "");
			for (int i = 0; i < fmt.Length; i++)
			{
				int n = 0;
				while (char.IsDigit(fmt[i])) n = n * 10 + (fmt[i++] - '0');
				if (n == 0) n = 1;
				if (fmt[i] == 's') { S(from < r.Length ? r[from] : "", n); from++; }
				else for (int k = 0; k < n; k++, from++)
					if (fmt[i] == 'i') I(Content.N(r, from)); else U(Content.N(r, from));
			}
			return this;
		}

		public static string Fit(string s, int width)
		{
			s = s ?? "";
			while (Encoding.UTF8.GetByteCount(s) > width) s = s.Substring(0, s.Length - 1);
			return s;
		}
	}
}
