/*
 * Runs the same fade, BGM and input-lock sequence as the audition starter around an adventure run
 * from the contents screen. It uses its own serialized CanvasGroup instead of a home manager,
 * marks the play scene as Contents, and does not touch the menus or an idol unit.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AdvSceneStarter_HomeScene_Contents : AdvSceneStarter
{
	/// <summary>
	/// インスタンスフィールド
	/// </summary>
	private static AdvSceneStarter_HomeScene_Contents m_Instance;

	[SerializeField] private Image m_SceneFade;

	[SerializeField] private CanvasGroup m_OperateCanvasGroup;	// 操作用CanvasGroup

	private bool m_IsStopHomeBgm;

	/// <summary>
	/// インスタンス取得メソッド
	/// </summary>
	/// <returns></returns>
	public static AdvSceneStarter_HomeScene_Contents GetInstance()
	{
		if( m_Instance == null ) {
			m_Instance = (AdvSceneStarter_HomeScene_Contents)FindObjectOfType( typeof( AdvSceneStarter_HomeScene_Contents ) ) ;
			if( m_Instance == null ) {
				Debug.Log( typeof( AdvSceneStarter_HomeScene_Contents ) + "存在しない" ) ;
				// With no instance in the scene, the editor is paused and null is returned.
				Debug.Break() ;
			}
		}
		return m_Instance ;
	}

	/// <summary>
	/// インスタンスチェック
	/// </summary>
	/// <returns></returns>
	private bool CheckInstance()
	{
		if( m_Instance == null ) {
			m_Instance = this ;
			return true;
		} else if( m_Instance == this ) {
			return true;
		}
		// Only this duplicate component is destroyed; its GameObject stays.
		Destroy( this ) ;
		return false;
	}

	private void Awake()
	{
		CheckInstance();
	}

	protected override IEnumerator CoBegin_StartAdvSystem()
	{
		// Input is locked before the base phase begins and stays locked until the fade-in at the
		// end completes.
		m_OperateCanvasGroup.interactable = false;
		m_OperateCanvasGroup.blocksRaycasts = false;
		yield return StartCoroutine(base.CoBegin_StartAdvSystem());

		// The play scene is set to Contents after the base start phase has finished.
		m_PlayScene = AdvSystemManager.AdvPlayScene.Contents;

		float fadeTime = 0.5f;

		// BGMをフェードアウトさせます
		m_IsStopHomeBgm = true;
		Lib.AudioManager.FadeOutBGM_All(fadeTime);

		// シーンフェード
		m_SceneFade.CrossFadeAlpha(1.0f, fadeTime, false);
		// The wait of fadeTime + 0.1 = 0.6 s lets the fade-out finish before the next phase.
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
		if (m_IsStopHomeBgm) {
			// Home_BGM_No02を再生
			Lib.AudioManager.FadeOutBGM_All(0.0f);
			// Runs only if this starter faded the BGM out, so a run that never stopped it leaves
			// the playing music alone.
			Lib.AudioManager.PlayBGM(SoundDataName.Home_BGM_CueSheetName,SoundDataName.Home_BGM_No02,true);

			// 次にAdvSceneStarter_HomeSceneが始まった時にBGMを再生しないようにする
			m_IsStopHomeBgm = false;
		}

		// シーンフェード
		float fadeTime = 0.5f;
		m_SceneFade.CrossFadeAlpha(0.0f, fadeTime, false);
		yield return new WaitForSeconds(fadeTime + 0.1f);

		// 操作可能状態
		m_OperateCanvasGroup.interactable = true;
		// Input is re-enabled only after the 0.6 s fade-in has finished.
		m_OperateCanvasGroup.blocksRaycasts = true;

		yield return null;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Init()
	{
		base.Init();

		// Resets the BGM flag for a fresh run.
		m_IsStopHomeBgm = false;
	}
}
