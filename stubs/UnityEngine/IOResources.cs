// Stand-in for the Unity engine's assets: Resources (files under Engine.ResourcesPath), TextAsset, AssetBundle (a
// folder of files, or a zip archive of one) and Caching (the download cache folder).
// Text assets are read for real; art (sprites, textures, prefabs, sounds, controllers ...) is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] m_Bytes = new byte[0];
		public TextAsset() { }
		public byte[] bytes { get { return m_Bytes; } }
		public string text { get { return IOAssets.Decode(m_Bytes, Encoding.UTF8); } }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, WeakReference<Object>> s_Loaded = new Dictionary<string, WeakReference<Object>>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			path = (path ?? "").Replace('\\', '/').Trim('/');
			string root = Engine.ResourcesPath;
			string key = root + "|" + path.ToLowerInvariant() + "|" + systemTypeInstance.FullName;
			if (s_Loaded.TryGetValue(key, out WeakReference<Object> weak) && weak.TryGetTarget(out Object old) && old) return old;
			int slash = path.LastIndexOf('/');
			string file = IOAssets.FindText(Path.Combine(root, slash < 0 ? "" : path.Substring(0, slash)), path.Substring(slash + 1));
			Object asset = IOAssets.Make(systemTypeInstance, path.Substring(slash + 1), file == null ? null : (Func<byte[]>)(() => File.ReadAllBytes(file)));
			if (!ReferenceEquals(asset, null)) s_Loaded[key] = new WeakReference<Object>(asset);
			return asset;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			if (assetToUnload is GameObject || assetToUnload is Component || assetToUnload is AssetBundle)
			{
				Debug.LogError("UnloadAsset may only be used on individual assets and can not be used on GameObject's / Components or AssetBundles");
				return;
			}
			foreach (string key in s_Loaded.Where(p => p.Value.TryGetTarget(out Object o) && ReferenceEquals(o, assetToUnload)).Select(p => p.Key).ToList())
				s_Loaded.Remove(key);
		}

		// assets no longer referenced are already gone from the weak table; this drops their entries
		public static AsyncOperation UnloadUnusedAssets()
		{
			foreach (string key in s_Loaded.Where(p => !p.Value.TryGetTarget(out Object o)).Select(p => p.Key).ToList()) s_Loaded.Remove(key);
			return new AsyncOperation { m_IsDone = true, m_Progress = 1f };
		}
	}

	public sealed class AssetBundle : Object
	{
		static readonly Dictionary<string, AssetBundle> s_Open = new Dictionary<string, AssetBundle>(StringComparer.Ordinal);
		string m_Source;                                   // folder, archive file, or null (from memory)
		Dictionary<string, byte[]> m_Entries;              // "dir/file.ext" -> contents
		readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();

		internal AssetBundle() { }

		public static AssetBundle LoadFromFile(string path)
		{
			string full = Path.GetFullPath(path);
			if (s_Open.ContainsKey(full))
			{
				Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
				return null;
			}
			AssetBundle bundle = Directory.Exists(full) ? Open(null, Directory.EnumerateFiles(full, "*", SearchOption.AllDirectories)
				.ToDictionary(f => f.Substring(full.Length + 1).Replace('\\', '/'), f => (byte[])null))
				: File.Exists(full) ? FromArchive(File.ReadAllBytes(full)) : null;
			if (bundle == null) { Debug.LogError("Unable to open archive file: " + path); return null; }
			bundle.m_Source = full;
			bundle.name = Path.GetFileNameWithoutExtension(full);
			s_Open[full] = bundle;
			return bundle;
		}

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			AssetBundle bundle = binary == null ? null : FromArchive(binary);
			if (bundle == null) Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'.");
			return bundle;
		}

		static AssetBundle FromArchive(byte[] data)
		{
			try
			{
				using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
					return Open(null, zip.Entries.Where(e => e.Name.Length > 0).ToDictionary(e => e.FullName.Replace('\\', '/'), e =>
					{
						using (var s = e.Open()) using (var m = new MemoryStream()) { s.CopyTo(m); return m.ToArray(); }
					}));
			}
			catch (InvalidDataException) { return null; }
		}
		static AssetBundle Open(string source, Dictionary<string, byte[]> entries)
		{
			foreach (string k in entries.Keys.Where(k => k.EndsWith(".meta") || k.EndsWith(".manifest")).ToList()) entries.Remove(k);
			return new AssetBundle { m_Source = source, m_Entries = entries };
		}

		internal static bool AnyOpenUnder(string folder)
		{
			string prefix = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return s_Open.Keys.Any(k => k.StartsWith(prefix, StringComparison.Ordinal));
		}

		public Object LoadAsset(string name, Type type)
		{
			if (m_Entries == null) { Debug.LogError("AssetBundle has been unloaded"); return null; }
			string key = (name ?? "").ToLowerInvariant() + "|" + type.FullName;
			if (m_Assets.TryGetValue(key, out Object old) && old) return old;
			string entry = Entry(name);
			Func<byte[]> read = entry == null || !IOAssets.IsText(entry) ? null : (Func<byte[]>)(() => m_Entries[entry]
				?? File.ReadAllBytes(Path.Combine(m_Source, entry)));
			Object asset = IOAssets.Make(type, Path.GetFileNameWithoutExtension(name ?? ""), read);
			if (!ReferenceEquals(asset, null)) m_Assets[key] = asset;
			return asset;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object o in m_Assets.Values) if (o) Engine.DestroyNow(o);
			m_Assets.Clear();
			m_Entries = null;
			if (m_Source != null && s_Open.TryGetValue(m_Source, out AssetBundle b) && b == (object)this) s_Open.Remove(m_Source);
			m_Destroyed = true;
		}

		// an asset is found by its path in the bundle or its file name, with or without the extension, in any case
		string Entry(string name)
		{
			string want = (name ?? "").Replace('\\', '/').ToLowerInvariant();
			foreach (string k in m_Entries.Keys)
			{
				string low = k.ToLowerInvariant(), file = low.Substring(low.LastIndexOf('/') + 1);
				if (low == want || file == want || StripExt(low) == want || StripExt(file) == want || StripExt(low).EndsWith("/" + want)) return k;
			}
			return null;
		}
		static string StripExt(string p) { int dot = p.LastIndexOf('.'); return dot > p.LastIndexOf('/') ? p.Substring(0, dot) : p; }
	}

	public static class Caching
	{
		// where WWW.LoadFromCacheOrDownload keeps what it downloaded
		internal static string Folder { get { return Path.Combine(Engine.PersistentDataPath, "Cache"); } }

		// empties the cache; false (and nothing removed) while a bundle from it is loaded
		public static bool CleanCache()
		{
			string folder = Folder;
			if (!Directory.Exists(folder)) return true;
			if (AssetBundle.AnyOpenUnder(folder)) return false;
			try { Directory.Delete(folder, true); return true; }
			catch (IOException) { return false; }
			catch (UnauthorizedAccessException) { return false; }
		}
	}

	// what Resources and AssetBundle share: finding text files and making the asset of a requested type
	internal static class IOAssets
	{
		static readonly string[] s_TextExtensions = { ".txt", ".bytes", ".json", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };

		internal static bool IsText(string file)
		{
			return s_TextExtensions.Contains(Path.GetExtension(file).ToLowerInvariant());
		}

		// a text file in folder whose name without its extension is name (exact case first)
		internal static string FindText(string folder, string name)
		{
			if (!Directory.Exists(folder)) return null;
			string[] files = Directory.GetFiles(folder).Where(f => IsText(f)).ToArray();
			return files.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name)
				?? files.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
		}

		// a TextAsset when the request admits one and text exists; else null for a text request, a blank of the type
		// for art, and a prefab for an untyped request
		internal static Object Make(Type type, string name, Func<byte[]> text)
		{
			if (text != null && type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset { name = name, m_Bytes = text() };
			if (type == typeof(TextAsset) || !typeof(Object).IsAssignableFrom(type) || typeof(AssetBundle).IsAssignableFrom(type)) return null;
			if (type == typeof(Object) || type == typeof(GameObject)) return NewPrefab(name);
			if (typeof(Component).IsAssignableFrom(type)) return NewPrefab(name).GetComponent(type);
			Type concrete = CorePlaceholders.Concrete(type);
			if (concrete == null) return null;
			var blank = (Object)Activator.CreateInstance(concrete, true);
			blank.name = name;
			return blank;
		}

		// a prefab asset: a placeholder GameObject whose components appear on request, kept across scene loads
		static GameObject NewPrefab(string name)
		{
			var go = new GameObject(name) { m_Placeholder = true, m_Asset = true };
			Engine.Unregister(go);
			return go;
		}

		internal static string Decode(byte[] bytes, Encoding fallback)
		{
			using (var reader = new StreamReader(new MemoryStream(bytes), fallback, true)) return reader.ReadToEnd();
		}
	}
}
