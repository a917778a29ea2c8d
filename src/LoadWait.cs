/*
 * Shows a reference-counted loading overlay. Only the first CoLoadStart builds it: it sets the
 * view layer, optionally locks input, creates a sprite renderer and attaches either a small loop
 * effect or a full-screen loop plus a progress bar. LoadEnd decrements the count and tears
 * everything down when it reaches zero, so each CoLoadStart needs exactly one matching LoadEnd.
 * CoNextLoadLevel wraps an async scene load in this pair and feeds load progress to the bar
 * through UpdateBar.
 */
using UnityEngine;
using System.Collections;

public class LoadWait : MonoBehaviour
{
	public enum InputType
	{
		Unlock,
		Lock,
	}

	public enum ViewType
	{
		Default,
		FullScreen,
	}
	
	[SerializeField]
	private Camera							m_3DCamera;							// 表示用カメラ

	[SerializeField]
	private GameObject						m_LoadingPrefab_1;					// Loading演出_1
	[SerializeField]
	private GameObject						m_LoadingPrefab_2;					// Loading演出_2
	[SerializeField]
	private GameObject						m_LoadingPrefab_3;					// Loading演出_3
	
	[SerializeField]
	private GameObject						m_SpriteStudioRendererPrefab;		// スプライトスタジオ(3D描画)用のプレファブ
	[SerializeField]
	[Disable]
	private EventSpriteStudioRenderer		m_SpriteStudioRenderer;				// スプライトスタジオ(3D描画)用のクラス
	
	[SerializeField]
	private Canvas							m_Canvas;							// UI表示

	/// <summary>
	/// True from the first CoLoadStart until LoadEnd brings the count to zero; IsLoading reports
	/// it.
	/// </summary>
	private bool							m_LoadingFlag;						// ロード中のフラグ

	private GameObject						m_LoopObject;
	private GameObject						m_BarObject;

	[SerializeField]
	[Disable]
	private InputType						m_InputType;
	[Disable]
	[SerializeField]
	private ViewType						m_ViewType;

	[SerializeField]
	[Disable]
	private int								m_LoadViewCount;			// ロード覧の表示回数

	private static LoadWait m_Instance = null;

	public void Init()
	{

	}

	// ロード開始
	public static IEnumerator CoLoadStart( ViewType type = ViewType.Default, InputType inputType = InputType.Lock )
	{
		LoadWait manager = GetInstance();

		// ロード表示の参照カウントを増やす
		manager.m_LoadViewCount++;

		// 既にロード覧が開かれている時は、何もしない
		if( 1 < manager.m_LoadViewCount )
		{
			// Nested calls return here, so their view and input types are ignored and the first
			// caller's settings stay in force.
			yield break;
		}

		// Viewレイヤーを設定する
		SystemViewLayer.SetSystemViewLayer();

		// ロード表示の種類を設定
		manager.m_ViewType = type;

		// 入力の種類を設定
		manager.m_InputType = inputType;

		// タップガードを有効にするか
		switch( manager.m_InputType )
		{
		case InputType.Unlock: break;
		case InputType.Lock:		SystemInputGuard.SetInputGuard();		break;
		}


		manager.m_LoadingFlag = true;

		// スプライトスタジオを張り付けるオブジェクトの生成
		manager.m_SpriteStudioRenderer = ((GameObject)Instantiate( manager.m_SpriteStudioRendererPrefab )).GetComponent<EventSpriteStudioRenderer>();
		
		// 親オブジェクトを設定
		manager.m_SpriteStudioRenderer.transform.SetParent(manager.transform, false);

		// 初期化
		manager.m_SpriteStudioRenderer.Init( manager.m_3DCamera );

		manager.m_SpriteStudioRenderer.gameObject.GetComponent<Script_SpriteStudio_ManagerDraw>().InstanceCamera = manager.m_3DCamera;

		// ロード演出を張り付ける
		switch( manager.m_ViewType )
		{
		case ViewType.Default:
			manager.m_LoopObject = (GameObject)Instantiate( manager.m_LoadingPrefab_1 );

			// Puts the loop effect 96 and 110 pixels in from the right and bottom edges. With W
			// 640, H 1136 and PixelsToUnits 100, x = 2.24 and y = -4.58. SetParent with false
			// keeps these values as local coordinates under the renderer.
			float x = ( manager.m_SpriteStudioRenderer.W / 2.0f - 96.0f ) / manager.m_SpriteStudioRenderer.PixelsToUnits;
			float y = ( manager.m_SpriteStudioRenderer.H / 2.0f - 110.0f ) / -manager.m_SpriteStudioRenderer.PixelsToUnits;
			manager.m_LoopObject.transform.transform.localPosition = new Vector3( x, y,0 );

			// アタッチ
			manager.m_LoopObject.transform.SetParent( manager.m_SpriteStudioRenderer.transform, false );
			manager.m_LoopObject.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw = manager.m_SpriteStudioRenderer.gameObject.GetComponent<Script_SpriteStudio_ManagerDraw>();

			// 再生処理
			manager.m_LoopObject.GetComponent<SSEffect>().Play(-1,SSEffect.UpdateMode.UnscaledTime,0.0f);
			// 初期化が終わるまで待つ
			{
				// Waiting here means a caller that yields on CoLoadStart resumes only after the
				// effect has initialised.
				SSEffect loopEffect = manager.m_LoopObject.GetComponent<SSEffect>();
				while( !loopEffect.InitEndFlag ) yield return null;
			}
			break;

		case ViewType.FullScreen:
			manager.m_LoopObject = (GameObject)Instantiate( manager.m_LoadingPrefab_2 );
			
			// アタッチ
			manager.m_LoopObject.transform.SetParent( manager.m_SpriteStudioRenderer.transform, false );
			manager.m_LoopObject.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw = manager.m_SpriteStudioRenderer.gameObject.GetComponent<Script_SpriteStudio_ManagerDraw>();
			
			// 再生処理
			manager.m_LoopObject.GetComponent<SSEffect>().Play(-1,SSEffect.UpdateMode.UnscaledTime,0.0f);
			// 初期化が終わるまで待つ
			{
				SSEffect loopEffect = manager.m_LoopObject.GetComponent<SSEffect>();
				while( !loopEffect.InitEndFlag ) yield return null;
			}

			// バー部分のアタッチ
			manager.m_BarObject = (GameObject)Instantiate( manager.m_LoadingPrefab_3 );
			// アタッチ
			manager.m_BarObject.transform.SetParent( manager.m_SpriteStudioRenderer.transform, false );
			manager.m_BarObject.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw = manager.m_SpriteStudioRenderer.gameObject.GetComponent<Script_SpriteStudio_ManagerDraw>();

			// 再生処理
			SSEffect effect = manager.m_BarObject.GetComponent<SSEffect>();
			// The bar is started in manual mode with auto-destroy off, so its frame is driven by
			// UpdateBar.
			effect.Play(-1, SSEffect.UpdateMode.Manual,0.0f);
			effect.SetAutoDestroyFlag(false);
			while( !effect.InitEndFlag ) yield return null;
			break;
		}

		// 1フレーム待つ
		yield return null;
	}

	/// <summary>
	/// タイトルに戻る時のロード
	/// </summary>
	public static void AutoLoad( string sceneName )
	{
		// Runs the full-screen load coroutine on the shared instance.
		GetInstance().StartCoroutine( GetInstance().CoNextLoadLevel( sceneName ) );
	}

	/// <summary>
	/// ロードが終了時 演出を消す　
	/// </summary>
	public static void LoadEnd()
	{
		// ロード表示の参照カウントを下げる
		GetInstance().m_LoadViewCount--;

		// ロード表示がまだ残っている時は消さない
		if( 0 < GetInstance().m_LoadViewCount ) return;

		// 全ロード表示が削除されて入る時は削除する。
		if( GetInstance().m_SpriteStudioRenderer != null )
		{
			// The loop and bar objects are children of the renderer, so they are destroyed with
			// it.
			Destroy( GetInstance().m_SpriteStudioRenderer.gameObject );
		}

		GetInstance().m_BarObject		= null;
		GetInstance().m_LoopObject		= null;
		GetInstance().m_SpriteStudioRenderer = null;

		// 削除したものを回収
		System.GC.Collect();

		// タップガードを切る
		switch( GetInstance().m_InputType )
		{
		case InputType.Unlock:
			break;
		case InputType.Lock:
			SystemInputGuard.ClearInputGuard();
			break;
		}

		// UINView,UIPopLayerのレイヤー変更を解除
		SystemViewLayer.ClearSystemViewLayer();

		GetInstance().m_LoadingFlag = false;
	}


	// ロード中かどうか検証する
	public static bool IsLoading()
	{
		return GetInstance().m_LoadingFlag;
	}


	// Barクラスの更新
	public static void UpdateBar( float rate )
	{
		// Returns when there is no bar, as in the Default view.
		if( GetInstance().m_BarObject == null ) 
		{
			return;
		}

		SSEffect effect = GetInstance().m_BarObject.GetComponent<SSEffect>(); 
		// Maps a 0–1 rate to a frame: with 60 total frames, a rate of 0.5 gives frame 30.
		int frame = (int)( effect.GetAnimeTotalFrame() * rate );
		effect.SetAnimeFrameNo( frame );
	}


	/// <summary>
	/// レベルをロードする時に、演出を出す
	/// </summary>
	public IEnumerator CoNextLoadLevel( string sceneName )
	{
		yield return StartCoroutine( LoadWait.CoLoadStart( LoadWait.ViewType.FullScreen, LoadWait.InputType.Lock ) );

		yield return null;
		System.GC.Collect();

		AsyncOperation operation = Application.LoadLevelAsync( sceneName );
		while( !operation.isDone )
		{
			LoadWait.UpdateBar( operation.progress );
			yield return null;
		}

		// Unused assets are released before the overlay is removed.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		LoadWait.LoadEnd();

		yield return null;
	}


	/// <summary>
	/// Finds and caches the scene's LoadWait; returns null if the scene has none.
	/// </summary>
	private static LoadWait GetInstance()
	{
		if( m_Instance == null ) 
		{
			m_Instance = (LoadWait)FindObjectOfType(typeof(LoadWait));
		}
		return m_Instance;
	}
}
