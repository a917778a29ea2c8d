/*
 * Builds character settings from CSV grids and answers lookups of a character's display name and
 * graphic. CoLoadCsvFiles fills GridList; CoInit then turns each data row into an
 * AdvCharacterSettingData keyed "name,pattern", whose own coroutine on the AdvSystemManager
 * instance loads the row's graphic, and waits until each entry is inited. The first pattern
 * registered for each name becomes that name's default. GetCharacterData reads the Off and
 * Character tags from a script's character string and, through GetCharacterDataSub, returns an
 * AdvCharacterData holding the label, hide flag, display name and a graphic taken from the
 * requested pattern or the default.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Lib;

//スプレッドシートからセットされるデータ（名前、姿、キャラ表示枠時の立ち絵）
public class AdvCharacterData
{
	string m_Label = string.Empty;	
	string m_NameText = string.Empty;
	bool m_IsHide = false;
	bool m_IsNonePattern = false;
	/// <summary>
	/// Left null when the character is hidden, when its label is unknown, or when the pattern is
	/// missing and the default graphic is 2D.
	/// </summary>
	AdvGraphicObjectInfo m_ObjectInfo;

	public AdvCharacterData(string label, bool isHide, bool isNonePattern)
	{
		m_Label = label; m_IsHide = isHide; m_IsNonePattern = isNonePattern;
	}
	
	public string Label
	{
		get{return m_Label;}
		set{m_Label = value;}
	}

	public string NameText
	{
		get{return m_NameText;}
		set{m_NameText = value;}
	}
	
	public bool IsHide
	{
		get{return m_IsHide;}
		set{m_IsHide = value;}
	}
	
	/// <summary>
	/// Set true by GetCharacterDataSub when no pattern label was given, which makes it use the
	/// default pattern.
	/// </summary>
	public bool IsNonePattern
	{
		get{return m_IsNonePattern;}
		set{m_IsNonePattern = value;}
	}

	public AdvGraphicObjectInfo GraphicObjectInfo
	{
		get{return m_ObjectInfo;}
		set{m_ObjectInfo = value;}
	}
}

//キャラクター設定
public class AdvCharacterSettingData
{
	//=== フィールド, プロパティ =====
	string m_Name;
	string m_NameText;
	string m_Pattern;
	/// <summary>
	/// Built as name + "," + pattern, so "Hero" with pattern "Smile" gives "Hero,Smile", and an
	/// empty pattern gives "Hero,"; this is the dictionary key in AdvCharacterSetting.
	/// </summary>
	string m_CharacterPatternLabel;
	AdvGraphicObjectInfo m_GraphicObjectInfo;
	/// <summary>
	/// False until CoInit has finished; AdvCharacterSetting.CoInit polls this to know when loading
	/// is done.
	/// </summary>
	bool m_IsInited = false;
	public string Name
	{
		get{return m_Name;}
	}

	public string NameText
	{
		get{return m_NameText;}
	}
	public string Pattern
	{
		get{return m_Pattern;}
	}

	public string CharacterPatternLabel
	{
		get{return m_CharacterPatternLabel;}
	}
	public AdvGraphicObjectInfo GraphicObjectInfo
	{
		get{return m_GraphicObjectInfo;}
	}
	
	public bool IsInited
	{
		get{return m_IsInited;}
	}
	
	//===　パブリックメソッド　=====
	public void Init(string name, string pattern, string nameText, AdvGridRow row)
	{
		// StartCoroutine runs CoInit at once up to its first yield, so a row with no FileType is
		// already inited when Init returns, while a row with a graphic finishes over later frames.
		AdvSingleton<AdvSystemManager>.GetInstance().StartCoroutine(CoInit(name, pattern, nameText, row));
	}


	
	//===　プライベートメソッド　=====
	IEnumerator CoInit(string name, string pattern, string nameText, AdvGridRow row)
	{
		m_IsInited = false;
		m_Name = name;
		m_Pattern = pattern;
		m_NameText = nameText;
		m_CharacterPatternLabel = name + "," + pattern;
		
		// A graphic is loaded only when the FileType cell is set. Otherwise IsInited becomes true
		// at once.
		if(row.ParseCell<string>("FileType", string.Empty).Length > 0)
		{
			string filePath = row.ParseCell<string>("FileName", string.Empty);
			bool useLocalData = DebugManager.UseLocalData();	//デバッグ機能ー追加ファイルをローカルにあるファイルにする

			Lib.FileWork file = null;
			if(!useLocalData)
			{
				// For "Chara/Hero.png" the file name is "hero" and the bundle name "chara/hero";
				// with no directory the bundle would be "/hero", which the next step turns into
				// "hero".
				string fileName = System.IO.Path.GetFileNameWithoutExtension(filePath).ToLower();
				string assetBundleName = (System.IO.Path.GetDirectoryName(filePath).ToLower() + "/" + fileName);
				if(assetBundleName[0] == '/')
				{
					assetBundleName = assetBundleName.Substring(1);
				}
				file = Lib.FileManager.Load(assetBundleName, fileName, AdvUtility.ParseFileType(filePath), Lib.AssetFileStrageType.WWW, Lib.LoadPriority.Default);
			}else{
				file = Lib.FileManager.Load(filePath, AdvUtility.ParseFileType(filePath), Lib.AssetFileStrageType.Resources, Lib.LoadPriority.Default);
			}
			
			// Polls one frame at a time until the file load reports it has ended.
			while(!file.IsLoadEnd())
			{
				yield return null;
			}
			
			// A failed load is logged, and the steps below still run with the same file object.
			if(file.IsLoadError())
			{
				Debug.LogError("CharacterSetting : " + m_Name + "の読み込みに失敗");
			}
			
			string fileType = row.ParseCell<string>("FileType", string.Empty);
			m_GraphicObjectInfo = new AdvGraphicObjectInfo("Character", m_CharacterPatternLabel, fileType, row, file);
			m_GraphicObjectInfo.Init();
			
			m_IsInited = true;

			yield return null;
		}else{
			m_IsInited = true;
		}
	}
}

//キャラクター設定一覧
public class AdvCharacterSetting
{
	bool m_IsLoadEnd = false;
	static Dictionary<string, int> tf;

	List<AdvGrid> m_GridList = new List<AdvGrid>();
	public List<AdvGrid> GridList { get {return m_GridList;} }
	List<AdvCharacterSettingData> m_CharacterSettingDataList = new List<AdvCharacterSettingData>();
	public List<AdvCharacterSettingData> CharacterSettingDataList { get {return m_CharacterSettingDataList;} }
	Dictionary<string, AdvCharacterSettingData> m_CharacterSettingDataDictionary = new Dictionary<string, AdvCharacterSettingData>();
	public Dictionary<string, AdvCharacterSettingData> CharacterSettingDataDictionary { get {return m_CharacterSettingDataDictionary;} }
	/// <summary>
	/// Maps each character name to the "name,pattern" label of its first registered pattern;
	/// Contains and the fallback in GetCharacterDataSub use it.
	/// </summary>
	Dictionary<string, string> m_DefaultCharacterPatternTable = new Dictionary<string, string>();
	
	public bool IsLoadEnd{get {return m_IsLoadEnd;}}

	public void Clear()
	{
		// The default pattern table is left untouched here; CoInit clears it before parsing.
		GridList.Clear();
		CharacterSettingDataDictionary.Clear();
		CharacterSettingDataList.Clear();
	}

	//データのセット
	public IEnumerator CoInit()
	{
		m_DefaultCharacterPatternTable.Clear();
		CharacterSettingDataDictionary.Clear();
		CharacterSettingDataList.Clear();
		
		foreach (AdvGrid grid in GridList)
		{
			ParseGrid(grid);
		}
		
		// Each entry's coroutine runs on its own, so this waits for them in list order, one frame
		// per check.
		foreach(AdvCharacterSettingData data in m_CharacterSettingDataList)
		{
			while(!data.IsInited)
			{
				yield return null;
			}
		}
	}
	
	void ParseGrid(AdvGrid grid)
	{
		// lastData carries the last accepted row so blank cells can inherit from it; it starts as
		// null in each grid, so nothing is inherited across grids.
		AdvCharacterSettingData lastData = null;
		foreach (AdvGridRow row in grid.Rows)
		{
			if(row.RowIndex < grid.DataTopRow) continue;
			if(row.IsEmpty) continue;
			
			AdvCharacterSettingData data = ParseGridRow(lastData, row);
			// Rows that were rejected do not become lastData, so the next row inherits from the
			// last accepted one.
			if(data != null)
			{
				lastData = data;
			}
		}
	}
	
	AdvCharacterSettingData ParseGridRow(AdvCharacterSettingData last, AdvGridRow row)
	{
		string name = row.ParseCell<string>("CharacterName", string.Empty);
		string nameText = row.ParseCell<string>("NameText", string.Empty);
		string pattern = row.ParseCell<string>("Pattern", string.Empty);
		// A blank CharacterName reuses the previous row's name, so rows "Hero,Normal" then
		// ",Smile" register "Hero,Smile"; a blank name with no previous row is logged and the row
		// is skipped.
		if(string.IsNullOrEmpty(name))
		{
			if(last == null)
			{
				Debug.LogError("キャラクター名 : " + name + "が見つからない");
				return null;
			}else{
				name = last.Name;
			}
		}
		
		// A blank NameText is copied from the previous row when it has the same name, and
		// otherwise falls back to the character name itself.
		if(string.IsNullOrEmpty(nameText))
		{
			if(last != null && name == last.Name)
			{
				nameText = last.NameText;
			}else{
				nameText = name;
			}
		}
		
		AdvCharacterSettingData advCharData = new AdvCharacterSettingData();
		advCharData.Init(name, pattern, nameText, row);
		if(!CharacterSettingDataDictionary.ContainsKey(advCharData.CharacterPatternLabel))
		{
			Add(advCharData);
			// Only the first pattern seen for a name is stored, so it stays the default even when
			// later patterns are added.
			if(!m_DefaultCharacterPatternTable.ContainsKey(name))
			{
				m_DefaultCharacterPatternTable.Add(name, advCharData.CharacterPatternLabel);
			}
			return advCharData;
		}else{
			Debug.LogError(advCharData.CharacterPatternLabel + "はすでに存在する");
			return null;
		}
		
	}
	
	/// <summary>
	/// Checks the name alone, so any name with at least one registered pattern counts, whatever its
	/// pattern.
	/// </summary>
	public bool Contains(string characterName)
	{
		return m_DefaultCharacterPatternTable.ContainsKey(characterName);
	}
	
	/// <summary>
	/// The label must be the full "name,pattern" key; an unknown key is logged and gives null.
	/// </summary>
	public AdvGraphicObjectInfo GetGraphicObjectInfo(string label)
	{
		AdvCharacterSettingData data = FindData(label);
		if( data == null )
		{
			Debug.LogError("CharacterSetting GetGraphicObjectInfo : " + label + "は存在しない");
			return null;
		}

		return data.GraphicObjectInfo;
	}
	
	AdvCharacterSettingData FindData(string key)
	{
		AdvCharacterSettingData data;
		if(!CharacterSettingDataDictionary.TryGetValue(key, out data)) return null;
		else return data;
	}
	
	
	void Add(AdvCharacterSettingData data)
	{
		if(m_CharacterSettingDataDictionary.ContainsKey(data.CharacterPatternLabel))
		{
			Debug.LogError((data.CharacterPatternLabel + "はすでに存在する"));
		}else{
			CharacterSettingDataDictionary.Add(data.CharacterPatternLabel, data);
			CharacterSettingDataList.Add(data);
		}
	}

	//スプレッドシートから、キャラクターデータを作る
	public AdvCharacterData GetCharacterData(string characterName, string patternLabel) 
	{
		//Offがセットされていたら、キャラクター名、姿を見ないのと、キャラを隠す
		bool isHide = false;
		
		//保存する名前.
		string characterLabel = string.Empty;
		
		// ParseTag calls this for each tag it finds: "Off" marks the character hidden and
		// "Character" stores the tag value as the label, and both report the tag as handled.
		Func<string, string, bool> evaluator = (tagName, value) =>
		{
			switch(tagName)
			{
				case "Off":
					isHide = true;
					return true;

					case "Character":
					characterLabel = value;
					return true;

				default:
					//関係ないタグは、元の名前を返す
					return false;
				}
			};
		
		//タグが入っていたらパースする
		characterName = AdvUtility.ParseTag(characterName, evaluator);
		// isHide and characterLabel are written by the evaluator while ParseTag runs, so they can
		// only be passed on after it returns.
		return GetCharacterDataSub(characterName, characterLabel, patternLabel, isHide);
		
	}
	
	public AdvCharacterData GetCharacterDataSub(string characterName, string characterLabel, string patternLabel, bool isHide)
	{
		// A label from a Character tag takes precedence over the name for the lookup, while the
		// name is still kept as the display text.
		string label = string.IsNullOrEmpty(characterLabel) ? characterName : characterLabel;
		
		AdvCharacterData charData = new AdvCharacterData(label, isHide, string.IsNullOrEmpty(patternLabel));
		charData.NameText = characterName;
		// An unknown label returns data with only the label and name text set and no graphic.
		if(Contains(label))
		{
			if(!isHide)
			{
				AdvCharacterSettingData defaultData = FindData(m_DefaultCharacterPatternTable[label]);
				// With label "Hero" and pattern "Smile" this looks up "Hero,Smile"; with no
				// pattern it uses the name's default entry.
				AdvCharacterSettingData charSettingData = (charData.IsNonePattern)? defaultData: FindData(label + "," + patternLabel);
				
				if(charSettingData == null)
				{
					// When the pattern is not registered, a 2D default logs an error and leaves no
					// graphic, while any other file type falls back to the default pattern's
					// graphic.
					if(defaultData.GraphicObjectInfo.IsFileType2D)
					{
						Debug.LogWarning(label + "、" + patternLabel + "は、設定データにふくまれていない");
						Debug.LogError("CharacterSetting GetCharacterDataSub : " + label + "、" + patternLabel + "は存在しない");
						charData.GraphicObjectInfo = null;
					}
					else
					{
						charData.GraphicObjectInfo = defaultData.GraphicObjectInfo;
					}
				}
				else
				{
					// defaultData is pointed at the matched pattern so that the name text below
					// comes from that pattern's row.
					defaultData = charSettingData;
					charData.GraphicObjectInfo = charSettingData.GraphicObjectInfo;
				}
				// The display name is replaced by the setting's NameText only when no Character
				// tag set the label and the name is not empty.
				if(string.IsNullOrEmpty(characterLabel) && !string.IsNullOrEmpty(charData.NameText))
				{
					charData.NameText = defaultData.NameText;
				}
			}
		}
		
		return charData;
	}
	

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
		
		// Loads already run together; waiting in list order keeps GridList in the order of
		// filePathList, minus failed files.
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
		
		m_IsLoadEnd = true;
	}
}
