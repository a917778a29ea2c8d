/*
 * Shows a line of dialogue with no speaker name or expression, then holds until the text
 * controller stops waiting for input.
 */
using UnityEngine;

//--------------------------------------------------
// テキストのコマンド(表情なし)
//--------------------------------------------------
public class AdvCommandText : AdvCommandBase
{
    // 会話テキスト
    private string m_Text;

    // テキスト終わっているか
    private bool m_IsTextEnd = false;

    //待機時間
    private float m_waitTime = 0;

    //--------------------------------------------------
    // 初期化
    //--------------------------------------------------
    public AdvCommandText(AdvGridRow row)
        : base(row)
    {

        // テキストを取得する
        m_Text = row.ParseCell("Text", string.Empty);

        // Arg10 gives the wait time passed to UpdateMessageWindowText, default 0.
        m_waitTime = row.ParseCell("Arg10", 0f);
        // Any non-empty Text makes IsPageEnd true. A row with no text never reports a page end.
        m_IsTextEnd = m_Text.Length > 0;
    }

    //--------------------------------------------------
    // コマンドの実行
    //--------------------------------------------------
    public override void RunCommand()
    {
        // The name is empty, the colour white and the label empty, so no speaker is shown. The
        // "<UserName>" token and the player's nickname are passed along with the text.
        AdvSingleton<AdvSystemManager>.GetInstance().TextController.UpdateMessageWindowText(string.Empty,
                                                Color.white,
                                                string.Empty,
                                                m_waitTime,
                                                m_Text,
                                                "<UserName>",
                                                UserData.GetInstance().NickName);

    }

    //--------------------------------------------------
    // コマンドの終了を待つ判定
    //--------------------------------------------------
    public override bool IsWaitCommandEnd() {
        // The command holds for as long as the text controller is waiting for input.
        return AdvSingleton<AdvSystemManager>.GetInstance().TextController.IsWaitInput;
    }
    //--------------------------------------------------
    /**
     * メッセージを待つ判定
     */
    //--------------------------------------------------
    public override bool IsPageEnd() {
        // This value is fixed at construction: true exactly when Text was non-empty.
        return m_IsTextEnd;
    }
}
