/*
 * Loads the prefab for one background setting row. Init only starts CoInit on the system manager's
 * coroutine runner and returns at once, so callers must poll IsInited. IsInited turns true once
 * the load ends, even when it fails, and in that case Prefab stays null.
 */
using UnityEngine;
using System.Collections;
using Lib;
using System.IO;

// BG settingの情報
public class AdvBackgroundCanvasSettingData
{
	private AdvGridRow					m_row = null;				// 行情報
	private string						m_TextureName = null;		// テクスチャ名
	private GameObject					m_Prefab = null;			// 情報が入っているプレハブ
	private bool						m_IsInited = false;			// 設定終了

	public AdvGridRow Row
	{
		get
		{
			return this.m_row;
		}
	}

    public string TextureName
	{
		get
		{
			return this.m_TextureName;
		}
	}

	public GameObject Prefab
	{
		get
		{
			return this.m_Prefab;
		}
	}

	public bool IsInited
	{
		get
		{
			return this.m_IsInited;
		}
	}

	// 初期化
	public void Init( AdvGridRow row )
	{
		AdvSingleton< AdvSystemManager >.GetInstance().StartCoroutine( this.CoInit( row ) );
	}

	private IEnumerator CoInit( AdvGridRow row )
	{
		this.m_IsInited = false;

		this.m_row = row;
		this.m_TextureName	= row.ParseCell< string >( "Label", string.Empty );
		string path	= row.ParseCell< string >( "FileName", string.Empty );


        bool useLocalFile = DebugManager.UseLocalData();
		FileWork file = null;
		if( !useLocalFile )
		{
            // Each prefab has its own lowercased bundle named after its folder and file, so
            // "BG/Sky.prefab" gives bundle "bg/sky" and asset "sky". With no folder the result is
            // "/sky", which is trimmed to "sky". Indexing [0] is safe because the '/' is always
            // present.
            string fileName = Path.GetFileNameWithoutExtension(path).ToLower();
            string assetBundleName = Path.GetDirectoryName(path).ToLower() + "/" + fileName;
			if( assetBundleName[ 0 ] == '/' )
			{
				assetBundleName = assetBundleName.Substring( 1 );
			}
			file = FileManager.Load( assetBundleName, fileName, AssetFileType.Prefab, AssetFileStrageType.WWW );
		}
		else
		{
			file = FileManager.Load( path, AssetFileType.Prefab, AssetFileStrageType.Resources );
		}

		while( !file.IsLoadEnd() )
		{
			yield return null;
		}

		if( file.IsLoadError() )
		{
			Debug.LogError( "BachgroundCanvasSetting : " + this.m_TextureName + "の読み込みに失敗" );
		}
		else
		{
			this.m_Prefab = file.Prefab;
		}

		this.m_IsInited = true;

		yield return null;
	}
}
