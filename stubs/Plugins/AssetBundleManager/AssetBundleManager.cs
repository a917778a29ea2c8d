// Stands in for AssetBundleManager (Unity's asset-bundle sample scripts, with this game's CacheAssetBundle) and its
// operations AssetBundleLoadAssetOperation and AssetBundleLoadOperationCache. A small working replacement over the
// engine stand-in's WWW and AssetBundle: a bundle is downloaded from
// DataPath.ResourceServerAddress + "assetBundles/" + DataPath.Platform + "/" + bundle name (through the download
// cache for cached loads), kept loaded while loads refer to it, and assets are taken from it by name and type.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AssetBundleManager
{
	// one bundle, downloading or loaded
	internal class LoadedBundle
	{
		public WWW m_Download;
		public AssetBundle m_Bundle;
		public string m_Error;
		public int m_ReferencedCount;

		// true once the download has ended, with the bundle or an error
		public bool Poll()
		{
			if (m_Bundle || m_Error != null) return true;
			if (!m_Download.isDone) return false;
			if (!string.IsNullOrEmpty(m_Download.error)) m_Error = m_Download.error + " : " + m_Download.url;
			else
			{
				m_Bundle = m_Download.assetBundle;
				if (!m_Bundle) m_Error = "not an AssetBundle : " + m_Download.url;
			}
			return true;
		}
	}

	static readonly Dictionary<string, LoadedBundle> s_Bundles = new Dictionary<string, LoadedBundle>();

	static LoadedBundle Load(string assetBundleName, bool useCache)
	{
		LoadedBundle loaded;
		// a bundle that failed, or that the engine has since destroyed, is fetched again
		if (s_Bundles.TryGetValue(assetBundleName, out loaded) && loaded.m_Error == null && (ReferenceEquals(loaded.m_Bundle, null) || loaded.m_Bundle))
		{
			return loaded;
		}
		string url = DataPath.ResourceServerAddress + "assetBundles/" + DataPath.Platform + "/" + assetBundleName;
		loaded = new LoadedBundle { m_Download = useCache ? WWW.LoadFromCacheOrDownload(url, 0) : new WWW(url) };
		s_Bundles[assetBundleName] = loaded;
		return loaded;
	}

	public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type, bool isCache)
	{
		if (string.IsNullOrEmpty(assetBundleName) || string.IsNullOrEmpty(assetName))
		{
			return null;
		}
		LoadedBundle loaded = Load(assetBundleName, isCache);
		loaded.m_ReferencedCount++;
		return new AssetBundleLoadAssetOperation(loaded, assetName, type);
	}

	// downloads the bundle into the cache ahead of use; it stays loaded for the loads that follow
	public static AssetBundleLoadOperationCache CacheAssetBundle(string assetBundleName)
	{
		if (string.IsNullOrEmpty(assetBundleName))
		{
			return null;
		}
		return new AssetBundleLoadOperationCache(Load(assetBundleName, true));
	}

	// drops one load's hold on the bundle; the last one unloads it (assets already taken from it stay)
	public static void UnloadAssetBundle(string assetBundleName)
	{
		LoadedBundle loaded;
		if (assetBundleName == null || !s_Bundles.TryGetValue(assetBundleName, out loaded))
		{
			return;
		}
		if (--loaded.m_ReferencedCount > 0)
		{
			return;
		}
		if (loaded.m_Bundle) loaded.m_Bundle.Unload(false);
		s_Bundles.Remove(assetBundleName);
	}
}

public class AssetBundleLoadAssetOperation
{
	readonly AssetBundleManager.LoadedBundle m_Bundle;
	readonly string m_AssetName;
	readonly Type m_Type;
	UnityEngine.Object m_Asset;

	internal AssetBundleLoadAssetOperation(AssetBundleManager.LoadedBundle bundle, string assetName, Type type)
	{
		m_Bundle = bundle;
		m_AssetName = assetName;
		m_Type = type;
	}

	public bool IsDone()
	{
		if (!m_Bundle.Poll()) return false;
		// the asset is taken as soon as the bundle is there, so a later unload of the bundle does not lose it
		if (ReferenceEquals(m_Asset, null) && m_Bundle.m_Bundle) m_Asset = m_Bundle.m_Bundle.LoadAsset(m_AssetName, m_Type);
		return true;
	}

	// null while loading, when the bundle failed, or when it has no such asset
	public T GetAsset<T>() where T : UnityEngine.Object
	{
		return IsDone() ? m_Asset as T : null;
	}
}

public class AssetBundleLoadOperationCache
{
	readonly AssetBundleManager.LoadedBundle m_Bundle;

	internal AssetBundleLoadOperationCache(AssetBundleManager.LoadedBundle bundle)
	{
		m_Bundle = bundle;
	}

	public bool IsDone()
	{
		return m_Bundle.Poll();
	}

	// why the bundle could not be had, or null
	public string Error
	{
		get { return m_Bundle.Poll() ? m_Bundle.m_Error : null; }
	}
}
