// Stand-in for the game's server, run on its own: GameServer.exe [port]
using System;
using System.Threading;

namespace GameServer {
	public static class Program {
		public static void Main(string[] args) {
			int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
			Server server = new Server();
			server.Log = Console.Out;
			server.Start(port);
			Console.WriteLine("listening on " + server.BaseUrl);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
