// The game server stand-in run alone: dotnet run --project stubs/GameServer [-- <loopback prefix>]
// With no argument it listens at the Local server address (DataPath.DevAPIServerAddress_Local).
// It runs until Ctrl+C (or the process is ended).
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			var server = new Server();
			try { server.Start(args.Length > 0 ? args[0] : null); }
			catch (Exception e) { Console.Error.WriteLine("GameServer: cannot listen: " + e.Message); return 1; }
			Console.WriteLine("GameServer listening at " + server.Prefix + " (media from " + server.Root + ")");
			var stop = new ManualResetEventSlim();
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			stop.Wait();
			server.Stop();
			return 0;
		}
	}
}
