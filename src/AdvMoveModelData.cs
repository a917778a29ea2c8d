/*
 * Holds one model move command parsed from an editor grid row and tracks whether it is in
 * progress. The manager calls Move, which looks up the target, attaches a move controller to it
 * and hands it OnMoveEnd as the callback. OnMoveEnd tells the manager and clears the moving flag.
 * IsWaitCommandEnd and IsPageWait report, only while the command is moving, which kind of wait its
 * WaitType asks for.
 */
using UnityEngine;
using System;
using System.Collections;


// モデル移動用のコマンドデータの定義
public class AdvMoveModelData
{
    // 待機種類
    public enum WaitType
    {
        Wait, 
        PageWait, 
        NoWait,
    }


    // 命令種類
    public enum OrderType
    {
        MoveTo,
        MoveToVector,
        MoveToRelative,
    }


    // 移動先のオブジェクト名
    string m_TargetName;
    
    // 移動中か？
    bool m_IsMoving = false;


    // 命令終了後の待機状態
    WaitType m_WaitType;


    // 移動先の種類
    OrderType m_OrderType;


    // 管理クラス
    AdvMoveModelManager m_Manager;


    // 移動位置の一覧
    Hashtable m_MovingDataList = new Hashtable();




    // 指定したエディターの行を基に、データを初期化する
    public AdvMoveModelData( AdvGridRow row )
    {
        m_TargetName = row.ParseCell<string>( "Arg1", String.Empty );
        var order = row.ParseCell<string>( "Arg2", String.Empty );
        var value = row.ParseCell<string>( "Arg3", String.Empty );

        m_WaitType = row.ParseCell<WaitType>("Arg6", WaitType.Wait );


        // Enum.Parse is case-sensitive and throws ArgumentException for an empty or unknown name,
        // so Arg2 must be exactly MoveTo, MoveToVector or MoveToRelative.
        m_OrderType = (OrderType)Enum.Parse( typeof( OrderType ), order );

        AdvUtility.TryParseVector4( value, out m_MovingDataList );
    }


    // 移動先のオブジェクト名
    public string TargetName { get { return (m_TargetName); } }


    // 移動中か？
    public bool IsMoving { get { return (m_IsMoving); } }


    // 命令終了後の待機状態
    public WaitType Wait { get { return (m_WaitType); } }


    // 命令式の種類
    public OrderType Order { get { return (m_OrderType); } }


    // 移動後の座標
    public Hashtable MovingDataList { get { return (m_MovingDataList); } }




    // モデルの配置
    public void Move( AdvMoveModelManager manager )
    {
        // The manager is stored first because OnMoveEnd calls back into it, whether it is reached
        // from the controller or directly below.
        m_Manager = manager;

        // モデルの検索
        GameObject target = m_Manager.FindTarget( this );

        if( target != null )
        {
            m_IsMoving = true;


            // モデルを移動させるクラスを追加する
            AdvMoveModelController targetMoving = target.AddComponent<AdvMoveModelController>();

            targetMoving.Init( this, OnMoveEnd );

            // モデルを移動する
            targetMoving.Move();
        }
        else
        {
            // When no target is found, the command ends at once, so the manager drops it from its
            // list without any movement.
            OnMoveEnd();
        }
    }




    // 命令終了待ち
    public bool IsWaitCommandEnd
    {
        get
        {
            if( IsMoving == false )
            {
                return (false);
            }

            switch( m_WaitType )
            {
            case WaitType.Wait:
                return (true);
            }
            return (false);
        }
    }


    // 改ページ待ち
    public bool IsPageWait
    {
        get
        {
            if( IsMoving == false )
            {
                return (false);
            }

            switch( m_WaitType )
            {
            case WaitType.PageWait:
                return (true);
            }
            return (false);
        }
    }




    // 移動終了時に、管理クラスへ知らせるメソッド
    void OnMoveEnd()
    {
        m_Manager.OnMoveEnd( this );
        m_IsMoving = false;
    }
}
