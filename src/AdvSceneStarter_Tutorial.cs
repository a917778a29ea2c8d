/*
 * Tutorial subclass of AdvSceneStarter holding one instance per scene in a static field, which it
 * finds on demand or claims in Awake. Each base start and end coroutine is wrapped with a fade
 * image. Starting disables input on the operation canvas group and fades to opaque. Finishing the
 * start clears the image at once. Ending covers the screen immediately, then fades out after the
 * base end step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AdvSceneStarter_Tutorial : AdvSceneStarter
{
	// 1シーンに1つしかおけないControllerクラスのシーン内からの生成専用サンプルなので
	//単独でのPrefab化はしないでください。

	private static AdvSceneStarter_Tutorial m_Instance;

	[SerializeField]
	private Image m_SceneFade;

	// Canvasをアクティブに戻したり、非アクティブに落としたりすると、書き換えが発生って無駄
	// カンバス配下の全Graphinicのアルファ値に0を与えれば何も見えなくできる
	[SerializeField]
	private CanvasGroup m_OperateCanvasGroup;

	//---------------------------------------------

	public static AdvSceneStarter_Tutorial GetInstance()
	{
		if (m_Instance == null)
		{
			// Found on demand in case a caller runs before Awake has stored the instance.
			m_Instance = (AdvSceneStarter_Tutorial)FindObjectOfType(typeof(AdvSceneStarter_Tutorial));
			if( m_Instance == null )
			{
				Debug.Log( typeof(AdvSceneStarter_Tutorial) + "存在しない" );
				// Pauses the editor when no starter exists in the scene; the method still returns
				// null.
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
		// Destroys this component only, not its GameObject, when another instance already holds
		// the static field.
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

		// Base start work finishes before the fade-in of the cover image.
		yield return StartCoroutine( base.CoBegin_StartAdvSystem() );

		float time = 0.5f;
		m_SceneFade.CrossFadeAlpha(1.0f, time, false);
		// 0.5 s fade plus a 0.1 s margin so the image is opaque before the coroutine returns.
		yield return new WaitForSeconds(time+0.1f);

		yield return null;
	}

	protected override IEnumerator CoEnd_StartAdvSystem()
	{
		yield return StartCoroutine( base.CoEnd_StartAdvSystem() );

		// A zero-second fade clears the image immediately.
		m_SceneFade.CrossFadeAlpha(0.0f, 0.0f, false);
		yield return new WaitForSeconds(0.1f);

		yield return null;
	}

	protected override IEnumerator CoBegin_EndAdvSystem()
	{
		yield return StartCoroutine( base.CoBegin_EndAdvSystem() );
		// Direct alpha set: the screen is covered at once, without a tween.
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
