/*
 * Drives a talking flag on an animator from a queue of speaking intervals. CoLoadCsvFiles loads a
 * grid, CoInit turns its rows (or the dummy list) into a queue of start/end pairs, and Update_Once
 * binds an Animator and its MainState behaviour. After that, Update copies elapsed and total time
 * from MainState each frame and sets MainState's talking flag. The calls must come in order:
 * CoInit reads m_Grid unless dummy data is used, and Update_Once does nothing until CoInit has
 * reached the Update_Once state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;



public class LiveLipSyncMotionControlManager : MonoBehaviour
{
	// 口パク用のデータセット
	[System.Serializable]
	public class LipSysncData
	{
		/// <summary>
		/// Times are compared with MainState's elapsed and total time. CoInit divides a row's
		/// values by 60 when its IsTimeCount cell is false, so 300 is stored as 5.
		/// </summary>
		public float	m_StartTime;
		public float	m_EndTime;

		// コンストラクタ
		public LipSysncData()
		{
			m_StartTime		= 0.0f;
			m_EndTime		= 0.0f;
		}

		public LipSysncData(float startTime, float endTime)
		{
			m_StartTime		= startTime;
			m_EndTime		= endTime;
		}
	}

	enum State
	{
		Init,
		Update_Once,
		Update,
		End,
	}

	/// <summary>
	/// Shared instance, set by Awake through CheckInstance or found lazily by GetInstance.
	/// </summary>
	static private LiveLipSyncMotionControlManager	m_Instance;
	private Animator m_Animator;

	private RuntimeAnimatorController nowAnimController;

	private MainState m_MainState;

	private float	m_CurrentTime;
	private float	m_TotalTime;

	private bool	ChsngeSilenceState;
	private bool	ChangeLipSyncState;

	// ダミーデータ
	public bool m_UseDummy;
	private List<LipSysncData> m_DummyList = new List<LipSysncData>()
	{
		new LipSysncData{m_StartTime	=	5.0f	,	m_EndTime	=	10.0f},
		new LipSysncData{m_StartTime	=	15.0f	,	m_EndTime	=	20.0f},
		new LipSysncData{m_StartTime	=	25.0f	,	m_EndTime	=	30.0f},
		new LipSysncData{m_StartTime	=	35.0f	,	m_EndTime	=	40.0f},
		new LipSysncData{m_StartTime	=	45.0f	,	m_EndTime	=	50.0f},
		new LipSysncData{m_StartTime	=	55.0f	,	m_EndTime	=	60.0f},
		new LipSysncData{m_StartTime	=	65.0f	,	m_EndTime	=	70.0f},
		new LipSysncData{m_StartTime	=	75.0f	,	m_EndTime	=	80.0f},
		new LipSysncData{m_StartTime	=	85.0f	,	m_EndTime	=	90.0f},
		new LipSysncData{m_StartTime	=	95.0f	,	m_EndTime	=	100.0f},
		new LipSysncData{m_StartTime	=	105.0f	,	m_EndTime	=	110.0f},
		new LipSysncData{m_StartTime	=	115.0f	,	m_EndTime	=	120.0f},
		new LipSysncData{m_StartTime	=	125.0f	,	m_EndTime	=	130.0f},
		new LipSysncData{m_StartTime	=	135.0f	,	m_EndTime	=	140.0f},
		new LipSysncData{m_StartTime	=	145.0f	,	m_EndTime	=	150.0f},
		new LipSysncData{m_StartTime	=	155.0f	,	m_EndTime	=	160.0f},
		new LipSysncData{m_StartTime	=	165.0f	,	m_EndTime	=	170.0f},
		new LipSysncData{m_StartTime	=	175.0f	,	m_EndTime	=	180.0f},
		new LipSysncData{m_StartTime	=	185.0f	,	m_EndTime	=	190.0f},
		new LipSysncData{m_StartTime	=	195.0f	,	m_EndTime	=	200.0f},
		new LipSysncData{m_StartTime	=	205.0f	,	m_EndTime	=	210.0f},
		new LipSysncData{m_StartTime	=	215.0f	,	m_EndTime	=	220.0f},
		new LipSysncData{m_StartTime	=	225.0f	,	m_EndTime	=	230.0f},
		new LipSysncData{m_StartTime	=	235.0f	,	m_EndTime	=	240.0f},
		new LipSysncData{m_StartTime	=	245.0f	,	m_EndTime	=	250.0f},
		new LipSysncData{m_StartTime	=	255.0f	,	m_EndTime	=	260.0f},
		new LipSysncData{m_StartTime	=	265.0f	,	m_EndTime	=	270.0f},
		new LipSysncData{m_StartTime	=	275.0f	,	m_EndTime	=	280.0f},
		new LipSysncData{m_StartTime	=	285.0f	,	m_EndTime	=	290.0f},
		new LipSysncData{m_StartTime	=	295.0f	,	m_EndTime	=	300.0f},
	};

	// CSVから持ってきたデータ
	private	List<LipSysncData> m_QueueDataList	= new List<LipSysncData>();

	// 現在のセット
	private LipSysncData m_CurrentData = new LipSysncData();

	// 処理状態
	private State	m_state = State.End;

	// CSVファイルの格納
	private AdvGrid		m_Grid;


	// コンストラクタ
	public LiveLipSyncMotionControlManager()
	{
	}

	#region Confirm

	// インスタンス取得
	public static LiveLipSyncMotionControlManager GetInstance()
	{
		// When no instance is registered, the scene is searched. If none is found, the problem is
		// logged and the editor is paused, and null is returned.
		if (m_Instance == null) 
		{
			// LiveLipSyncMotionControlManagerがない場合は、進行が止まる
			m_Instance = (LiveLipSyncMotionControlManager)FindObjectOfType(typeof(LiveLipSyncMotionControlManager));
			if (m_Instance == null) {
				Debug.Log(typeof(LiveLipSyncMotionControlManager) + "存在しない");
				Debug.Break();
			}

		}
		return m_Instance;
	}

	// インスタンスチェック
	private bool CheckInstance()
	{
		if( m_Instance == null )
		{
			m_Instance = this;
			return true;
		}
		else if (m_Instance == this)
		{
			return true;
		}

		// A second component removes itself, leaving the first one registered. Only the component
		// is destroyed, not its GameObject.
		Destroy(this);
		return false;
	}

	void Awake ()
	{
		CheckInstance();
	}

	/// <summary>
	/// Becomes true once Update_Once has bound an animator.
	/// </summary>
	public bool Once 
	{
		get {
			if(m_Animator == null) return false;

			return true;
		}
	}

	#endregion

	#region Init

	// 初期化
	public IEnumerator CoInit()
	{
		// 初期化
		// 処理が終わるまで時間がかかるため、あらかじめ状態を設定しておく
		if( m_state != State.End ) yield break;

		// The state is set before the first yield, so a second CoInit call made while this one
		// runs leaves at once.
		m_state = State.Init;

		yield return null;

		// The dummy list is used only when m_UseDummy is set and the list is non-empty. It is
		// assigned by reference, so ChangeCurrentData's RemoveAt consumes the dummy list itself.
		if(m_DummyList.Count >0 && m_UseDummy){
			m_QueueDataList = m_DummyList;
		}else{
			List<LipSysncData> tempList = new List<LipSysncData> ();
			foreach (var row in this.m_Grid.Rows) {
				// The first four rows (index 0 to 3) and empty rows produce no interval.
				if (row.RowIndex == 0 || row.RowIndex == 1 || row.RowIndex == 2 || row.RowIndex == 3) {
				} else {
					if (row.IsEmpty) {
					} else {
						// The second argument is passed as the default value, so a row without
						// these cells gives IsTimeCount true and a time of 0.
						bool isTimeCount	= row.ParseCell<bool> ("IsTimeCount", true);
						float startTime		= row.ParseCell<float> ("StartTime", 0);
						float endTime		= row.ParseCell<float> ("EndTime", 0);
						if (isTimeCount == false) {
							startTime	/= 60;
							endTime		/= 60;
						}
						tempList.Add (new LipSysncData (startTime,endTime));
						// Yields one frame per parsed row, which spreads a long table over several
						// frames.
						yield return null;
					}
				}
			}
			m_QueueDataList = new List<LipSysncData>(tempList);
		}

		yield return null;

		// Moving to this state is what lets Update_Once bind an animator.
		m_state = State.Update_Once;
	}

	#endregion

	#region SequenceAssetLoad

	// データオブジェクト用のロード関数
	public IEnumerator CoLoadCsvFiles( string filePath )
	{
		// With local data, the whole path is loaded from Resources. Otherwise the directory names
		// the bundle and the extension-less name is the file, so "/live/lip.csv" gives bundle
		// "live" and file "lip" once the leading slash is stripped.
		bool advUseLocalData = DebugManager.UseLocalData();
		Lib.FileWork file = null;
		if( !advUseLocalData )
		{
			string assetBundleName	= Path.GetDirectoryName(filePath);
			string fileName		= Path.GetFileNameWithoutExtension(filePath);

			if( assetBundleName[0]=='/' ) assetBundleName = assetBundleName.Substring(1);
			file = Lib.FileManager.Load( assetBundleName, fileName, Lib.AssetFileType.Csv );
		}
		else
		{
			file = Lib.FileManager.Load( filePath, Lib.AssetFileType.Csv, Lib.AssetFileStrageType.Resources );
		}
		

		// Polls once per frame until loading finishes. On a load error, m_Grid is left as it was.
		while(!file.IsLoadEnd())
		{
			yield return null;
		}
		if(!file.IsLoadError())
		{
			m_Grid = file.Csv;
		}

		yield return null;
	}

	#endregion

	#region Update

	public void Update_Once( Animator animator )
	{
		if(m_state != State.Update_Once) return;
		if(animator == null) return;
		// Binding happens only once: later calls return while an animator is held.
		if( m_Animator != null) return;

		m_Animator = animator;
		m_MainState = m_Animator.GetBehaviour<MainState>();

		ChangeCurrentData();

		m_state	= State.Update;
	}

	private void Clear()
	{
		m_state			= State.End;
		m_Animator		= null;
		m_CurrentData	= null;
		m_CurrentTime	= 0.0f;
		m_Grid 			= null;

		m_QueueDataList.Clear();
	}

//==============

	private int	CheckCurrentData()
	{
		// Returns -2 for an unusable interval (start not before end, or outside the total length),
		// 1 when it has ended, 0 while the current time is in [start, end), and -1 before it
		// starts. With interval 5–10 and total 60, time 7 gives 0, time 10 gives 1 and time 3
		// gives -1. The initial 0–0 interval gives -2.
		if ((m_CurrentData.m_StartTime >= m_CurrentData.m_EndTime) || (m_CurrentData.m_StartTime >= m_TotalTime) || (m_CurrentData.m_EndTime > m_TotalTime)) {
			return -2;
		}

		// 処理なしか
		if (m_CurrentData.m_EndTime <= m_CurrentTime) {
			return 1;
		}

		if( m_CurrentData.m_StartTime <= m_CurrentTime && m_CurrentData.m_EndTime > m_CurrentTime )
		{
			return 0;
		}

		return -1;
	}
	
	
	private void UpdateData()
	{
		// 現在データの有効チェック
		int ret = CheckCurrentData();

		// After a switch on 1 or -2, the new interval is checked on the next frame, so there is
		// always at least one silent frame between intervals.
		if( ret == 0 ){
			// 現在データが現在の時間のは発話中
			m_MainState.SetChangeStateFlag(true);
		}else if( ret == 1 || ret == -2 ){
			// 現在データが現在の時間より前は発話終了
			// 現在データを切り替える
			ChangeCurrentData();
			// 沈黙 

			m_MainState.SetChangeStateFlag(false);
		}else{
			// 沈黙 

			m_MainState.SetChangeStateFlag(false);
		} 
	}


	private void Update()
	{
		// Runs only after Update_Once has bound an animator and moved to the Update state.
		if((m_Animator == null) || (m_state != State.Update)) return;

		// MainState refreshes these values in its own state callbacks, so they lag by up to one
		// frame.
		m_TotalTime = m_MainState.TotalTime;
		m_CurrentTime = m_MainState.CurrentTime;

		// ぱくぱくデータの更新処理
		Debug.Log("総尺 " + m_TotalTime + " 秒 : " + m_CurrentTime + " 秒経過");
		UpdateData();
	}


	// 現在データを切り替える
	private void ChangeCurrentData()
	{
		// When the queue is empty the finished interval stays current. It keeps returning 1, so
		// the flag stays false.
		if( m_QueueDataList.Count <= 0 ) return;
		if(m_state != State.Update) return;

		// 並んでいるデータで現在データの一番目を切り替える
		m_CurrentData		= m_QueueDataList[0];

		// 新しい現在データを削除
		m_QueueDataList.RemoveAt(0);
	}

	#endregion
}
