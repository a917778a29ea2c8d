/*
 * Animator state behaviour that tracks its state's playback time in seconds and writes a talking
 * flag into a named bool parameter. LiveLipSyncMotionControlManager reads the times and sets the
 * flag.
 */
using UnityEngine;

public class MainState : StateMachineBehaviour
{
	private float	m_CurrentTime;
	private float	m_TotalTime;

	[SerializeField]
	private string	m_ParamBool;
	private bool	m_TalkingFlag;
	
	
	// 現在時間
	public float CurrentTime 
	{
		get {
			return m_CurrentTime;
		}
	}
	
	// 終了時間
	public float TotalTime 
	{
		get {
			return m_TotalTime;
		}
	}


	override public void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// アニメの総尺
		m_TotalTime		= stateInfo.length;
		// 現在の時間
		m_CurrentTime	= m_TotalTime*stateInfo.normalizedTime;
	}
	
	
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// 現在の時間
		m_CurrentTime	= m_TotalTime*stateInfo.normalizedTime;


		// フラグ設定
		animator.SetBool( m_ParamBool, m_TalkingFlag );
	}
	
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// 現在の時間
		m_CurrentTime	= m_TotalTime*stateInfo.normalizedTime;
	}
	

	public void SetChangeStateFlag(bool flag)
	{
		m_TalkingFlag = flag;
	}
}
