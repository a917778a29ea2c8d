/*
 * Loads CSV grids and turns their rows into background canvas settings, each keyed by texture
 * name, so that a prefab can be looked up by texture name. CoLoadCsvFiles must run first: it
 * clears all state, starts one load per path, waits for each load in turn and keeps the grid of
 * every load without an error. CoInit then parses each grid's data rows into entries and yields
 * until every entry reports IsInited. Contains and GetPrefab read the dictionary, which keeps the
 * first entry for each texture name; later duplicates are logged and dropped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Lib;

//背景Canvas一個分のデータ
public class AdvBackgroundCanvasSetting
{
	/// <summary>
	/// Set false when CoLoadCsvFiles starts and true only after every file has finished, whether it
	/// loaded or failed.
	/// </summary>
	bool m_IsLoadEnd = false;
	List<AdvGrid> m_GridList = new List<AdvGrid>();
	/// <summary>
	/// The list keeps row order for the wait in CoInit, and the dictionary gives lookup by
	/// TextureName; Add updates both together so they stay in step.
	/// </summary>
	List<AdvBackgroundCanvasSettingData> m_BackgroundSettingDataList = new List<AdvBackgroundCanvasSettingData>();
	Dictionary<string, AdvBackgroundCanvasSettingData> m_BackgroundSettingDataDictionary = new Dictionary<string, AdvBackgroundCanvasSettingData>();
	
	public List<AdvGrid> GridList { get {return m_GridList;} }

	public bool IsLoadEnd{get {return m_IsLoadEnd;}}

	public void Clear()
	{
		m_GridList.Clear();
		m_BackgroundSettingDataList.Clear();
		m_BackgroundSettingDataDictionary.Clear();
	}

	public IEnumerator CoInit()
	{
		// Only parsed entries are cleared, not GridList, so CoInit can run again on the same
		// loaded grids.
		m_BackgroundSettingDataList.Clear();
		m_BackgroundSettingDataDictionary.Clear();
		
		foreach (AdvGrid grid in m_GridList)
		{
			ParseGrid(grid);
		}	
		
		foreach(AdvBackgroundCanvasSettingData data in m_BackgroundSettingDataList)
		{
			// Entries are polled in list order, one frame per check, so the coroutine ends only
			// after the slowest entry has finished initialising.
			while(!data.IsInited)
			{
				yield return null;
			}
		}
	}
	
	void ParseGrid(AdvGrid grid)
	{
		foreach (AdvGridRow row in grid.Rows)
		{
			if(row.RowIndex < grid.DataTopRow) continue;
			if(row.IsEmpty) continue;
			
			ParseGridRow(row);
		}
	}
	
	void ParseGridRow(AdvGridRow row)
	{
		AdvBackgroundCanvasSettingData data = new AdvBackgroundCanvasSettingData();
		data.Init(row);
		
		// When a TextureName repeats, the entry from the earlier row stays registered and the
		// later row is only logged.
		if(!m_BackgroundSettingDataDictionary.ContainsKey(data.TextureName))
		{
			Add(data);
		}
		else
		{
			Debug.LogError("BackgroundCanvasSettingData : Key" + data.TextureName + "はすでに登録されている");
		}
	}
	
	void Add(AdvBackgroundCanvasSettingData data)
	{
		if(m_BackgroundSettingDataDictionary.ContainsKey(data.TextureName))
		{
			Debug.LogError("BackgroundCanvasSettingData : Key" + data.TextureName + "はすでに登録されている");
		}
		else
		{
			m_BackgroundSettingDataDictionary.Add(data.TextureName, data);
			m_BackgroundSettingDataList.Add(data);
		}
	}
	
	public bool Contains(string textureName)
	{
		AdvBackgroundCanvasSettingData data = FindData(textureName);
		if(data == null) return false;
		
		return true;
	}
	
	public GameObject GetPrefab(string textureName)
	{
		AdvBackgroundCanvasSettingData data = FindData(textureName);
		if(data !=  null)
		{
			if(data.Prefab == null) return null;
			else return data.Prefab;
		}else{
			return null;
		}
	}
	
	
	AdvBackgroundCanvasSettingData FindData(string label)
	{
		AdvBackgroundCanvasSettingData data;
		// An unknown label gives null instead of throwing, which Contains and GetPrefab rely on.
		if(!m_BackgroundSettingDataDictionary.TryGetValue(label, out data)) return null;
		else return data;
	}
	
	//----以下共通処理
	//CSVファイル読み込み開始
	//(FileNameListの値は、Settingは "Grp/ChSetting", "Grp/ChName"が入る 


	public virtual IEnumerator CoLoadCsvFiles(List<string> filePathList)
	{
		m_IsLoadEnd = false;
		Clear();
		
		List<FileWork> fileList = new List<FileWork>();
		foreach(string filePath in filePathList)
		{
			bool useLocalData = DebugManager.UseLocalData();	//デバッグ機能ー追加ファイルをローカルにあるファイルにする

			FileWork file = null;
			if(!useLocalData)
			{
				string assetBundleName = Path.GetDirectoryName(filePath);
				string fileName = Path.GetFileNameWithoutExtension(filePath);
				// The Length check covers a path with no directory part, where the directory name
				// is empty; otherwise a leading '/' is removed so the bundle name does not start
				// with a separator.
				if(assetBundleName.Length > 0 && assetBundleName[0] == '/')
				{
					assetBundleName = assetBundleName.Substring(1);
				}
				file = FileManager.Load(assetBundleName, fileName, AssetFileType.Csv, AssetFileStrageType.WWW, LoadPriority.Default);
			}else{
				file = FileManager.Load(filePath, AssetFileType.Csv, AssetFileStrageType.Resources, LoadPriority.Default);
			}
			fileList.Add(file);
		}
		
		// All loads are started before any wait, so they run at the same time, and waiting in list
		// order keeps GridList in the order of filePathList, minus failed files.
		foreach(FileWork file in fileList)
		{
			while(!file.IsLoadEnd())
			{
				yield return null;
			}
			if(!file.IsLoadError())
			{
				// A file that failed to load is skipped without a log message.
				m_GridList.Add(file.Csv);
			}
		}
		
		m_IsLoadEnd = true;
	}
}
