/*
 * Schedules Animator cross-fades on a group of animators after a delay, keyed by layer index so
 * the table holds at most one scheduled entry per layer. SetAnimationData builds an
 * AdvAnimationData, and its Init starts a coroutine on this controller at once. A looping entry
 * waits, plays, waits playTime, then fades back to its base state; a one-shot entry waits and
 * plays. Add swaps out an entry with the same key, stopping the old coroutine unless that entry
 * reached End. StopAnimationCoroutine and PlayForciblyAnimation look an entry up by layer index to
 * cut its schedule short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdvAnimationController : MonoBehaviour
{
	// 再生用クラス
	private class AdvAnimationData
	{
		public enum State
		{
			None = 0,

			Init,
			Play,
			OncePlay,
			PlayLoop,
			End,

			Wait,// Play中にwaitするかもなので
		}

		/// <summary>
		/// Wait while delayed, PlayLoop or OncePlay once playing, and End after StopAnimation or a
		/// forced play; the controller's stop methods branch on this value.
		/// </summary>
		public State m_State;
		public AdvAnimationController m_Parent;
		/// <summary>
		/// Handle of the coroutine started in Init, used to stop it before it reaches its next
		/// step.
		/// </summary>
		public Coroutine m_CoroutineStop;
	
		private Animator[]	m_Animators;
		public string		m_PlayStateName;
		public string 		m_BaseStateName;
		public int		 	m_LayerIndex;
		public bool 		m_IsLoop;
		public float		m_PlayTime;
		public float		m_DelayTime;
		public float 		m_FadeTime;
		public float 		m_FadeTimeForBaseState;
		public float 		m_NormalizedTime;
		public int 			m_Key;

		public void Init(AdvAnimationController parent, Animator[] animators, string playStateName, string baseStateName, int layerIndex, bool isLoop, float playTime, float delayTime, float fadeTime, float fadeTimeForBaseState, float normalizedTime, int key)
		{
			this.m_State = State.Init;

			this.m_Parent = parent;
			this.m_Animators = animators;
			this.m_PlayStateName = playStateName;
			this.m_BaseStateName = baseStateName;
			this.m_LayerIndex = layerIndex;
			this.m_IsLoop = isLoop;
			this.m_PlayTime = playTime;
			this.m_DelayTime = delayTime;
			this.m_FadeTime = fadeTime;
			this.m_FadeTimeForBaseState = fadeTimeForBaseState;
			this.m_NormalizedTime = normalizedTime;
			this.m_Key = key;

			if(isLoop)
			{
				// The coroutine runs on the controller, not on this plain class, so stopping it
				// goes through m_Parent.
				this.m_CoroutineStop = parent.StartCoroutine(this.CoPlayAnimation(playStateName, layerIndex, playTime, delayTime, normalizedTime));
			}
			else
			{
				this.m_CoroutineStop = parent.StartCoroutine(this.CoOncePlayAnimation(playStateName, layerIndex, delayTime, normalizedTime));
			}
		}

		private IEnumerator CoPlayAnimation(string state, int layerIndex, float playTime, float delayTime = 0, float normalizedTime = 0)
		{
			m_State = State.Wait;
			yield return new WaitForSeconds(delayTime);
			m_State = State.PlayLoop;

			yield return null; // NOTE:最低は1フレーム待たないと毎フレーム実行されて繰り返しになる

			PlayAnimation(state, layerIndex, normalizedTime);

			yield return new WaitForSeconds(playTime);

			// Reached after playTime seconds of play; sets End and fades back to m_BaseStateName.
			// For example, delayTime 1 and playTime 3 return to the base state about 4 seconds
			// after Init.
			StopAnimation();

			yield return null;
		}

		private IEnumerator CoOncePlayAnimation(string state, int layerIndex, float delayTime = 0, float normalizedTime = 0)
		{
			m_State = State.Wait;
			yield return new WaitForSeconds(delayTime);
			m_State = State.OncePlay;

			yield return null; // NOTE:最低は1フレーム待たないと毎フレーム実行されて繰り返しになる

			// No return to the base state follows, so a one-shot entry stays in OncePlay and never
			// reaches End here.
			PlayAnimation(state, layerIndex, normalizedTime);

			yield return null;
		}

		public void PlayAnimation(string state, int layerIndex, float normalizedTime = 0)
		{
			for( int i=0; i<this.m_Animators.Length; i++)
			{
				// Starts state at normalizedTime (0 = beginning) with an m_FadeTime transition, on
				// every animator in the group.
				this.m_Animators[i].CrossFade(state, this.m_FadeTime, layerIndex, normalizedTime);
			}
		}

		public void StopAnimation()
		{
			// Once End is set, Add and StopAnimationCoroutine no longer call StopCoroutine for
			// this entry.
			m_State = State.End;

			for( int i=0; i<this.m_Animators.Length; i++)
			{
				this.m_Animators[i].CrossFade(this.m_BaseStateName, this.m_FadeTimeForBaseState, this.m_LayerIndex);
			}
		}
	}

	private Dictionary<int, AdvAnimationData> m_AnimationDataTable = new Dictionary<int, AdvAnimationData>();
	private List<AdvAnimationData> m_AnimationDataList =  new List<AdvAnimationData>();

	public void SetAnimationData(Animator[] animators, string playStateName, string baseStateName, int layerIndex, bool isLoop, float playTime, float delayTime, float fadeTime, float fadeTimeForBaseState, float normalizedTime)
	{
		AdvAnimationData data = new AdvAnimationData();
		// The layer index is passed again as the key, so a second call for the same layer replaces
		// the first entry in the table.
		data.Init(this, animators, playStateName, baseStateName, layerIndex, isLoop, playTime, delayTime, fadeTime, fadeTimeForBaseState, normalizedTime, layerIndex);

		Add(data);
	}

	private void Add(AdvAnimationData data)
	{
		if(m_AnimationDataTable.ContainsKey(data.m_Key))
		{
			// On replacement the list keeps the old entry; the old coroutine is stopped here.
			AdvAnimationData oldData = m_AnimationDataTable[data.m_Key];
			if(oldData.m_State != AdvAnimationData.State.End)
			{
				oldData.m_Parent.StopCoroutine(oldData.m_CoroutineStop);
			}
			m_AnimationDataTable[data.m_Key] = data;
		}
		else
		{
			m_AnimationDataTable.Add(data.m_Key, data);
			// The list grows only when a key is new, so it keeps the first entry created for each
			// layer.
			m_AnimationDataList.Add(data);
		}
	}

	public void StopAnimationCoroutine(int layerIndex)// NOTE:レイヤーIDはキーになるのでBodyの0とFacialの1があり、animation切り替えでは使う可能性がある
	{
		if(m_AnimationDataTable.ContainsKey(layerIndex))
		{
			// キーで取得
			if(m_AnimationDataTable[layerIndex].m_State != AdvAnimationData.State.End)
			{
				// 再生だった場合は
				m_AnimationDataTable[layerIndex].m_Parent.StopCoroutine(m_AnimationDataTable[layerIndex].m_CoroutineStop);
				// Fades the layer back to its base state straight away, instead of waiting out the
				// play time.
				m_AnimationDataTable[layerIndex].StopAnimation();
			}
		}
	}

	public void PlayForciblyAnimation(int layerIndex)
	{
		if(m_AnimationDataTable.ContainsKey(layerIndex))
		{
			// キーで取得
			AdvAnimationData data = m_AnimationDataTable[layerIndex];
			// Only entries still waiting or looping qualify; OncePlay and End entries are left
			// alone.
			if(data.m_State == AdvAnimationData.State.Wait || data.m_State == AdvAnimationData.State.PlayLoop || data.m_State == AdvAnimationData.State.Init)
			{
				// 待機中なら
				data.m_State = AdvAnimationData.State.End;
				data.m_Parent.StopCoroutine(data.m_CoroutineStop);
				// If no base state is set, the play state is shown at once; otherwise the entry
				// jumps straight to the base state it would have ended in.
				if(string.IsNullOrEmpty(data.m_BaseStateName))
				{
					data.PlayAnimation(data.m_PlayStateName, data.m_LayerIndex, data.m_NormalizedTime);// 待機に移行する状態で即再生
				}
				else
				{
					data.PlayAnimation(data.m_BaseStateName, data.m_LayerIndex, data.m_NormalizedTime);// 待機に移行する状態で即再生
				}
			}
		}
	}

	//--------------------------------------------

	void OnDestory()
	{
		StopAllCoroutines();
		m_AnimationDataList.Clear();
		m_AnimationDataTable.Clear();
	}
}
