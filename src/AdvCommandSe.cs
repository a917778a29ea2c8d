/*
 * Plays a sound effect named in Arg1 on a given work slot, optionally after a delay. The
 * constructor checks the name against the audio settings. For an SE entry it starts CoInit on the
 * AdvSystemManager, which binds the sound package, adds the cue sheet and then sets m_IsInited.
 * Unknown or non-SE names set the flag at once. RunCommand calls AudioManager.PlaySE either
 * directly or from a WaitForSeconds coroutine.
 */
using System;
using UnityEngine;
using System.Collections;
using Lib;
//--------------------------------------------------
// 効果音のコマンド
//--------------------------------------------------
public class AdvCommandSe : AdvCommandAudioBase
{

    // キューシート名
    private string m_ChuSheetName;

    // ファイル名
    private string m_FileName;

    /// <summary>
    /// The work slot index comes from Arg2, -1 when absent, and is passed unchanged to PlaySE.
    /// </summary>
    private int m_WorkIndex = -1;

    //音量
    private float m_VoiceVolume = 1f;

    /// <summary>
    /// The delay comes from Arg5 in seconds, default 0.
    /// </summary>
    float m_DelayTime;

    //--------------------------------------------------
    // 初期化
    //--------------------------------------------------
    public AdvCommandSe(AdvGridRow row, AdvSettingDataManager settingDataManager) : base(row) {
        // Cleared until initialization finishes; set again on an unknown or non-SE name or when
        // the coroutine completes.
        m_IsInited = false;
        // Audio名称を取得
        string seName = row.ParseCell("Arg1", string.Empty);

        m_WorkIndex = row.ParseCell("Arg2", -1);
        m_DelayTime = row.ParseCell("Arg5", 0f);
        //Arg1で指定された名前のオーディオデータ
        if (!settingDataManager.AudioSetting.Contains(seName)) {
            //SE名に指定されたものがなかった場合はエラーで抜け、初期化完了フラグを立て抜ける。
            Debug.LogError("Audio SE : " + seName + "は存在しない");
            // The command is marked ready at once. m_ChuSheetName and m_FileName stay null, and
            // PlaySE later receives those nulls.
            m_IsInited = true;
        } else {
            //検索処理
            AdvAudioSettingData data = settingDataManager.AudioSetting.FindData(seName);

            //指定された名前のオーディオデータが別のタイプになっていたら
            if (data.AType != AdvAudioSettingData.AudioType.SE) {
                // For a non-SE entry initialization is marked complete so the script does not wait
                // for audio that will never load.
                Debug.LogError(string.Empty + seName + "はSEではない");
                m_IsInited = true;
            }
            //あっていたら
            else {
                //検索した結果代入と初期化処理を実行。
                m_ChuSheetName = data.CueSheetName;

                //初期化コルーチン
                AdvSingleton<AdvSystemManager>.GetInstance().StartCoroutine(CoInit(data.SType, data.AType));

                //コルーチン呼ぶとき無事代入できないため下記文を使用
                m_FileName = data.FileName;
            }
        }
    }

    /// <summary>
    /// Unlike the CoInit in AdvCommandMonochrome, this one passes null as the CPK file name when
    /// looking up the package.
    /// </summary>
    IEnumerator CoInit(AdvAudioSettingData.SceneType sceneType, AdvAudioSettingData.AudioType audioType) {
        // Audio 初期化待ち
        while (AudioManager.IsBinding()) {
            // Waits frame by frame until no other binding is in progress, before starting its own.
            yield return null;
        }

        SoundDataName.PckData pckData = AdvCommandAudioBase.GetPckData(sceneType, audioType, null);

        // An already bound path is only logged and not added to AudioInfoManager again. BindFile
        // below is still called in both cases.
        if (AudioManager.CheckBindFile(pckData.m_InstallPath)) {
            Debug.Log("Adv Audio cpk : " + pckData.m_InstallPath + "は既にバインドされている。");
        } else {
            // 追加
            AdvSingleton<AdvSystemManager>.GetInstance().AudioInfoManager.AddInstallPath(pckData.m_InstallPath);
        }
        AudioManager.BindFile(pckData.m_InstallPath);

        // cpkの初期化待ち
        while (AudioManager.IsBinding()) {
            // BindFile may leave a binding in progress, so this loop waits until it ends before
            // the cue sheet is added.
            yield return null;
        }

        // The cue sheet is recorded in AudioInfoManager only the first time, but AddCueSheet
        // always runs.
        if (AudioManager.CheckAddCueSheet(m_ChuSheetName)) {
            Debug.Log("Adv Audio sheet : " + m_ChuSheetName + "はすでに追加されている。");
        } else {
            // 追加
            AdvSingleton<AdvSystemManager>.GetInstance().AudioInfoManager.AddCheSheetName(m_ChuSheetName);
        }
        AudioManager.AddCueSheet(m_ChuSheetName);

        // The command is marked ready only after both binding waits and the cue sheet step are
        // done.
        m_IsInited = true;
    }
    //--------------------------------------------------
    // コマンドの実行
    //--------------------------------------------------
    public override void RunCommand() {
        // 効果音を再生する
        if (!object.Equals(m_DelayTime, 0f)) {
            // The boxed comparison is true only for a delay equal to 0, so any non-zero delay,
            // negative included, takes the coroutine path.
            AdvSingleton<AdvSystemManager>.GetInstance().StartCoroutine(CoRunCommand());
        }
        else {
            // 効果音を再生する
            AudioManager.PlaySE(m_ChuSheetName, m_FileName, m_WorkIndex, m_VoiceVolume, false);
        }
    }

    IEnumerator CoRunCommand() {
        // The wait uses scaled time; for example, a delay of 0.5 plays the sound half a second of
        // game time later.
        yield return new WaitForSeconds(m_DelayTime);
        // 効果音を再生する
        AudioManager.PlaySE(m_ChuSheetName, m_FileName, m_WorkIndex, m_VoiceVolume, false);
        // This final yield only ends the coroutine one frame after playback starts.
        yield return null;
    }
}
