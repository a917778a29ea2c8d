/*
 * Links a body state to the facial layer (layer 1) through Animator bool and trigger parameters.
 * On enter it clears the parameters that lead to the end condition. Each update, until m_IsWait is
 * set, it watches the facial state: reaching m_CurrentStateName clears the facial end parameters
 * and stops the checks, while a face in the target list has those parameters raised. Once this
 * state has played m_PlayCount times and matches m_StateName, the body's use parameters are
 * raised, together with the facial ones if the face is in the target list, so both layers end
 * together.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdvMissMonochromePoseChange : StateMachineBehaviour
{
	/// <summary>
	/// Compared against normalizedTime, whose integer part counts completed loops, so 2 means two
	/// full plays.
	/// </summary>
	[SerializeField]
	private float m_PlayCount;
	[SerializeField]
	private string m_StateName;

	[SerializeField]
	private string m_UsedParamBool;
	[SerializeField]
	private string m_UsedParamTrigger;

	[SerializeField]
	private string m_UseParamBool;
	[SerializeField]
	private string m_UseParamTrigger;

	[System.Serializable]
	public class FacialParamData
	{// Facialチェック用
		public string	m_CurrentStateName;

		public string	m_UsedParamBool;
		public string	m_UsedParamTrigger;

		public string	m_UseParamBool;
		public string	m_UseParamTrigger;
	}

	[SerializeField]
	private List<string> m_TargetFaicalStateNameList = new List<string>();

	[SerializeField]
	private FacialParamData m_FacialDataList = new FacialParamData();

	private bool m_IsWait;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// 「終了条件」のステートに移行する為のパラメーターをクリア
		animator.SetBool(this.m_UsedParamBool, false);
		animator.ResetTrigger(this.m_UsedParamTrigger);

		m_IsWait = false; 
		// はじめからTalkをしたいようなシチュエーションならWaitを外す
		AnimatorStateInfo currentState = animator.GetCurrentAnimatorStateInfo(1);
		{
			// If the face is already in its current state when the body enters, the facial
			// parameters are cleared and per-frame checks are skipped for this visit.
			if(currentState.IsName(m_FacialDataList.m_CurrentStateName))
			{
				animator.SetBool(m_FacialDataList.m_UsedParamBool, false);
				animator.ResetTrigger(m_FacialDataList.m_UsedParamTrigger);
				m_IsWait = true;
			}
		}
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(!m_IsWait) {
			AnimatorStateInfo currentState = animator.GetCurrentAnimatorStateInfo(1);
			{
				if(currentState.IsName(m_FacialDataList.m_CurrentStateName))
				{
					animator.SetBool(m_FacialDataList.m_UsedParamBool, false);
					animator.ResetTrigger(m_FacialDataList.m_UsedParamTrigger);
					m_IsWait = true;
				}
			}

			// True when layer 1 is in any state named in the target list.
			bool isCol = false;
			foreach(string stateName in m_TargetFaicalStateNameList)
			{
				if(currentState.IsName(stateName)) {
					isCol = true;
					break;
				}
			}
			if(isCol && m_IsWait == false) {
				if(!currentState.IsName(m_FacialDataList.m_CurrentStateName))
				{
					// 「終了条件」のステートに移行する為のパラメーターをクリア
					// 再生で終了時にtriggerが残るとNormalになったり他に反映される事があった
					animator.SetBool(m_FacialDataList.m_UsedParamBool, true);
					animator.SetTrigger(m_FacialDataList.m_UsedParamTrigger);
				}
				else
				{
					animator.SetBool(m_FacialDataList.m_UsedParamBool, false);
					animator.ResetTrigger(m_FacialDataList.m_UsedParamTrigger);
					m_IsWait = true;
				}
			}
		}

		// This check runs on every update from then on, so the use parameters are set again each
		// frame while this state remains.
		if(stateInfo.normalizedTime >= m_PlayCount) {
			if(!string.IsNullOrEmpty(m_StateName))
			{
				if(stateInfo.IsName(m_StateName))
				{
					animator.SetBool(m_UseParamBool, true);
					animator.SetTrigger(m_UseParamTrigger);

					// Body・Facialは一緒に終了（繋がる）
					bool isColFacial = false;
					// Layer 1 is read again here because the earlier reading is scoped to the
					// m_IsWait block.
					AnimatorStateInfo currentState = animator.GetCurrentAnimatorStateInfo(1);
					{
						foreach(string stateName in m_TargetFaicalStateNameList)
						{
							if(currentState.IsName(stateName)) {
								isColFacial = true;
								break;
							}
						}
					}

					if(isColFacial == true) {
						animator.SetBool(m_FacialDataList.m_UseParamBool, true);
						animator.SetTrigger(m_FacialDataList.m_UseParamTrigger);
					}
				}
			}
		}
	}
}
