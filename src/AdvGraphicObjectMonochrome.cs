using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ミスモノクロ（3Dモデル）の表示. The model belongs to its AdvGraphicObjectInfoMonochrome,
/// which builds it when the settings load; this object borrows it while shown and gives it back
/// (hidden, unparented) when removed. A draw waits until the model has finished loading, then
/// plays the animations the argument names (Arg6 body, Arg7 mouth, Arg8 face, Arg9 blink).
/// </summary>
public class AdvGraphicObjectMonochrome : AdvGraphicObjectBase
{
	private AdvGraphicObjectInfoMonochrome m_Info;					// 表示中の情報
	private AdvGraphicDrawArgument m_WaitArgument;					// ロード待ちの表示引数
	private AdvAnimationController m_AnimationController;
	private List<int> m_AnimationLayers = new List<int>();		// アニメーションを設定したレイヤー
	private float m_Alpha;

	public override bool IsLoading { get { return m_Info != null && m_Info.IsLoading; } }

	private GameObject Model { get { return (m_Info != null) ? m_Info.MissMonochromeObj : null; } }

	/// <summary>
	/// Jumps every animation still waiting or looping to its end state (the page has ended).
	/// </summary>
	public void PlayForciblyAnimation()
	{
		if (m_AnimationController == null)
		{
			return;
		}
		foreach (int layer in m_AnimationLayers)
		{
			m_AnimationController.PlayForciblyAnimation(layer);
		}
	}

	protected override void OnDraw(AdvGraphicDrawArgument argument)
	{
		AdvGraphicObjectInfoMonochrome info = argument.GraphicObjectInfoMissMonochrome;
		if (info == null)
		{
			return;
		}
		if (info != m_Info)
		{
			OnRemove();
			m_Info = info;
		}
		m_WaitArgument = argument;
		ApplyArgument();
	}

	private void ApplyArgument()
	{
		if (m_WaitArgument == null || IsLoading || Model == null)
		{
			return;
		}
		AdvGraphicDrawArgument argument = m_WaitArgument;
		m_WaitArgument = null;

		// モデルを借りる
		Model.transform.SetParent(transform, false);
		Model.transform.localPosition = Vector3.zero;
		Model.transform.localRotation = Quaternion.identity;
		Model.transform.localScale = m_Info.Scale;
		SetAlpha(m_Alpha);

		// アニメーション
		if (m_AnimationController == null)
		{
			m_AnimationController = gameObject.AddComponent<AdvAnimationController>();
		}
		Animator[] animators = Model.GetComponentsInChildren<Animator>();

		string playStateName = string.Empty;
		AdvUtility.ParseTag(argument.Arg6, (tag, value) =>
		{
			if (tag != "PlayStateName") return false;
			playStateName = value;
			return true;
		});
		SetAnimation(animators, playStateName, argument.NormalAnimBaseStateName, argument.NormalAnimLayerIndex, argument.IsLoopNormalAnim,
			argument.NormalAnimPlayTime, argument.NormalAnimPlayDelayTime, argument.NormalAnimFadeTime, argument.NormalAnimFadeTimeForBaseState);
		SetAnimation(animators, argument.MouthStateName, argument.MouthBaseStateName, m_Info.MouthLayer, argument.IsLoopMouthAnim,
			argument.MouthPlayTime, argument.MouthPlayDelayTime, argument.MouthFadeTime, argument.MouthFadeTimeForBaseState);
		SetAnimation(animators, argument.FacialStateName, argument.FacialBaseStateName, m_Info.FacialLayerLayer, argument.IsLoopFacialAnim,
			argument.FacialPlayTime, argument.FacialPlayDelayTime, argument.FacialFadeTime, argument.FacialFadeTimeForBaseState);
		SetAnimation(animators, argument.BlinkStateName, argument.BlinkBaseStateName, m_Info.BlinkLayer, argument.IsLoopBlinkAnim,
			argument.BlinkStopTime, argument.BlinkDelayTime, argument.BlinkFadeTime, argument.BlinkFadeTimeForBaseState);
	}

	private void SetAnimation(Animator[] animators, string playStateName, string baseStateName, int layerIndex, bool isLoop, float playTime, float delayTime, float fadeTime, float fadeTimeForBaseState)
	{
		if (string.IsNullOrEmpty(playStateName))
		{
			return;
		}
		m_AnimationController.SetAnimationData(animators, playStateName, baseStateName, layerIndex, isLoop, playTime, delayTime, fadeTime, fadeTimeForBaseState, 0f);
		if (!m_AnimationLayers.Contains(layerIndex))
		{
			m_AnimationLayers.Add(layerIndex);
		}
	}

	protected override void SetAlpha(float alpha)
	{
		m_Alpha = alpha;
		if (Model == null || Model.transform.parent != transform)
		{
			return;
		}
		foreach (Renderer renderer in Model.GetComponentsInChildren<Renderer>())
		{
			renderer.enabled = alpha > 0f;
		}
	}

	/// <summary>
	/// Gives the model back hidden and far away, as it was after loading.
	/// </summary>
	protected override void OnRemove()
	{
		if (Model != null && Model.transform.parent == transform)
		{
			foreach (Renderer renderer in Model.GetComponentsInChildren<Renderer>())
			{
				renderer.enabled = false;
			}
			Model.transform.SetParent(null, false);
			Model.transform.position = new Vector3(0, 100, 0);
		}
		m_WaitArgument = null;
	}

	protected override void Update()
	{
		ApplyArgument();
		base.Update();
	}
}
