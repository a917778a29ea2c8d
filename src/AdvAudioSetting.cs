/*
 * Holds audio setting rows keyed by label and builds them in two stages. CoLoadCsvFiles resets
 * everything and starts a CSV load for each path, from an asset bundle or from local Resources
 * depending on the debug switch. It then waits for each load in turn and keeps the grids that
 * loaded without error. Init rebuilds the label dictionary and the ordered list from those grids.
 * Lookups and the cpk list read only the parsed data, so they find nothing until Init has run
 * after a load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Lib;

// オーディオの設定データ
public class AdvAudioSetting
{
	/// <summary>
	/// Set false at the start of CoLoadCsvFiles and true only after every requested file has
	/// finished, whether or not it failed.
	/// </summary>
	private bool										m_IsLoadEnd = false;				// 読み込み終了
	/// <summary>
	/// Only CoLoadCsvFiles fills this. Init reads it without clearing it, so Init can be repeated
	/// and rebuilds the same data.
	/// </summary>
	private List< AdvGrid >								m_GridList = new List< AdvGrid >();				// Changeの2D情報
	/// <summary>
	/// Keeps the rows in parse order; the dictionary below indexes the same objects by label.
	/// </summary>
	private List< AdvAudioSettingData >					m_AudioSettingDataList = new List< AdvAudioSettingData >();
	private Dictionary< string, AdvAudioSettingData >	m_AudioSettingDataDictionary = new Dictionary< string, AdvAudioSettingData >();

	public List< AdvGrid > GridList
	{
		get
		{
			return this.m_GridList;
		}
	}

	public bool IsLoadEnd
	{
		get
		{
			return this.m_IsLoadEnd;
		}
	}

	// クリア
	public void Clear()
	{
		this.m_GridList.Clear();
		this.m_AudioSettingDataList.Clear();
		this.m_AudioSettingDataDictionary.Clear();
	}

	public void Init()
	{
		// リスト情報を動的に格納する
		this.m_AudioSettingDataList.Clear();
		this.m_AudioSettingDataDictionary.Clear();
		foreach( AdvGrid grid in this.m_GridList )
		{
			this.ParseGrid( grid );
		}
	}

	private void ParseGrid( AdvGrid grid )
	{
		foreach( var row in grid.Rows )
		{
			// Rows before DataTopRow are header rows and are not parsed.
			if( row.RowIndex < grid.DataTopRow )
			{
				continue;
			}

			// 空行スキップ
			// 空行確認を行うのは、空行判定でエラーが発生することがあるからです。
			if( row.IsEmpty )
			{
				continue;
			}

			this.ParseGridRow( row );
		}
	}

	private void ParseGridRow( AdvGridRow row )
	{
		AdvAudioSettingData data = new AdvAudioSettingData();
		data.Init( row );

		this.Add( data );
	}

	// 動的にリスト情報を格納する
	private void Add( AdvAudioSettingData data )
	{
		// On a duplicate label the first row wins: the later row is logged and left out of both
		// collections, which keeps the list and the dictionary in step.
		if ( this.m_AudioSettingDataDictionary.ContainsKey( data.Label ) )
		{
			Debug.LogError( "AudioSettingData: Key" + data.Label + "はすでに登録されている" );
			return;
		}

		this.m_AudioSettingDataDictionary.Add( data.Label, data );
		this.m_AudioSettingDataList.Add( data );
	}

	// データが存在するか
	public bool Contains( string label )
	{
		AdvAudioSettingData data = this.FindData( label );
		if ( data == null )
		{
			return false;
		}

		return true;
	}

    /// 本セッティングファイルで利用される.cpkファイルのリストを返す
    public List<string> GetUsingCpkFileList()
    {
        List<string> ret = new List<string>();

        foreach( AdvAudioSettingData data in this.m_AudioSettingDataList )
        {
			if(!string.IsNullOrEmpty(data.CpkFileName))
			{
				ret.Add( data.CpkFileName );
			}
			else
			{
				// A row without a cpk name falls back to the file name of the source path that the
				// audio command base reports for its scene and audio type.
				string path = AdvCommandAudioBase.GetPckData(data.SType, data.AType, null).m_SrcPath;
				ret.Add( Path.GetFileName(path) );
			}
        }
		
		// The set removes repeats, so three rows naming "bgm.cpk" give one entry. Set enumeration
		// order is not guaranteed, so the result may not follow row order.
		HashSet< string > set = new HashSet< string >( ret );
		ret.Clear();
		
		foreach( string ele in set )
		{
			// Empty names, such as a fallback path with no file part, are left out.
			if( string.IsNullOrEmpty( ele ) ){ continue; }
			ret.Add( ele );
		}

        return ret;
    }
    
	// データを探す
    public AdvAudioSettingData FindData( string label )
    {
		AdvAudioSettingData data = null;

		// Returns null rather than throwing for an unknown label; Contains relies on this.
		if ( !this.m_AudioSettingDataDictionary.TryGetValue( label, out data ) )
		{
			return null;
		}

		return data;
	}

	// Csvファイルを読み込む
    public IEnumerator CoLoadCsvFiles( List< string > filePathList )
	{
		this.m_IsLoadEnd = false;

		this.Clear();

		List< FileWork > fileList = new List< FileWork >();
		foreach( string filePath in filePathList )
		{
			bool useLocalFile = DebugManager.UseLocalData();
			FileWork file = null;
			if( !useLocalFile )
			{
				string assetBundleName = Path.GetDirectoryName( filePath );
				string fileName = Path.GetFileNameWithoutExtension( filePath );
				// A leading '/' in the directory part is removed so the bundle name is relative;
				// for example, directory "/adv" becomes "adv". The Length check covers paths with
				// no directory.
				if( assetBundleName.Length > 0 && assetBundleName[ 0 ] == '/' )
				{
					assetBundleName = assetBundleName.Substring( 1 );
				}
				file = FileManager.Load( assetBundleName, fileName, AssetFileType.Csv, AssetFileStrageType.WWW );
			}
			else
			{
				file = FileManager.Load( filePath, AssetFileType.Csv, AssetFileStrageType.Resources );
			}

			fileList.Add( file );
		}

		// The loads run concurrently, and waiting on them in list order only delays reading. Grids
		// are added in filePathList order, and failed loads are skipped without a log.
		foreach( FileWork file in fileList )
		{
			while( !file.IsLoadEnd() )
			{
				yield return null;
			}
			
			if( !file.IsLoadError() )
			{
                this.m_GridList.Add( file.Csv );
			}
		}

		this.m_IsLoadEnd = true;
	}

}
