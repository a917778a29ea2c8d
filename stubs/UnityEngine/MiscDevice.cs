// Stand-in for the Unity engine's device and platform APIs: UnityEngine.Screen, QualitySettings, SystemInfo,
// Profiler (Unity 5 location), RenderSettings, AndroidJavaObject, AndroidJavaClass.
// The device described is a portrait phone with no Java runtime attached.
using System;

namespace UnityEngine
{
	public static class Screen
	{
		static int s_Width = 1080, s_Height = 1920;
		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }

		// Changes the render size that width and height report (there is no window to make full screen).
		public static void SetResolution(int width, int height, bool fullscreen) { s_Width = width; s_Height = height; }
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}

	public static class SystemInfo
	{
		public static int systemMemorySize { get { return 2048; } }     // MB
		public static int graphicsMemorySize { get { return 512; } }    // MB
	}

	// Memory figures of this process (bytes).
	public static class Profiler
	{
		public static uint usedHeapSize { get { return (uint)Math.Min(uint.MaxValue, Environment.WorkingSet); } }
		public static uint GetMonoHeapSize() { return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false)); }
		public static uint GetMonoUsedSize() { return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false)); }
	}

	public static class RenderSettings
	{
		public static Material skybox { get; set; }
	}

	// A Java object reached through JNI. No Java runtime is attached, so every call returns the
	// default of its type (null for objects).
	public class AndroidJavaObject : IDisposable
	{
		static bool s_Logged;
		readonly string m_ClassName;

		public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }

		T NoDevice<T>(string member)
		{
			if (!s_Logged)
			{
				s_Logged = true;
				Debug.Log("AndroidJava: no Java runtime on this machine; " + m_ClassName + "." + member + " and later calls return default values.");
			}
			return default(T);
		}

		public T Call<T>(string methodName, params object[] args) { return NoDevice<T>(methodName); }
		public void CallStatic(string methodName, params object[] args) { NoDevice<object>(methodName); }
		public T CallStatic<T>(string methodName, params object[] args) { return NoDevice<T>(methodName); }
		public T GetStatic<T>(string fieldName) { return NoDevice<T>(fieldName); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
