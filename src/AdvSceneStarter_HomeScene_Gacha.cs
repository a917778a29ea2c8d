/*
 * Plays the queued scenarios over the gacha screen and pauses that screen's preview coroutine
 * meanwhile. CoroutineManager names the MonoBehaviour that runs the preview, CoroutineResult holds
 * the running preview, and CoroutineMethod holds a fresh enumerator to run afterwards. The start
 * hook stops the running preview and fades out. The end hooks restart the unit's motion, start the
 * stored enumerator on CoroutineManager and fade back in. Input through m_OperateCanvasGroup stays
 * off from the first hook to the last.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Plays the queued scenarios after a gacha result closes. While they play, the gacha screen's
/// costume preview loop (the coroutine last stored in CoroutineResult) is stopped; afterwards the
/// preview starts again from CoroutineMethod and the unit's motion restarts.
/// </summary>
public class AdvSceneStarter_HomeScene_Gacha : AdvSceneStarter
{
	/// <summary>
	/// インスタンスフィールド
	/// </summary>
	private static AdvSceneStarter_HomeScene_Gacha m_Instance;

	[SerializeField] private Image m_SceneFade;

	[SerializeField] private CanvasGroup m_OperateCanvasGroup;	// 操作用CanvasGroup

	[SerializeField] private GameObject m_Unit;	// アイドル

	private HomeScene_Gacha m_CoroutineManager;	// プレビューを動かすガチャ画面
	private IEnumerator m_CoroutineMethod;		// ADV後に動かすプレビュー
	private Coroutine m_CoroutineResult;		// 動いているプレビュー

	/// <summary>
	/// インスタンス取得メソッド
	/// </summary>
	public static AdvSceneStarter_HomeScene_Gacha GetInstance()
	{
		if( m_Instance == null ) {
			m_Instance = (AdvSceneStarter_HomeScene_Gacha)FindObjectOfType( typeof( AdvSceneStarter_HomeScene_Gacha ) ) ;
			if( m_Instance == null ) {
				Debug.Log( typeof( AdvSceneStarter_HomeScene_Gacha ) + "存在しない" ) ;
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
		// Only the duplicate component is destroyed, not its GameObject.
		Destroy( this ) ;
		return false;
	}

	private void Awake()
	{
		CheckInstance();
	}

	public GameObject Unit {
		set { m_Unit = value; }
	}

	public HomeScene_Gacha CoroutineManager {
		set { m_CoroutineManager = value; }
	}

	public IEnumerator CoroutineMethod {
		set { m_CoroutineMethod = value; }
	}

	public Coroutine CoroutineResult {
		get { return m_CoroutineResult; }
		set { m_CoroutineResult = value; }
	}

	protected override IEnumerator CoBegin_StartAdvSystem()
	{
		// 操作禁止
		m_OperateCanvasGroup.interactable = false;
		m_OperateCanvasGroup.blocksRaycasts = false;
		yield return StartCoroutine(base.CoBegin_StartAdvSystem());

		// プレビューを止める
		if (m_CoroutineManager != null && m_CoroutineResult != null) {
			// A Coroutine handle has to be stopped on the MonoBehaviour that started it, so this
			// goes through CoroutineManager. With either field unset, nothing is stopped.
			m_CoroutineManager.StopCoroutine(m_CoroutineResult);
			m_CoroutineResult = null;
		}

		// シーンフェード
		float fadeTime = 0.5f;
		m_SceneFade.CrossFadeAlpha(1.0f, fadeTime, false);
		yield return new WaitForSeconds(fadeTime + 0.1f);

		yield return null;
	}

	protected override IEnumerator CoEnd_StartAdvSystem()
	{
		yield return StartCoroutine(base.CoEnd_StartAdvSystem());

		// シーンフェード
		m_SceneFade.CrossFadeAlpha(0.0f, 0.0f, false);
		// The zero-time cross-fade clears the fade at once; this hook runs after the first
		// scenario's load has begun.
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

		// ユニット
		m_Unit.GetComponent<PlayerModelManager>().Restart();

		// プレビューを再開する（一度動かしたコルーチンは使えないので手放す）
		if (m_CoroutineManager != null && m_CoroutineMethod != null) {
			// The preview restarts only if a method was given since the last run. The field is
			// cleared right after, so the next run restarts the preview only if CoroutineMethod is
			// set again; the new handle is kept so that run can stop it.
			m_CoroutineResult = m_CoroutineManager.StartCoroutine(m_CoroutineMethod);
			m_CoroutineMethod = null;
		}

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
