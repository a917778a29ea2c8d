/*
 * Plays the scenarios that claimed presents carry, over the system menu. The start hooks shut
 * input through m_OperateCanvasGroup and fade out the BGM and the screen. They then clear the fade
 * once the first scenario has begun. After the manager shuts down, the fade is set opaque at once
 * and the home BGM starts. The screen then fades back in before input returns. No menu is changed
 * by these hooks.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Plays the scenarios that claimed presents carry (queued with SetScenarioName) over the system
/// menu, with the same fades, music and menu blocking as the contents starter.
/// </summary>
public class AdvSceneStarter_HomeScene_SystemMenu_Present : AdvSceneStarter
{
	/// <summary>
	/// インスタンスフィールド
	/// </summary>
	private static AdvSceneStarter_HomeScene_SystemMenu_Present m_Instance;

	[SerializeField] private Image m_SceneFade;

	[SerializeField] private CanvasGroup m_OperateCanvasGroup;	// 操作用CanvasGroup

	/// <summary>
	/// インスタンス取得メソッド
	/// </summary>
	public static AdvSceneStarter_HomeScene_SystemMenu_Present GetInstance()
	{
		if( m_Instance == null ) {
			m_Instance = (AdvSceneStarter_HomeScene_SystemMenu_Present)FindObjectOfType( typeof( AdvSceneStarter_HomeScene_SystemMenu_Present ) ) ;
			if( m_Instance == null ) {
				Debug.Log( typeof( AdvSceneStarter_HomeScene_SystemMenu_Present ) + "存在しない" ) ;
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
		// A second instance removes only this component, keeping the first as the one GetInstance
		// returns.
		Destroy( this ) ;
		return false;
	}

	private void Awake()
	{
		CheckInstance();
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
		// Waits 0.1 s past the 0.5 s cross-fade, so the screen is fully covered before the
		// scenario starts.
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
		Lib.AudioManager.PlayBGM(SoundDataName.Home_BGM_CueSheetName,SoundDataName.Home_BGM_No02,true);

		// シーンフェード
		float fadeTime = 0.5f;
		m_SceneFade.CrossFadeAlpha(0.0f, fadeTime, false);
		// Input comes back only after this wait, once the fade-in is done.
		yield return new WaitForSeconds(fadeTime + 0.1f);

		// 操作可能状態
		m_OperateCanvasGroup.interactable = true;
		m_OperateCanvasGroup.blocksRaycasts = true;

		yield return null;
	}
}
