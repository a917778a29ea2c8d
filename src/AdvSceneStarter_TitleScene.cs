/*
 * Runs the title scene's transition effects around the base adventure system's start and end
 * coroutines, using a full-screen fade image and a CanvasGroup that blocks input. Starting
 * disables input, runs the base preparation, then fades the image to opaque; the start's end step
 * clears it at once. Ending sets the image opaque again before the base finish, and input is
 * restored only after that finish. A single instance is kept in a static field, registered in
 * Awake or found by a scene search.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


//【説明】シーンが読み込み、切り替わるまでの演出を制御
public class AdvSceneStarter_TitleScene : AdvSceneStarter
{
	#region シングルトン化
	private static AdvSceneStarter_TitleScene m_Instance;

	/// <summary>
	/// Hides the base class's static accessor; if the scene search finds nothing, it logs, pauses
	/// the editor and returns null.
	/// </summary>
	public static new AdvSceneStarter_TitleScene GetInstance()
	{
		if (m_Instance == null)
		{
			m_Instance = (AdvSceneStarter_TitleScene)FindObjectOfType(typeof(AdvSceneStarter_TitleScene));

			if (m_Instance == null)
			{
				Debug.Log(typeof(AdvSceneStarter_TitleScene) + "存在しない");
				Debug.Break();
			}
		}
		
		return m_Instance;
	}

	/// <summary>
	/// Keeps the first instance to reach Awake; a later duplicate destroys only this component, not
	/// its GameObject.
	/// </summary>
	private bool CheckInstance()
	{
		if (m_Instance == null)
		{
			m_Instance = this;
			return true;
		}

		if (m_Instance == this)
		{
			return true;
		}

		Destroy (this);
		return false;
	}

	void Awake()
	{
		CheckInstance();
	}
	#endregion

	[SerializeField] private Image m_SceneFade;
	[SerializeField] private CanvasGroup m_OperateCanvasGroup; // ユーザー操作を排除するためのcanvasGroup


	protected override IEnumerator CoBegin_StartAdvSystem()
	{
		// 操作を禁止する
		m_OperateCanvasGroup.interactable = false; 
		m_OperateCanvasGroup.blocksRaycasts = false;

		// ノベルシステムの準備処理
		yield return StartCoroutine(base.CoBegin_StartAdvSystem());
		
		// シーンフェード演出（暗転）
		float time = 0.5f;
		m_SceneFade.CrossFadeAlpha (1f, time, false);
		// Waits 0.1 s past the 0.5 s fade, 0.6 s in all, so the screen is fully dark before going
		// on.
		yield return new WaitForSeconds (time + 0.1f);

		yield return null;
	}

	// ノベルシステムの最後の処理
	protected override IEnumerator CoEnd_StartAdvSystem()
	{
		yield return StartCoroutine(base.CoEnd_StartAdvSystem());
		
		// A zero duration makes the fade image transparent at once.
		m_SceneFade.CrossFadeAlpha (0f, 0f, false);
		yield return new WaitForSeconds (0.1f);   
		
		yield return null;
	}
	
	// 復帰するとき
	protected override IEnumerator CoBegin_EndAdvSystem()
	{
		yield return StartCoroutine(base.CoBegin_EndAdvSystem());
		
		// 画面を隠しているImageの透明度を1にします
		m_SceneFade.canvasRenderer.SetAlpha(1f);
		
		yield return null;
	}
	
	// ノベルシステムの最後の処理
	protected override IEnumerator CoEnd_EndAdvSystem()
	{
		// 完了してから行う処理
		yield return StartCoroutine(base.CoEnd_EndAdvSystem());
		
		// 操作を許可する
		m_OperateCanvasGroup.interactable = true; 
		// Input comes back only after the base ending has completed.
		m_OperateCanvasGroup.blocksRaycasts = true;
		
		yield return null;
	}

	public override void Init ()
	{
		// 基底クラスの処理を呼ぶ
		base.Init ();
	}
}
