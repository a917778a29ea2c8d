/*
 * Reads an SSEffect label, id, target opacity rate, fade time and rotation from a script row. When
 * run, it asks the shared SSEffectManager to fade that effect. An unknown label is only logged
 * during construction, and the command still runs with it. This class overrides no wait check.
 */
using UnityEngine;

//--------------------------------------------------
// SSEffectのフェードコマンド
//--------------------------------------------------
public class AdvCommandFadeSSEffect : AdvCommandBase {
    // SSEffect名前
    string m_Label;

    // ID
    int m_Id;

    // 不透明度
    float m_RateOpacity;

    // フェード時間
    float m_FadeTime;

    //回転角度
    Vector3 m_Rot = Vector3.zero;

    public AdvCommandFadeSSEffect(AdvGridRow row, AdvSettingDataManager settingDataManager) : base(row) {
        m_Label = row.ParseCell<string>("Arg1", string.Empty);
        m_Id = row.ParseCell<int>("Arg2", 0);
        // A missing Arg3 gives an opacity rate of 0, and a missing Arg6 gives a fade time of 0
        // rather than the 0.2 used by the screen fades.
        m_RateOpacity = row.ParseCell<float>("Arg3", 0f);
        m_FadeTime = row.ParseCell<float>("Arg6", 0f);

        string rot = row.ParseCell<string>("Arg7", string.Empty);
        // The bool result of TryParseVector3 is not checked. m_Rot takes whatever the out
        // parameter receives, with Vector3.zero given as the fallback.
        AdvUtility.TryParseVector3(rot, Vector3.zero, out m_Rot);

        // The check only logs an error; the label is kept and sent to Fade unchanged.
        if (!settingDataManager.EffectSetting.Contains(m_Label)) {
            Debug.LogError("SS Efect : " + m_Label + "は存在しない");
        }
    }

    //--------------------------------------------------
    // コマンドの実行
    //--------------------------------------------------
    public override void RunCommand() {
        // SSEffectをフェードする
        AdvSingleton<AdvSystemManager>.GetInstance().SSEffectManager.Fade(m_Label, m_Id, m_Rot, m_RateOpacity, m_FadeTime);
    }
}
