/*
 * Keeps the list of move commands currently in progress and answers wait queries over that list.
 * Move adds a command and starts it. The command removes itself through OnMoveEnd when its move
 * finishes or its target is missing.
 */
using UnityEngine;
using System.Collections.Generic;


// モデル移動の管理クラス
public class AdvMoveModelManager : MonoBehaviour
{
    // モデル移動を司るクラスの登録リスト
    List<AdvMoveModelData> m_CurrentList = new List<AdvMoveModelData>();




    // 改ページ待機中か？
    public bool IsPageWait
    {
        get
        {
            foreach( AdvMoveModelData data in m_CurrentList )
            {
                if( data.IsPageWait == true )
                {
                    return (true);
                }
            }

            return (false);
        }
    }

    // 初期化
    public void Init()
    {
        Clear();
    }


    // クリア
    public void Clear()
    {
        m_CurrentList.Clear();
    }


    // 指定した対象を持つオブジェクトを取得する
    public GameObject FindTarget( AdvMoveModelData data )
    {
        var graphicManager = AdvSystemManager.GetInstance().GraphicObjectManager;

        AdvGraphicObjectBase obj = graphicManager.FindGraphicObject( data.TargetName );

        return ( obj==null ? null : obj.gameObject );
    }


    // 命令終了後の待機
    public bool IsWaitCommandEnd( AdvMoveModelData data )
    {
        // Only a caller whose own wait type is Wait is held, and only while some listed command is
        // still moving with wait type Wait.
        if( data.Wait == AdvMoveModelData.WaitType.Wait )
        {
            foreach( AdvMoveModelData check in m_CurrentList )
            {
                if( check.IsWaitCommandEnd == true )
                {
                    return (true);
                }
            }
        }

        return (false);
    }


    // モデルの移動
    public void Move( AdvMoveModelData data )
    {
        // The command is added before it starts, because a missing target ends it inside
        // data.Move. If it were added afterwards, the Remove in OnMoveEnd would run first and the
        // entry would stay in the list.
        m_CurrentList.Add( data );

        data.Move( this );
    }


    // モデルの移動終了
    public void OnMoveEnd( AdvMoveModelData data )
    {
        m_CurrentList.Remove( data );
    }
}
