/*
 * Moves the object it is attached to toward a position read from a move command, and reports the
 * end through a callback. The command owner adds this component, calls Init with the command and
 * the callback, then calls Move, which sets up per-axis lerps from the current position. Update
 * applies the lerps each frame and, once they finish, fires the callback and destroys the
 * component. OnDestroy also fires the callback if it is still set, so destroying the component
 * early still reports the end.
 */
using System;


using UnityEngine;
using System.Collections;


// 立ち絵を移動するためのクラスの定義
public class AdvMoveModelController : MonoBehaviour
{
    // 移動中か？
    bool m_IsMoving = false;


    // 移動終了時の処理
    Action m_OnMoveEndDelegate;


    // モデル移動用のコマンドデータ
	AdvMoveModelData m_Data;


    // 移動用のスタート地点
    Vector3 m_StartPosition;

    // 移動用の終了地点
    Vector3 m_EndPosition;


    // 移動の値
    AdvUtility.LerpVector3 m_Moving = new AdvUtility.LerpVector3();




    // 移動中か？
    public bool IsMoving { get { return (m_IsMoving); } }




    // 初期化
    public void Init( AdvMoveModelData data, Action onMoveEndDelegate )
    {
        m_Data = data;

        m_OnMoveEndDelegate = onMoveEndDelegate;

        m_Moving.Clear();
    }


    // 移動開始
    public void Move()
    {
        m_IsMoving = true;


        switch( m_Data.Order )
        {
        case AdvMoveModelData.OrderType.MoveTo:
            MoveTo( m_Data.MovingDataList );
            break;

        case AdvMoveModelData.OrderType.MoveToVector:
        case AdvMoveModelData.OrderType.MoveToRelative:
            MoveToVector( m_Data.MovingDataList );
            break;

        default:
    		m_IsMoving = false; // 命令がおかしいので移動を終了
            break;
        }
    }


    private void MoveTo( Hashtable dataList )
    {
        float time = 0f;

        // The duration comes from key w and defaults to 0.1 when absent. Every value in the table
        // must be a boxed float, because unboxing an int or a double throws InvalidCastException.
        if (dataList.ContainsKey("w") )
        {
            time = (float)dataList["w"];
        }
        else
        {
            time = 0.1f;
        }


        // x, y and z are absolute target coordinates, and only the axes present in the table are
        // initialised.
        if( dataList.ContainsKey( "x" ) )
        {
            float targetPosX = (float)dataList["x"];

            m_Moving.InitX( time, transform.position.x, targetPosX );
        }
        if( dataList.ContainsKey( "y" ) )
        {
            float targetPosY = (float)dataList["y"];

            m_Moving.InitY( time, transform.position.y, targetPosY );
        }
        if( dataList.ContainsKey( "z" ) )
        {
            float targetPosZ = (float)dataList["z"];

            m_Moving.InitZ( time, transform.position.z, targetPosZ );
        }
    }


    private void MoveToVector( Hashtable dataList )
    {
        float time = 0f;

        if (dataList.ContainsKey("w") )
        {
            time = (float)dataList["w"];
        }
        else
        {
            time = 0.1f;
        }


        // The values are offsets from the current position: with x 2 and the object at x 5, the x
        // axis moves from 5 to 7.
        if( dataList.ContainsKey( "x" ) )
        {
            float value = (float)dataList["x"];

            m_Moving.InitX( time, transform.position.x, transform.position.x + value );
        }
        if( dataList.ContainsKey( "y" ) )
        {
            float value = (float)dataList["y"];

            m_Moving.InitY( time, transform.position.y, transform.position.y + value );
        }
        if( dataList.ContainsKey( "z" ) )
        {
            float value = (float)dataList["z"];

            m_Moving.InitZ( time, transform.position.z, transform.position.z + value );
        }
    }


    private void OnMoveEnd()
    {
		if( m_OnMoveEndDelegate != null )
		{
			m_OnMoveEndDelegate();
			m_OnMoveEndDelegate = null;
		}
        m_IsMoving = false;

        // Destroy triggers OnDestroy, which finds the end delegate already cleared.
        Destroy( this );
    }




    // 更新
    void Update()
    {
		if (m_IsMoving == false)
		{
			return;
		}

        m_Moving.Update();

        // Each getter receives the current coordinate for its axis, including axes that were never
        // initialised.
        float currentValueX = m_Moving.GetCurrentValueX( transform.position.x );
        float currentValueY = m_Moving.GetCurrentValueY( transform.position.y );
        float currentValueZ = m_Moving.GetCurrentValueZ( transform.position.z );

        Vector3 currentValue = new Vector3( currentValueX, currentValueY, currentValueZ );

        gameObject.transform.position = currentValue;


        if( m_Moving.IsEnd() == true )
        {
            m_IsMoving = false;

            OnMoveEnd();
        }
    }


    // オブジェクトの破棄
	void OnDestroy()
	{
		// The callback is still set here only when the component or its object is destroyed before
		// the move finished, so the command is still told that it ended.
		if( m_OnMoveEndDelegate != null )
		{
			m_OnMoveEndDelegate();
		}
	}

}
