//--------------------------------------------------
// 回転コマンド
//--------------------------------------------------
public class AdvCommandRot : AdvCommandBase {
    // 回転情報
    private AdvRotateModelData m_Data;

    //--------------------------------------------------
    // 初期化
    //--------------------------------------------------
    public AdvCommandRot( AdvGridRow row ) 
        : base( row ) 
    {
        // The whole row is handed to AdvRotateModelData. The same object is later passed to both
        // Rotate and IsWaitCommandEnd.
        m_Data = new AdvRotateModelData( row );
    }

    //--------------------------------------------------
    // コマンドの実行
    //--------------------------------------------------
    public override void RunCommand() {
        // ゲームオブジェクトを回転させる
        AdvSingleton<AdvSystemManager>.GetInstance().RotateModelManager.Rotate( m_Data );
    }

    //--------------------------------------------------
    // コマンドの終了を待つ判定
    //--------------------------------------------------
    public override bool IsWaitCommandEnd() {
        // The wait decision is delegated to RotateModelManager, using this command's own data
        // object.
        return AdvSingleton<AdvSystemManager>.GetInstance().RotateModelManager.IsWaitCommandEnd( m_Data );
    }
}
