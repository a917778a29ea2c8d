//--------------------------------------------------
/* 
* フェードインコマンド
*/
//--------------------------------------------------
public class AdvCommandFadeIn : AdvCommandBase {
    //色
    UnityEngine.Color   m_Color;

    // フェード時間
    float m_FadeTime;

    // ディレイ時間
    float m_DelayTime;

    //--------------------------------------------------
    /* 
* 初期化
*/
    //--------------------------------------------------
    public AdvCommandFadeIn( AdvGridRow row ) 
        : base( row )
    {
        // The column layout matches the other fade commands: Arg1 is the colour, Arg6 the duration
        // (default 0.2) and Arg5 the delay.
        string sColor = row.ParseCell<string>( "Arg1", string.Empty );
        AdvUtility.GetColor( sColor, ref m_Color );

        m_FadeTime = row.ParseCell<float>( "Arg6", 0.2f );

        // The delay is parsed as an int and widened to float, so only whole-number delays are
        // stored.
        m_DelayTime = row.ParseCell<int>( "Arg5", 0 );
    }

    //--------------------------------------------------
    /* 
* コマンドの実行
*/
    //--------------------------------------------------
    public override void RunCommand()
    {
        // 画面全体のフェードインを指定する
        AdvSingleton<AdvSystemManager>.GetInstance().FadeManager.FadeIn( m_Color, m_FadeTime, m_DelayTime );
    }

    //--------------------------------------------------
    /* 
* コマンドの終了を待つ判定
*/
    //--------------------------------------------------
    public override bool IsWaitCommandEnd()
    {
        // The wait uses the manager's IsFading flag, with no reference to this command's own
        // colour or times.
        return AdvSingleton<AdvSystemManager>.GetInstance().FadeManager.IsFading;
    }
}
