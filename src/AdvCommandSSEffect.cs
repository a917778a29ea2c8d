/*
 * Plays an SSEffect prefab at a parsed position and rotation, either at once or after a delay. The
 * constructor reads the label, Z type, position, id, loop count, delay and rotation from the row.
 * When the label exists in the effect settings, it also takes that entry's prefab and scale.
 * RunCommand sends all of these to SSEffectManager.PlaySSEffect, through a WaitForSeconds
 * coroutine when the delay is non-zero.
 */
using System;
using UnityEngine;
using System.Collections;

//--------------------------------------------------
// SSEffectのコマンド
//--------------------------------------------------
public class AdvCommandSSEffect : AdvCommandBase {
    // SSEffect名前
    string m_Label;
    // ID
    int m_Id;

    // プレハブ
    GameObject m_Prefab;

    // ループ回数
    int m_LoopCount;

    // 座標
    Vector3 m_Pos = Vector3.zero;

    //角度
    Vector3 m_Rot = Vector3.zero;

    // 大きさ
    float m_Scale = 1;

    /// <summary>
    /// The delay comes from Arg6 in seconds, default 0. It is parsed as a float, unlike the
    /// int-parsed delays of the fade commands.
    /// </summary>
    float m_DelayTime;

    // Zタイプ
    AdvSSEffectManager.ZType m_Type;

    /// <summary>
    /// Holds the handle of the delayed-play coroutine; it is set only when a delay is given.
    /// </summary>
    Coroutine m_CoRunCommand;

    public AdvCommandSSEffect(AdvGridRow row, AdvSettingDataManager settingDataManager) : base(row) {
        m_Label = row.ParseCell<string>("Arg1", string.Empty);
        // When Arg2 is missing, the Z type defaults to BustupEffect.
        m_Type = row.ParseCell<AdvSSEffectManager.ZType>("Arg2",AdvSSEffectManager.ZType.BustupEffect);

        string pos = row.ParseCell<string>("Arg3", string.Empty);
        // The bool result of TryParseVector3 is not checked, and Vector3.zero is given as the
        // fallback position.
        AdvUtility.TryParseVector3(pos, Vector3.zero, out m_Pos);

        m_Id = row.ParseCell<int>("Arg4", 0);
        m_LoopCount = row.ParseCell<int>("Arg5", 0);
        m_DelayTime = row.ParseCell<float>("Arg6", 0f);

        string rot = row.ParseCell<string>("Arg7", string.Empty);
        AdvUtility.TryParseVector3(rot, Vector3.zero, out m_Rot);

        // For an unknown label, the error is logged, m_Prefab stays null and m_Scale keeps its
        // initial 1. The command still passes these values on when run.
        if (!settingDataManager.EffectSetting.Contains(m_Label)) {
            Debug.LogError("SS Efect : " + m_Label + "は存在しない");
        } else {
            m_Prefab = settingDataManager.EffectSetting.GetPrefab(m_Label);
            m_Scale = settingDataManager.EffectSetting.FindData(m_Label).Scale;
        }
    }

    //--------------------------------------------------
    // コマンドの実行
    //--------------------------------------------------
    public override void RunCommand() {
        //ディレイ時間が存在する場合
        if (!m_DelayTime.Equals(0)) {
            // Any delay other than exactly 0, including a negative one, takes the coroutine path.
            // For example, a delay of 1.5 waits 1.5 seconds of scaled time before playing.
            m_CoRunCommand = AdvSingleton<AdvSystemManager>.GetInstance().StartCoroutine(CoRunCommand());
        }
        else {
            // SSEffectを再生する
            AdvSingleton<AdvSystemManager>.GetInstance().SSEffectManager.PlaySSEffect(m_Label, m_Id, m_Type, m_Prefab, m_Pos, m_Rot, m_Scale, SSEffect.UpdateMode.Normal, m_LoopCount, 0f);
        }
    }

    IEnumerator CoRunCommand() {
        // After the wait, it makes the same PlaySSEffect call as the immediate branch, with the
        // values read at construction.
        yield return new WaitForSeconds(m_DelayTime);
        // SSEffectコマンドを再生する
        AdvSingleton<AdvSystemManager>.GetInstance().SSEffectManager.PlaySSEffect(m_Label, m_Id, m_Type, m_Prefab, m_Pos, m_Rot, m_Scale, SSEffect.UpdateMode.Normal, m_LoopCount, 0f);
    }
}
