/*
 * Loads a JSON list of effect definitions, then loads chosen prefabs on request and instantiates
 * them by id. Callers run Init, wait for IsInitEnd, register ids with AddReadEffect, poll
 * IsLoadEnd until it returns true, and then call Play. A debug switch picks either Resources or
 * the WWW asset-bundle path for both the list and the prefabs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using MiniJSON;
using Lib;

public class EffectManager : MonoBehaviour {

	/** 初期化終了 */
	private bool		m_InitEndFlag = false;

	/// <summary>
	/// Read once in Init; it picks the load source for the list and for every later prefab load.
	/// </summary>
	private bool		m_UseLocalData;

	/**
	 * Effect用のデータ定義
	 */
	[System.Serializable]
	private class EffectData {
		public string					m_FileName;				// エフェクトアセットファイル名
		public string					m_AssetBundleName;		// エフェクトアセットファイルのアセットバンドル名
		public short					m_Id;					// ID
		public GameObject				m_Prefab;				// Prefab
		/// <summary>
		/// Pending load handle, non-null only between AddReadEffect and the IsLoadEnd call that
		/// collects its prefab.
		/// </summary>
		public FileWork					m_Work;					// 読み込み用
	}

	[SerializeField]
	private List<EffectData>		m_List = new List<EffectData>();
	
	
//----- メンバー関数 -----//
	
	/**
	 * 初期化処理
	 */
	public void Init() {
		m_UseLocalData = DebugManager.UseLocalData();
		StartCoroutine(CoInit());
	}

	/**
	 * 初期化処理
	 */
	private IEnumerator CoInit() {

		// アセットバンドルから読み込み
		FileWork work = null; 
		if (m_UseLocalData) {
			work = FileManager.Load("effect/effect_list", AssetFileType.Text, AssetFileStrageType.Resources, LoadPriority.Default);
		}
		else {
			work = FileManager.Load("effect/effect_list", "effect_list", AssetFileType.Text, AssetFileStrageType.WWW, LoadPriority.Default);
		}

		while (! work.IsLoadEnd()) {
			yield return null;
		}
		// Clearing drops any entries set in the inspector, so the JSON list becomes the only
		// source.
		m_List.Clear();
		
		IList effectList = Json.Deserialize(work.Text) as IList;
		
		foreach (IDictionary effect in effectList) {
			
			EffectData data = new EffectData();
			// Each entry needs Id, AssetBundleName and FileName as strings, and Id must parse as a
			// short.
			data.m_Id = short.Parse((string)effect["Id"]);
			data.m_AssetBundleName = string.Copy((string)effect["AssetBundleName"]);
			data.m_FileName = string.Copy((string)effect["FileName"]);
			
			m_List.Add(data);
		}
		
		FileManager.UnLoad(work);

		yield return null;

		m_InitEndFlag = true;
		
	}
	
	/**
	 * Init完了
	 */
	public bool IsInitEnd() {
		return m_InitEndFlag;
	}

	/**
	 * エフェクトの読み込み登録
	 */
	public void AddReadEffect(int id) {
		EffectData data = FindEffect(id);
		if (data == null) {
			return;
		}

		if (m_UseLocalData) {
			// The Resources path joins bundle name and file name with a slash, while the WWW path
			// passes them separately.
			data.m_Work = FileManager.Load(data.m_AssetBundleName + "/" + data.m_FileName, AssetFileType.Prefab, AssetFileStrageType.Resources, LoadPriority.Default);
		}
		else {
			data.m_Work = FileManager.Load(data.m_AssetBundleName, data.m_FileName, AssetFileType.Prefab, AssetFileStrageType.WWW, LoadPriority.Default);
		}
	}
	
	/**
	 * ロード完了チェック
	 */
	public bool IsLoadEnd() {

		for (int i = 0; i < m_List.Count; ++i) {
			if (m_List[i].m_Work == null) {
				continue;
			}
			
			if (! m_List[i].m_Work.IsLoadEnd()) {
				return false;
			}

			// Moving the prefab out and nulling the handle makes later calls skip this entry.
			// Entries before an unfinished one are collected even when this call returns false.
			m_List[i].m_Prefab = m_List[i].m_Work.Prefab;

			m_List[i].m_Work = null;
		}
		
		return true;
	}

	/**
	 * エフェクトの再生
	 * 再生GameObjectを返します
	 */
	public GameObject Play(int effectId) {

		EffectData data = FindEffect(effectId);
		if (data == null) {
			Debug.Log("エフェクトがない : " + effectId);
			return null;
		}
		// An id registered but not yet collected by IsLoadEnd has no prefab and ends here.
		if(data.m_Prefab == null) {
			Debug.Log("プレハブがない : " + effectId);
			return null;
		}

		GameObject instance = GameObject.Instantiate(data.m_Prefab) as GameObject;

		return instance;
	}
	
	/**
	 * データ検索
	 */
	private EffectData FindEffect(int id) {
		
		for (int i = 0; i < m_List.Count; ++i) {
			// Ids are stored as short and compared as int; with duplicate ids the first entry
			// wins.
			if (m_List[i].m_Id == id) {
				return m_List[i];
			}
		}
		
		return null;
	}
}
