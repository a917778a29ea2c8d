/*
 * Runs tutorial pop-up scenarios through the AdvSystemManager singleton while blocking this
 * screen's own controls. Callers queue names with SetScenarioName and launch them with
 * StartAdvSystem, or pass names directly; every start path does nothing unless the manager is in
 * AdvShutdown. CoStartAdvSystem blocks input, shows the pop-up UI and lets CoStartAdv hand names
 * to the manager in order, each as eight CSV paths. The manager calls back EndAdvSystem, which
 * hides the UI, runs the end callback and restores input, then marks completion and restores any
 * saved message speed once all reading is finished.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using AdvEngine;



public class PopupMessageSystemStarter : MonoBehaviour
{
	private static PopupMessageSystemStarter m_Instance = null;
	//管理UI
	[SerializeField]
	private GameObject m_PopupMessageSystemUIObj = null;

	//入力を邪魔しないように
	[SerializeField]
	private GameObject[] m_AdvSystemFadeObj = null;
	
	//操作UI
	[SerializeField]
	private CanvasGroup m_OperateCanvasGroup = null;

	//基準RectTransform
	[SerializeField]
	private RectTransform m_BaseMessageWindowRect;
	//基準RectTransformからコピーするRectTransform
	[SerializeField]
	private RectTransform[] m_CopyTargetUIRect;


	//進行中のリスト
	private List<string> m_ScenarioPlayList = new List<string>();

	//開始待ちのリスト
	private List<string> m_QueueScenarioList = new List<string>();
	private bool m_IsFinishedAdvSystem;

	private System.Action m_EndSystemDelegate;

	/// <summary>
	/// SetMessageSpeed sets this and the restore clears it, so a saved speed is written back at
	/// most once.
	/// </summary>
	private bool m_IsBuckup;
	private float m_BackupMessageSpeed;

	#region 基本メソッド
	/// <summary>
	/// 自身を返す処理
	/// </summary>
	/// <returns></returns>
	public static PopupMessageSystemStarter GetInstance()
	{

		// Searches the scene only when nothing is cached. If no instance exists, it logs, pauses
		// the editor via Debug.Break and returns null.
		if( m_Instance == null )
		{
			m_Instance = FindObjectOfType(typeof(PopupMessageSystemStarter)) as PopupMessageSystemStarter;
			if( m_Instance == null )
			{
				Debug.Log( typeof(PopupMessageSystemStarter) + "存在しない" );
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
		else
		{
			if( m_Instance == this )
			{
				return true;
			}
		}
		// For a second instance, this removes only the component, not its GameObject, and the
		// first instance stays cached.
		Destroy( this );
		return false;
	}

	// Use this for initialization
	void Awake () 
	{
		CheckInstance();
	}
	
	private void Test()
	{
		PopupMessageSystemStarter.GetInstance().SetPositionForMessageWindow(Vector3.zero);  

		PopupMessageSystemStarter.GetInstance().StartAdvSystem("dummy");
	}

	//強制Anchor設定
	public void SetPositionForBaseRect(Vector3 pos)
	{
		// Moves the base rect only when both anchors lie strictly inside 0..1 on both axes. For
		// example, anchorMin (0.5,0.5) with anchorMax (0.5,0.5) passes, while a rect stretched to
		// anchorMax.x = 1 is left where it is.
		if( m_BaseMessageWindowRect.anchorMax.x >= 1.0f) { return; }
		if( m_BaseMessageWindowRect.anchorMax.y >= 1.0f) { return; }
		if( m_BaseMessageWindowRect.anchorMin.x <= 0.0f) { return; }
		if( m_BaseMessageWindowRect.anchorMin.y <= 0.0f) { return; }

		m_BaseMessageWindowRect.localPosition = pos;
	}

	//Transformコピー
	public void CopyBaseRectToTargetRects()
	{
		if( null == m_BaseMessageWindowRect ) { return; }
		// Each target gets the base rect's anchors, pivot, position, rotation, scale and size, so
		// every target ends up laid out over the base.
		for( int i = 0 ; i < m_CopyTargetUIRect.Length ; ++i )
		{
			m_CopyTargetUIRect[i].anchorMin = m_BaseMessageWindowRect.anchorMin;
			m_CopyTargetUIRect[i].anchorMax = m_BaseMessageWindowRect.anchorMax;
			m_CopyTargetUIRect[i].pivot = m_BaseMessageWindowRect.pivot;
			m_CopyTargetUIRect[i].localPosition = m_BaseMessageWindowRect.localPosition;
			m_CopyTargetUIRect[i].localRotation = m_BaseMessageWindowRect.localRotation;
			m_CopyTargetUIRect[i].localScale = m_BaseMessageWindowRect.localScale;
			m_CopyTargetUIRect[i].sizeDelta = m_BaseMessageWindowRect.sizeDelta;
		}
	}
	
	#region Propertys

	/// <summary>
	/// True only after CoEndAdvSystem has seen all reading finished and the manager is back in
	/// AdvShutdown.
	/// </summary>
	public bool IsFinishedAdvSystem { get { return m_IsFinishedAdvSystem && AdvSingleton<AdvSystemManager>.GetInstance().State == AdvSystemManager.AdvState.AdvShutdown; } }

	public int StockScenarioNum {  get { return m_QueueScenarioList.Count; } }
	#endregion

	#endregion

	//シナリオを再生する
	public void StartAdvSystem()
	{
		if( AdvSystemManager.AdvState.AdvShutdown != AdvSingleton<AdvSystemManager>.GetInstance().State ){ return;  }
		if( m_QueueScenarioList.Count <= 0 ){ return; }

		// The queue is copied because it is cleared right after this. CoStartAdvSystem keeps the
		// list it receives as the play list, so passing the queue itself would leave nothing to
		// play.
		List<string> target = new List<string>(m_QueueScenarioList);

		StartAdvSystem(target);

		m_QueueScenarioList.Clear();
	}

	//シナリオを再生する
	public void StartAdvSystem( string scenarioName )
	{
		if (AdvSystemManager.AdvState.AdvShutdown != AdvSingleton<AdvSystemManager>.GetInstance().State)
			return;
	
		// リストに格納
		List<string> scenarioList = new List<string>();
		scenarioList.Add(scenarioName);

		StartAdvSystem(scenarioList);
	}

	//シナリオを再生する(複数)
	public void StartAdvSystem( string[] scenarioNames )
	{
		if( AdvSystemManager.AdvState.AdvShutdown != AdvSingleton<AdvSystemManager>.GetInstance().State ){ return;  }
		if( scenarioNames.Length <= 0 ){ return; }

		List<string> scenarioList = new List<string>();
		for( int i = 0 ; i < scenarioNames.Length ; ++i )
		{
			scenarioList.Add(scenarioNames[i]);
		}
		
		StartAdvSystem(scenarioList);
	}

	//シナリオを再生する(複数)
	public void StartAdvSystem( List<string> scenarioNameList )
	{
		if (AdvSystemManager.AdvState.AdvShutdown != AdvSingleton<AdvSystemManager>.GetInstance().State)
			return;

		// The list is kept by reference, not copied, so names are removed from the caller's own
		// list as their scenarios start.
		StartCoroutine(CoStartAdvSystem(scenarioNameList));
		return;
	}

	//Advシステムのスタートコルーチン
	IEnumerator CoStartAdvSystem(List<string> scenarioNameList) 
	{
		m_IsFinishedAdvSystem = false;

		AdvSingleton<AdvSystemManager>.GetInstance().UIManager.SetSystemType(AdvUIManager.SystemType.TutorialPopUp);
		
		// Waits for the begin hook, which in this class blocks input and takes one frame, before
		// showing the UI.
		yield return StartCoroutine(CoBegin_StartAdvSystem());
		
		m_PopupMessageSystemUIObj.SetActive(true);
		for( int i = 0 ; i < m_AdvSystemFadeObj.Length ; ++i )
		{
			m_AdvSystemFadeObj[i].SetActive( true );
		}
		
		if( scenarioNameList.Count > 0 )
		{
			m_ScenarioPlayList = scenarioNameList;
		}
		else
		{
			EndAdvSystem();
		}

		// Registering EndAdvSystem here is how the manager starts the end sequence once reading
		// finishes.
		AdvSingleton<AdvSystemManager>.GetInstance().FinishedReadingRunMethod = EndAdvSystem;

		// This is not awaited: CoStartAdv keeps feeding scenarios while this coroutine goes on to
		// the end hook.
		StartCoroutine(CoStartAdv());
		
		yield return StartCoroutine(CoEnd_StartAdvSystem());
		yield return null;
	}
	
	protected virtual IEnumerator CoBegin_StartAdvSystem()
	{
		m_OperateCanvasGroup.interactable = false;
		m_OperateCanvasGroup.blocksRaycasts = false;
		
		yield return null;
	}
	
	protected virtual IEnumerator CoEnd_StartAdvSystem()
	{
		yield return null;
	}
	
	
	// for delegate
	private void EndAdvSystem()
	{
		StartCoroutine(CoEndAdvSystem());
	}
	
	
	private IEnumerator CoEndAdvSystem()
	{
		yield return StartCoroutine(CoBegin_EndAdvSystem());
		
		m_PopupMessageSystemUIObj.SetActive(false);
		
		for( int i = 0 ; i < m_AdvSystemFadeObj.Length ; ++i )
		{
			m_AdvSystemFadeObj[i].SetActive( false );
		}
		
		yield return StartCoroutine(CoEnd_EndAdvSystem());

		// If reading is not yet all finished, the UI is still hidden and input restored, but the
		// finished flag stays false and the saved speed is not restored.
		if( AdvSingleton<AdvSystemManager>.GetInstance().IsFinishedReadingAll )
		{
			m_IsFinishedAdvSystem = true;
			AdvSingleton<AdvSystemManager>.GetInstance().UIManager.SetSystemType(AdvUIManager.SystemType.Adv);
			
			//元に戻す
			if( m_IsBuckup )
			{
				AdvSingleton<AdvSystemManager>.GetInstance().Option.MessageSpeed = m_BackupMessageSpeed;
				m_IsBuckup = false;
			}
			
		}

		yield return null;
	}
	
	protected virtual IEnumerator CoBegin_EndAdvSystem()
	{
		yield return null;
	}
	
	/// <summary>
	/// An override that skips this body leaves the operate canvas blocked and the end callback
	/// uncalled.
	/// </summary>
	protected virtual IEnumerator CoEnd_EndAdvSystem()
	{
		if( null != m_EndSystemDelegate )
		{
			m_EndSystemDelegate();
		}
		
		m_OperateCanvasGroup.interactable = true;
		m_OperateCanvasGroup.blocksRaycasts = true;
		
		yield return null;
	}
	
	private IEnumerator CoStartAdv() 
	{
		// Polls once a frame. With [A, B]: while the manager is shut down, A starts and the list
		// becomes [B]; when the manager reports IsFinishedAndNextWait, B starts and the list
		// empties, which ends the loop.
		while (m_ScenarioPlayList.Count > 0)
		{ 
			if( AdvSystemManager.AdvState.AdvShutdown == AdvSingleton<AdvSystemManager>.GetInstance().State )
			{
				//----------------------------
				// シナリオの開始
				//----------------------------
				StartCoroutine(AdvSingleton<AdvSystemManager>.GetInstance().CoStartAdv(AdvSystemManager.AdvPlayScene.Other, null, CreatePopUpScenarioPackage(m_ScenarioPlayList[0]),m_ScenarioPlayList[0]));
				m_ScenarioPlayList.RemoveAt(0);
			}

			if( AdvSingleton<AdvSystemManager>.GetInstance().IsFinishedAndNextWait )
			{

				//----------------------------
				// シナリオの開始
				//----------------------------
				StartCoroutine(AdvSingleton<AdvSystemManager>.GetInstance().CoStartAdv(AdvSystemManager.AdvPlayScene.Other, null, CreatePopUpScenarioPackage(m_ScenarioPlayList[0]),m_ScenarioPlayList[0]));
				m_ScenarioPlayList.RemoveAt(0);
			}

			//全部終了
			if (AdvSingleton<AdvSystemManager>.GetInstance().IsFinishedReadingAll)
			{
				// Stops polling once all reading is finished, even if names remain in the play
				// list.
				yield break;
			}
			yield return null;
		}

		yield return null;
	}
	
	#region TutorialDataBuckup
	
	/// <summary>
	/// チュートリアル用データ作成
	/// </summary>
	private List<string> CreatePopUpScenarioPackage(string scenarioName)
	{
		List<string> defaultDataList = new List<string>();
		
		// A null or empty name gives an empty list.
		if (string.IsNullOrEmpty(scenarioName))
		{
			return defaultDataList;
		}
		
		// サーバーデータ上書き分
		// 親フォルダ
		string prefix = "tutorial/scenarios/" + scenarioName + "/" + scenarioName + "_";
		// ToLower applies to the whole prefix, so for "Intro" the first path is
		// tutorial/scenarios/intro/intro_character.csv with local data and
		// tutorial/intro_character.csv otherwise. The eight paths always come in the same order,
		// character through scenario.
		if (!DebugManager.UseLocalData())
		{
			prefix = "tutorial/" + scenarioName + "_";
		}
		string extension = ".csv";
		
		defaultDataList.Add(prefix.ToLower() + "character" + extension);	// キャラ
		defaultDataList.Add(prefix.ToLower() + "monochrome" + extension);	// モノクロ
		defaultDataList.Add(prefix.ToLower() + "layer" + extension);		// レイヤー
		defaultDataList.Add(prefix.ToLower() + "background" + extension);	// 背景
		defaultDataList.Add(prefix.ToLower() + "texture" + extension);		// テクスチャ
		defaultDataList.Add(prefix.ToLower() + "audio" + extension);		// オーディオ
		defaultDataList.Add(prefix.ToLower() + "effect" + extension);		// エフェクト
		defaultDataList.Add(prefix.ToLower() + "scenario" + extension);		// シナリオ
		
		return defaultDataList;
	}
	#endregion
	
	#region Propertys
	/// <summary>
	/// Runs from OnEnable, so disabling and re-enabling this object drops every queued and pending
	/// name.
	/// </summary>
	public virtual void Init()
	{
		m_IsFinishedAdvSystem = false;
		m_ScenarioPlayList.Clear();
		m_QueueScenarioList.Clear();
	}
	
	#endregion

	bool CheckScenarioPlayList()
	{
		if( m_ScenarioPlayList.Count <= 0 ){ return false; }
		
		return true;
	}
	
	#region Setter
	public void SetScenarioName(string scenarioName)
	{
		// Null or empty names are ignored; duplicates are queued as given.
		if( string.IsNullOrEmpty(scenarioName) ){ return; }

		m_QueueScenarioList.Add(scenarioName);
	}
	#endregion

	/// <summary>
	/// MessageWindowの位置セット
	/// </summary>
	public void SetPositionForMessageWindow(Vector3 position)
	{
		AdvSingleton<AdvSystemManager>.GetInstance().UIManager.SetPosForPopUpMessageSystemUI(position);
	}

	public void SetTranslateForMessageWindow( Vector3 translation )
	{
		AdvSingleton<AdvSystemManager>.GetInstance().UIManager.SetTranslateForPopUpMessageSystemUI(translation);
	}

	//最前面へ
	public void SetAsLastSiblingForPopupSystemWindowObj()
	{
		m_PopupMessageSystemUIObj.transform.SetAsLastSibling();
	}

	//Advシステム終了デリゲート
	public void SetEndSystemDelegate(System.Action callback)
	{
		// Replaces any earlier callback; passing null means no callback runs at the end.
		m_EndSystemDelegate = callback;
	}

	//メッセージスピードを変えて再生
	public void SetMessageSpeed( float speed )
	{
		// Saves the current speed before overriding it. A second call before the restore saves the
		// first override speed, so that value is what comes back.
		m_BackupMessageSpeed = AdvSingleton<AdvSystemManager>.GetInstance().Option.MessageSpeed;
		AdvSingleton<AdvSystemManager>.GetInstance().Option.MessageSpeed = speed;
		m_IsBuckup = true;
		
	}

	private void OnEnable()
	{
		Init();
	}
}
