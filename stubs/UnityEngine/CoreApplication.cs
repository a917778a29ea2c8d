// Stand-in for the Unity engine's Application and SceneManagement: scene loads go through Engine's scene table.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public static class Application
	{
		public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
		public static int targetFrameRate { get; set; } = -1;

		public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }
		public static void Quit() { Console.WriteLine("Application.Quit"); }
		// nothing is drawn: the capture is a blank (black) image of the screen's size; on the phone the name is taken
		// after the persistent-data folder
		public static void CaptureScreenshot(string filename)
		{
			string path = persistentDataPath + (filename.StartsWith("/") ? "" : "/") + filename;
			try { File.WriteAllBytes(path, BlankPng(Screen.width, Screen.height)); }
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { Debug.LogError("Failed to store screen shot (" + path + ")"); }
		}

		// a PNG of black RGB pixels: signature, IHDR, one zlib-stored IDAT of the rows (filter byte 0 each), IEND
		static byte[] BlankPng(int width, int height)
		{
			var raw = new byte[(width * 3 + 1) * height];
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new MemoryStream();
			header.Write(BigEndian((uint)width), 0, 4); header.Write(BigEndian((uint)height), 0, 4);
			header.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);   // 8 bits, RGB, deflate, no filter, no interlace
			Chunk(png, "IHDR", header.ToArray());
			var zlib = new MemoryStream();
			zlib.WriteByte(0x78); zlib.WriteByte(0x9C);
			using (var deflate = new DeflateStream(zlib, CompressionLevel.Optimal, true)) deflate.Write(raw, 0, raw.Length);
			uint a = 1, b = 0;
			foreach (byte x in raw) { a = (a + x) % 65521; b = (b + a) % 65521; }
			zlib.Write(BigEndian((b << 16) | a), 0, 4);
			Chunk(png, "IDAT", zlib.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void Chunk(Stream png, string type, byte[] data)
		{
			byte[] body = new byte[4 + data.Length];
			System.Text.Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
			Array.Copy(data, 0, body, 4, data.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte x in body) { crc ^= x; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
			png.Write(BigEndian((uint)data.Length), 0, 4);
			png.Write(body, 0, body.Length);
			png.Write(BigEndian(~crc), 0, 4);
		}
		static byte[] BigEndian(uint v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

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
