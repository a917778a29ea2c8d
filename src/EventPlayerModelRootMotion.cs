/*
 * Applies the Animator's root motion to the parent transform instead of this object, copying the
 * root position as local position and the root rotation as world rotation.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class EventPlayerModelRootMotion : MonoBehaviour
{
	Animator m_Animator;

	void Start()
	{
		m_Animator = GetComponent<Animator>();
	}

	void OnAnimatorMove()
	{
		// Animatorを取得していないかった場合。
		if (m_Animator == null)
		{
			m_Animator = GetComponent<Animator>();
		}

		if (m_Animator != null && transform.parent != null)
		{
			transform.parent.localPosition = m_Animator.rootPosition;
			transform.parent.rotation = m_Animator.rootRotation;
		}
	}
}
