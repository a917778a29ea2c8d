/*
 * Parses one audio setting row into read-only fields taken from fixed column names: label, audio
 * type, scene type, cue sheet, cpk file, volume and file name. MaxNum, an empty string and 1 are
 * passed to ParseCell as the defaults for the enums, the strings and the volume.
 */
using UnityEngine;

// オーディオ再生の指示情報を保持する
public class AdvAudioSettingData
{
	public enum SceneType
	{
		Local = 0,
		Home,
		Audition,
		Dungeon,
		Skill,
		System,
		Gacha,
		Adv,
		Preview,

		MaxNum,
	}

	public enum AudioType
	{
		BGM = 0,
		SE,
		Voice,

		MaxNum,
    }

	private string							m_Label;
	private SceneType						m_SceneType;
	private AudioType						m_AudioType;
	private string							m_CpkFileName;
	private string							m_CueSheetName;
	private string							m_FileName;
	private float							m_Volume;

    public string Label
	{
		get
		{
			return this.m_Label;
		}
	}

	public SceneType SType
	{
		get
		{
			return this.m_SceneType;
		}
	}

	public AudioType AType
	{
		get
		{
			return this.m_AudioType;
		}
	}

	public string CpkFileName
	{
		get
		{
			return this.m_CpkFileName;
		}
	}

	public string CueSheetName
	{
		get
		{
			return this.m_CueSheetName;
		}
	}

	public string FileName
	{
		get
		{
			return this.m_FileName;
		}
	}

	public float Volume
	{
		get
		{
			return this.m_Volume;
		}
	}

	// 初期化
	public void Init( AdvGridRow row )
    {
        this.m_Label = row.ParseCell< string >( "Label", string.Empty );
        this.m_AudioType = row.ParseCell< AudioType >( "Type", AudioType.MaxNum );
        this.m_SceneType = row.ParseCell< SceneType >( "Arg1", SceneType.MaxNum );
        this.m_CueSheetName = row.ParseCell< string >( "Arg2", string.Empty );
        this.m_CpkFileName = row.ParseCell< string >( "Arg3", string.Empty );
		
		// Any name whose extension is not ".cpk", in any letter case, gets ".cpk" appended. For
		// example, "bgm" becomes "bgm.cpk", "bgm.CPK" stays as it is, and "bgm.acb" becomes
		// "bgm.acb.cpk".
		if( !string.IsNullOrEmpty( this.m_CpkFileName ) )
		{
			// 拡張子はcpk限定
			string ext = System.IO.Path.GetExtension( this.m_CpkFileName );
			if( ext.ToLower() != ".cpk" )
			{
				this.m_CpkFileName += ".cpk";
			}
		}
		
        this.m_Volume = row.ParseCell< float >( "Arg4", 1 );
        this.m_FileName = row.ParseCell< string >( "FileName", string.Empty );
    }
}
