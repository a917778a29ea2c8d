//--------------------------------------------------
/* 
* 移動コマンド
*/
//--------------------------------------------------
public class AdvCommandMove : AdvCommandBase {
    // 移動情報
    private AdvMoveModelData    data;

    //--------------------------------------------------
    /* 
* 初期化
*/
    //--------------------------------------------------
    public AdvCommandMove( AdvGridRow row ) 
        : base( row ) 
    {
        // The whole row is handed to AdvMoveModelData. The same data object is later passed to
        // both Move and IsWaitCommandEnd.
        data = new AdvMoveModelData( row );
    }

    //--------------------------------------------------
    /* 
* コマンドの実行
*/
    //--------------------------------------------------
    public override void RunCommand() {
        // ゲームオブジェクトを移動させる
        AdvSingleton<AdvSystemManager>.GetInstance().MoveModelManager.Move( data );
    }

    //--------------------------------------------------
    /* 
* コマンドの終了を待つ判定
*/
    //--------------------------------------------------
    public override bool IsWaitCommandEnd() {
        // The wait decision is delegated to MoveModelManager, using this command's own data
        // object.
        return AdvSingleton<AdvSystemManager>.GetInstance().MoveModelManager.IsWaitCommandEnd( data );
    }
}
