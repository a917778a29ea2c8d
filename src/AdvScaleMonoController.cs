/*
 * Animates a target's localScale over time for one AdvScaleMonoData request and reports completion
 * through a callback. Init stores the data and callback, Scale snapshots the current scale and
 * sets up one of two Vector3 interpolators from the x, y, z and w entries, and Update applies it
 * each frame until it ends. After every scale change, ChainPoint components below the object
 * recompute their spring length.
 */
using UnityEngine;
using System;

/// <summary>
/// スケーリングの制御
/// </summary>
public class AdvScaleMonoController : MonoBehaviour {
	/// <summary>
	/// スケーリング中フラグ
	/// </summary>
	private bool m_IsScaling = false;

	/// <summary>
	/// スケーリング終了デリゲート
	/// </summary>
	private Action m_OnScaleEndDelegate = null;

	/// <summary>
	/// スケーリングするデータ
	/// </summary>
	private AdvScaleMonoData m_Data = null;
	/// <summary>
	/// Multiplier interpolator for ScaleMul; its axes start at 1.0 and are applied to
	/// m_OriginalScale.
	/// </summary>
	private AdvUtility.LerpVector3	m_ScalingMul = new AdvUtility.LerpVector3();
	private AdvUtility.LerpVector3	m_Scaling = new AdvUtility.LerpVector3();
	private Vector3 m_OriginalScale = Vector3.zero;

	public bool IsScaling {
		get {
			return m_IsScaling;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init( AdvScaleMonoData data, Action onScaleEndDelegate ) {

		m_Data = data;
		m_OnScaleEndDelegate = onScaleEndDelegate;
	}

	/// <summary>
	/// スケーリングする
	/// </summary>
	public void Scale() {

		// Captured before either mode starts; ScaleMul multiplies this fixed value each frame, so
		// the result does not compound between frames.
		m_OriginalScale = gameObject.transform.localScale;

		m_IsScaling = true;
		switch( m_Data.Order )
		{
		case AdvScaleMonoData.OrderType.ScaleMul:
			ScaleMul();
			break;
		case AdvScaleMonoData.OrderType.ScaleDirect:
			ScaleDirect();
			break;
		default:
			m_IsScaling = false;
			break;
		}
	}

	private void ScaleMul()
	{
		float m_Time = 0.0f;
		// w is the duration and defaults to 0.1 when missing; axes without an entry are not
		// initialised.
		if( m_Data.ScalingDataList.ContainsKey( "w" ) ) {
			m_Time = (float)m_Data.ScalingDataList[ "w" ];
		}
		else {
			m_Time = 0.1f;
		}

		if( m_Data.ScalingDataList.ContainsKey( "x" ) ) {
			float x = (float)m_Data.ScalingDataList[ "x" ];
			// Example: original x scale 2 with factor 1.5 starts at 2 × 1.0 = 2 and, once the
			// multiplier reaches 1.5, ends at 3.
			m_ScalingMul.InitX( m_Time , 1.0f , x );
		}

		if( m_Data.ScalingDataList.ContainsKey( "y" ) ) {
			float y = (float)m_Data.ScalingDataList[ "y" ];
			m_ScalingMul.InitY( m_Time , 1.0f , y );
		}
		
		if( m_Data.ScalingDataList.ContainsKey( "z" ) ) {
			float z = (float)m_Data.ScalingDataList[ "z" ];
			m_ScalingMul.InitZ( m_Time , 1.0f , z );
		}
	}

	private void ScaleDirect()
	{
		float m_Time = 0.0f;
		if( m_Data.ScalingDataList.ContainsKey( "w" ) ) {
			m_Time = (float)m_Data.ScalingDataList[ "w" ];
		}
		else {
			m_Time = 0.1f;
		}

		if( m_Data.ScalingDataList.ContainsKey( "x" ) ) {
			float x = (float)m_Data.ScalingDataList[ "x" ];
			// Starts from the current axis scale, so the value here is an absolute scale, not a
			// factor.
			m_Scaling.InitX( m_Time, transform.localScale.x, x );
		}

		if( m_Data.ScalingDataList.ContainsKey( "y" ) ) {
			float y = (float)m_Data.ScalingDataList[ "y" ];
			m_Scaling.InitY( m_Time, transform.localScale.y, y );
		}
		
		if( m_Data.ScalingDataList.ContainsKey( "z" ) ) {
			float z = (float)m_Data.ScalingDataList[ "z" ];
			m_Scaling.InitZ( m_Time, transform.localScale.z, z );
		}
	}

	/// <summary>
	/// 毎フレーム呼ばれる関数
	/// </summary>
	void Update() {
		if( ! m_IsScaling ) return;

		// Both interpolators advance every frame, though only the one chosen by m_Data.Order is
		// read.
		m_ScalingMul.Update();
		m_Scaling.Update();

		switch( m_Data.Order )
		{
			case AdvScaleMonoData.OrderType.ScaleMul:
				float mulScaleX = m_OriginalScale.x * m_ScalingMul.GetCurrentValueX(1.0f);
				float mulScaleY = m_OriginalScale.y * m_ScalingMul.GetCurrentValueY(1.0f);
				float mulScaleZ = m_OriginalScale.z * m_ScalingMul.GetCurrentValueZ(1.0f);
				gameObject.transform.localScale = new Vector3( mulScaleX , mulScaleY , mulScaleZ );
				// Runs after the new scale is applied so ChainPoint springs match the resized
				// object.
				UpdateAllSpringLength();
				if( m_ScalingMul.IsEnd() ) {
					m_IsScaling = false;
					OnScaleEnd();
				}
				break;

			case AdvScaleMonoData.OrderType.ScaleDirect:
				gameObject.transform.localScale = m_Scaling.GetCurrentValue( m_OriginalScale );
				UpdateAllSpringLength();
				if( m_Scaling.IsEnd() ) {
					m_IsScaling = false;
					OnScaleEnd();
				}
				break;
		}
	}

	/// <summary>
	/// すべてのSpringのLengthを更新
	/// </summary>
	private void UpdateAllSpringLength() {
		ChainPoint[] pointAry = gameObject.GetComponentsInChildren<ChainPoint>();
		if( pointAry.Length > 0 ) {
			for( int i = 0 ; i < pointAry.Length; i++ ) {
				pointAry[i].UpdateSpringLength();
			}
		}
	}

	/// <summary>
	/// スケーリングが終了した
	/// </summary>
	private void OnScaleEnd() {
		if( m_OnScaleEndDelegate != null ) {
			m_OnScaleEndDelegate();
		}
	}
}
