/*
 * Plays the queued audition-result scenarios over the home screen, then returns to the home menu.
 * The base class calls the four hooks in this order. First, menu input is shut and the BGM and
 * screen fade out. The fade is then dropped right after the first scenario's load has begun. When
 * the manager shuts down, the fade image is put back fully opaque. Finally the home menu is
 * changed to and faded in before input returns. HomeSceneManager must be set before a start,
 * because every hook uses it without a null check.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Plays the scenarios an audition result brings (queued with SetScenarioName: audition scenes,
/// then rank-up scenes), then goes back to the home menu. Same fades, music and menu blocking
/// as the audition starter.
/// </summary>
public class AdvSceneStarter_HomeScene_AuditionResult : AdvSceneStarter
{
	/// <summary>
	/// インスタンスフィールド
	/// </summary>
	private static AdvSceneStarter_HomeScene_AuditionResult m_Instance;

	[SerializeField] private Image m_SceneFade;

	// ホームシーンマネージャクラス
	private HomeSceneManager m_HomeSceneManager;

	/// <summary>
	/// インスタンス取得メソッド
	/// </summary>
	public static AdvSceneStarter_HomeScene_AuditionResult GetInstance()
	{
		// Lazy lookup: if Awake has not registered an instance, it searches the scene. If none
		// exists, it logs, pauses the editor and still returns null.
		if( m_Instance == null ) {
			m_Instance = (AdvSceneStarter_HomeScene_AuditionResult)FindObjectOfType( typeof( AdvSceneStarter_HomeScene_AuditionResult ) ) ;
			if( m_Instance == null ) {
				Debug.Log( typeof( AdvSceneStarter_HomeScene_AuditionResult ) + "存在しない" ) ;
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
		// A duplicate removes only this component; its GameObject stays, and the first instance
		// remains the one GetInstance returns.
		Destroy( this ) ;
		return false;
	}

	private void Awake()
	{
		CheckInstance();
	}

	public HomeSceneManager HomeSceneManager
	{
		set { m_HomeSceneManager = value; }
	}

	protected override IEnumerator CoBegin_StartAdvSystem()
	{
		// メニュー操作禁止
		m_HomeSceneManager.OperateCanvasGroup.interactable = false;
		// Input is shut before the first yield, so no tap reaches the menu while the fade runs.
		m_HomeSceneManager.OperateCanvasGroup.blocksRaycasts = false;
		yield return StartCoroutine(base.CoBegin_StartAdvSystem());

		float fadeTime = 0.5f;

		// BGMをフェードアウトさせます
		Lib.AudioManager.FadeOutBGM_All(fadeTime);

		// シーンフェード
		m_SceneFade.CrossFadeAlpha(1.0f, fadeTime, false);
		// The extra 0.1 s lets the 0.5 s cross-fade finish before the scenario is started.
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

		// HomeMenuPanelを表示する（結果画面を閉じる）
		m_HomeSceneManager.IsPlaySE_ChangeMenu = false;
		m_HomeSceneManager.ChangeMenu((int)GameId.MenuID.Home);

		// BGMを再生
		Lib.AudioManager.FadeOutBGM_All(0.0f);
		Lib.AudioManager.PlayBGM(SoundDataName.Home_BGM_CueSheetName,SoundDataName.Home_BGM_No02,true);

		// シーンフェード
		float fadeTime = 0.5f;
		m_SceneFade.CrossFadeAlpha(0.0f, fadeTime, false);
		yield return new WaitForSeconds(fadeTime + 0.1f);

		// 操作可能状態
		m_HomeSceneManager.OperateCanvasGroup.interactable = true;
		m_HomeSceneManager.OperateCanvasGroup.blocksRaycasts = true;

		yield return null;
	}
}
