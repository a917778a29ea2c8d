/*
 * Fades out every BGM track over the time read from Arg6 when the command runs.
 */
using Lib;


//--------------------------------------------------
// 「Bgmを停止」のコマンド
//--------------------------------------------------
public class AdvCommandStopBgm : AdvCommandBase {
    float m_FadeTime;

    //--------------------------------------------------
    // 初期化
    //--------------------------------------------------
    public AdvCommandStopBgm(AdvGridRow row, AdvSettingDataManager settingDataManager)
        : base(row)
    {
        // ParseCell is called with no fallback value here, unlike most commands in this set.
        m_FadeTime = row.ParseCell<float>("Arg6");
    }

    //--------------------------------------------------
    // コマンドの実行
    //--------------------------------------------------
    public override void RunCommand()
    {
        // The fade time is passed unchanged to FadeOutBGM_All, which covers all BGM rather than
        // one named track.
        AudioManager.FadeOutBGM_All(m_FadeTime);
    }
}
