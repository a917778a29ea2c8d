/*
 * Pauses the script for the number of seconds in Arg6. RunCommand turns the stored duration into
 * an absolute end time, and the wait check compares that time with Time.time.
 */
using UnityEngine;

//--------------------------------------------------
// 待つコマンド
//--------------------------------------------------
public class AdvCommandWait : AdvCommandBase {
    // 待ち時間
    float m_WaitTime;

    // タイム
    float m_Time;

    //--------------------------------------------------
    // 初期化
    //--------------------------------------------------
    public AdvCommandWait( AdvGridRow row ) 
        : base( row ) 
    {
        // Until RunCommand runs, this field holds a duration, not an end time.
        m_WaitTime = row.ParseCell<float>("Arg6");
    }

    //--------------------------------------------------
    // コマンドの実行
    //--------------------------------------------------
    public override void RunCommand() {
        // 待ち終了時刻を設定する
        m_WaitTime += Time.time;
    }

    //--------------------------------------------------
    // コマンドの終了を待つ判定
    //--------------------------------------------------
    public override bool IsWaitCommandEnd() {
        // For example, with Arg6 of 2 run at Time.time 10, the end time is 12, and the command
        // waits while 12 is greater than the current time. Time.time is scaled, so a time scale of
        // 0 holds the wait.
        return m_WaitTime > Time.time;
    }
}
