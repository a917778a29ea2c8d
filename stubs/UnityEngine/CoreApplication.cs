// Stand-in for the Unity engine's Application and SceneManagement: scene loads go through Engine's scene table.
using System;

namespace UnityEngine
{
	public static class Application
	{
		public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
		public static int targetFrameRate { get; set; } = -1;

		public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }
		public static void Quit() { Console.WriteLine("Application.Quit"); Engine.QuitRequested = true; }
		public static void CaptureScreenshot(string filename) { Console.WriteLine("Application.CaptureScreenshot: " + filename + " (no screen here)"); }

		public static string loadedLevelName { get { return Engine.s_ActiveScene; } }
		public static void LoadLevel(string name) { Engine.RequestLoad(name, null); }
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			var op = new AsyncOperation();
			return Engine.RequestLoad(levelName, op) ? op : null;
		}
	}
}

// two game files name this namespace in a using directive
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName, null); }
	}
}
