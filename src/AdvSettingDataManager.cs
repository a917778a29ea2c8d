/*
 * Coordinates loading and parsing of every adventure setting kind for a scenario. Callers first
 * pass candidate paths to IsSettingData, which matches file names of the form "<scenario>_<kind>"
 * and records each path under its kind. CoLoadCsvFiles then starts the CSV load of every recorded
 * kind at once and polls IsLoadEndCsv until all have finished. CoInit parses the loaded data in a
 * fixed order and then drops the recorded paths, so a new round of IsSettingData calls is needed
 * before the next load. The properties create each settings object on first use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// アドベンチャーゲームの設定データを管理する
public class AdvSettingDataManager : MonoBehaviour
{
    private AdvCharacterSetting										m_CharacterSetting;				// キャラクターの設定
	[SerializeField]
    private AdvMonochromeSetting									m_MissMonochromeSetting;		// ミスモノクロームの設定
	[SerializeField]
	private AdvAudioSetting											m_AudioSetting;					// オーディオの設定
	private AdvTextureSetting										m_TextureSetting = null;		// テクスチャの設定
	[SerializeField]
	private AdvLayerSetting											m_LayerSetting = null;			// レイヤーの設定
    private AdvBackgroundCanvasSetting                              m_BackgroundSetting = null;     // BGの設定
    private AdvSSEffectSetting                                      m_EffectSetting = null;         // エフェクトの設定
    /// <summary>
    /// Per-kind bookkeeping: whether the kind was found for the scenario and which paths to load.
    /// Several paths may collect under one kind.
    /// </summary>
    private class SettingDataInfo
    {
        public string                                               m_SettingDataFileName = null;   // CSVのファイル名
        public bool                                                 m_IsLoadSettingData = false;    // 読み込むかどうか
        public List< string >                                       m_FilePathList = new List< string >();

        public void Clear()
        {
            this.m_SettingDataFileName = string.Empty;
            this.m_IsLoadSettingData = false;
            this.m_FilePathList.Clear();
        }
    }
    private SettingDataInfo m_CharacterSettingInfo = new SettingDataInfo();
    private SettingDataInfo m_MissMonochromeSettingInfo = new SettingDataInfo();
    private SettingDataInfo m_TextureSettingInfo = new SettingDataInfo();
    private SettingDataInfo m_LayerSettingInfo = new SettingDataInfo();
    private SettingDataInfo m_BackgroundSettingInfo = new SettingDataInfo();
    private SettingDataInfo m_AudioSettingInfo = new SettingDataInfo();
    private SettingDataInfo m_EffectSettingInfo = new SettingDataInfo();
    
	/// <summary>
	/// True only between the end of CoLoadCsvFiles and the next CoInit, Clear or load.
	/// </summary>
	private bool																m_IsLoadEnd = false;				// 読み込み終了

    // キャラクターの設定
    public AdvCharacterSetting CharacterSetting
    {
        get
        {
            // Because of this lazy creation, the properties never return null. The fields marked
            // SerializeField may already hold an instance from the inspector.
            return this.m_CharacterSetting ?? ( this.m_CharacterSetting = new AdvCharacterSetting() );
        }
    }
    // ミスモノクロームの設定
    public AdvMonochromeSetting MissMonochromeSetting 
    {
        get
        {
            return this.m_MissMonochromeSetting ?? ( this.m_MissMonochromeSetting = new AdvMonochromeSetting() );
        }
    }
    // オーディオの設定
    public AdvAudioSetting AudioSetting 
    {
        get
        {
            return this.m_AudioSetting ?? ( this.m_AudioSetting = new AdvAudioSetting() );
        }
    }
    // テクスチャの設定
    public AdvTextureSetting TextureSetting 
    {
        get
        {
            return this.m_TextureSetting ?? ( this.m_TextureSetting = new AdvTextureSetting() );
        }
    }
    // レイヤーの設定
    public AdvLayerSetting LayerSetting
    {
        get
        {
            return this.m_LayerSetting ?? ( this.m_LayerSetting = new AdvLayerSetting() );
        }
    }
    // BGの設定
    public AdvBackgroundCanvasSetting BackgroundSetting
    {
        get
        {
            return this.m_BackgroundSetting ?? ( this.m_BackgroundSetting = new AdvBackgroundCanvasSetting() );
        }
    }
    // SSEffectの設定
    public AdvSSEffectSetting EffectSetting
    {
        get
        {
            return this.m_EffectSetting ?? ( this.m_EffectSetting = new AdvSSEffectSetting() );
        }
    }

	public bool IsLoadEnd
	{
		get
		{
			return this.m_IsLoadEnd;
		}
	}

	public System.Collections.IEnumerator CoInit()
	{
        // A yielded Coroutine resumes this method only after the nested one finishes, so each
        // coroutine-based setting is fully initialised before the next step. The synchronous Init
        // calls run in between, in the order listed.
        yield return AdvSingleton< AdvSystemManager >.GetInstance().DataManager.StartCoroutine( this.CharacterSetting.CoInit() );
        this.MissMonochromeSetting.Init();
        yield return AdvSingleton< AdvSystemManager >.GetInstance().DataManager.StartCoroutine( this.TextureSetting.CoInit() );
        this.LayerSetting.Init();
        yield return AdvSingleton< AdvSystemManager >.GetInstance().DataManager.StartCoroutine( this.BackgroundSetting.CoInit() );
        this.AudioSetting.Init();
        yield return AdvSingleton< AdvSystemManager >.GetInstance().DataManager.StartCoroutine( this.EffectSetting.CoInit() );
        // Both the flag and all recorded paths are reset here, so IsLoadEnd reads false after
        // initialisation.
        this.m_IsLoadEnd = false;
        this.ClearSettingDataInfo();
    }

    // クリア
    public void Clear()
    {
        // Empties each setting and the recorded paths; unlike CoInit, nothing is parsed.
        this.LayerSetting.Clear();
        this.TextureSetting.Clear();
        this.CharacterSetting.Clear();
        this.MissMonochromeSetting.Clear();
        this.BackgroundSetting.Clear();
        this.AudioSetting.Clear();
        this.EffectSetting.Clear();
        this.m_IsLoadEnd = false;
        this.ClearSettingDataInfo();
    }

    /// <summary>
    /// Resets only the path bookkeeping, not the loaded settings themselves.
    /// </summary>
    private void ClearSettingDataInfo()
    {
        this.m_CharacterSettingInfo.Clear();
        this.m_MissMonochromeSettingInfo.Clear();
        this.m_TextureSettingInfo.Clear();
        this.m_LayerSettingInfo.Clear();
        this.m_BackgroundSettingInfo.Clear();
        this.m_AudioSettingInfo.Clear();
        this.m_EffectSettingInfo.Clear();
    }

	// CSVファイルを読み込む
	public IEnumerator CoLoadCsvFiles()
    {
		this.m_IsLoadEnd = false;

        // Only kinds recorded by IsSettingData are loaded. The loaders run side by side on this
        // component rather than one after another.
        if ( this.m_CharacterSettingInfo.m_IsLoadSettingData )
        {
            StartCoroutine( this.CharacterSetting.CoLoadCsvFiles( this.m_CharacterSettingInfo.m_FilePathList ) );
		}
        if ( this.m_MissMonochromeSettingInfo.m_IsLoadSettingData )
        {
            StartCoroutine( this.MissMonochromeSetting.CoLoadCsvFiles( this.m_MissMonochromeSettingInfo.m_FilePathList ) );
		}
        if ( this.m_TextureSettingInfo.m_IsLoadSettingData )
        {
            StartCoroutine( this.TextureSetting.CoLoadCsvFiles( this.m_TextureSettingInfo.m_FilePathList ) );
		}
        if ( this.m_LayerSettingInfo.m_IsLoadSettingData )
        {
            StartCoroutine( this.LayerSetting.CoLoadCsvFiles( this.m_LayerSettingInfo.m_FilePathList ) );
		}
        if ( this.m_BackgroundSettingInfo.m_IsLoadSettingData )
        {
            StartCoroutine( this.BackgroundSetting.CoLoadCsvFiles( this.m_BackgroundSettingInfo.m_FilePathList ) );
		}
        if ( this.m_AudioSettingInfo.m_IsLoadSettingData )
        {
            StartCoroutine( this.AudioSetting.CoLoadCsvFiles( this.m_AudioSettingInfo.m_FilePathList ) );
		}
        if ( this.m_EffectSettingInfo.m_IsLoadSettingData )
        {
            StartCoroutine( this.EffectSetting.CoLoadCsvFiles( this.m_EffectSettingInfo.m_FilePathList ) );
		}

        // Unity runs each started coroutine up to its first yield inside StartCoroutine, so the
        // audio loader has already reset its own IsLoadEnd before this first check.
        while( !this.IsLoadEndCsv() )
		{
			yield return null;
        }

        this.m_IsLoadEnd = true;
	}

	public bool IsSettingData( string path, string scenarioName )
    {
		string fileName = System.IO.Path.GetFileNameWithoutExtension( path );

        // For example, scenario "ch01" and path "adv/ch01_audio.csv" give the file name
        // "ch01_audio". That equals "ch01_" + "audio", so the path is recorded under audio. The
        // comparison is exact and case-sensitive.
        scenarioName += "_";
		if ( fileName == scenarioName + "character" )
        {
            this.m_CharacterSettingInfo.m_SettingDataFileName = "character";
            this.m_CharacterSettingInfo.m_IsLoadSettingData = true;
            this.m_CharacterSettingInfo.m_FilePathList.Add( path );
		}
		else if ( fileName == scenarioName + "layer" )
        {
            this.m_LayerSettingInfo.m_SettingDataFileName = "layer";
            this.m_LayerSettingInfo.m_IsLoadSettingData = true;
            this.m_LayerSettingInfo.m_FilePathList.Add( path );
		}
		else if ( fileName == scenarioName + "monochrome" )
        {
            this.m_MissMonochromeSettingInfo.m_SettingDataFileName = "monochrome";
            this.m_MissMonochromeSettingInfo.m_IsLoadSettingData = true;
            this.m_MissMonochromeSettingInfo.m_FilePathList.Add( path );
		}
		else if ( fileName == scenarioName + "texture" )
        {
            this.m_TextureSettingInfo.m_SettingDataFileName = "texture";
            this.m_TextureSettingInfo.m_IsLoadSettingData = true;
            this.m_TextureSettingInfo.m_FilePathList.Add( path );
		}
		else if ( fileName == scenarioName + "background" )
        {
            this.m_BackgroundSettingInfo.m_SettingDataFileName = "background";
            this.m_BackgroundSettingInfo.m_IsLoadSettingData = true;
            this.m_BackgroundSettingInfo.m_FilePathList.Add( path );
		}
		else if ( fileName == scenarioName + "audio" )
        {
            this.m_AudioSettingInfo.m_SettingDataFileName = "audio";
            this.m_AudioSettingInfo.m_IsLoadSettingData = true;
            this.m_AudioSettingInfo.m_FilePathList.Add( path );
		}
		else if ( fileName == scenarioName + "effect" )
        {
            this.m_EffectSettingInfo.m_SettingDataFileName = "effect";
            this.m_EffectSettingInfo.m_IsLoadSettingData = true;
            this.m_EffectSettingInfo.m_FilePathList.Add( path );
		}
        else
        {
			// False tells the caller the path is not a setting file of this scenario, and nothing
			// is recorded.
			return false;
		}

		return true;
	}

	public bool IsLoadEndCsv()
	{
		// A kind that was not recorded counts as finished. With no kinds recorded this is true at
		// once, so CoLoadCsvFiles completes on its first check without yielding.
		return (
            ( this.m_CharacterSettingInfo.m_IsLoadSettingData ? this.CharacterSetting.IsLoadEnd : true ) &&
            ( this.m_MissMonochromeSettingInfo.m_IsLoadSettingData ? MissMonochromeSetting.IsLoadEnd : true ) &&
            ( this.m_TextureSettingInfo.m_IsLoadSettingData ? this.TextureSetting.IsLoadEnd : true ) &&
            ( this.m_LayerSettingInfo.m_IsLoadSettingData ? this.LayerSetting.IsLoadEnd : true ) &&
            ( this.m_BackgroundSettingInfo.m_IsLoadSettingData ? this.BackgroundSetting.IsLoadEnd : true ) &&
            ( this.m_AudioSettingInfo.m_IsLoadSettingData ? this.AudioSetting.IsLoadEnd : true ) &&
            ( this.m_EffectSettingInfo.m_IsLoadSettingData ? this.EffectSetting.IsLoadEnd : true )
        );
	}
}
