// Stand-in for the Unity engine's Debug: messages go to the console (errors and warnings to standard error, as the
// rest of the stand-in does); Break has no editor to pause, so it logs.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Console.Out.WriteLine(Text(message)); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + Text(message)); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + Text(message)); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }

		public static void Break() { Console.Out.WriteLine("Debug.Break (the player would pause here)"); }
	}
}
