// Stand-in for the Unity engine's Application and SceneManagement: scene loads go through Engine's scene table.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
		public static int targetFrameRate { get; set; } = -1;
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }   // the player this build stands for
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }

		public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }
		public static void Quit() { Console.WriteLine("Application.Quit"); }
		public static void CaptureScreenshot(string filename) { Console.WriteLine("Application.CaptureScreenshot: " + filename + " (no screen here)"); }
		public static void CaptureScreenshot(string filename, int superSize) { CaptureScreenshot(filename); }

		public static string loadedLevelName { get { return Engine.s_ActiveScene; } }
		public static void LoadLevel(string name) { Engine.RequestLoad(name, null); }
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			var op = new AsyncOperation();
			return Engine.RequestLoad(levelName, op) ? op : null;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal string m_Name;
		public string name { get { return m_Name; } }
		public bool isLoaded { get { return m_Name == Engine.s_ActiveScene; } }
		public bool IsValid() { return !string.IsNullOrEmpty(m_Name); }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { m_Name = Engine.s_ActiveScene }; }
		public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName, null); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(sceneName); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Application.LoadLevelAsync(sceneName); }
	}
}
