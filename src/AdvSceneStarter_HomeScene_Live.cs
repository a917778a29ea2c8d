/*
 * Plays the scenarios shown before the first live over the home screen, then opens the live screen
 * in its First mode. The start hooks shut input, fade out the BGM and the screen, and clear the
 * fade once the first scenario has begun. The end hooks put the fade back opaque, start the home
 * BGM, hide every object in the top-UI list and start the live screen with the serialized unit.
 * They then fade in before giving input back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Plays the scenarios shown before the first live, then opens the live screen: the home top UI
/// is hidden and the live screen starts in its first-time mode.
/// </summary>
public class AdvSceneStarter_HomeScene_Live : AdvSceneStarter
{
	/// <summary>
	/// インスタンスフィールド
	/// </summary>
	private static AdvSceneStarter_HomeScene_Live m_Instance;

	[SerializeField] private Image m_SceneFade;

	[SerializeField] private CanvasGroup m_OperateCanvasGroup;	// 操作用CanvasGroup

	[SerializeField] private GameObject m_Unit;	// アイドル

	private List<GameObject> m_TopUI = new List<GameObject>();	// ホームのトップUI

	private HomeScene_Live m_LiveScene;	// ライブ画面

	/// <summary>
	/// インスタンス取得メソッド
	/// </summary>
	public static AdvSceneStarter_HomeScene_Live GetInstance()
	{
		// Found lazily in the scene when Awake has not registered one yet. If none exists, it logs
		// and pauses the editor, then returns null.
		if( m_Instance == null ) {
			m_Instance = (AdvSceneStarter_HomeScene_Live)FindObjectOfType( typeof( AdvSceneStarter_HomeScene_Live ) ) ;
			if( m_Instance == null ) {
				Debug.Log( typeof( AdvSceneStarter_HomeScene_Live ) + "存在しない" ) ;
				Debug.Break() ;
			}
		}
		return m_Instance ;
	}

	/// <summary>
	/// インスタンスチェック
	/// </summary>
	private bool CheckInstance()
	{
		if( m_Instance == null ) {
			m_Instance = this ;
			return true;
		} else if( m_Instance == this ) {
			return true;
		}
		Destroy( this ) ;
		return false;
	}

	private void Awake()
	{
		CheckInstance();
	}

	public void SetTopUI(List<GameObject> topUI)
	{
		// Keeps the caller's list itself, not a copy, so later changes to that list show in the
		// end hook.
		m_TopUI = topUI;
	}

	public void SetLiveScene(HomeScene_Live liveScene)
	{
		m_LiveScene = liveScene;
	}

	protected override IEnumerator CoBegin_StartAdvSystem()
	{
		// メニュー操作禁止
		m_OperateCanvasGroup.interactable = false;
		m_OperateCanvasGroup.blocksRaycasts = false;
		yield return StartCoroutine(base.CoBegin_StartAdvSystem());

		float fadeTime = 0.5f;

		// BGMをフェードアウトさせます
		Lib.AudioManager.FadeOutBGM_All(fadeTime);

		// シーンフェード
		m_SceneFade.CrossFadeAlpha(1.0f, fadeTime, false);
		yield return new WaitForSeconds(fadeTime + 0.1f);

		yield return null;
	}

	protected override IEnumerator CoEnd_StartAdvSystem()
	{
		yield return StartCoroutine(base.CoEnd_StartAdvSystem());

		// シーンフェード
		m_SceneFade.CrossFadeAlpha(0.0f, 0.0f, false);
		yield return new WaitForSeconds(0.1f);

		yield return null;
	}

	protected override IEnumerator CoBegin_EndAdvSystem()
	{
		yield return StartCoroutine(base.CoBegin_EndAdvSystem());

		// 表示準備
		m_SceneFade.canvasRenderer.SetAlpha(1.0f);

		yield return null;
	}

	protected override IEnumerator CoEnd_EndAdvSystem()
	{
		yield return StartCoroutine(base.CoEnd_EndAdvSystem());

		// BGMを再生
		Lib.AudioManager.FadeOutBGM_All(0.0f);
		// Any BGM left from the scenario is faded out with zero time before the home BGM is
		// started.
		Lib.AudioManager.PlayBGM(SoundDataName.Home_BGM_CueSheetName,SoundDataName.Home_BGM_No02,true);

		// ライブ画面を開く
		for (int i = 0; i < m_TopUI.Count; ++i)
		{
			m_TopUI[i].SetActive(false);
		}
		// Without a live screen set, the top UI is still hidden but nothing opens.
		if (m_LiveScene != null)
		{
			m_LiveScene.ManualStart(m_Unit, HomeScene_Live.HomeSceneLiveStartMode.First);
		}
		// The live screen gets one frame under the still-opaque fade before the fade-in starts.
		yield return null;

		// シーンフェード
		float fadeTime = 0.5f;
		m_SceneFade.CrossFadeAlpha(0.0f, fadeTime, false);
		yield return new WaitForSeconds(fadeTime + 0.1f);

		// 操作可能状態
		m_OperateCanvasGroup.interactable = true;
		m_OperateCanvasGroup.blocksRaycasts = true;

		yield return null;
	}
}
