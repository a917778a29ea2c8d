/*
 * Holds layer settings read from CSV grids. CoLoadCsvFiles loads each path and keeps the grid of
 * every load without an error; Init then parses each grid's data rows into AdvLayerSettingData
 * entries keyed by Name, and Contains checks a name against a layer type. Unlike the loading, Init
 * runs synchronously, and a row is added only when AdvLayerSettingData.Init returns true. When a
 * name repeats, the first entry is kept and later ones are logged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Lib;
using UnityEngine;

//レイヤー設定
public class AdvLayerSetting
{

	//===　フィールド =====
	bool m_isLoadEnd = false;
	
	List<AdvGrid> m_GridList = new List<AdvGrid>();
	public List<AdvGrid> GridList { get {return m_GridList;} }
	List<AdvLayerSettingData> m_LayerSettingDataList = new List<AdvLayerSettingData>();
	public List<AdvLayerSettingData> LayerSettingDataList { get {return m_LayerSettingDataList;} }
	Dictionary<string, AdvLayerSettingData> m_LayerSettingDataDictionary = new Dictionary<string, AdvLayerSettingData>();
	private Dictionary<string, AdvLayerSettingData> LayerSettingDataDictionary
	{
		get {return m_LayerSettingDataDictionary;}
	}
	
	/// <summary>
	/// Covers only CSV loading; parsed entries exist only after Init has been called separately.
	/// </summary>
	public bool IsLoadEnd { get{return m_isLoadEnd;} }

	//===　パブリックメソッド =====
	public void Init()
	{
		// Parsed entries are rebuilt while GridList is kept, so Init can run again on the loaded
		// grids.
		LayerSettingDataList.Clear();
		LayerSettingDataDictionary.Clear();
		
		foreach (AdvGrid grid in GridList)
		{
			ParseGrid(grid);
		}
	}
	
	public bool Contains(string layerName, AdvLayerSettingData.LayerType type)
	{
		AdvLayerSettingData data;
		
		// A name registered with a different LayerType also returns false.
		if (m_LayerSettingDataDictionary.TryGetValue(layerName, out data))
		{
			return data.Type == type;
		}
		
		return false;
	}
	
	/// <summary>
	/// Replaces all grids with this single grid and drops every parsed entry; Init() must run
	/// afterwards to parse it.
	/// </summary>
	private void Init(AdvGrid grid)
	{
		Clear();
		GridList.Clear();
		GridList.Add(grid);
	}
	
	public void Clear()
	{
		GridList.Clear();
		LayerSettingDataList.Clear();
		LayerSettingDataDictionary.Clear();
	}
	
	//===　プライベートメソッド =====
	void Add(AdvLayerSettingData data)
	{
		if(LayerSettingDataDictionary.ContainsKey(data.Name))
		{
			Debug.LogError("LayerSettingData: Key" + data.Name + "はすでに登録されている");
		}
		else
		{
			LayerSettingDataDictionary.Add(data.Name, data);
			LayerSettingDataList.Add(data);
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
		AdvLayerSettingData data = new AdvLayerSettingData();
		// A row for which AdvLayerSettingData.Init returns false is dropped without a log message.
		if (data.Init(row))
		{
			if(!LayerSettingDataDictionary.ContainsKey(data.Name))
			{
				Add(data);
			}
			else
			{
				Debug.LogError("LayerSettingData: Key" + data.Name + "はすでに登録されている");
			}
		}
	}
	
	//===　共通処理 =====
	//CSVファイル読み込み開始
	//(FileNameListの値は、Settingは "ChSetting", "ChName"が入る 
	public IEnumerator CoLoadCsvFiles(List<string> filePathList)
	{
		m_isLoadEnd = false;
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
				// IsNullOrEmpty also covers the null that GetDirectoryName gives for a root path,
				// as well as the empty string for a path with no directory.
				if(!string.IsNullOrEmpty(assetBundleName) && assetBundleName[0] == '/')
				{
					assetBundleName = assetBundleName.Substring(1);
				}
				file = FileManager.Load(assetBundleName, fileName, AssetFileType.Csv, AssetFileStrageType.WWW, LoadPriority.Default);
			}else{
				file = FileManager.Load(filePath, AssetFileType.Csv, AssetFileStrageType.Resources, LoadPriority.Default);
			}
			fileList.Add(file);

		}
		
		// Loads run together; waiting in list order keeps GridList in the order of filePathList,
		// and failed files are skipped without a log message.
		foreach(FileWork file in fileList)
		{
			while(!file.IsLoadEnd())
			{
				yield return null;
			}
			if(!file.IsLoadError())
			{
				m_GridList.Add(file.Csv);
			}
		}
		
		m_isLoadEnd = true;
	}
}
