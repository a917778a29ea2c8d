/*
 * Serves weapon data by ID from m_List, which is filled only through serialization in the
 * inspector. Init does nothing and IsInitEnd reports ready at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;

public class WeaponDatabase : MonoBehaviour, ISetupSystemData
{
	//! Action type.
	public enum ActionType
	{
		Default = 0,			//!< 指定なし.
	};

	//! 武器データ.
	[Serializable]
	public class Data
	{
		public int m_Id;
		public string m_Name;
		public int m_Atk;
		public int m_AreaId;
		public float m_AreaX;
		public float m_AreaY;
		public ActionType m_ActionType;
	};

	// テーブルデータ.
	[SerializeField]
	private List<Data> m_List = new List<Data>();

	// シーングローバルでアクセスするため.
	private static WeaponDatabase m_Instance = null;

	/**
		初期化開始.
	*/
	public void Init()
	{
	}

	/**
		初期化終了判定.
	*/
	public bool IsInitEnd()
	{
		return true;
	}

	/*!
		@brief		インスタンス取得.
	*/
	private static WeaponDatabase GetInstance()
	{
		if(m_Instance == null)
		{
			m_Instance = FindObjectOfType<WeaponDatabase>();
		}
		return m_Instance;
	}

	/*!
		@brief		IDからデータの取得.
	*/
	public static Data GetWeapon(int id){
		WeaponDatabase instance = GetInstance();
		// Linear scan returning the first matching entry or null; a missing scene instance causes
		// an exception.
		for(int i=0; i<instance.m_List.Count; ++i){
			if (instance.m_List[i].m_Id == id) {
				return instance.m_List[i];
			}
		}
		return null;
	}
}
