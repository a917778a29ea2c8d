/*
 * Drives a unit's animation through its model manager and mirrors bool, float and layer-weight
 * changes onto extra linked Animators. Init must run first: it starts landing checks and registers
 * LandingCallBack, which keeps Jump equal to not being on the ground. Gravity, wind and update
 * mode go only to the model manager, not to the links.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitAnimation : MonoBehaviour {

	[SerializeField]
	private PlayerModelManager m_PlayerModelManager;
	[SerializeField]
	private LandCheck m_LandCheck;

	//複数生成されるオブジェクトのアニメーション制御用
	[SerializeField]
	private List<Animator> m_PlayerLinkObject = new List<Animator>();
	/**
	 * 初期化
	 */
	public void Init() {
		// 着地チェック
		m_LandCheck.Init();
		AddLandingCallback(LandingCallBack);

	}

	/**
	 * 重力の設定
	 */
	public void SetGravity(float power) {
		m_PlayerModelManager.SetGravity(power);
	}

	/**
	 * 風の影響の設定
	 */
	public void SetWind(Vector3 dir, float power) {
		m_PlayerModelManager.SetWind(dir, power);
	}
	/**
	 * 着地コールバック追加
	 */
	public void AddLandingCallback(LandCheck.LandingCallback func) {
		m_LandCheck.AddLandingCallback(func);
	}
	
	/**
	 * 着地コールバック削除
	 */
	public void RemoveLandingCallback(LandCheck.LandingCallback func) {
		m_LandCheck.RemoveLandingCallback(func);
	}

	/**
	 * 着地状態取得
	 */
	public bool IsLanding() {
		return m_LandCheck.LandingFlag;
	}

	/**
	 * ジャンプ処理
	 */
	public void SetJump() {

		m_LandCheck.JumpAction();

		// If a jump is already in progress, the model restarts instead. Otherwise Jump becomes
		// true only when the unit is off the ground after JumpAction.
		if (m_PlayerModelManager.GetBool("Jump")) {
			m_PlayerModelManager.Restart();
		}
		else {
			SetBool("Jump", ! m_LandCheck.LandingFlag);
		}

	}

	/**
	 * アニメフラグ設定
	 */
	public void SetBool(string id, bool flag) {
		m_PlayerModelManager.SetBool(id, flag);
		for (int i = 0; i < m_PlayerLinkObject.Count; ++i)
		{
			m_PlayerLinkObject[i].SetBool(id, flag);
		}
	}

	/**
	 * アニメ値設定
	 */
	public void SetFloat(string id, float val) {
		m_PlayerModelManager.SetFloat(id, val);
		for (int i = 0; i < m_PlayerLinkObject.Count; ++i)
		{
			m_PlayerLinkObject[i].SetFloat(id, val);
		}
	}

	/**
	 * アニメーション用Layerの割合設定
	 */
	public void SetLayerWeight(string layerName, float val) {
		m_PlayerModelManager.SetLayerWeight(layerName, val);
		for (int i = 0; i < m_PlayerLinkObject.Count; ++i)
		{
			// Each linked Animator resolves the layer name to its own index.
			int id = m_PlayerLinkObject[i].GetLayerIndex(layerName);
			m_PlayerLinkObject[i].SetLayerWeight(id, val);
		}
	}

	/**
	 * アニメの更新モード設定
	 */
	public void SetUpdateMode(AnimatorUpdateMode updateMode) {
		m_PlayerModelManager.SetUpdateMode(updateMode);
	}

	/**
	 * 着地コールバック
	 */
	public void LandingCallBack(LandCheck check) {
		SetBool("Jump", ! check.LandingFlag);
	}

	public void AddLinkObject(GameObject ob) {
		
		Animator animator = ob.GetComponent<Animator>();
		if (animator == null) {
			return;
		}

		// The first model object's Animator is the source for the controller, the parameter values
		// and the current state.
		List<GameObject> originalList = m_PlayerModelManager.GetObjectList();
		if (originalList.Count == 0) {
			return;
		}

		Animator original = originalList[0].GetComponent<Animator>();
		
		//ステートはひとまず以下のみ必要
		animator.runtimeAnimatorController = original.runtimeAnimatorController;
		AnimatorControllerParameter[] paramList = original.parameters;
		foreach (AnimatorControllerParameter param in paramList)
		{
			switch(param.type)
			{
			case AnimatorControllerParameterType.Bool:
				animator.SetBool(param.name, original.GetBool(param.name));
				break;
			case AnimatorControllerParameterType.Float:
				animator.SetFloat(param.name, original.GetFloat(param.name));
				break;
			case AnimatorControllerParameterType.Int:
				animator.SetInteger(param.name, original.GetInteger(param.name));
				break;
			// Triggers are not copied, so a trigger pending on the source does not fire on the
			// link.
			case AnimatorControllerParameterType.Trigger:
				break;
			}
		}

		// アニメーション状態コピー
		var state = original.GetCurrentAnimatorStateInfo(0);
		// Starts the link at the same layer-0 state and normalized time so that it plays in step
		// with the source.
		animator.Play(state.fullPathHash, 0, state.normalizedTime);

		// Adding the same object twice makes it receive every later call twice.
		m_PlayerLinkObject.Add(animator);
	}
	
	public void RemoveLinkObject(GameObject ob) {
		Animator animator = ob.GetComponent<Animator>();
		if (animator == null) {
			return;
		}
		
		// Removes one occurrence of this Animator; an object that was never linked is left as is.
		m_PlayerLinkObject.Remove (animator);
	}
}
