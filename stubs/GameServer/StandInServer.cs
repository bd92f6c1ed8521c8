// Stand-in for the game's own server: HTTP/1.1 on 127.0.0.1, bodies in the game's CustomPacker format, replies computed from in-memory state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	public partial class StandInServer
	{
		class Service { public string Format; public bool Session; public Func<Player, object[], byte[]> Run; }

		readonly Content C;
		readonly object gate = new object();
		readonly Dictionary<string, Service> services = new Dictionary<string, Service>();
		readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
		readonly Dictionary<string, Player> sessions = new Dictionary<string, Player>();
		readonly Random rnd = new Random();
		TcpListener listener;
		Thread acceptThread;
		volatile bool running;

		/// <summary>Port in use once started.</summary>
		public int Port { get; private set; }
		/// <summary>Receives one line per request when set.</summary>
		public Action<string> Log;

		public StandInServer(string contentPath)
		{
			C = new Content(contentPath);
			RegisterAccountServices();
			RegisterClubServices();
			RegisterMatchServices();
			RegisterSocialServices();
			RegisterGuildServices();
			SetUpTournaments();
		}

		/// <summary>Listens on 127.0.0.1:port (0 picks a free port) and returns the port.</summary>
		public int Start(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			running = true;
			acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer" };
			acceptThread.Start();
			return Port;
		}

		public void Stop()
		{
			running = false;
			try { listener.Stop(); } catch (Exception) { }
			if (acceptThread != null) acceptThread.Join(2000);
		}

		void AcceptLoop()
		{
			while (running)
			{
				TcpClient client;
				try { client = listener.AcceptTcpClient(); }
				catch (Exception) { if (!running) return; continue; }
				ThreadPool.QueueUserWorkItem(_ => Serve(client));
			}
		}

		void Serve(TcpClient client)
		{
			using (client)
			{
				try
				{
					client.ReceiveTimeout = 30000;
					var stream = client.GetStream();
					var head = ReadHead(stream);
					if (head == null) return;
					var lines = head.Split(new[] { "\r\n" }, StringSplitOptions.None);
					var first = lines[0].Split(' ');
					string method = first[0], path = first.Length > 1 ? first[1] : "/";
					int length = 0;
					bool expect = false;
					foreach (var l in lines.Skip(1))
					{
						int k = l.IndexOf(':');
						if (k < 0) continue;
						string n = l.Substring(0, k).Trim().ToLowerInvariant(), v = l.Substring(k + 1).Trim();
						if (n == "content-length") int.TryParse(v, out length);
						else if (n == "expect" && v.ToLowerInvariant() == "100-continue") expect = true;
					}
					if (expect) Send(stream, Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
					var body = new byte[length];
					for (int got = 0; got < length;)
					{
						int n = stream.Read(body, got, length - got);
						if (n <= 0) return;
						got += n;
					}
					if (path.StartsWith("http://")) { int s = path.IndexOf('/', 7); path = s < 0 ? "/" : path.Substring(s); }
					int q = path.IndexOf('?');
					string name = (q < 0 ? path : path.Substring(0, q)).Trim('/');
					int status = 200;
					byte[] reply = new byte[0];
					if (method == "POST") reply = Handle(name, body, out status);
					else if (method != "HEAD" && method != "GET") status = 405;
					else Say(method + " /" + name);
					var header = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Error") + "\r\nContent-Type: application/octet-stream\r\nContent-Length: "
						+ reply.Length + "\r\nConnection: close\r\n\r\n";
					Send(stream, Encoding.ASCII.GetBytes(header));
					if (method != "HEAD") Send(stream, reply);
				}
				catch (Exception e) { Say("connection error: " + e.Message); }
			}
		}

		static string ReadHead(Stream s)
		{
			var b = new List<byte>();
			while (b.Count < 65536)
			{
				int c = s.ReadByte();
				if (c < 0) return null;
				b.Add((byte)c);
				int n = b.Count;
				if (n >= 4 && b[n - 4] == 13 && b[n - 3] == 10 && b[n - 2] == 13 && b[n - 1] == 10)
					return Encoding.ASCII.GetString(b.ToArray(), 0, n - 4);
			}
			return null;
		}

		static void Send(Stream s, byte[] b) { s.Write(b, 0, b.Length); s.Flush(); }

		void Say(string line) { var log = Log; if (log != null) log(line); }

		byte[] Handle(string name, byte[] body, out int status)
		{
			status = 200;
			Service service;
			if (!services.TryGetValue(name, out service)) { status = 404; Say("POST /" + name + " -> 404"); return new byte[0]; }
			byte[] reply;
			string who = "-";
			lock (gate)
			{
				try
				{
					Player p = null;
					if (service.Session)
					{
						string sid = body.Length >= 22 ? Encoding.UTF8.GetString(body, 0, 22).Replace("\0", "") : "";
						sessions.TryGetValue(sid, out p);
					}
					if (service.Session && p == null) reply = Head(RequestResponseType.InvalidSession);
					else
					{
						if (p != null) who = p.Id;
						reply = service.Run(p, Args(body, service.Format, service.Session ? 22 : 0));
					}
				}
				catch (Exception e) { reply = Fail("server error: " + e.Message); Say("error in " + name + ": " + e); }
			}
			Say("POST /" + name + " [" + who + "] " + body.Length + " B -> " + (RequestResponseType)BitConverter.ToUInt32(reply, 0) + ", " + reply.Length + " B");
			return reply;
		}

		/// <summary>Unpacks a request body after the session id; a short body reads as zeros and empty strings.</summary>
		static object[] Args(byte[] body, string fmt, int skip)
		{
			var b = new byte[Math.Max(0, body.Length - skip)];
			Array.Copy(body, Math.Min(skip, body.Length), b, 0, b.Length);
			if (fmt.Replace(" ", "").Length <= 1) return new object[] { b };
			int need = CustomPacker.GetSize(fmt);
			if (b.Length < need) Array.Resize(ref b, need);
			var a = CustomPacker.Unpack(fmt, b).ToList();
			a.Add(b);
			return a.ToArray();
		}

		void Reg(string names, string fmt, bool session, Func<Player, object[], byte[]> run)
		{
			foreach (var n in names.Split(','))
				services[n] = new Service { Format = fmt, Session = session, Run = run };
		}

		// --- replies

		static byte[] Head(RequestResponseType t)
		{
			var b = new byte[8];
			BitConverter.GetBytes((uint)t).CopyTo(b, 0);
			return b;
		}

		static byte[] Fail(string message) { return Cat(Head(RequestResponseType.Fail), CustomPacker.Pack(new object[] { Vals.Fit(message, 256) }, "<256s")); }
		static byte[] Ok() { return Head(RequestResponseType.OK); }
		static byte[] Ok(string fmt, Vals v) { return Cat(Head(RequestResponseType.OK), CustomPacker.Pack(v.ToArray(), fmt)); }
		static byte[] Pack(string fmt, Vals v) { return CustomPacker.Pack(v.ToArray(), fmt); }
		/// <summary>A StartData section: the dummy two-uint header, then the payload.</summary>
		static byte[] Sec(string fmt, Vals v) { return Cat(new byte[8], Pack(fmt, v)); }

		static byte[] Cat(params byte[][] parts)
		{
			var m = new MemoryStream();
			foreach (var p in parts) m.Write(p, 0, p.Length);
			return m.ToArray();
		}

		// --- request values

		static string Str(object o) { return ((string)o).Replace("\0", "").Trim(); }
		static int U(object o) { return unchecked((int)(uint)o); }
		static int Si(object o) { return (int)o; }

		/// <summary>Shifts the server's clock (tests use it to let timers and tournaments run out).</summary>
		public TimeSpan ClockOffset { get; set; }

		DateTime Now()
		{
			var n = DateTime.Now + ClockOffset;
			return new DateTime(n.Year, n.Month, n.Day, n.Hour, n.Minute, n.Second);
		}

		string NewSession()
		{
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
			string s;
			do s = new string(Enumerable.Range(0, 22).Select(_ => chars[rnd.Next(chars.Length)]).ToArray());
			while (sessions.ContainsKey(s));
			return s;
		}

		/// <summary>A player by id, or else by name (case-insensitive).</summary>
		Player Who(string idOrName)
		{
			Player p;
			if (players.TryGetValue(idOrName, out p)) return p;
			return players.Values.FirstOrDefault(x => string.Equals(x.Name, idOrName, StringComparison.OrdinalIgnoreCase));
		}
	}
}
