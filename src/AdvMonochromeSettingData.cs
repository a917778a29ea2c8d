/*
 * Describes a character built from costume parts. Init picks part ids and file names from one of
 * three sources, then builds an AdvGraphicObjectInfoMonochrome from them and creates its object;
 * Clear destroys that object. In the Live play scene the parts come from PlayerPrefs, otherwise
 * from UserData when the row's IsHomeCostume cell is true, and else from the row's own id and name
 * cells. AdvMonochromeData is a separate holder for a label, display name, hide flag and graphic
 * info.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//スプレッドシートからセットされるデータ（名前、姿、キャラ表示枠時の立ち絵）
public class AdvMonochromeData
{
	string m_Label;	
	string m_NameText;
	[Tooltip("隠れている場合 true")]
	bool m_isHide = false;
	/// <summary>
	/// Not set by the constructor; callers assign it through GraphicObjectInfoMissMonochrome.
	/// </summary>
	AdvGraphicObjectInfoMonochrome m_info;

	public AdvMonochromeData(string label, bool isHide)
	{
		m_Label = label;m_isHide = isHide;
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
		get{return m_isHide;}
		set{m_isHide = value;}
	}
	
	public AdvGraphicObjectInfoMonochrome GraphicObjectInfoMissMonochrome
	{
		get{return m_info;}
		set{m_info = value;}
	}
}

//キャラクター設定
public class AdvMonochromeSettingData
{
	//=== フィールド, プロパティ =====
	string m_Name;
	string m_NameText;
	AdvGraphicObjectInfoMonochrome m_GraphicObjectInfo;
	public string Name
	{
		get{return m_Name;}
	}

	public string NameText
	{
		get{return m_NameText;}
	}
	
	public AdvGraphicObjectInfoMonochrome GraphicObjectInfo
	{
		get{return m_GraphicObjectInfo;}
	}
	
	
	//===　パブリックメソッド　=====
	public void Init(string name, string nameText, AdvGridRow row)
	{
		m_Name = name;
		m_NameText = nameText;
		
		// Maps each part id to its file name for head, upper body, under body and accessory.
		// Dictionary.Add throws on a repeated key, so ids added with Add must differ.
		Dictionary<int, string> dic = new Dictionary<int, string>();

		if (AdvSingleton<AdvSystemManager>.GetInstance().PlayScene == AdvSystemManager.AdvPlayScene.Live)
		{
			dic.Add(PlayerPrefs.GetInt("LiveHeadId"), PlayerPrefs.GetString("LiveHeadName"));
			dic.Add(PlayerPrefs.GetInt("LiveUpperBodyId"), PlayerPrefs.GetString("LiveUpperBodyName"));
			dic.Add(PlayerPrefs.GetInt("LiveUnderBodyId"), PlayerPrefs.GetString("LiveUnderBodyName"));
			
			int accessoryId = PlayerPrefs.GetInt("LiveAccessoryId");
			// An accessory id of 0 or less is stored as -1; PlayerPrefs.GetInt returns 0 for a
			// missing key, so a missing accessory also ends up as -1.
			dic.Add((accessoryId > 0) ? accessoryId : -1, PlayerPrefs.GetString("LiveAccessoryName"));
		}
		else
		{
			if(row.ParseCell<bool>("IsHomeCostume", false))
			{
				dic.Add(UserData.GetInstance().Head.m_CostumeID, UserData.GetInstance().Head.m_FileName);
				dic.Add(UserData.GetInstance().UpperBody.m_CostumeID, UserData.GetInstance().UpperBody.m_FileName);
				dic.Add(UserData.GetInstance().UnderBody.m_CostumeID, UserData.GetInstance().UnderBody.m_FileName);
				int accessoryId = UserData.GetInstance().Accessory.m_CostumeID;
				// Same rule as the Live branch: an accessory id of 0 or less becomes -1.
				dic.Add((accessoryId > 0) ? accessoryId : -1, UserData.GetInstance().Accessory.m_FileName);
			}
			else
			{
				// The indexer replaces any earlier entry with the same id, and a missing id cell
				// reads as -1, so with no HeadId and no AccessoryId the accessory name overwrites
				// the head name under key -1.
				dic[row.ParseCell<int>("HeadId", -1)] = row.ParseCell<string>("HeadName", string.Empty);
				dic[row.ParseCell<int>("UpperBodyId", -1)] = row.ParseCell<string>("UpperBodyName", string.Empty);
				dic[row.ParseCell<int>("UnderBodyId", -1)] = row.ParseCell<string>("UnderBodyName", string.Empty);
				dic[row.ParseCell<int>("AccessoryId", -1)] = row.ParseCell<string>("AccessoryName", string.Empty);
			}
		}

		// The info is built, initialised and then its object created, in this order.
		m_GraphicObjectInfo = new AdvGraphicObjectInfoMonochrome(row, dic);
		m_GraphicObjectInfo.Init();
		m_GraphicObjectInfo.CreateObject();
	}
	
	public void Clear()
	{
		// Needs Init to have run first, because m_GraphicObjectInfo is only assigned there.
		UnityEngine.Object.Destroy(m_GraphicObjectInfo.MissMonochromeObj);
	}
}
