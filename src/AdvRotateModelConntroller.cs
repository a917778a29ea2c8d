/*
 * Rotates the object it is attached to over time from a rotate command, and reports the end
 * through a callback. After Init with the command and the callback, Rotate sets up one of two lerp
 * sets from the current local Euler angles, chosen by the command's RotType. Update advances both
 * sets, applies the chosen one as the rotation and, when it ends, fires the callback and destroys
 * the component. OnDestroy fires the callback if it is still set, so destroying the component
 * early still reports the end.
 */
using System;


using UnityEngine;


// 立ち絵を回転するためのクラスの定義
public class AdvRotateModelConntroller : MonoBehaviour
{
    // 回転する角度
    float m_RotAngle = 0f;

    // 回転する時間
    float m_RotTime = 0f;


    // 回転中か？
    bool m_IsRotating = false;


    // モデル回転用のデータ
    AdvRotateModelData m_Data;




    // 回転終了時の処理
    Action m_OnRotateEndDelegate;




    // 回転方法（通常/1秒加算）
    AdvUtility.LerpVector3 m_RotatingNormal = new AdvUtility.LerpVector3();
    /// <summary>
    /// m_RotatingNormal adds the given angles once, while m_RotatingLoop adds each angle multiplied
    /// by the duration.
    /// </summary>
    AdvUtility.LerpVector3 m_RotatingLoop = new AdvUtility.LerpVector3();


    private Quaternion m_OriginalQuaternion = Quaternion.identity;


    // 回転中か？
    public bool IsRotAngle { get { return (m_IsRotating); } }



    // 初期化
    public void Init( AdvRotateModelData data, Action onRotateEndDelegate )
    {
        m_Data = data;

        m_OnRotateEndDelegate = onRotateEndDelegate;

        m_RotAngle = 0f;
        m_RotTime = 0f;

        m_RotatingNormal.Clear();
        m_RotatingLoop.Clear();
    }


    // 回転開始
    public void Rotate()
    {
        m_OriginalQuaternion = transform.rotation;
        m_IsRotating = true;

        // A RotType other than Normal or Loop sets up no lerp here but leaves the rotating flag
        // on. Update's default branch then ends the rotation on the next frame.
        switch( m_Data.Rot )
        {
        case AdvRotateModelData.RotType.Normal:
            RotateNormal();
            break;

        case AdvRotateModelData.RotType.Loop:
            RotateLoop();
            break;

        default:
            break;
        }
    }


    private void RotateNormal()
    {
        float time = 0f;

        // The duration comes from key w and defaults to 0.1. Each value must be a boxed float for
        // these casts to succeed.
        if (m_Data.RotatingDataList.ContainsKey("w") )
        {
            time = (float)m_Data.RotatingDataList["w"];
        }
        else
        {
            time = 0.1f;
        }


        if (m_Data.RotatingDataList.ContainsKey("x") )
        {
            float value = (float)m_Data.RotatingDataList["x"];
            m_RotatingNormal.InitX(time, transform.localEulerAngles.x, transform.localEulerAngles.x + value);
        }
        if (m_Data.RotatingDataList.ContainsKey("y") )
        {
            float value = (float)m_Data.RotatingDataList["y"];
            m_RotatingNormal.InitY(time, transform.localEulerAngles.y, transform.localEulerAngles.y + value);
        }
        if (m_Data.RotatingDataList.ContainsKey("z") )
        {
            float value = (float)m_Data.RotatingDataList["z"];
            // localEulerAngles reads back in the range 0 to 360. A current z of -30 therefore
            // starts at 330, and a value of 60 targets 390, which Quaternion.Euler treats the same
            // as 30.
            m_RotatingNormal.InitZ(time, transform.localEulerAngles.z, transform.localEulerAngles.z + value);
        }
    }


    private void RotateLoop()
    {
        float time = 0f;

        if (m_Data.RotatingDataList.ContainsKey("w") )
        {
            time = (float)m_Data.RotatingDataList["w"];
        }
        else
        {
            time = 0.1f;
        }


        if (m_Data.RotatingDataList.ContainsKey("x") )
        {
            float value = (float)m_Data.RotatingDataList["x"];
            // The target is value times time, added to the start angle: with y 45 and w 2, the
            // angle moves from the current y to the current y plus 90.
            m_RotatingLoop.InitX(time, transform.localEulerAngles.x, transform.localEulerAngles.x + value * time);
        }
        if (m_Data.RotatingDataList.ContainsKey("y") )
        {
            float value = (float)m_Data.RotatingDataList["y"];
            m_RotatingLoop.InitY(time, transform.localEulerAngles.y, transform.localEulerAngles.y + value * time);
        }
        if (m_Data.RotatingDataList.ContainsKey("z") )
        {
            float value = (float)m_Data.RotatingDataList["z"];
            m_RotatingLoop.InitZ(time, transform.localEulerAngles.z, transform.localEulerAngles.z + value * time);
        }
    }


    private void OnRotateEnd()
    {
		if( m_OnRotateEndDelegate != null )
		{
			m_OnRotateEndDelegate();
			m_OnRotateEndDelegate = null;
		}
        m_IsRotating = false;

        // Destroy triggers OnDestroy, which finds the end delegate already cleared.
        Destroy( this );
    }




    // 更新
    void Update()
    {
        if (m_IsRotating == false)
        {
            return;
        }

        // Both lerp sets are advanced every frame, but only the one matching the command's RotType
        // is read. The other was cleared in Init and was not given any axis.
        m_RotatingNormal.Update();
        m_RotatingLoop.Update();

        switch( m_Data.Rot )
        {
        case AdvRotateModelData.RotType.Normal:
            // The current local angles are passed for every axis, including axes the command did
            // not set.
            Vector3 currentValue = m_RotatingNormal.GetCurrentValue( transform.localEulerAngles );

            transform.rotation = Quaternion.Euler( currentValue );

            if( m_RotatingNormal.IsEnd() == true )
            {
                m_IsRotating = false;
                OnRotateEnd();
            }
            break;

        case AdvRotateModelData.RotType.Loop:
            Vector3 currentValueLoop = m_RotatingLoop.GetCurrentValue( transform.localEulerAngles );

            transform.rotation = Quaternion.Euler( currentValueLoop );

            if( m_RotatingLoop.IsEnd() == true )
            {
                m_IsRotating = false;
                OnRotateEnd();
            }
            break;

        default:
            m_IsRotating = false;
            OnRotateEnd();
            break;
        }
    }


    // オブジェクトの破棄
	void OnDestroy()
	{
		// The callback is still set here only when the component or its object is destroyed before
		// the rotation ended.
		if( m_OnRotateEndDelegate != null )
		{
			m_OnRotateEndDelegate();
		}
	}
}
