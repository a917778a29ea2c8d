// Stand-in for the Unity engine's Application and SceneManagement: scene loads go through Engine's scene table.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
		public static int targetFrameRate { get; set; } = -1;

		public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }
		public static void Quit() { Console.WriteLine("Application.Quit"); Engine.QuitRequested = true; }
		// nothing is drawn: the capture is a blank image (one black pixel); on the phone the name is taken after the
		// persistent-data folder
		public static void CaptureScreenshot(string filename)
		{
			string path = persistentDataPath + (filename.StartsWith("/") ? "" : "/") + filename;
			try { File.WriteAllBytes(path, Convert.FromBase64String(BlankPng)); }
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { Debug.LogError("Failed to store screen shot (" + path + ")"); }
		}
		const string BlankPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGNgYGAAAAAEAAH2FzhVAAAAAElFTkSuQmCC";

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
