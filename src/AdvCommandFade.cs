//--------------------------------------------------
// フェードコマンド
//--------------------------------------------------
public class AdvCommandFade : AdvCommandBase {
    // フェードの種類
    AdvFullScreenFadeManager.FadeZType m_Type;

    // 開始透明度（-1の場合は現在の透明度を継続する）
    float m_StartAlpha;

    // 終了透明度
    float m_EndAlpha;

    bool m_IsDefaultAlpha;

    //色
    UnityEngine.Color m_Color;

    // フェード時間
    float m_FadeTime;

    // ディレイ時間
    float m_DelayTime;

    // コマンドの終了を待つか
    bool m_IsWaitCommandEnd;

    // 前順序の終了を待つか
    bool m_IsWaitPrevOrderEnd;

    //--------------------------------------------------
    /**
     * 初期化
     */
    //--------------------------------------------------
    public AdvCommandFade( AdvGridRow row ) 
        : base( row ) 
    {
        // Arg1 is read as text and converted by AdvUtility.GetColor into m_Color, which is passed
        // by ref.
        string sColor = row.ParseCell<string>( "Arg1", string.Empty );
        AdvUtility.GetColor( sColor, ref m_Color );

        m_StartAlpha = row.ParseCell<float>( "Arg2", -1 );

        // A missing Arg2 falls back to -1, so the flag is set. An Arg2 of 0 keeps it false and
        // fades from fully transparent. The negative value itself is still passed to Fade.
        if( m_StartAlpha < 0 ) {
            m_IsDefaultAlpha = true;
        }

        m_EndAlpha = row.ParseCell<float>( "Arg3", 0 );

        m_Type = row.ParseCell<AdvFullScreenFadeManager.FadeZType>( "Arg4", AdvFullScreenFadeManager.FadeZType.OperateEffect );

        // Arg6 holds the duration (0.2 by default) and Arg5 the delay. The delay is parsed as an
        // int before being stored in the float, so it always holds a whole number.
        m_FadeTime = row.ParseCell<float>( "Arg6", 0.2f );

        m_DelayTime = row.ParseCell<int>( "Arg5", 0 );

        // Arg7 defaults to true, so the script waits for the fade unless told not to. Arg8
        // defaults to false.
        m_IsWaitCommandEnd = row.ParseCell<bool>( "Arg7", true );

        m_IsWaitPrevOrderEnd = row.ParseCell<bool>("Arg8", false);
    }

    //--------------------------------------------------
    /**
     * コマンドの実行
     */
    //--------------------------------------------------
    public override void RunCommand() {
        // フェードを指定する
        AdvSingleton<AdvSystemManager>.GetInstance().FullScreenFadeManager.Fade( m_Type, m_Color, m_IsDefaultAlpha, m_StartAlpha, m_EndAlpha, m_FadeTime, m_DelayTime, m_IsWaitPrevOrderEnd );
    }

    //--------------------------------------------------
    /**
     * コマンドの終了を待つ判定
     */
    //--------------------------------------------------
    public override bool IsWaitCommandEnd() {
        // With waiting turned off this returns false at once, and the script moves on while the
        // fade still runs.
        if( m_IsWaitCommandEnd ) {
            return AdvSingleton<AdvSystemManager>.GetInstance().FullScreenFadeManager.IsFade( m_Type );
        }
        return false;
    }
}
