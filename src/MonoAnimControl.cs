/*
 * Drives a character's idle, touch, costume and leaving animations through a state machine run in
 * Update. Init stores the motion lists and sets State.Init. The next Update builds the playable
 * and leaving lists and enters Interval. In Interval, finished motions get their parameters reset
 * and the animators are kept in step. Once the base loop has run m_IntervalNum passes, a coroutine
 * plays a random leaving motion under State.Leaving. Update returns to Interval when that
 * coroutine flags the motion as under way, or when the loop limit is exceeded. Outside callers
 * switch between top-menu and non-top-menu states and trigger touch, costume and debug motions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MonoAnimControl : MonoBehaviour
{
	private enum State {
		None,		// 何もしない
		Init,		// 初期化
		NonTopMenu,	// トップメニュー以外
		Interval,	// 通常の表情差分をループ
		Leaving,	// 表情差分をランダムで選択しているときの間
	};

	/// <summary>
	/// Starts at None, so Update does nothing until Init has been called.
	/// </summary>
	private State m_state ;
	/// <summary>
	/// Number of base-loop passes before a leaving motion starts; Init replaces it with the
	/// manager's value.
	/// </summary>
	private int m_IntervalNum = 3 ;

	private bool m_IsHomeScene;
	private GameObject m_Unit; // 身体
	private PlayerModelManager m_UnitModel;

	private AnimatorStateInfo m_OldAnimatorStateInfo;

	/// <summary>
	/// Rebuilt by EntryAnimTransData from the base, costume and touch data; any serialized contents
	/// are cleared then.
	/// </summary>
	[SerializeField] private List<MonoAnimControlManager.AnimTransData> m_AnimTransDataList = new List<MonoAnimControlManager.AnimTransData>() ;

	//******** キャラクターの状態別の遷移情報 *********
	// 基準
	private MonoAnimControlManager.AnimTransData m_BaseAnimTransData;
	// 衣装、フェイス以外の
	private List<MonoAnimControlManager.AnimTransData> m_TouchUnitAnimTransDataList = new List<MonoAnimControlManager.AnimTransData>();
	// 衣装
	private List<MonoAnimControlManager.AnimTransData> m_CostumeAnimTransDataList = new List<MonoAnimControlManager.AnimTransData>();
	// 離席
	[SerializeField] private List<MonoAnimControlManager.AnimTransData> m_LeavingAnimTransDataList = new List<MonoAnimControlManager.AnimTransData>();
	// 通常の離席
	private List<MonoAnimControlManager.AnimTransData> m_NormalLeavingAnimTransDataList = new List<MonoAnimControlManager.AnimTransData>();
	// 限定時間の離席
	private List<MonoAnimControlManager.AnimTransData> m_LimitLeavingAnimTransDataList = new List<MonoAnimControlManager.AnimTransData>();
	// アニメーションを差し替える
	private List<MonoAnimControlManager.AnimTransData> m_SubstituteAnimTransDataList = new List<MonoAnimControlManager.AnimTransData>();
	//******** キャラクターの状態別の遷移情報 *********

	// 結果画面で再生する基準
	private MonoAnimControlManager.AnimTransData m_AuditionWinAnimTransData;
	private MonoAnimControlManager.AnimTransData m_AuditionLoseAnimTransData;

	/// <summary>
	/// Handle of the running leaving coroutine, kept so EndForciblyLeavingMotion can stop it.
	/// </summary>
	private Coroutine m_CoInvokeLeavingMotionAnim ;
	/// <summary>
	/// Raised by the leaving coroutine to tell Update to go back to Interval.
	/// </summary>
	private bool m_IsPlayLeavingMotion;

	/// <summary>
	/// -1 lets the first leaving pick accept any index.
	/// </summary>
	private int m_PrevRandomNum = -1 ;	// 前回のランダムな数値
	/// <summary>
	/// Starting at 0 means the first touch avoids index 0 when there is more than one entry;
	/// m_OldPlayVoiceNum does the same for voices.
	/// </summary>
	private int m_PrevTouchRandomNum = 0 ;
	private int m_OldPlayVoiceNum = 0 ;

	/// <summary>
	/// Added to normalizedTime before each comparison with a pass count, so thresholds are met half
	/// a pass early; e.g. a count of 3 is reached at normalizedTime 2.5.
	/// </summary>
	private float m_normalizedTimeOffset = 0.5f ;

	public bool IsHomeScene{get{ return m_IsHomeScene ;}}

	public void Init(GameObject unit, PlayerModelManager unitModel, bool isHomeScene, MonoAnimControlManager.AnimTransData baseAnimTransData, List<MonoAnimControlManager.AnimTransData> costumeAnimTransDataList, List<MonoAnimControlManager.AnimTransData> touchUnitAnimTransDataList, List<MonoAnimControlManager.AnimTransData> normalLeavingAnimTransDataList, List<MonoAnimControlManager.AnimTransData> limitLeavingAnimTransDataList, List<MonoAnimControlManager.AnimTransData> substituteAnimTransDataList)
	{
		m_state = State.Init ;

		// A null unit or model is only logged; the values are stored anyway.
		if (unit == null || unitModel == null) {
			Debug.Log (gameObject.name + "の Init に失敗");
		}

		m_Unit = unit;
		m_UnitModel = unitModel ;

		m_IsHomeScene = isHomeScene;

		m_BaseAnimTransData = null;
		// The lists are kept by reference, not copied, so these Clear calls empty whatever lists
		// the previous Init call handed in.
		m_CostumeAnimTransDataList.Clear ();
		m_TouchUnitAnimTransDataList.Clear ();
		m_NormalLeavingAnimTransDataList.Clear ();
		m_LimitLeavingAnimTransDataList.Clear ();
		m_SubstituteAnimTransDataList.Clear ();

		m_BaseAnimTransData = baseAnimTransData;
		m_CostumeAnimTransDataList = costumeAnimTransDataList;
		m_TouchUnitAnimTransDataList = touchUnitAnimTransDataList;
		m_NormalLeavingAnimTransDataList = normalLeavingAnimTransDataList;
		m_LimitLeavingAnimTransDataList = limitLeavingAnimTransDataList;
		m_SubstituteAnimTransDataList = substituteAnimTransDataList;

		m_IntervalNum = MonoAnimControlManager.GetInstance ().IntervalNum ;

	}

	// 表情差分をループ再生中に遷移できるかを変更する
	// 変更した場合は1、初期化前で変更しない場合は0を返す
	public int ChangePlayStateForSubstitute(MonoAnimControlManager.AnimTransData.MotionType type, bool isPlay) {
		// None and Init come first in the enum, so calls are ignored until the first Update after
		// Init has built the lists.
		if (m_state <= State.Init) {
			return 0 ;
		}

		if (m_SubstituteAnimTransDataList.Count > 0) {
			foreach (var animData in m_SubstituteAnimTransDataList) {
				if (animData.m_MotionType == type) {
					animData.SetPossiblePlay(isPlay);
				}
			}
		}

		return 1 ;
	}


	/// <summary>
	/// Splits the stored data into the two lists the rest of the class reads. m_AnimTransDataList
	/// holds the base motion plus the Costume-typed costume entries and the Normal-typed touch
	/// entries. m_LeavingAnimTransDataList holds the Leaving, LimitLeaving and substitute entries
	/// the coroutine picks from.
	/// </summary>
	private void  EntryAnimTransData()
	{
		m_LeavingAnimTransDataList.Clear ();
		m_AnimTransDataList.Clear ();

		if (m_BaseAnimTransData != null) {
			m_AnimTransDataList.Add (m_BaseAnimTransData);
		}
		if (m_CostumeAnimTransDataList.Count > 0) {
			foreach (var animData in m_CostumeAnimTransDataList) {
				if (animData.m_MotionType == MonoAnimControlManager.AnimTransData.MotionType.Costume ) {
					m_AnimTransDataList.Add (animData);
				}
			}
		}
		if (m_TouchUnitAnimTransDataList.Count > 0) {
			foreach (var animData in m_TouchUnitAnimTransDataList) {
				if (animData.m_MotionType == MonoAnimControlManager.AnimTransData.MotionType.Normal) {
					m_AnimTransDataList.Add (animData);
				}
			}
		}
		// 離席で再生するアニメーションデータを格納していく
		if (m_NormalLeavingAnimTransDataList.Count > 0) {
			foreach (var animData in m_NormalLeavingAnimTransDataList) {
				if (animData.m_MotionType == MonoAnimControlManager.AnimTransData.MotionType.Leaving) {
					m_LeavingAnimTransDataList.Add (animData);
				}
			}
		}

		// Event checking is paused while each LimitLeaving entry's date-time zone is registered,
		// then resumed; limited leaving motions are added only in the home scene.
		DateTimeZoneEventManagerForDevice.GetInstance ().StopCheckInvokeEvent ();

		if (m_LimitLeavingAnimTransDataList.Count > 0 && m_IsHomeScene) {
			foreach (var animData in m_LimitLeavingAnimTransDataList) {
				if (animData.m_MotionType == MonoAnimControlManager.AnimTransData.MotionType.LimitLeaving) {
					m_LeavingAnimTransDataList.Add (animData);
					DateTimeZoneEventManagerForDevice.GetInstance ().Add (animData.GetDateTimeZoneData ());
				}
			}
		}

		DateTimeZoneEventManagerForDevice.GetInstance ().StartCheckInvokeEvent ();

		if (m_SubstituteAnimTransDataList.Count > 0) {
			foreach (var animData in m_SubstituteAnimTransDataList) {
				// Relies on enum order: every type from LimitSubstitute upward counts as a
				// substitute leaving motion.
				if (animData.m_MotionType >= MonoAnimControlManager.AnimTransData.MotionType.LimitSubstitute) {
					m_LeavingAnimTransDataList.Add (animData);
				}
			}
		}
	}

	// アニメーターのパラメータをクリアする
	private void ClearAnimatorParam()
	{
		if (m_UnitModel == null || m_UnitModel.GetTopObjectAnimator () == null) {
			return;
		}

		// Resets the parameters of every normal and leaving motion so none of them stays set.
		foreach (var animData in m_AnimTransDataList) {
			foreach (var paramData in animData.m_ParamDataList) {
				ClearParam (paramData);
			}
		}
		foreach (var animData in m_LeavingAnimTransDataList) {
			foreach (var paramData in animData.m_ParamDataList) {
				ClearParam (paramData);
			}
		}
	}

	// パラメータのクリア
	private void ClearParam(MonoAnimControlManager.AnimTransData.AnimParamData paramData)
	{
		// A Bool is set to the opposite of its invoking value and a Trigger is left alone; either
		// way the face layer weight goes back to 1, undoing the 0 set by InvokeMotion.
		switch (paramData.m_ParamType) {
		case MonoAnimControlManager.AnimTransData.AnimParamData.ParamType.Bool:
			m_UnitModel.SetBool (paramData.m_ParamName, !paramData.m_InvocatingValue);
			m_UnitModel.SetLayerWeight ("FaceLayer",1.0f);
			break;
		case MonoAnimControlManager.AnimTransData.AnimParamData.ParamType.Trigger:
		default:
			m_UnitModel.SetLayerWeight ("FaceLayer",1.0f);
			break;
		}
	}

	////////////////////////////////////////////////////////////
	/// <summary> 提案中：離席アニメーションを再生する </summary>
	////////////////////////////////////////////////////////////
	private IEnumerator CoInvokeLeavingMotion()
	{
		// Cleared first so Update stays in Leaving until this run decides the motion is under way.
		m_IsPlayLeavingMotion = false;

		// Rerolls once per frame until the index differs from the previous pick (when there is more
		// than one) and that entry is currently playable.
		int randomNum = UnityEngine.Random.Range(0, m_LeavingAnimTransDataList.Count);

		// アニメーションを再生する ( 現状 LimitLeavingAnimTransData はアニメーション差し替え )
		while ((randomNum == m_PrevRandomNum && 1 < m_LeavingAnimTransDataList.Count) || ( !m_LeavingAnimTransDataList [randomNum].IsPossiblePlay )) {
			randomNum = UnityEngine.Random.Range (0, m_LeavingAnimTransDataList.Count);
			yield return null;
		}
		m_PrevRandomNum = randomNum;

		// One extra frame passes before the chosen motion's parameters are set.
		yield return null;

		InvokeMotion (m_LeavingAnimTransDataList [randomNum]);
		MonoAnimControlManager.AnimTransData data = m_LeavingAnimTransDataList [randomNum];
		if (data != null) {
			AnimatorStateInfo nowState = m_UnitModel.GetTopObjectAnimator().GetCurrentAnimatorStateInfo(0) ;

			if (!string.IsNullOrEmpty (data.m_LoopStateName)) {
				while (!nowState.IsName (data.m_LoopStateName)) {
					nowState = m_UnitModel.GetTopObjectAnimator().GetCurrentAnimatorStateInfo(0) ;

					// True once the current state has played at least one full pass, so the code
					// just waits a frame; otherwise it sleeps for the rest of the pass.
					if (nowState.length * nowState.normalizedTime >= nowState.length) {
						yield return null;
					} else {
						float temp = 1.0f - nowState.normalizedTime ;

						if (temp < 0) {
							yield return null;
							temp = 0 ;
						}
						// Seconds left in the pass; e.g. length 2, normalizedTime 0.25 and speed 1
						// give 0.75 × 2 / 1 = 1.5 s.
						yield return new WaitForSeconds (temp * nowState.length * 1.0f / nowState.speed);
					}
				}
				// Reaching the loop state is enough for Update to leave Leaving; this coroutine
				// keeps running so it can end the loop later.
				m_IsPlayLeavingMotion = true;
				yield return null;
				// With m_LoopNum 3, the wait ends once normalizedTime passes 2.5, and the
				// parameters are then reset.
				while (nowState.normalizedTime + m_normalizedTimeOffset <= data.m_LoopNum ) {
					nowState = m_UnitModel.GetTopObjectAnimator().GetCurrentAnimatorStateInfo(0) ;
					yield return null;
				}
				foreach (var paramData in data.m_ParamDataList) {
					ClearParam (paramData);
				}
			} else if (!string.IsNullOrEmpty (data.m_StartStateName)) {
				// With only a start state, polls each frame until one of the motion's states is
				// current (0) or next (1). Only the current case tells Update to leave Leaving.
				int check = -1;
				while (check < 0) {
					check = CheckTargetAnimTransDataNowAndNext (data);
					if (check == 0) {
						m_IsPlayLeavingMotion = true;
					}
					yield return null;
				}
				foreach (var paramData in data.m_ParamDataList) {
					ClearParam(paramData);
				}
			} else {
				// Without a loop or start state, the parameters are reset at once; the flag is
				// raised only if the list has entries.
				foreach (var paramData in data.m_ParamDataList) {
					ClearParam (paramData);
					m_IsPlayLeavingMotion = true;
				}
			}
		}
		yield return null;
	}

	/// <summary>
	/// faceLayerWeight defaults to 0, which turns the face layer off for every motion except the
	/// base one, played through PlayBaseAnim with 1.
	/// </summary>
	private void InvokeMotion(MonoAnimControlManager.AnimTransData data, int faceLayerWeight = 0)
	{
		foreach (var paramData in data.m_ParamDataList) {
			switch (paramData.m_ParamType) {
			case MonoAnimControlManager.AnimTransData.AnimParamData.ParamType.Bool:
				m_UnitModel.SetBool (paramData.m_ParamName, paramData.m_InvocatingValue);
				m_UnitModel.SetLayerWeight ("FaceLayer",faceLayerWeight);
				break;
			case MonoAnimControlManager.AnimTransData.AnimParamData.ParamType.Trigger:
				m_UnitModel.SetTrigger (paramData.m_ParamName);
				m_UnitModel.SetLayerWeight ("FaceLayer",faceLayerWeight);
				break;
			default:
				m_UnitModel.SetLayerWeight ("FaceLayer",faceLayerWeight);
				break;
			}
		}
	}

	// dataList を元にチェック
	private void CheckAnimTransDataList(List<MonoAnimControlManager.AnimTransData> dataList) {
		if (m_UnitModel == null || m_UnitModel.GetTopObjectAnimator () == null) {
			return;
		}
		// Leaving motions are ended by their own coroutine, so this check is skipped then.
		if (m_state == State.Leaving) {
			return ;
		}

		AnimatorStateInfo nowState = m_UnitModel.GetTopObjectAnimator().GetCurrentAnimatorStateInfo(0) ;

		foreach (var data in dataList) {
			// A motion whose loop state is current has its parameters reset so the animator can
			// leave it, once m_LoopNum passes are reached counting the offset. When there is no
			// loop state, the start state is checked the same way.
			if (!string.IsNullOrEmpty (data.m_LoopStateName)) {
				if (nowState.IsName (data.m_LoopStateName) && nowState.normalizedTime + m_normalizedTimeOffset >= data.m_LoopNum) {
					foreach (var paramData in data.m_ParamDataList) {
						ClearParam (paramData);
					}
				}
			} else if (!string.IsNullOrEmpty(data.m_StartStateName))
			{
				if (nowState.IsName (data.m_StartStateName) && nowState.normalizedTime + m_normalizedTimeOffset >= data.m_LoopNum) {
					foreach (var paramData in data.m_ParamDataList) {
						ClearParam (paramData);
					}
				}

			}
		}
	}

	// 指定の normalizedTime と同じかどうか
	private bool CheckBaseAnim(float normalizedTime)
	{
		if (m_UnitModel == null || m_UnitModel.GetTopObjectAnimator () == null) {
			return false;
		}

		AnimatorStateInfo nowState = m_UnitModel.GetTopObjectAnimator().GetCurrentAnimatorStateInfo(0) ;
		// True only while the base loop state is current and normalizedTime plus the offset has
		// reached the given count.
		if (nowState.IsName (m_BaseAnimTransData.m_LoopStateName)) {

			if (nowState.normalizedTime + m_normalizedTimeOffset >= normalizedTime) {
				return true ;
			}
			return false ;
		}
		return false ;
	}

	// 外部から、トップメニュー以外にする
	public void ChangeToNonTopMenuState()
	{
		// Ends any leaving motion and plays the base one with the face layer on; in this state
		// Update only syncs the animators.
		m_state = State.NonTopMenu ;
		EndForciblyLeavingMotion ();
		PlayBaseAnim ();
	}

	// 外部から、トップメニューにする
	public void ChangeToTopMenuState()
	{
		// Before the first Update after Init the lists are not built yet, so the request is
		// ignored.
		if (m_state == State.None) {
			return;
		}
		if (m_state == State.Init) {
			return;
		}

		EndForciblyLeavingMotion ();
		m_state = State.Interval ;
	}

	// 離席アニメーションを強制終了
	private void EndForciblyLeavingMotion()
	{
		// Parameters are reset before the coroutine is stopped, so a motion cut short does not
		// keep its Bool values.
		ClearAnimatorParam();

		if (m_CoInvokeLeavingMotionAnim != null) {
			StopCoroutine (m_CoInvokeLeavingMotionAnim);
		}
	}

	// 基準アニメーションを再生する
	public void PlayBaseAnim()
	{
		InvokeMotion (m_BaseAnimTransData, 1);
	}

	private void Update()
	{
		switch (m_state) {
		case State.None:
			break;
		case State.Init:

			// The lists are built here rather than in Init, so they are ready one frame after
			// Init.
			EntryAnimTransData ();
			m_state = State.Interval ;
			break;
		case State.Interval:
			// トップメニュー

			CheckAnimTransDataList(m_AnimTransDataList) ;
			CheckAnimTransDataList (m_TouchUnitAnimTransDataList);

			CheckMotionSync ();
			CheckMotionLoopCount ();

			// Once the base loop has run m_IntervalNum passes, counting the offset, a leaving
			// motion starts.
			if (CheckBaseAnim (m_IntervalNum)) {
				m_state = State.Leaving;
				m_CoInvokeLeavingMotionAnim = StartCoroutine (CoInvokeLeavingMotion ());
			}

			break;
		case State.Leaving:
			// 離席

			CheckMotionSync ();
			// Returns to Interval when the coroutine flags the motion as under way or the loop
			// limit is hit; the loop-limit path also replays the base motion.
			if (m_IsPlayLeavingMotion || CheckMotionLoopCount ()) {
				m_state = State.Interval;
				m_IsPlayLeavingMotion = false;
			}

			break;
		case State.NonTopMenu:
			// トップメニュー以外

			CheckMotionSync ();
			break;
		}
	}

	// モーションのシンク
	private void CheckMotionSync()
	{
		// Skips short states (1 s or less) and the first 20% of a pass.
		AnimatorStateInfo baseAnimatorInfo = m_UnitModel.GetTopObjectAnimator ().GetCurrentAnimatorStateInfo (0);

		if (baseAnimatorInfo.length <= 1.0f || baseAnimatorInfo.normalizedTime <= 0.2f) {
			return;
		}

		for (int i = 0; i < m_UnitModel.GetAnimList().Count; i++) {
			AnimatorStateInfo currentAnimatorInfo = m_UnitModel.GetAnimList () [i].GetCurrentAnimatorStateInfo (0);


			// object.Equals on the boxed floats is exact equality. Any difference from the top
			// animator, however small, therefore restarts every animator in the list at the top
			// animator's state and time.
			if (!object.Equals (baseAnimatorInfo.normalizedTime, currentAnimatorInfo.normalizedTime)) {
				for (int j = 0; j < m_UnitModel.GetAnimList().Count; j++) {	
					m_UnitModel.GetAnimList () [j].Play (baseAnimatorInfo.shortNameHash, 0, baseAnimatorInfo.normalizedTime);
				}
			}
		}
	}

	// 指定のループの回数を超えていたらreturn true
	private bool CheckMotionLoopCount()
	{
		// normalizedTime counts passes of a looping state. Past the manager's limit, the leaving
		// motion is ended, the base motion replayed and the state set to Interval.
		if (m_UnitModel.GetTopObjectAnimator ().GetCurrentAnimatorStateInfo (0).normalizedTime > MonoAnimControlManager.GetInstance().MaxMotionLoopCount) {
			EndForciblyLeavingMotion ();
			PlayBaseAnim ();
			m_state = State.Interval ;
			return true ;
		}
		return false ;
	}

	// キャラをクリック
	public void OnClick_Unit(List<VoiceData> voiceDtataList)
	{
		// Touches are only accepted on the top menu, in Interval or Leaving.
		if (m_state != State.Interval && m_state != State.Leaving) {
			return;
		}

		// A touch is ignored while any touch motion's state is current or about to start.
		for (int i = 0; i < m_TouchUnitAnimTransDataList.Count; i++) {
			if (CheckTargetAnimTransDataNowAndNext (m_TouchUnitAnimTransDataList [i]) > -1) {
				return;
			}
		}

		int randomNum = UnityEngine.Random.Range (0, m_TouchUnitAnimTransDataList.Count);
		// Rerolls until the index differs from the previous touch (when there is more than one) and
		// the entry is of type Normal.
		while ((randomNum == m_PrevTouchRandomNum && 1 < m_TouchUnitAnimTransDataList.Count) || m_TouchUnitAnimTransDataList[randomNum].m_MotionType != MonoAnimControlManager.AnimTransData.MotionType.Normal) {
			randomNum = UnityEngine.Random.Range (0, m_TouchUnitAnimTransDataList.Count);
		}
		m_PrevTouchRandomNum = randomNum;

		// Any leaving motion is cut short and the state forced to Interval before the touch motion
		// starts.
		EndForciblyLeavingMotion ();
		m_state = State.Interval;

		InvokeMotion (m_TouchUnitAnimTransDataList [randomNum]);

		Lib.AudioManager.StopVoice ();

		int voiceNum = UnityEngine.Random.Range (0, voiceDtataList.Count);
		// Rerolls so the same voice index is not played twice in a row, when there is more than one.
		while (m_OldPlayVoiceNum == voiceNum && 1 < voiceDtataList.Count) {
			voiceNum = UnityEngine.Random.Range (0, voiceDtataList.Count);
		}
		m_OldPlayVoiceNum = voiceNum;

		Lib.AudioManager.PlayVoice (voiceDtataList [voiceNum].m_SheetName, voiceDtataList [voiceNum].m_QueName);
	}

	// 衣装を変更する
	public void OnClik_ChangeCostume()
	{
		// Costume changes are only accepted outside the top menu, and the state is left as it is.
		if (m_state != State.NonTopMenu) {
			return;
		}

		int randomNum = UnityEngine.Random.Range (0, m_CostumeAnimTransDataList.Count);
		// Shares m_PrevTouchRandomNum with touches, so a costume pick also avoids the index of the
		// last touch, when there is more than one costume entry.
		while ((randomNum == m_PrevTouchRandomNum && 1 < m_CostumeAnimTransDataList.Count) || m_CostumeAnimTransDataList[randomNum].m_MotionType != MonoAnimControlManager.AnimTransData.MotionType.Costume) {
			randomNum = UnityEngine.Random.Range (0, m_CostumeAnimTransDataList.Count);
		}
		m_PrevTouchRandomNum = randomNum;

		EndForciblyLeavingMotion ();
		InvokeMotion (m_CostumeAnimTransDataList [randomNum]);
	}

	//=============================================
	// 試験の排名
	public void OnClick_Unit_AuditionRanking(VoiceData voiceData)
	{
		// Same flow as OnClick_Unit, except the given voice is played instead of a random pick.
		if (m_state != State.Interval && m_state != State.Leaving) {
			return;
		}

		for (int i = 0; i < m_TouchUnitAnimTransDataList.Count; i++) {
			if (CheckTargetAnimTransDataNowAndNext (m_TouchUnitAnimTransDataList [i]) > -1) {
				return;
			}
		}

		int randomNum = UnityEngine.Random.Range (0, m_TouchUnitAnimTransDataList.Count);
		// Rerolls until it finds a Normal entry different from the last touch, when there is more
		// than one entry.
		while ((randomNum == m_PrevTouchRandomNum && 1 < m_TouchUnitAnimTransDataList.Count) || m_TouchUnitAnimTransDataList[randomNum].m_MotionType != MonoAnimControlManager.AnimTransData.MotionType.Normal) {
			randomNum = UnityEngine.Random.Range (0, m_TouchUnitAnimTransDataList.Count);
		}
		m_PrevTouchRandomNum = randomNum;

		EndForciblyLeavingMotion ();
		m_state = State.Interval;

		InvokeMotion (m_TouchUnitAnimTransDataList [randomNum]);

		Lib.AudioManager.StopVoice ();
		Lib.AudioManager.PlayVoice (voiceData.m_SheetName, voiceData.m_QueName);
	}

	// 2つのAnimTransDataIfの現在と次の再生が同じか
	private int CheckTargetAnimTransDataNowAndNext(MonoAnimControlManager.AnimTransData data)
	{
		// Returns -1 when none of the motion's named states is current or next, 0 when one is
		// current, and 1 when one is next. The next-state checks run last, so 1 wins; e.g. a
		// current start state with a next loop state gives 1.
		AnimatorStateInfo currentAnimatorInfo = m_UnitModel.GetTopObjectAnimator ().GetCurrentAnimatorStateInfo (0);
		AnimatorStateInfo nextAnimatorInfo = m_UnitModel.GetTopObjectAnimator ().GetNextAnimatorStateInfo (0);
		int nowState = -1 ;

		if (!string.IsNullOrEmpty (data.m_StartStateName) && currentAnimatorInfo.IsName (data.m_StartStateName)) {
			nowState = 0;
		}
		if (!string.IsNullOrEmpty (data.m_LoopStateName) && currentAnimatorInfo.IsName (data.m_LoopStateName)) {
			nowState = 0;
		}
		if (!string.IsNullOrEmpty (data.m_EndStateName) && currentAnimatorInfo.IsName (data.m_EndStateName)) {
			nowState = 0;
		}
		if (!string.IsNullOrEmpty (data.m_StartStateName) && nextAnimatorInfo.IsName (data.m_StartStateName)) {
			nowState = 1;
		}
		if (!string.IsNullOrEmpty (data.m_LoopStateName) && nextAnimatorInfo.IsName (data.m_LoopStateName)) {
			nowState = 1;
		}
		if (!string.IsNullOrEmpty (data.m_EndStateName) && nextAnimatorInfo.IsName (data.m_EndStateName)) {
			nowState = 1;
		}

		return nowState ;
	}

	// 離席中に、トップメニューに戻す
	public void OnClick_Debug()
	{
		// NonTopMenu stays as it is; any other state becomes Interval.
		if (m_state != State.NonTopMenu) {
			m_state = State.Interval;
		}

		EndForciblyLeavingMotion ();
	}

	// 勝ち再生
	public void OnClick_DebugWinAnim()
	{
		if (m_state != State.NonTopMenu) {
			m_state = State.Interval;
		}

		EndForciblyLeavingMotion ();

		// Plays the stored win motion with the face layer off.
		InvokeMotion (m_AuditionWinAnimTransData);
	}

	// 負け再生
	public void OnClick_DebugLoseAnim()
	{
		if (m_state != State.NonTopMenu) {
			m_state = State.Interval;
		}

		EndForciblyLeavingMotion ();

		InvokeMotion (m_AuditionLoseAnimTransData);
	}

}
