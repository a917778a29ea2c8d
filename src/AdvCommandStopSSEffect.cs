/*
 * Stops a playing SSEffect identified by its label (Arg1) and id (Arg2, default 0) through
 * SSEffectManager.StopSSEffect. An unknown label is logged during construction only, and the
 * command still runs.
 */
using UnityEngine;

//--------------------------------------------------
// 「SSEffectを停止」のコマンド
//--------------------------------------------------
public class AdvCommandStopSSEffect : AdvCommandBase {
    /// <summary>
    /// Together with m_Id, this label forms the key passed to StopSSEffect.
    /// </summary>
    string m_Label;
    int m_Id;

    //--------------------------------------------------
    // 初期化
    //--------------------------------------------------
    public AdvCommandStopSSEffect(AdvGridRow row, AdvSettingDataManager settingDataManager) : base(row) {
        m_Label = row.ParseCell<string>("Arg1", string.Empty);
        m_Id = row.ParseCell<int>("Arg2", 0);

        if (!settingDataManager.EffectSetting.Contains(m_Label)) {
            // The check only logs an error; the label is kept and sent to StopSSEffect unchanged.
            Debug.LogError("Stop SS Efect : " + m_Label + "は存在しない");
        }
    }

    //--------------------------------------------------
    // コマンドの実行
    //--------------------------------------------------
    public override void RunCommand() {
        // ラベルでアニメーションを取得してアニメーションを終了する
        AdvSingleton<AdvSystemManager>.GetInstance().SSEffectManager.StopSSEffect(m_Label, m_Id);
    }
}
