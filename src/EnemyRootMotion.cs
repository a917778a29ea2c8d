/*
 * Applies the animator's root motion to the parent instead of this object, adding each frame's
 * delta position to the parent's local position. Nothing moves without a parent.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class EnemyRootMotion : MonoBehaviour
{
	/// <summary>
	/// アニメーションクラス
	/// </summary>
	private Animator m_Animator = null;
	
	/// <summary>
	/// 初期化
	/// </summary>
	private void Start()
	{
		m_Animator = GetComponent<Animator>();
	}


	/// <summary>
	/// アニメーション動き処理
	/// </summary>
	private void OnAnimatorMove()
	{
		// Fetches the Animator again in case OnAnimatorMove runs before Start.
		if( m_Animator == null ) {
			m_Animator = GetComponent<Animator>();
		}
		
		if( m_Animator != null
		&& transform.parent != null ) {	
			transform.parent.localPosition += m_Animator.deltaPosition;
		}
	}
}
