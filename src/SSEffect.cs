/*
 * Wraps a SpriteStudio animation as a playable effect. Play resolves the cached animation root and
 * sets play count, clock, pause state and start delay. Update then counts the delay down and, if
 * auto-destroy is on, destroys the object once playback ends. Every other method goes through
 * GetRoot, and fades are tweened with iTween onto the root's opacity.
 */
using UnityEngine;
using System.Collections;

/**
 * SpriteStudioEffect用の処理
 */
public class SSEffect : MonoBehaviour {

	/// <summary>
	/// Normal follows Time.timeScale, UnscaledTime ignores it, and Manual sets the root's
	/// manual-update flag.
	/// </summary>
	public enum UpdateMode {
		Normal,
		UnscaledTime,
		Manual,
	}

	private Script_SpriteStudio_Root	m_Root;
	private bool						m_InitEndFlag = false;

	[SerializeField]
	private UpdateMode					m_UpateMode;
	[SerializeField]
	private float						m_StartDelayTime = 0;
	[SerializeField]
	private bool						m_LoopFlag = false;
	[SerializeField]
	private bool						m_PauseFlag = false;

	/** 破棄系 */
	[Tooltip("再生終了でエフェクト削除")]
	[SerializeField]
	private bool						m_AutoDestroy = true;
	
	/** 初期スケール */
	[SerializeField]
	private float						m_DefaultScale = 0.01f;

	/** 次に掛ける予定のフェードの固定値 */
	[SerializeField]
	private float						m_NextFadeRate = 1;


	/**
	 * Rootクラス取得
	 */
	private Script_SpriteStudio_Root GetRoot() {
		// The prefab must be started by hand before Root exists. A child Root replaces the one on
		// this object, and the last child holding one is used.
		if (m_Root == null) {
			
			Script_SpriteStudio_ControlPrefab controlPrefab = gameObject.GetComponent<Script_SpriteStudio_ControlPrefab>();
			controlPrefab.ManualStart();
			
			m_Root = gameObject.GetComponent<Script_SpriteStudio_Root>();
			
			int childIndex = gameObject.transform.childCount;
			Transform child = null;
			for (int i=0; i < childIndex; i++) {
				child = gameObject.transform.GetChild(i);
				
				Script_SpriteStudio_Root childRoot = child.gameObject.GetComponent<Script_SpriteStudio_Root>();
				if (childRoot != null) {
					m_Root = childRoot;
				}
			}
			m_Root.ManualStart();
		}
		
		
		return m_Root;
	}

	/**
	 * プレイ処理
	 * loopCount ループ回数(0で1回、負数だと無限)
	 */
	public void Play(int loopCount = 0, UpdateMode updateMode = UpdateMode.Normal, float delayTime = 0.0f) {

		// 初期値設定
		transform.localScale = new Vector3(m_DefaultScale, m_DefaultScale, m_DefaultScale);

		// StartCoroutine runs CoPlay up to its first yield at once, so setup is done before Play
		// returns when the root is already available.
		StartCoroutine(CoPlay(loopCount, updateMode, delayTime));
	}
	
	private IEnumerator CoPlay(int loopCount, UpdateMode updateMode, float delayTime) {

		// モデルデータがある場合は、完了を待つように
		while (GetRoot() == null) {
			Debug.Log("Effect Root Wait !!");
			yield return null;
		}

		ObjectExtension.ChangeLayer(gameObject, gameObject.layer);

		m_StartDelayTime = delayTime;

		m_UpateMode = updateMode;
		SetAnimeFrameNo(0);
		int timesPlay = 0;
		// Sets the play count for the root: loopCount 0 gives 1, 2 gives 3, and any negative value
		// gives 0, which marks the effect as looping.
		timesPlay = (loopCount < 0) ? 0 : (loopCount + 1);
		GetRoot().TimesPlay = timesPlay;
		m_LoopFlag = false;
		if (timesPlay <= 0) {
			m_LoopFlag = true;
		}

		SetUpdateMode(updateMode);

		// ポーズ状態に合わせる
		GetRoot().AnimationPause(m_PauseFlag);

		// While paused, playback is not started here; the touch effect pool calls Pause(false) and
		// then Play again.
		if (! m_PauseFlag) {
			GetRoot().AnimationPlay(-1, -1, -1, 0, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
			                     string.Empty, int.MinValue, string.Empty, int.MaxValue);
		}

		// 開始ディレイ時間があるなら、ここで止めておく
		if (0 < m_StartDelayTime) {
			// Playback starts and is then held; Update releases the pause once the delay has run
			// out.
			GetRoot().AnimationPause(true);
		}

		// Until this is set, Update does nothing and CheckPlay reports the effect as playing.
		m_InitEndFlag = true;


		yield return null;
	}

	/**
	 * 再生停止
	 */
	public void Stop() {
		
		GetRoot().AnimationStop();
	}

	/**
	 * 表示の有効で無効か
	 * true : 表示なし
	 */
	public void Hide(bool flag) {

		GetRoot().HideSetForce(0, flag, false);
	}

	public void SetUpdateMode(UpdateMode updateMode) {
		
		switch (updateMode) {

		// Any value outside the enum is treated as Manual.
		default:
		case UpdateMode.Manual:
			// メソッド読んで
			GetRoot().ManualUpdateFlag = true;
			break;
		case UpdateMode.Normal:
			GetRoot().AffectedTimescale = true;
			break;
		case UpdateMode.UnscaledTime:
			GetRoot().AffectedTimescale = false;
			break;
		}
	}

	void Start() {
	}

	void Update() {
		if (! m_InitEndFlag) {
			return;
		}

		// 開始ディレイ時間があるなら、そっち優先
		if (0 < m_StartDelayTime) {
			// The delay runs on the same clock as the animation. For example, a 0.5 s delay in
			// Normal mode never elapses while timeScale is 0.
			if (GetRoot().AffectedTimescale) {
				m_StartDelayTime -= Time.deltaTime;
			}
			else {
				m_StartDelayTime -= Time.unscaledDeltaTime;
			}
			if (m_StartDelayTime <= 0) {
				GetRoot().AnimationPause(false);
				GetRoot().enabled = true;
			}
		}

		// 再生終了なら消す
		if (m_AutoDestroy && ! GetRoot().AnimationCheckPlay()) {
			Destroy(gameObject);
		}
	}

	/**
	 * 初期化
	 */
	public bool InitEndFlag {
		get {
			return m_InitEndFlag;
		}
	}

	/**
	 * 再生中か判定
	 */
	public bool CheckPlay() {
		if (! m_InitEndFlag) {
			return true;
		}

		// ディレイ時間のあるなら、再生中とする
		if (0 < m_StartDelayTime) {
			return true;
		}
		
		return GetRoot().AnimationCheckPlay();
	}

	/**
	 * 自動破棄フラグ
	 */
	public void SetAutoDestroyFlag(bool flag) {
		m_AutoDestroy = flag;
	}

	/**
	 * ループフラグ取得
	 */
	public bool IsLoop() {
		return m_LoopFlag;
	}

	/**
	 * アニメの再生フレーム番号設定
	 * Normal/UnscaledTimeの再生モードじゃないと意味なし
	 */
	public void SetAnimeFrameNo(int frameNo) {
		GetRoot().FrameNo = frameNo;
	}

	/**
	 * アニメの総フレーム取得
	 */
	public int GetAnimeTotalFrame() {
		if (GetRoot() == null) {
			return -1;
		}
		return GetRoot().FrameNoEnd;
	}

	/**
	 * 再生中のポーズが指定可能
	 */
	public void Pause(bool flag) {
		// Stored so that the next CoPlay applies the same pause state.
		m_PauseFlag = flag;
		if (GetRoot() != null) {
			GetRoot().AnimationPause(flag);
		}
	}

	/**
	 * デフォルトスケール値を指定
	 * @param value 0 ～を入れて欲しい
	 */
	public void SetDefaultScale(float value) {
		// Takes effect only at the next Play, which sets all three local scale axes to this value.
		m_DefaultScale = value;
	}

	/**
	 * エンド時のコールバック
	 */
	public void SetEndCallback(Library_SpriteStudio.FunctionCallBackPlayEnd func) {
		GetRoot().FunctionPlayEnd = func;
	}


	/**
	 * フェード
	 * 時がないので戦闘用に、SetFade()を読んだら変更先の割合を失敗してても記録しておき、
	 * 以降は同じなら処理なしを行う。フェード指示の連発対策
	 */
	public void SetFade(float rate, float time) {

		if (GetRoot() == null) {
			return;
		}

		// 以前と同じ
		if (m_NextFadeRate == rate) {
			return;
		}

		// 以前の未知の処理があったら中断
		iTween.Stop(gameObject);

		
		// 時間ゼロなら即設定
		if (time == 0) {
			// An instant set also records m_NextFadeRate, so a later call with the same rate
			// does nothing.
			GetRoot().RateOpacity = rate;
			m_NextFadeRate = rate;
		}
		else {
			// iTween interpolates from the current opacity and calls CoFade by name on each
			// update, so CoFade must keep that name.
			iTween.ValueTo(gameObject, iTween.Hash ( 
				"from", GetRoot().RateOpacity, 
				"to" , rate, 
				"time", time, 
				"onupdate", "CoFade"));
			
			// いったん保存
			m_NextFadeRate = rate;
		}
	}

	private void CoFade(float vale) {
		GetRoot().RateOpacity = vale;
	}

}
