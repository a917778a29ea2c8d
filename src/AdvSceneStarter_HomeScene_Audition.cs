/*
 * Customizes the four AdvSceneStarter coroutine phases to hide the home scene while an adventure
 * sequence runs. On start it blocks home input, fades out the BGM, fades a full-screen image to
 * opaque, then clears the image and hides the idol unit. On end it restores the Home menu and the
 * unit, restarts the home BGM if it was stopped, fades back in, and only then re-enables input.
 * HomeSceneManager and the unit must be assigned before the phases run.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AdvSceneStarter_HomeScene_Audition : AdvSceneStarter
{
	/// <summary>
	/// インスタンスフィールド
	/// </summary>
	private static AdvSceneStarter_HomeScene_Audition m_Instance;

	[SerializeField] private Image m_SceneFade;

	[SerializeField] private GameObject m_Unit;	// アイドル

	private bool m_IsStopHomeBgm;

	// ホームシーンマネージャクラス
	private HomeSceneManager m_HomeSceneManager;

	/// <summary>
	/// インスタンス取得メソッド
	/// </summary>
	/// <returns></returns>
	public static AdvSceneStarter_HomeScene_Audition GetInstance()
	{
		// The instance is found lazily on first request; if no instance exists in the scene, the
		// editor is paused and null is returned.
		if( m_Instance == null ) {
			m_Instance = (AdvSceneStarter_HomeScene_Audition)FindObjectOfType( typeof( AdvSceneStarter_HomeScene_Audition ) ) ;
			if( m_Instance == null ) {
				Debug.Log( typeof( AdvSceneStarter_HomeScene_Audition ) + "存在しない" ) ;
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
		// A duplicate removes only this component, not its GameObject.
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

	public HomeSceneManager HomeSceneManager
	{
		get { return m_HomeSceneManager; }
		set { m_HomeSceneManager = value; }
	}

	protected override IEnumerator CoBegin_StartAdvSystem()
	{
		// Input on the home screen is blocked before the base phase runs, so nothing can be
		// clicked during the fade; HomeSceneManager must already be set here.
		HomeSceneManager.OperateCanvasGroup.interactable = false;
		HomeSceneManager.OperateCanvasGroup.blocksRaycasts = false;
		yield return StartCoroutine(base.CoBegin_StartAdvSystem());

		float fadeTime = 0.5f;

		// BGMをフェードアウトさせます
		m_IsStopHomeBgm = true;
		// The flag records that the home BGM was faded out, so the end phase knows to restart it.
		Lib.AudioManager.FadeOutBGM_All(fadeTime);

		// シーンフェード
		m_SceneFade.CrossFadeAlpha(1.0f, fadeTime, false);
		// Waits 0.6 s, the 0.5 s fade plus 0.1 s, so the screen is fully covered before the next
		// phase.
		yield return new WaitForSeconds(fadeTime + 0.1f);

		yield return null;
	}

	protected override IEnumerator CoEnd_StartAdvSystem()
	{
		yield return StartCoroutine(base.CoEnd_StartAdvSystem());

		// ユニット
		m_Unit.GetComponent<PlayerModelManager>().Restart();
		// The unit is restarted and its renderers are turned off so it is not drawn while the
		// adventure runs.
		m_Unit.GetComponent<PlayerModelManager>().SetRendererEnabled(false,true);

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

		// HomeMenuPanelを表示する
		m_HomeSceneManager.IsPlaySE_ChangeMenu = false;
		// The Home menu is shown without its change sound while the screen is still covered.
		m_HomeSceneManager.ChangeMenu((int)GameId.MenuID.Home);

		// ユニット
		m_Unit.GetComponent<PlayerModelManager>().SetRendererEnabled(true,true);

		// BGMを再生
		if (m_IsStopHomeBgm) {
			// Home_BGM_No02を再生
			Lib.AudioManager.FadeOutBGM_All(0.0f);
			// A zero-length fade clears any BGM left by the adventure before the home track
			// starts.
			Lib.AudioManager.PlayBGM(SoundDataName.Home_BGM_CueSheetName,SoundDataName.Home_BGM_No02,true);

			// 次にAdvSceneStarter_HomeSceneが始まった時にBGMを再生しないようにする
			m_IsStopHomeBgm = false;
		}

		// シーンフェード
		float fadeTime = 0.5f;
		// The screen fades in only after the menu, unit and BGM are restored, so these changes
		// happen while it is still covered.
		m_SceneFade.CrossFadeAlpha(0.0f, fadeTime, false);
		yield return new WaitForSeconds(fadeTime + 0.1f);

		// Input returns only after the 0.6 s fade-in wait.
		HomeSceneManager.OperateCanvasGroup.interactable = true;
		HomeSceneManager.OperateCanvasGroup.blocksRaycasts = true;

		yield return null;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Init()
	{
		base.Init();

		// Clears the flag so that a BGM stop from an earlier run is not carried into the next.
		m_IsStopHomeBgm = false;
	}
}
