/*
 * Keeps facial layer 1 in step with body layer 0 while this state runs: when the body is in one of
 * two configured states and the face is not yet in the paired facial state, it cross-fades layer 1
 * to that facial state. m_IsWait limits this to one switch per visit to the state, and it is
 * cleared on both enter and exit.
 */
using UnityEngine;

public class AdvMissMonochromeFacialPoseChange : StateMachineBehaviour
{
	[System.Serializable]
	public class LinkStateData
	{
		public string	m_BaseStateName;
		public string	m_FacialStateName;
		public float	m_FadeTime = 0.25f;
	}

	[SerializeField]
	private LinkStateData m_Stand_01;

	[SerializeField]
	private LinkStateData m_Stand_02;

	private bool m_IsWait;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		m_IsWait = false;
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(!m_IsWait) {
			// Body側のステートに合わせてFacialを切り替える
			AnimatorStateInfo baseState = animator.GetCurrentAnimatorStateInfo(0);
			if(baseState.IsName(m_Stand_01.m_BaseStateName) && !stateInfo.IsName(m_Stand_01.m_FacialStateName))
			{
				animator.CrossFade(m_Stand_01.m_FacialStateName, m_Stand_01.m_FadeTime, 1);
				m_IsWait = true;
			}

			// Both pairs are checked in the same update, so if both match, the second cross-fade
			// is the last one issued.
			if(baseState.IsName(m_Stand_02.m_BaseStateName) && !stateInfo.IsName(m_Stand_02.m_FacialStateName))
			{
				animator.CrossFade(m_Stand_02.m_FacialStateName, m_Stand_02.m_FadeTime, 1);
				m_IsWait = true;
			}
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		m_IsWait = false;
	}
}
