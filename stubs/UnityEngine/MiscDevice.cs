// Stand-in for the Unity engine's device and platform APIs: UnityEngine.Screen, QualitySettings, SystemInfo,
// Profiler (Unity 5 location), RenderSettings, Handheld, FullScreenMovieControlMode, AndroidJavaObject, AndroidJavaClass.
// The device described is a portrait phone with no Java runtime attached.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        static int s_Width = 1080, s_Height = 1920;
        public static int width => s_Width;
        public static int height => s_Height;
        public static bool fullScreen { get; set; } = true;

        /// <summary>Changes the render size that width and height report.</summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width; s_Height = height; fullScreen = fullscreen;
        }
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) => SetResolution(width, height, fullscreen);
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class SystemInfo
    {
        /// <summary>Megabytes of RAM of the described device.</summary>
        public static int systemMemorySize => 2048;
        /// <summary>Megabytes of video memory of the described device.</summary>
        public static int graphicsMemorySize => 512;
    }

    /// <summary>Memory figures of this process (bytes).</summary>
    public static class Profiler
    {
        public static uint usedHeapSize => (uint)Math.Min(uint.MaxValue, Environment.WorkingSet);
        public static uint GetMonoHeapSize() => (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false));
        public static uint GetMonoUsedSize() => (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false));
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }

    public static class Handheld
    {
        /// <summary>No movie player here: the movie is reported as not played.</summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            Debug.Log("Handheld.PlayFullScreenMovie: no movie player, skipped " + path);
            return false;
        }
    }

    /// <summary>A Java object reached through JNI. No Java runtime is attached, so every call returns the
    /// default of its type (null for objects).</summary>
    public class AndroidJavaObject : IDisposable
    {
        static bool s_Logged;
        protected readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }

        protected T NoDevice<T>(string member)
        {
            if (!s_Logged)
            {
                s_Logged = true;
                Debug.Log("AndroidJava: no Java runtime on this machine; " + m_ClassName + "." + member + " and later calls return default values.");
            }
            return default(T);
        }

        public T Call<T>(string methodName, params object[] args) => NoDevice<T>(methodName);
        public void CallStatic(string methodName, params object[] args) => NoDevice<object>(methodName);
        public T CallStatic<T>(string methodName, params object[] args) => NoDevice<T>(methodName);
        public T GetStatic<T>(string fieldName) => NoDevice<T>(fieldName);
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
