/*
 * Plays a BGM cue taken from the audio entry named in Arg1. The constructor starts CoInit on the
 * system manager. CoInit waits for any bind already in progress, binds the scene's package unless
 * the scene is Local, and adds the cue sheet before IsInited turns true. RunCommand then plays the
 * stored file from that sheet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdvCommandBgm : AdvCommandAudioBase
{
	string m_ChuSheetName;
	string m_FileName;

	/// <summary>
	/// IsInited stays false until CoInit has bound the package and added the cue sheet. An unknown
	/// or non-BGM scene name sets it to true at once, so nothing waits on it.
	/// </summary>
	public AdvCommandBgm(AdvGridRow row, AdvSettingDataManager settingDataManager) : base (row)
	{
		m_IsInited = false;
		string scenename = row.ParseCell<string>(AdvColumnName.Arg1, string.Empty);
		if( settingDataManager.AudioSetting.Contains(scenename) == false ) {
			Debug.LogError("Audio BGM : " + scenename + "は存在しない");
			m_IsInited = true;
			return;
		}

		AdvAudioSettingData audioData = settingDataManager.AudioSetting.FindData(scenename);
		if( audioData.AType != AdvAudioSettingData.AudioType.BGM ) {
			Debug.LogError(scenename + "はBGMではない");
			m_IsInited = true;
			return;
		}

		m_ChuSheetName = audioData.CueSheetName;
		// CoInit reads m_ChuSheetName, so that field is set before the coroutine starts.
		// m_FileName is read only by RunCommand.
		AdvSingleton<AdvSystemManager>.GetInstance().StartCoroutine(CoInit(audioData.SType, audioData.AType));
		m_FileName = audioData.FileName;
	}

	IEnumerator CoInit(AdvAudioSettingData.SceneType sceneType, AdvAudioSettingData.AudioType audioType)
	{
		// Waiting here keeps this load from overlapping a bind started by another command.
		while( Lib.AudioManager.IsBinding() ) {
			yield return null;
		}

		if( sceneType == AdvAudioSettingData.SceneType.Local ) {
			// Only sheets not yet added are recorded with AudioInfoManager, but AddCueSheet is
			// called either way.
			if( Lib.AudioManager.CheckAddCueSheet(m_ChuSheetName) ) {
				Debug.Log("Adv Audio sheet : " + m_ChuSheetName + "はすでに追加されている。");
			}
			else {
				AdvSingleton<AdvSystemManager>.GetInstance().AudioInfoManager.AddCheSheetName(m_ChuSheetName);
			}
			Lib.AudioManager.AddCueSheet(m_ChuSheetName);
			m_IsInited = true;
			yield break;
		}
		// Non-Local scenes need their package bound before the cue sheet can be added.
		SoundDataName.PckData data = AdvCommandAudioBase.GetPckData(sceneType, audioType);
		if (Lib.AudioManager.CheckBindFile(data.m_InstallPath)) {
			Debug.Log("Adv Audio cpk : " + data.m_InstallPath + "は既にバインドされている。");
		} else {
			AdvSingleton<AdvSystemManager>.GetInstance ().AudioInfoManager.AddInstallPath (data.m_InstallPath);
		}
		// BindFile is called even when the path is already bound; the loop below waits until
		// binding finishes.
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
		Lib.AudioManager.PlayBGM(m_ChuSheetName, m_FileName, true);
	}
}
