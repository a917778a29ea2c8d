/*
 * Stops sound effects on the work slot given in Arg2 through AudioManager.StopSE.
 */
using Lib;

//--------------------------------------------------
// 効果音を停止するコマンド
//--------------------------------------------------
public class AdvCommandStopSe : AdvCommandBase {
    /// <summary>
    /// This is -2 when Arg2 is absent, and the value is passed unchanged to StopSE.
    /// </summary>
    int m_WorkIndex;

    //--------------------------------------------------
    // 初期化
    //--------------------------------------------------
    public AdvCommandStopSe(AdvGridRow row) : base(row) {
        //全SE停止ならばヘッダが2
        m_WorkIndex = row.ParseCell("Arg2", -2);
    }

    //--------------------------------------------------
    // コマンドの実行
    //--------------------------------------------------
    public override void RunCommand() {
        // 効果音を停止する
        AudioManager.StopSE(m_WorkIndex);
    }
}
