// Stand-in game server: console entry (port from the first argument or GAME_SERVER_PORT, default 8080; content.txt beside the program).
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string setting = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			int port = 8080;
			if (!string.IsNullOrEmpty(setting) && !int.TryParse(setting, out port))
			{
				Console.Error.WriteLine("usage: GameServer [port]   (or GAME_SERVER_PORT)");
				return 2;
			}
			var server = new StandInServer(Path.Combine(AppContext.BaseDirectory, "content.txt"));
			server.Log = line => Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + line);
			port = server.Start(port);
			Console.WriteLine("Game server on http://127.0.0.1:" + port + "/");
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
