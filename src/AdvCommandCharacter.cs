/*
 * Shows, hides or redraws a character sprite, plays an optional voice line and sends dialogue to
 * the message window. The constructor resolves the name color and character data from Arg1 and
 * Arg2 and checks the Arg3 layer. When the Voice column names a valid Voice entry, it starts
 * CoInit, which binds the Adv voice package chosen by the entry's package file name and adds its
 * cue sheet before setting IsInited. A row with text closes its page. While the text controller
 * waits for input, the command holds the runner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdvCommandCharacter : AdvCommandBase
{
	private AdvGraphicDrawArgument m_GraphicDrawArgument;
	private AdvCharacterData m_CharacterData;
	private string m_LayerName;
	private string m_Text;
	private float m_waitTime;
	private bool m_IsTextEnd;
	private Color m_NameTextColor = Color.white;
	string m_ChuSheetName;
	string m_FileName;
	float m_VoiceVolume = 1f;

	public AdvCommandCharacter(AdvGridRow row, AdvSettingDataManager settingDataManager) : base(row)
	{
		m_IsInited = false;
		string name = row.ParseCell<string>(AdvColumnName.Arg1, string.Empty);
		string nameTextKey = string.Empty;
		// GetNameColor turns the display name into the key used for the character lookup and fills
		// m_NameTextColor, which starts as white.
		AdvUtility.GetNameColor(name, ref nameTextKey, ref m_NameTextColor);
		string pattern = row.ParseCell<string>(AdvColumnName.Arg2, string.Empty);
		m_CharacterData = settingDataManager.CharacterSetting.GetCharacterData(nameTextKey, pattern);
		m_LayerName = row.ParseCell<string>(AdvColumnName.Arg3, string.Empty);
		// An empty layer name skips the check, and an unknown layer is only logged.
		if( string.IsNullOrEmpty(m_LayerName) == false && settingDataManager.LayerSetting.Contains(m_LayerName, AdvLayerSettingData.LayerType.Character) == false ) {
			Debug.LogError(m_LayerName + " : レイヤー設定がない");
		}
		m_waitTime = row.ParseCell<float>(AdvColumnName.Arg10, 0.0f);
		// The character's IsNonePattern flag and the Arg6 float (default 0.2) go into the draw
		// argument used by RunCommand.
		m_GraphicDrawArgument = new AdvGraphicDrawArgument (row, m_CharacterData.GraphicObjectInfo, (float)row.ParseCell<float>(AdvColumnName.Arg6, 0.2f), m_CharacterData.IsNonePattern);

		string voice = row.ParseCell<string>(AdvColumnName.Voice, string.Empty);
		bool isVoiceLoading = false;
		if( string.IsNullOrEmpty(voice) == false ) {
			if( settingDataManager.AudioSetting.Contains(voice) == false ) {
				if( string.IsNullOrEmpty(voice) == false ) {
					Debug.LogError("Audio Voice : " + voice + "は存在しない");
				}
			}
			else {
				AdvAudioSettingData audioData = settingDataManager.AudioSetting.FindData(voice);
				if( audioData.AType != AdvAudioSettingData.AudioType.Voice ) {
					Debug.LogError(voice + "はVoiceではない");
				}
				else {
					m_ChuSheetName = audioData.CueSheetName;
					isVoiceLoading = true;
					// m_ChuSheetName is set before the coroutine starts because CoInit reads it.
					// The file name and volume are read only by RunCommand.
					AdvSingleton<AdvSystemManager>.GetInstance().StartCoroutine(CoInit(audioData.SType, audioData.AType, audioData.CpkFileName));
					m_FileName = audioData.FileName;
					m_VoiceVolume = audioData.Volume;
				}
			}
		}

		m_Text = row.ParseCell<string>(AdvColumnName.Text, string.Empty);
		// Any non-empty Text makes IsPageEnd true, so AdvScenarioLabelData starts a new page after
		// this command.
		m_IsTextEnd = m_Text.Length > 0;
		// Without a voice to load, the command is ready at once; otherwise IsInited waits for
		// CoInit.
		if( isVoiceLoading == false ) {
			m_IsInited = true;
		}
  }

	IEnumerator CoInit(AdvAudioSettingData.SceneType sceneType, AdvAudioSettingData.AudioType audioType, string cpkFileName)
	{
		while( Lib.AudioManager.IsBinding() ) {
			yield return null;
		}
		SoundDataName.PckData data = AdvCommandAudioBase.GetPckData(sceneType, audioType, cpkFileName);
		if (Lib.AudioManager.CheckBindFile(data.m_InstallPath)) {
			Debug.Log("Adv Audio cpk : " + data.m_InstallPath + "は既にバインドされている。");
		} else {
			AdvSingleton<AdvSystemManager>.GetInstance ().AudioInfoManager.AddInstallPath (data.m_InstallPath);
		}
		Lib.AudioManager.BindFile (data.m_InstallPath);
		while( Lib.AudioManager.IsBinding() ) {
			yield return null;
		}

		if( Lib.AudioManager.CheckAddCueSheet(m_ChuSheetName) ) {
			Debug.Log("Adv Audio sheet : " + m_ChuSheetName + "はすでに追加されている。");
		}
		else {
			AdvSingleton<AdvSystemManager>.GetInstance().AudioInfoManager.AddCheSheetName(m_ChuSheetName);
		}
		Lib.AudioManager.AddCueSheet(m_ChuSheetName);
		m_IsInited = true;
	}

	public override void RunCommand ()
	{
		// During an event scene the sprite is left alone, but the voice and text below still run.
		if( AdvSingleton<AdvSystemManager>.GetInstance().GraphicObjectManager.IsEventScene == false ) {
			// A hidden pattern fades out the character's label using the draw argument's fade
			// time. Otherwise the character is drawn only when graphic info exists.
			if( m_CharacterData.IsHide ) {
				AdvSingleton<AdvSystemManager>.GetInstance().GraphicObjectManager.CharacterGroup.FadeOut(m_CharacterData.Label, m_GraphicDrawArgument.FadeTime);
			}
			else if( m_CharacterData.GraphicObjectInfo != null ) {
				AdvSingleton<AdvSystemManager>.GetInstance().GraphicObjectManager.CharacterGroup.DrawCharacterObject(m_LayerName, m_CharacterData.Label, m_GraphicDrawArgument);
			}
		}
    // Both names are set only on the valid-voice path in the constructor.
    if(!string.IsNullOrEmpty(m_ChuSheetName) && !string.IsNullOrEmpty(m_FileName))
    {
        Lib.AudioManager.PlayVoice(m_ChuSheetName, m_FileName, m_VoiceVolume);
    }

    if (string.IsNullOrEmpty(m_Text) == false) {
			// The "<UserName>" token is passed together with the user's nickname.
			AdvSingleton<AdvSystemManager>.GetInstance().TextController.UpdateMessageWindowText(m_CharacterData.NameText, m_NameTextColor, m_CharacterData.Label, m_waitTime, m_Text, "<UserName>", UserData.GetInstance().NickName);
		}
	}

	public override bool IsWaitCommandEnd()
	{
		// This does not check m_Text, so a row without text also holds the runner while the
		// controller is waiting.
		return AdvSingleton<AdvSystemManager>.GetInstance().TextController.IsWaitInput;
	}

	public override bool IsPageEnd()
	{
		return m_IsTextEnd;
	}
}
