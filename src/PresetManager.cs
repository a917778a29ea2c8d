using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 衣装プリセット管理
/// Presets are kept on the device in PlayerPrefs, one JSON entry a slot under m_PREFS_KEY plus the
/// slot number (from 1). Init reads every slot into temporary objects that LoadAll returns; a slot
/// never saved holds the default costume, so each row shows and loads an outfit the player owns.
/// </summary>
public class PresetManager
{
	/// <summary>
	/// プリセット1件: 衣装セットとスロット番号 (アクセサリ無しは -1)
	/// </summary>
	[System.Serializable]
	public class PresetData : AuditionCostumeData
	{
		public int		m_PresetId;			// スロット番号 (1～)
	}

	/// <summary> プリセットのスロット数 </summary>
	public const int m_PRESET_NUM = 5;
	private const string m_PREFS_KEY = "CostumePreset_";

	private static PresetManager m_Instance;
	private List<PresetData> m_PresetList = new List<PresetData>();

	public static PresetManager GetInstance()
	{
		if (m_Instance == null)
		{
			m_Instance = new PresetManager();
		}
		return m_Instance;
	}

	/// <summary>
	/// Prefsから全スロットを読み込む
	/// </summary>
	public void Init()
	{
		m_PresetList.Clear();
		for (int id = 1; id <= m_PRESET_NUM; id++)
		{
			PresetData data;
			string json = PlayerPrefs.GetString(m_PREFS_KEY + id, string.Empty);
			if (json != string.Empty)
			{
				data = JsonUtility.FromJson<PresetData>(json);
			}
			else
			{
				data = new PresetData();
				data.m_HeadId = GameId.Defines.m_DEFAULT_COSTUME_ID;
				data.m_UpperbodyId = GameId.Defines.m_DEFAULT_COSTUME_UPPERBODY_ID;
				data.m_UnderbodyId = GameId.Defines.m_DEFAULT_COSTUME_UNDERBODY_ID;
				data.m_AccessoryId = -1;
			}
			data.m_PresetId = id;
			m_PresetList.Add(data);
		}
	}

	/// <summary>
	/// Initで読み込んだ全スロット (スロット番号順)
	/// </summary>
	public List<PresetData> LoadAll()
	{
		return m_PresetList;
	}

	/// <summary>
	/// data.m_PresetId のスロットに保存する
	/// </summary>
	public void Save(PresetData data)
	{
		PlayerPrefs.SetString(m_PREFS_KEY + data.m_PresetId, JsonUtility.ToJson(data));
		PlayerPrefs.Save();
		m_PresetList[data.m_PresetId - 1] = data;
	}
}
