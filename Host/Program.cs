// The start of the program, doing the engine's part: it chooses the persistent-data folder, starts the game server
// stand-in on loopback (or uses one already running), registers the scene table, loads the title and then runs the
// typed commands from standard input or from a file.
using System;
using System.IO;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		const string Usage =
@"usage: Host [--data DIR] [--offline | --online] [--server URL] [--scene NAME] [COMMAND-FILE]
  --data DIR     folder for PlayerPrefs and downloads (Application.persistentDataPath); default: " + "{0}" + @"
  --offline      PlayerPrefs debug_network = offline (the code's offline branches)
  --online       PlayerPrefs debug_network = online; without either, the stored choice stays (online if none)
  --server URL   use a game server stand-in already running at this loopback address
  --scene NAME   start in that scene of the table instead of the title (Test: the developers' test scene)
  COMMAND-FILE   read the commands from this file instead of standard input
commands: frames N | press Type.Method [args] | press Type.field (taps that Button) | type Type.field text | show | quit
  Type[N] is the Nth live one in the order made (Type alone: the newest); Application.Quit ends the run";

		public static string DefaultDataPath { get { return Path.Combine(Path.GetTempPath(), "GameHost", "persistent"); } }

		public static int Main(string[] args)
		{
			string data = DefaultDataPath, server = null, file = null, scene = null;
			bool? offline = null;
			for (int i = 0; i < args.Length; i++)
			{
				string a = args[i];
				if (a == "--data" && i + 1 < args.Length) data = args[++i];
				else if (a == "--server" && i + 1 < args.Length) server = args[++i];
				else if (a == "--scene" && i + 1 < args.Length) scene = args[++i];
				else if (a == "--offline") offline = true;
				else if (a == "--online") offline = false;
				else if (!a.StartsWith("-") && file == null) file = a;
				else { Console.WriteLine(string.Format(Usage, DefaultDataPath)); return a == "-h" || a == "--help" ? 0 : 2; }
			}

			GameServer.Server own = null;
			try
			{
				Boot(data, offline);   // first: DataPath takes its install folder from the persistent-data folder once
				if (server != null) UseServer(server);
				else own = StartServer();
				if (scene != null) Engine.LoadScene(scene);
				Console.WriteLine("Host: data in " + Engine.PersistentDataPath + ", " + PlayerPrefs.GetString("debug_network")
					+ ", server " + DataPath.DevAPIServerAddress_Local + "; scene " + Application.loadedLevelName);
				TextReader input = file != null ? File.OpenText(file) : Console.In;
				using (input) new Commands(Console.Out).Run(input, file != null || Console.IsInputRedirected);
			}
			catch (Exception e) when (e is IOException || e is ArgumentException || e is System.Net.HttpListenerException)
			{
				Console.Error.WriteLine("Host: " + e.Message);
				return 1;
			}
			finally { own?.Stop(); }
			return 0;
		}

		/// <summary>
		/// Starts the game server stand-in in this process at the Local server address; when that cannot be listened
		/// on, at a free loopback port, and the Local address then points there.
		/// </summary>
		public static GameServer.Server StartServer()
		{
			var server = new GameServer.Server();
			try { server.Start(); }
			catch (Exception e) when (e is System.Net.HttpListenerException || e is System.Net.Sockets.SocketException)
			{
				server.Start("http://127.0.0.1:0" + new Uri(DataPath.DevAPIServerAddress_Local).AbsolutePath);
			}
			DataPath.DevAPIServerAddress_Local = server.Prefix;
			return server;
		}

		/// <summary>Points the Local server address at a game server stand-in that is already running (loopback only).</summary>
		public static void UseServer(string url)
		{
			var uri = new Uri(url.EndsWith("/") ? url : url + "/");
			if (!uri.IsLoopback) throw new ArgumentException("the server must be on loopback: " + url);
			DataPath.DevAPIServerAddress_Local = uri.ToString();
		}

		/// <summary>
		/// Chooses the persistent-data folder and the network mode (null keeps the stored one, online if none), registers
		/// the scenes and loads the title. Call it before anything reads DataPath, whose install folder is taken from the
		/// persistent-data folder once.
		/// </summary>
		public static void Boot(string dataPath, bool? offline)
		{
			Directory.CreateDirectory(dataPath);
			Engine.PersistentDataPath = Path.GetFullPath(dataPath);
			DataPath.FileInstallPath = CriWare.installTargetPath + "/";   // as a fresh start of the app would take it
			if (offline != null || !PlayerPrefs.HasKey("debug_network")) PlayerPrefs.SetString("debug_network", offline == true ? "offline" : "online");
			PlayerPrefs.Save();
			Scenes.Register();
			Engine.LoadScene(SceneName.Title);
		}
	}
}
