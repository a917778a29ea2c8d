/*
 * Dungeon subclass of AdvSceneStarter that keeps one instance per scene in a static field, found
 * lazily or claimed in Awake. It wraps each base start and end coroutine with a full-screen fade
 * image. Before start it blocks input on the operation canvas group and fades the image to opaque.
 * At the end of start it clears the image instantly. At the end it covers the screen at once, then
 * fades out once the base end step finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AdvSceneStarter_Dungeon : AdvSceneStarter
{
	// 1シーンに1つしかおけないControllerクラスのシーン内からの生成専用サンプルなので
	//単独でのPrefab化はしないでください。

	private static AdvSceneStarter_Dungeon m_Instance;

	[SerializeField]
	private Image m_SceneFade;

	// Canvasをアクティブに戻したり、非アクティブに落としたりすると、書き換えが発生って無駄
	// カンバス配下の全Graphinicのアルファ値に0を与えれば何も見えなくできる
	[SerializeField]
	private CanvasGroup m_OperateCanvasGroup;

	//---------------------------------------------

	public static AdvSceneStarter_Dungeon GetInstance()
	{
		if (m_Instance == null)
		{
			// Lazy lookup for callers that run before this component's Awake.
			m_Instance = (AdvSceneStarter_Dungeon)FindObjectOfType(typeof(AdvSceneStarter_Dungeon));
			if( m_Instance == null )
			{
				Debug.Log( typeof(AdvSceneStarter_Dungeon) + "存在しない" );
				// Pauses the editor so a missing starter is noticed at once; null is still
				// returned.
				Debug.Break();
			}
		}
		return m_Instance;
	}

	bool CheckInstance()
	{
		if( m_Instance == null )
		{
			m_Instance = this;
			return true;
		}
		else if( m_Instance == this )
		{
			return true;
		}
		// Removes only this component, so a second starter in the scene leaves its GameObject in
		// place.
		Destroy( this );
		return false;
	}

	void Awake()
	{
		CheckInstance();
	}
    
	//---------------------------------------------

	protected override IEnumerator CoBegin_StartAdvSystem()
	{
		m_OperateCanvasGroup.interactable = false;
		m_OperateCanvasGroup.blocksRaycasts = false;

		// The base step runs to completion before the fade begins.
		yield return StartCoroutine( base.CoBegin_StartAdvSystem() );

		float time = 0.5f;
		m_SceneFade.CrossFadeAlpha(1.0f, time, false);
		// Waits 0.1 s beyond the 0.5 s fade so the screen is fully covered before continuing.
		yield return new WaitForSeconds(time+0.1f);

		yield return null;
	}

	protected override IEnumerator CoEnd_StartAdvSystem()
	{
		yield return StartCoroutine( base.CoEnd_StartAdvSystem() );

		// Zero duration makes the image clear at once rather than tween.
		m_SceneFade.CrossFadeAlpha(0.0f, 0.0f, false);
		yield return new WaitForSeconds(0.1f);

		yield return null;
	}

	protected override IEnumerator CoBegin_EndAdvSystem()
	{
		yield return StartCoroutine( base.CoBegin_EndAdvSystem() );
		// Sets canvas renderer alpha directly, covering the screen with no transition.
		m_SceneFade.canvasRenderer.SetAlpha(1.0f);

		yield return null;
	}

	protected override IEnumerator CoEnd_EndAdvSystem()
	{
		yield return StartCoroutine( base.CoEnd_EndAdvSystem() );

		float time = 0.5f;
		m_SceneFade.CrossFadeAlpha(0.0f, time, false);
		yield return new WaitForSeconds(time+0.1f);

		yield return null;
	}

	// inspecter上で色々いじる場合に--------------------

	public override void Init()
	{
		base.Init();
	}
}
