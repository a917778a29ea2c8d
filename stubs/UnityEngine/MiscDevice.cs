// Stand-in for the Unity engine's device and platform APIs: UnityEngine.Screen, QualitySettings, SystemInfo,
// Profiler (Unity 5 location), RenderSettings, AndroidJavaObject, AndroidJavaClass.
// The device described is a portrait phone with no Java runtime attached.
using System;
using System.IO;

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

	// A Java object reached through JNI, on a device with no Java runtime: the few Java classes that the game calls are
	// modelled here (the activity and its context, their external files folder, the push plug-in's registrar); any
	// other call returns a stand-in object where Java would return an object, else the default of its type.
	public class AndroidJavaObject : IDisposable
	{
		readonly string m_ClassName;
		readonly string m_Path;   // a java.io.File's path

		public AndroidJavaObject(string className, params object[] args)
		{
			m_ClassName = className;
			if (className == "java.io.File" && args != null && args.Length > 0) m_Path = args[0] as string;
		}

		public T Call<T>(string methodName, params object[] args) { return Result<T>(AndroidDevice.Call(m_ClassName, m_Path, methodName, args ?? new object[] { null })); }
		public void CallStatic(string methodName, params object[] args) { AndroidDevice.Call(m_ClassName, null, methodName, args ?? new object[] { null }); }
		public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(AndroidDevice.Call(m_ClassName, null, methodName, args ?? new object[] { null })); }
		public T GetStatic<T>(string fieldName) { return Result<T>(AndroidDevice.Call(m_ClassName, null, fieldName, new object[0])); }
		public void Dispose() { }

		static T Result<T>(object value)
		{
			if (value == null && typeof(T) == typeof(AndroidJavaObject)) value = new AndroidJavaObject("java.lang.Object");
			return value == null ? default(T) : (T)value;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	internal static class AndroidDevice
	{
		// the object that the push plug-in's Java side sends the registration id to (the game's setup object)
		const string PushReceiver = "SetupAssetData(Clone)";
		static string s_RegistrationId;

		// the registrar's receive flag, kept on the device (on until it is set off)
		static string FlagFile { get { return Path.Combine(Engine.PersistentDataPath, "GcmRegistrar.flag"); } }

		internal static object Call(string className, string path, string member, object[] args)
		{
			switch (className + "." + member)
			{
				case "com.unity3d.player.UnityPlayer.currentActivity": return new AndroidJavaObject("android.app.Activity");
				case "android.app.Activity.getApplicationContext": return new AndroidJavaObject("android.content.Context");
				case "android.app.Activity.getExternalFilesDir":
				case "android.content.Context.getExternalFilesDir":
					string dir = Path.Combine(Engine.PersistentDataPath, "external", args[0] as string ?? "");
					Directory.CreateDirectory(dir);
					return new AndroidJavaObject("java.io.File", dir);
				case "java.io.File.getCanonicalPath": return Path.GetFullPath(path);
				case "info.snaka.unitygcmplugin.GcmRegistrar.clearCache": s_RegistrationId = null; return null;
				case "info.snaka.unitygcmplugin.GcmRegistrar.registerInBackground":
					if (args.Length > 1 && args[1] is bool manual && manual) File.WriteAllText(FlagFile, "1");
					if (s_RegistrationId == null) s_RegistrationId = Guid.NewGuid().ToString("N");
					Engine.SendLater(PushReceiver, "OnRegister", s_RegistrationId);
					return null;
				case "info.snaka.unitygcmplugin.GcmRegistrar.setActivateReceiveFlag":
					File.WriteAllText(FlagFile, args.Length > 1 && args[1] is bool on && on ? "1" : "0");
					return null;
				case "info.snaka.unitygcmplugin.GcmRegistrar.getActivateReceiveFlag": return !File.Exists(FlagFile) || File.ReadAllText(FlagFile) == "1";
			}
			return null;
		}
	}
}
