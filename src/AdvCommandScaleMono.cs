//--------------------------------------------------
/* 
* 拡縮コマンド
*/
//--------------------------------------------------
public class AdvCommandScaleMono : AdvCommandBase {
    // 拡縮情報
    AdvScaleMonoData m_Data;

    //--------------------------------------------------
    /* 
* 初期化
*/
    //--------------------------------------------------
    public AdvCommandScaleMono( AdvGridRow row ) 
        : base( row ) 
    {
        // The whole row is handed to AdvScaleMonoData. The same object is later passed to both
        // Scale and IsWaitCommandEnd.
        m_Data = new AdvScaleMonoData( row );
    }

    //--------------------------------------------------
    /* 
* コマンドの実行
*/
    //--------------------------------------------------
    public override void RunCommand() {
        // ゲームオブジェクトを拡縮させる
        AdvSingleton<AdvSystemManager>.GetInstance().ScaleMonoManager.Scale( m_Data );
    }

    //--------------------------------------------------
    /* 
* コマンドの終了を待つ判定
*/
    //--------------------------------------------------
    public override bool IsWaitCommandEnd() {
        // The wait decision is delegated to ScaleMonoManager, using this command's own data
        // object.
        return AdvSingleton<AdvSystemManager>.GetInstance().ScaleMonoManager.IsWaitCommandEnd( m_Data );
    }
}
