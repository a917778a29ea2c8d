/*
 * Runs a rhythm-game scene. It reads a chart text, splits its notes into per-channel lists sorted
 * by time, and then each frame turns the playing BGM's time into a song position. That position
 * turns two note rings, spawns upcoming notes and fails notes left too long. Taps, releases and
 * swipes on the left and right buttons are matched against the pending note of the expected type
 * and graded by timing distance. Each grade then updates combo, tension and damage to the current
 * enemy, which is recreated from a list when it dies. Update runs a small state machine that
 * starts CoInit once, and GameUpdate waits for m_InitEnd, set at the end of CoInit. All timing is
 * in counts, with one bar equal to m_AddCount (10000), shared through m_NowCount and the NoteData
 * lists in m_ChannelList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lib;
using MsgPack;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LiveGameManager : MonoBehaviour
{
	
	// 敵のデータ
	[System.Serializable]
	public class EnemyData_
	{
		public short m_Id;			// 敵のID
		public GameObject m_BasePrefab;	// 当たり判定に使用する敵プレハブ
		public GameObject m_ViewPrefab;	// 表示に使用する敵プレハブ
		public EnemyDatabase.Data m_Database;	// 敵のデータベース

		public FileWork m_ViewPrefabWork;		// 敵のプレハブ
		public string m_FilePath;		// ファイルパス
	}

	// 音楽用ノートデータ
	public class NoteData
	{
		public int		bar_no;					// バーの番号
		public int		channel_no;				// チャンネル番号
		public float	sound_no;				// サウンド番号
		public int		note_no;				// ノートの番号
		public int		note_num;				// ノートの数
		public int		padding;				// 4byte境界にパディングする
		/// <summary>
		/// Chart position in counts, filled in by CoInit as bar_no * 10000 + 10000 * note_no /
		/// note_num.
		/// </summary>
		public double	note_count;				// ノーツのカウント
		/// <summary>
		/// Only set on long-start notes: the note_count of the LongNoteEnd paired with it during
		/// CoInit.
		/// </summary>
		public double	next_note_count;		// 次のノーツのカウント
		/// <summary>
		/// Set once a view object has been spawned for the note and never cleared in this class, so
		/// each note spawns at most once.
		/// </summary>
		public bool		set_flag;				// ノーツを配置しているかどうかのフラグ
		/// <summary>
		/// 0 while pending; a note dropped as Bad or missed keeps 0 but loses its note_object,
		/// which keeps it out of later matching.
		/// </summary>
		public int		end_type;				// 終了タイプ 1=成功
		public GameObject note_object;			// ノートのオブジェクト
	};

	// サウンド番号の種類
	private enum SoundNoType
	{
		None = 0,
		Bgm,					// BGM
		Tap,					// タップ
		/// <summary>
		/// Takes the implicit value 3, the same as SwipeUp, so code that names SwipeTypeStart also
		/// matches up-swipe notes and up-swipe input.
		/// </summary>
		SwipeTypeStart,
		SwipeUp = 3,				// 上スワイプ
		SwipeDown,				// 下スワイプ
		SwipeLeft,				// 左スワイプ
		SwipeRight,				// 右スワイプ
		/// <summary>
		/// Explicitly 6, which is also the value of SwipeRight.
		/// </summary>
		SwipeTypeEnd = 6,
		/// <summary>
		/// LongNoteStart is 7 and LongNoteEnd is 8; two-digit chart values are compared against
		/// these numbers directly.
		/// </summary>
		LongNoteStart,				// ロングノート開始
		LongNoteEnd,				// ロングノート終了
	}

	private enum State
	{
		/// <summary>
		/// Update moves between states with m_State++, so the member order is the flow; inserting a
		/// member shifts every transition after it.
		/// </summary>
		Init,					// 処理初期化
		InitWait,
		GameStart,				// ゲーム開始準備
		StartEffect,			// 開始演出
		Run,					// 処理中
		SkillEffectWait,		// スキル演出
		Result,					// リザルト演出
		DungeonEnd,				// ダンジョン終了
		NextSceneWait,			// 遷移待機
		RestartConfirm,			// リスタート確認表示
	};

	/// <summary>
	/// Set by CheckInstance in Awake, or found lazily by GetInstance.
	/// </summary>
	private static LiveGameManager m_Instance;	// シングルトン
	
	[SerializeField]
	private State m_State;		// ステート

    GUIStyle labelStyle;

	/// <summary>
	/// Split evenly over the playable notes in CoInit, so hitting every note Perfect adds 300 in
	/// total before the clamp to 100.
	/// </summary>
	float m_FullTensionPointBase = 300.0f;	// テンション溜まりきった時の基準点
	/// <summary>
	/// Applied both on a Bad press and when a spawned note passes half a bar without being hit.
	/// </summary>
	float m_BadTensionMinusPoint = -4.0f;	// タイミングミスったらマイナス
	/// <summary>
	/// Multipliers on m_AddTesionBase per grade: Good 0.4, Great 0.7, Perfect 1.0.
	/// </summary>
	float m_GoodPointRate = 0.4f;			// 判定別取得ポイント
	float m_GreatePointRate = 0.7f;
	float m_PerfectPointRate = 1.0f;

	LiveGameData m_LiveGameData;
	UnitStatus m_EnemyStatus;			// 敵のステータス
    GameObject m_Enemy;			    // 敵プレハブ

	List<EnemyData_> m_EnemyList = new List<EnemyData_>();	// 敵のデータ

	/// <summary>
	/// Used until a #BPM line or a passed channel 3 entry replaces it.
	/// </summary>
	double	m_BPM = 130.0;	// BPM

	string	m_Script;			// スクリプトファイル
	/// <summary>
	/// Lines of m_Script after splitting on CR and LF; CRLF text yields empty entries, which the
	/// parser skips.
	/// </summary>
	string[] m_Scripts;			// スクリプト

	/// <summary>
	/// Staging list for parsed notes; emptied once they are spread into m_ChannelList.
	/// </summary>
	List<NoteData> m_MainList = new List<NoteData>();
	/// <summary>
	/// Scratch list for one chart line, so note_num can be filled in after all slots of the line
	/// are counted.
	/// </summary>
	List<NoteData> m_NoteList = new List<NoteData>();
	/// <summary>
	/// Indexed by chart channel number; static fields are initialised before instance fields, so
	/// this gets 30 slots, whose lists are created in Start.
	/// </summary>
	List<NoteData>[] m_ChannelList = new List<NoteData>[m_ChannelMaxNum];

	bool m_InitEnd;

	/// <summary>
	/// Parsed notes on a channel at or above this are dropped when they are spread into
	/// m_ChannelList.
	/// </summary>
	static int m_ChannelMaxNum = 30;					// ノーツチャンネルの最大数
    /// <summary>
    /// Counts per bar; note positions, judgement ranges and m_NowCount all use this scale.
    /// </summary>
    static double m_AddCount = 10000;					// AddCount
	static double m_OneBarDistance = 400;				// 1小節が流れる距離
	/// <summary>
	/// Degrees the two note rings turn per bar; e.g. 2 bars gives 220 degrees.
	/// </summary>
	static double m_RotPerBar = 110.0;					// 1小説にかかる角度
	[SerializeField]
	GameObject m_NoteParentObjectLeft;
	[SerializeField]
	GameObject m_NoteParentObjectRight;
	[SerializeField]
	GameObject m_NotePrefab;
	[SerializeField]
	GameObject m_LiveGameCamera;
	[SerializeField]
	GameObject m_LiveGUICamera;

	/// <summary>
	/// Evaluates to 11 (3 + 8); the only channel drawn on the left ring.
	/// </summary>
	static int m_LeftChannelId = (int)SoundNoType.SwipeUp + 8;		// 左チャンネルID
	/// <summary>
	/// Evaluates to 16 (5 + 11).
	/// </summary>
	static int m_RightChannelId = (int)SoundNoType.SwipeLeft + 11;	// 右チャンネルID

	/// <summary>
	/// 1000 counts, a tenth of a bar; a note farther than this from the press time is not judged.
	/// </summary>
	static double m_BadRange = m_AddCount / 10;			// 判定対象範囲
	/// <summary>
	/// 500 counts; a distance from 500 up to 1000 is Bad, and 500 or less is a hit.
	/// </summary>
	static double m_GoodRange = m_AddCount / 20;		// Good判定範囲
	/// <summary>
	/// 400 counts: Great at or below.
	/// </summary>
	static double m_GreateRange = m_AddCount / 25;		// Greate判定範囲
	/// <summary>
	/// About 333.3 counts: Perfect at or below.
	/// </summary>
	static double m_PerfectRange = m_AddCount / 30;		// Perfect判定範囲

	[SerializeField]
	Sprite	m_NoteSpriteTap;
	[SerializeField]
	Sprite	m_NoteSpriteLongStart;
	[SerializeField]
	Sprite	m_NoteSpriteLongEnd;
	[SerializeField]
	Sprite	m_NoteSpriteSwipeUp;
	[SerializeField]
	Sprite	m_NoteSpriteSwipeDown;
	[SerializeField]
	Sprite	m_NoteSpriteSwipeLeft;
	[SerializeField]
	Sprite	m_NoteSpriteSwipeRight;

	/// <summary>
	/// Trails of hit long-start notes are moved here so they survive the note object's Destroy.
	/// </summary>
	GameObject	m_TraileTmpSpace;				// ロングノートのトレイルの待機場所
	[SerializeField]
	GameObject	m_NotePool;						// ノート余りのプール

	/// <summary>
	/// Hit notes are moved here while their NoteAnimation plays.
	/// </summary>
	GameObject	m_SuccessNotePool;				// 成功時の待避場所

	/// <summary>
	/// Set by a successful long-start hit on that side; a LongNoteEnd on the same side is only
	/// accepted while this is non-null.
	/// </summary>
	NoteData	m_LongNoteStartLeft;			// 左長押し打開始データ
	NoteData	m_LongNoteStartRight;			// 右長押し打開始データ

	[SerializeField]
	GameObject	m_ComboView;
	[SerializeField]
	Text		m_ComboViewText;				// コンボ数表示
	int			m_Combo = 0;					// Combo数
	/// <summary>
	/// Last combo value written to the text, so the text is only rewritten when the combo changes.
	/// </summary>
	int			m_ComboOld = 0;					// Combo数
	int			m_ComboMax = 0;					//　最大コンボ数

	int			m_BadCount = 0;					// BAD
	int			m_GoodCount = 0;				// Good
	int			m_GreateCount = 0;				// Greate
	int			m_PerfectCount = 0;				// Perfect
	int			m_FullNoteCount = 0;			// 全体のノート数

	// ライブオブジェクトの管理
	float		m_AddTesionBase = 0.0f;			// テンションを上げる基礎数値
	[SerializeField]
	Image		m_TensionGaurge;				// テンションゲージ
	/// <summary>
	/// Kept within 0..100 by AddTension; the gauge fill is this divided by 100.
	/// </summary>
	float		m_Tension = 20.0f;				// 現在のテンション

	[SerializeField]
	Canvas		m_Canvas;						// 自分で管理する地味なキャンバス

	[SerializeField]
	GameObject		m_Unit;						// ユニット
	[SerializeField]
	PlayerModelManager	m_PlayerModelManager;	// ユニットのモデルマネージャー
	UnitStatus		m_UnitStatus;				// ユニットのステータス
	MusicGamePlayer	m_Player;					// プレイヤー操作

	BGMData m_BGMData;							// BGMのデータ

	EnemyData_ m_EnemyData;						// 敵のデータ
	int	m_EnemyOrderNum = 0;					// 敵の表示順

	double	m_Beat = 1.0f;						// 1拍

	/// <summary>
	/// Song position in counts; starts at the adjust offset set in CoInit and is advanced only by
	/// GameUpdate.
	/// </summary>
	double	m_NowCount = 0;						// カウント

	/// <summary>
	/// Output latency subtracted from the BGM time; set once when estimation completes.
	/// </summary>
	double	m_EstimatedLatency;					// ディレイ値取得用

	/// <summary>
	/// BGM time of the last accepted update, in the same units as bgmTime, used for the per-frame
	/// delta.
	/// </summary>
	double	m_OldTime;							// 前回のタイム

	Vector2 m_checkVector = new Vector2(0, 0);
	Vector2	m_LeftEnterPos = new Vector2(0, 0);	// 左長押しの開始位置
	Vector2	m_RightEnterPos = new Vector2(0, 0);// 右長押しの開始位置

	/// <summary>
	/// True while paused; stops a second pause popup from opening.
	/// </summary>
	bool	m_Pause;							// ポーズ許可

	MusicGamePauseUIControl	m_pauseUIControl;	// Pause確認用のポップアップ

	[SerializeField]
	GameObject	m_PauseConfirmPrefab;			// Pause確認用のポップアップ
	[SerializeField]
	Canvas		m_SystemCanvas;					// ポップアップ表示用のキャンバス


	// シングルトンを取得
	public static LiveGameManager GetInstance()
	{
		// Looks the component up in the scene on first use; if none exists it logs and pauses the
		// editor, then returns null.
		if (m_Instance == null)
		{
			m_Instance = (LiveGameManager)FindObjectOfType(typeof(LiveGameManager));
			
			if (m_Instance == null)
			{
				Debug.Log( typeof(LiveGameManager) + "存在しない" );
				Debug.Break();
			}
		}
		
		return m_Instance;
	}
	
	private bool CheckInstance()
	{
		if (m_Instance == null)
		{
			m_Instance = this;
			return true;
		}
		else if (m_Instance == this)
		{
			return true;
		}
		
		// Removes only this component, leaving its GameObject in place.
		Destroy(this);
		return false;
	}
	
	
	// Use this for initialization
	void Awake()
	{
		// The return value is ignored; a second manager simply removes itself here.
		CheckInstance();
	}
	
	// Use this for initialization
	void Start()
	{
		// Starting tension 20 shows as a 0.2 fill.
		m_TensionGaurge.fillAmount = m_Tension /100.0f;		// テンションゲージ初期化

		// 一時的にtraileを親子付ける予定地作成
		m_TraileTmpSpace = new GameObject();
		// 成功時ノート
		m_SuccessNotePool = new GameObject();

		// プール初期化
		m_NotePool.gameObject.SetActive(false);
		// Pre-creates 100 note objects under the pool, which was deactivated just above, so they
		// stay hidden until moved onto a ring.
		for (int is_loop = 0; is_loop < 100; is_loop++)
		{
			GameObject tmp_note = (GameObject)Instantiate(m_NotePrefab);
			tmp_note.transform.parent = m_NotePool.transform;
		}


		// These lists must exist before CoInit parses the chart; Update launches CoInit, and Unity
		// runs Start before the first Update.
		for (int count = 0; count < m_ChannelMaxNum; count++)
		{
			m_ChannelList[count] = new List<NoteData>();
		}

		labelStyle = new GUIStyle();
        // Debug label font scales with screen height, e.g. 1080 / 22 = 49 px.
        labelStyle.fontSize = Screen.height / 22;
        labelStyle.normal.textColor = Color.white;

		// CoInit later adds the timing adjust offset to this.
		m_NowCount = 0;
	}
	
	// Update is called once per frame　
	void Update()
	{
		// Each startup state advances one step per frame, so the state moves from Init to Run over
		// four frames; Run then repeats every frame.
		switch (m_State)
		{
		case State.Init:
			// Started only once, since the state leaves Init in the same frame.
			StartCoroutine(CoInit());
			m_State++;
			break;
		case State.InitWait:
			
			m_State++;
			break;
		case State.GameStart:
			
			m_State++;
			break;
		case State.StartEffect:
			
			m_State++;
			break;
		case State.Run:
			// InputUpdate is empty; input arrives through the pointer event handlers below.
			InputUpdate();
            GameUpdate();

			break;
		case State.SkillEffectWait:
			
			break;
		case State.Result:
			
			break;
		case State.DungeonEnd:
			
			// DungeonEnd passes straight to NextSceneWait, where this switch makes no further
			// change.
			m_State++;
			break;
		case State.NextSceneWait:
			
			break;
		case State.RestartConfirm:

			break;
		}
	}
		
	// 初期化
    public IEnumerator CoLoadScriptFiles(string filePath)
    {
		// With local data the whole path is loaded from Resources; otherwise the directory part is
		// used as the asset bundle name and the file name without extension as the asset.
		bool localData = DebugManager.UseLocalData();

		FileWork file	= null;
		if (!localData)
		{
			// 読み込みファイルチェック
			string assetBundleName = Path.GetDirectoryName(filePath);
			string fileName = Path.GetFileNameWithoutExtension(filePath);
			// A leading '/' is stripped so the bundle name is relative.
			if (assetBundleName[0] == '/')
			{
				assetBundleName = assetBundleName.Substring(1);
			}

			file = FileManager.Load(assetBundleName, fileName, AssetFileType.Text, AssetFileStrageType.WWW);
		}
		else
		{
			file = FileManager.Load(filePath, AssetFileType.Text, AssetFileStrageType.Resources);
		}


		// Polls once per frame with no timeout.
		while (!file.IsLoadEnd())
		{
			yield return null;
		}
		
		// On a load error m_Script keeps its previous value.
		if (file.IsLoadError() == false)
		{
			m_Script = file.Text;
		}

		// Binds the SE pack and the BGM file, and waits until binding finishes before registering
		// the "bgm_001" cue sheet.
		AudioManager.BindFile(SoundDataName.LiveGameSEPck.m_InstallPath);

		string path = SoundDataName.SoundInstallPath + "bgm_001.cpk";
		AudioManager.BindFile(path);
		while (AudioManager.IsBinding())
		{
			yield return null;
		}
		AudioManager.AddCueSheet("bgm_001");
		yield return null;
	}

	// 初期化
	public IEnumerator CoInit()
	{
		// Yields one frame before any loading starts.
		yield return null;

		char[] splitChar = new char[] { '\r', '\n' };


		string path_game = "live/blackorwhite/live_game_script_blackorwhite";

		// ゲームデータの読み込みを行います
		yield return StartCoroutine(CoLoadScriptFiles(path_game));


		// The BGM starts before parsing and loading; GameUpdate ignores it until m_InitEnd is set.
		AudioManager.PlayBGM("bgm_001", "Bgm_001_BW");

			// Splitting on both CR and LF leaves empty entries for CRLF text, which the Length
			// check below skips.
			m_Scripts = m_Script.Split(splitChar);

			int	file_size = m_Scripts.Length;
			float	sound_no = 0;
			int		bar_no = 0;
			int		channel_no = 0;

			int	i = 0, j = 0, k = 0;
			string tmp = null;

		for (i = 0; i < file_size; i++)
		{
			string ret = m_Scripts[i];

			if (ret.Length <= 0)
				continue;
			
			// A #BPM line must hold exactly three digits at characters 5-7, e.g. "#BPM 130" gives
			// 130.
			if (0 <= ret.IndexOf("#BPM"))
			{
				tmp = ret.Substring(5, 3);
				m_BPM = int.Parse(tmp);
			}
			else if (ret.IndexOf("#") < 0)
			{
				// Lines without '#' or without ':' are ignored, so comments and headers pass
				// through.
				continue;
			}
			else if (ret.IndexOf(":") < 0)
			{
				continue;
			}
			else
			{
				// Data lines follow "#BBBCC:data": bar at characters 1-3, channel at 4-5, data
				// from 7; e.g. "#00211:..." is bar 2, channel 11.
				tmp = ret.Substring(1, 3);
				bar_no = int.Parse(tmp);

				tmp = ret.Substring(4, 2);
				channel_no = int.Parse(tmp);

				// Channel 2 holds one float for the whole bar, stored as a single note at slot 0
				// of 1.
				if (channel_no == 2)
				{
					NoteData noteData = new NoteData();

					tmp = ret.Remove(0, 7);
					float fval = float.Parse(tmp);

					sound_no = fval;

					noteData.bar_no = bar_no;
					noteData.channel_no = channel_no;
					noteData.sound_no = sound_no;
					noteData.note_no = 0;
					noteData.note_num = 1;
					noteData.note_count = 0;
					m_MainList.Add(noteData);
				}
				else
				{
					m_NoteList.Clear();
					int note_num = 0;
					// Data is read as two-digit slots, and "00" is a rest that still takes a slot;
					// e.g. "01000702" gives notes 1, 7 and 2 at slots 0, 2 and 3, with note_num 4.
					for (j = 7; j < ret.Length; )
					{
						tmp = ret.Substring(j, 2);
						if (channel_no == 3)
						{
							sound_no = int.Parse(tmp);
						}
						else
						{
							sound_no = int.Parse(tmp);
						}

						if (sound_no == 0.0f)
						{
							j += 2;
							note_num++;
							continue;
						}
						else 
						{
							NoteData noteData = new NoteData();
							noteData.bar_no = bar_no;
							noteData.channel_no = channel_no;
							noteData.sound_no = sound_no;
							noteData.note_no = note_num;
							noteData.note_num = 0;
							noteData.note_count = 0;
							m_NoteList.Add(noteData);
							j += 2;
							note_num++;
						}
					}
					// note_num is known only after the whole line is read, so it is filled into
					// this line's notes here before they are staged.
					for (k = 0; k < m_NoteList.Count; k++)
					{
						NoteData noteData = m_NoteList[k];
						noteData.note_num = note_num;
						m_MainList.Add(noteData);
					}
				}
			}
		}

		// Notes on channels at or above m_ChannelMaxNum are dropped here.
		for (i = 0; i < m_MainList.Count; i++)
		{
			NoteData tmp_data = m_MainList[i];
			if (m_ChannelMaxNum <= tmp_data.channel_no)
				continue;
			m_ChannelList[tmp_data.channel_no].Add(tmp_data);
		}
		m_MainList.Clear();

		// 位置が逆なら入れ替える
		//エレメント数を数え、その数の２乗繰り返す
		for (i = 0; i < m_ChannelMaxNum; i++)
		{
			//エレメントの先頭から見ていく
			for (j = 0; j < m_ChannelList[i].Count; j++)
			{
				//減算値として保持しておく
				NoteData tmp_data = m_ChannelList[i][j];

				//見ている箇所より後ろにあるノーツを減算値と順に比べる
				for (k = j + 1; k < m_ChannelList[i].Count; k++)
				{
					//下で書き換えるので、現在値を保持しておく
					NoteData tmp_ndata = m_ChannelList[i][k];

					//減算値の方が大きい場合には位置を入れ替えて、減算値を次回に比べる値に変更する
					if (tmp_ndata.bar_no < tmp_data.bar_no)
					{
						// Swapping and then re-reading tmp_data keeps the smallest (bar_no,
						// note_no) seen so far at slot j, so each channel ends sorted by bar and
						// then slot; GameUpdate's spawn loop relies on this order to stop at the
						// first note outside its window.
						m_ChannelList[i][j] = tmp_ndata;
						m_ChannelList[i][k] = tmp_data;

						tmp_data = m_ChannelList[i][j];
					}
					else if(tmp_ndata.bar_no == tmp_data.bar_no &&
						tmp_ndata.note_no < tmp_data.note_no)
					{
						m_ChannelList[i][j] = tmp_ndata;
						m_ChannelList[i][k] = tmp_data;

						tmp_data = m_ChannelList[i][j];
					}
				}
			}
		}

		// 一行分のカウントを作る
		double	end_count = 0;
		NoteData long_note_start = null;
		for (i = 0; i < m_ChannelMaxNum; i++)
		{
			for (j = 0; j < m_ChannelList[i].Count; j++)
			{
				NoteData tmp_data = m_ChannelList[i][j];

				double startcount = 0;
				// Adds m_AddCount bar_no times, i.e. bar_no * 10000.
				for (int count = 0; count < tmp_data.bar_no; count++)
				{
					startcount += m_AddCount;
				}

				// Adds the slot's fraction of a bar; e.g. bar 2, slot 3 of 4 gives 20000 + 7500 =
				// 27500.
				startcount +=  m_AddCount * tmp_data.note_no / tmp_data.note_num;
				tmp_data.note_count = startcount;

				if (end_count < startcount)
				{
					end_count = startcount;
				}

				// ロング読み取り
				if ((int)SoundNoType.LongNoteStart == (int)tmp_data.sound_no)
				{
					// Remembers the latest long start in traversal order.
					long_note_start = tmp_data;
				}
				if ((int)SoundNoType.LongNoteEnd == (int)tmp_data.sound_no)
				{
					if (long_note_start != null)
					{
						// The next LongNoteEnd in traversal gives its start the end count, which
						// GameUpdate uses for the trail length.
						long_note_start.next_note_count = tmp_data.note_count;
					}
					long_note_start = null;
				}
			}
		}

		// Counts every note on channels 11 and 16, long starts and ends included.
		m_FullNoteCount = 0;
		m_FullNoteCount += m_ChannelList[m_LeftChannelId].Count;
		m_FullNoteCount += m_ChannelList[m_RightChannelId].Count;

		// E.g. 150 notes gives 2.0 tension per note at full rate.
		m_AddTesionBase = m_FullTensionPointBase / m_FullNoteCount;

		m_NowCount = 0;
		// The adjust unit is 1000 counts, centred by subtracting 500: an adjust value of 0 starts
		// the count at -500 and 1 at +500.
		double ajust_size = m_AddCount / 10;
		double ajust_default = ajust_size * 0.5;

		m_NowCount += DebugManager.GetLiveGameAjust() * ajust_size - ajust_default;

		UserData userData = UserData.GetInstance();

		// ゲーム内ユニット
		m_Unit.SetActive(true);
		// Initialised here with the current user stats, and again after server stats may have
		// replaced them.
		m_UnitStatus = m_Unit.GetComponent<UnitStatus>();
		m_UnitStatus.Init(userData.AtkExpBoostedParam(), userData.DefExpBoostedParam(), userData.HpExpBoostedParam());

		// 剣振りとバリア回転
		m_Player = m_Unit.GetComponent<MusicGamePlayer>();
		m_Player.Init();

		// ゲーム内ユニット
		m_PlayerModelManager.SetBool("Run", true);

		// オフラインモードでない場合はサーバーを使う
		bool offlineMode = DebugManager.OfflineMode();
		// In offline mode m_LiveGameData is never assigned here, so the stats already in
		// userData are kept.
		if (offlineMode == false)
		{
			// 任意の数値をサーバーから補完する
			ConnectionManager connection = FindObjectOfType<ConnectionManager>();
			WWWForm postData = new WWWForm();
			
			postData.AddField("token", PlayerPrefs.GetString("token"));
			// Posts the stored token and waits for the response.
			yield return StartCoroutine(connection.Request(DataPath.APIServerAddress + "musicgame/getCostumeStatus.php", postData, true));
			if (connection.IsConnectionFailed)
			{
				// Any failure ends the coroutine here, so m_InitEnd is never set and GameUpdate
				// stays idle.
				yield break;
			}
			
			var packer = new MsgPack.ObjectPacker();
			ConnectionResult<LiveGameData> result = null;
			try
			{
				// The MessagePack reply is unpacked; a FormatException logs the raw text and shows
				// error E146.
				result = packer.Unpack<ConnectionResult<LiveGameData>>(connection.GetResult().bytes);
			}
			catch (System.FormatException)
			{
				Debug.LogError(connection.GetResult().text);
				StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E146, false));
				yield break;
			}
			
			if (result == null)
			{
				StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E146 + "U", false));
				yield break;
			}
			// Any status other than 200 is shown as an error built from that code.
			if (result.m_Status.m_Code != 200)
			{
				StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
				yield break;
			}

			m_LiveGameData = result.m_Data;
		}

		// 攻撃力を設定する
		if (m_LiveGameData != null)
		{
			// Server values overwrite the user stats, with max HP set equal to HP.
			userData.SetAtk(m_LiveGameData.m_Atk);
			userData.SetDef(m_LiveGameData.m_Def);
			userData.SetHp(m_LiveGameData.m_Hp);
			userData.SetHpMax(m_LiveGameData.m_Hp);
		}
		m_UnitStatus.Init(userData.AtkExpBoostedParam(), userData.DefExpBoostedParam(), userData.HpExpBoostedParam());

		Debug.Log(m_UnitStatus.Hp);
		Debug.Log(m_UnitStatus.Atk);
		Debug.Log(m_UnitStatus.Def);

		m_UnitStatus.m_Type = UnitStatus.UnitType.Player;

		// 出現させる敵のリストを作成して読み込む
		HashSet<short> enemyList = new HashSet<short>();

        // 固定値ID
		enemyList.Add(short.Parse("1010"));

		List<short>	loadEnemyList = enemyList.ToList();

		EnemyDatabase enemyDatabaseInstance = EnemyDatabase.GetInstance();

		// 敵データをここに読み込む
			StartCoroutine(enemyDatabaseInstance.CoInitEnemyList(loadEnemyList));

			// 敵データの読み込み待ち
			while(!enemyDatabaseInstance.LoadEndFlag)
			{
				yield return null;
			}

			// 敵リストの作成
			foreach (short	enemyId in enemyList)
			{
				// m_EnemyData is a field reused for each entry; each entry is also kept in
				// m_EnemyList.
				m_EnemyData = new EnemyData_();
				m_EnemyData.m_Id = enemyId;
				m_EnemyData.m_Database = EnemyDatabase.Get(enemyId);

				// プレハブを読み込む
				string assetBundleName = string.Format(DataPath.EnemyPrefabAssetBundleName, m_EnemyData.m_Database.m_ModelNo);
				// The model number fills both placeholders of the path format.
				m_EnemyData.m_FilePath = string.Format(DataPath.EnemyPrefabPathFormat, m_EnemyData.m_Database.m_ModelNo, m_EnemyData.m_Database.m_ModelNo);

				bool localData = DebugManager.UseLocalData();
				if (!localData)
				{
					string fileName = Path.GetFileName(m_EnemyData.m_FilePath);
					m_EnemyData.m_ViewPrefabWork = FileManager.Load(assetBundleName, fileName, AssetFileType.Prefab, AssetFileStrageType.WWW);
				}
				else
				{
					m_EnemyData.m_ViewPrefabWork = FileManager.Load(m_EnemyData.m_FilePath, AssetFileType.Prefab, AssetFileStrageType.Resources);
				}

				// A null load logs the path and pauses the editor; the entry is still added.
				if (m_EnemyData.m_ViewPrefabWork == null)
				{
					Debug.Log(m_EnemyData.m_FilePath);
					Debug.Break();
				}
				
				m_EnemyList.Add(m_EnemyData);
			}

		// Waits only for the prefab of the enemy about to be created.
		while (m_EnemyList[m_EnemyOrderNum].m_ViewPrefabWork.IsLoadEnd() == false)
		{
			yield return null;
		}
		CreateEnemy(m_EnemyList[m_EnemyOrderNum]);
		m_EnemyOrderNum++;

		// Wraps the order index; with a single enemy it returns to 0, so the same enemy is created
		// again after each death.
		if (m_EnemyList.Count <= m_EnemyOrderNum)
		{
			m_EnemyOrderNum = 0;
		}
			
		// Polls the latency estimator every 0.1 s until it reports Done, then shuts the module
		// down.
		CriAtomExLatencyEstimator.InitializeModule();

		while (true)
		{
			CriAtomExLatencyEstimator.EstimatorInfo info = CriAtomExLatencyEstimator.GetCurrentInfo();
			if (info.status == CriAtomExLatencyEstimator.Status.Done)
			{
				m_EstimatedLatency = info.estimated_latency;
				break;
			}
			yield return new WaitForSeconds(0.1f);
		}
		CriAtomExLatencyEstimator.FinalizeModule();


		// Opens GameUpdate and OnGUI.
		m_InitEnd = true;
		yield return null;
	}
	
	private void GameUpdate()
	{
		if (!m_InitEnd)
			return;

		// Song time minus estimated latency, divided by 1000; the count maths below treats the
		// result as seconds.
		double bgmTime = (AudioManager.GetTimeBgm() - m_EstimatedLatency) / 1000.0;
		
		// The first half second of song time is ignored.
		if (bgmTime <= 0.5f)
			return;

		// m_OldTime starts at 0, so the first accepted update adds all song time elapsed so far,
		// and the count catches up with audio that played during loading.
		double elapsedTime = bgmTime - m_OldTime;
		// 更新の閾値に達して無い場合は帰る
		if (elapsedTime < 0.00001f)
			return;

		m_OldTime = bgmTime;

        // At 130 BPM: 2.167 beats/s, so one bar takes 1.846 s and the song moves 0.5417 bars/s; a
        // 0.016 s frame adds about 87 counts.
        double	bpm = m_BPM / 60; 	// 1秒あたりの拍数
		double	count_time = 4;		// 1小節あたりの拍数

		// 1小節にかかる秒数
		double	count_distance = count_time / bpm;

		// 1秒あたりに進む小節数
		double speed_bpm = bpm / count_time;

		// 今回の更新で進む小節数
		double	update_count = elapsedTime * speed_bpm;

		// 1小節のカウントは10000とする
		m_NowCount += (m_AddCount * update_count);
		
		// Rings turn m_RotPerBar degrees per bar, wrapped to 0..360.
		double	bar_count = m_NowCount / m_AddCount;
		double	bar_rot = m_RotPerBar * bar_count;
		bar_rot %= 360;
		m_NoteParentObjectLeft.transform.localRotation = Quaternion.Euler((float)bar_rot, 0, 0);
		m_NoteParentObjectRight.transform.localRotation = Quaternion.Euler((float)bar_rot, 0, 0);


		/// 0.1以下なら何もしない
		if (m_NowCount < 0.1f)
			return;



		// AutoPart runs first so BPM changes and auto hits apply before spawning.
		AutoPart();

		int	start_channel = m_LeftChannelId;

		int	channel_num;

		/**
		 * とりあえず。基本的に左から入れ替えるにする 
		 */
		for (channel_num = start_channel; channel_num < m_ChannelMaxNum; channel_num++)
		{
			// Walks every channel from 11 up to 29; channel 11 draws on the left ring and all
			// others on the right.
			for (int	cl_num = 0; cl_num < m_ChannelList[channel_num].Count; cl_num++)
			{
				// 見やすいように代入
				var		note_data = m_ChannelList[channel_num][cl_num];
				if (note_data.note_object != null)
				{
					// A spawned note still not hit half a bar (5000 counts) after its time counts
					// as a miss: combo reset, tension -4, object destroyed.
					double	check_count = note_data.note_count + (m_AddCount * 0.5);

					if (check_count < m_NowCount)
					{
						m_Combo = 0;
						AddTension(m_BadTensionMinusPoint);

						GameObject.Destroy(note_data.note_object);
						note_data.note_object = null;

						// テンションゲージが0になった時の処理

						if (m_Tension <= 0.0f)
						{
						}
					}
				}



				/// 終了済みなら何もしない

				if ( note_data.end_type != 0)
					continue;

				/// 登録済みなら何もしない
				if (note_data.set_flag == true)
					continue;


				// 1小節先までに入っているノーツを出現させる
				double	tmp_start_time = m_NowCount + m_AddCount;
				

				// Notes more than one bar ahead are not spawned yet; since the channel is sorted,
				// the rest of it is later too, so the loop stops.
				if (tmp_start_time < note_data.note_count )
					break;



				// 左にあるか右にあるか
				GameObject draw_parent = m_NoteParentObjectLeft;
				float	dir = 1.0f;
				if (channel_num != m_LeftChannelId )
				{
					draw_parent = m_NoteParentObjectRight;
					dir = -1.0f;
				}
				
				
				// プールから取り出す
				GameObject newNote = null;

				// プールチェック
                for (int pool_count = 0; pool_count < m_NotePool.transform.childCount; pool_count++)
                {
                    // Picks the last child under the pool, or stays null when the pool is empty.
                    Transform trans = m_NotePool.transform.GetChild(pool_count);
                    if (trans != null)
                    {
                        newNote = trans.gameObject;
                    }
                }

				// プールが空なら生成
                if (newNote == null)
                {
					newNote = (GameObject)Instantiate(m_NotePrefab);
                }

				newNote.transform.parent = draw_parent.transform;
				// Starts at zero scale so the tween below grows the note into view.
				newNote.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
				newNote.transform.localRotation = Quaternion.Euler(0, 0, 0);

				// 3Dをいったりきたりしてリングにくっついたかのように見せる
				float	r = 30.0f * Mathf.PI / 180.0f;		// 半径

				// Fraction of the one-bar lookahead already used up: 0 when the note is exactly
				// one bar ahead, e.g. 0.05 when spawned 500 counts late.
				double	tmp_time = (tmp_start_time - note_data.note_count) / m_AddCount;
				// 上から
				float	r2 = (float)(((90.0 - 45) + 110.0 * tmp_time) / 180.0f * Mathf.PI);

				float	pos2 = 0.5f;							// Y軸に合わせる
				float	comp_pos2 = pos2 * Mathf.Cos(r2);		// Z,Xのピタゴラスに合わせる
				float	comp = 2.0f;							// (やや冗長的だけど)打開感覚を広げるのに合わせる

				// 打開方向
				float	nPosX = draw_parent.transform.position.x - comp_pos2 * dir * Mathf.Sin(r) * comp;
				float	nPosY = draw_parent.transform.position.y + pos2 * Mathf.Sin(r2) * comp;
				float	nPosZ = draw_parent.transform.position.z - comp_pos2 * Mathf.Cos(r) * comp;

				newNote.transform.position = new Vector3(nPosX, nPosY, nPosZ);
				
				NoteMoveBillboard mb = newNote.GetComponent<NoteMoveBillboard>();
				mb.m_TargetCamera = m_LiveGameCamera;
				// sound_no is cast to the enum; value 3 matches the SwipeTypeStart case, which
				// uses the up-swipe sprite.
				switch ((SoundNoType)note_data.sound_no)
				{ 
					case SoundNoType.Tap:
						mb.m_Renderer.material.mainTexture = m_NoteSpriteTap.texture;
						break;
					case SoundNoType.SwipeTypeStart:
						mb.m_Renderer.material.mainTexture = m_NoteSpriteSwipeUp.texture;
						break;
					case SoundNoType.SwipeDown:
						mb.m_Renderer.material.mainTexture = m_NoteSpriteSwipeDown.texture;
						break;
					case SoundNoType.SwipeLeft:
						mb.m_Renderer.material.mainTexture = m_NoteSpriteSwipeLeft.texture;
						break;
					case SoundNoType.SwipeRight:
						mb.m_Renderer.material.mainTexture = m_NoteSpriteSwipeRight.texture;
						break;
					case SoundNoType.LongNoteStart:
						mb.m_Renderer.material.mainTexture = m_NoteSpriteLongStart.texture;
						mb.m_TrailRenderer.enabled = true;
						
						{
							// ロングノートの長さ
							double	long_end_time =  note_data.next_note_count - note_data.note_count;
							double	long_time = long_end_time / m_AddCount;
							
							// Trail length in seconds is the hold length in bars over bars per
							// second; e.g. 0.5 bar at 130 BPM gives about 0.92 s.
							mb.m_TrailRenderer.time = (float)(long_time / speed_bpm);
						}
						break;
					case SoundNoType.LongNoteEnd:
						mb.m_Renderer.material.mainTexture = m_NoteSpriteLongEnd.texture;
						break;
					default:
						mb.m_Renderer.material.mainTexture = m_NoteSpriteTap.texture;
						break;
				}


				// 拡大率の計算
				iTween.ScaleTo(newNote, iTween.Hash(
					"x", 0.015f, 
					"y", 0.015f, 
					"z", 0.015f, 
					"delay", 0.01f,
					"time", (float)count_distance));

				/*
				** 登録したフラグをオンにする
				* 一時変数に保持した情報を更新
				*/
				note_data.note_object = newNote;
				// set_flag keeps this note from respawning; the scale tween above lasts one bar
				// (count_distance seconds).
				note_data.set_flag = true;
			}
		}

		// コンボ数の表示
		if (0 < m_Combo)
		{
			// The combo display is shown only while the combo is above 0.
			m_ComboView.SetActive(true);
		}
		else
		{
			m_ComboView.SetActive(false);
		}

		// コンボ数の更新
		if (m_ComboOld != m_Combo)
		{
			m_ComboViewText.text = m_Combo.ToString();
			m_ComboOld = m_Combo;
		}

		// Refreshed every updated frame from the tension changed by misses and hits.
		m_TensionGaurge.fillAmount = (m_Tension / 100.0f);

	}
	
	private void InputUpdate()
	{
	}

	/// <summary>
	/// Runs every updated frame. Channel 3 entries whose time has passed set m_BPM, so the last one
	/// passed wins. The value used is sound_no, truncated to an int.
	/// </summary>
	private void AutoPart()
	{
			// m_Beat is reset to 1 on every call.
			m_Beat = 1;

			// BPM変更チャンネル
			int start_channel = 3;

		for (int cl_num = 0; cl_num < m_ChannelList[start_channel].Count; cl_num++)
		{
			// 見やすいように
			var	note_data = m_ChannelList[start_channel][cl_num];

			if (note_data.end_type != 0)
				continue;
			
			if (note_data.note_count <= m_NowCount)
			{
				// The BPM value is read from sound_no, which the parser filled from the line's
				// two-digit slots.
				int bpm = (int)note_data.sound_no;
				m_BPM = bpm;
			}
			
		}

		start_channel = m_LeftChannelId;

		// 自動時のみ対象
		if (DebugManager.UseLiveGameAuto())
		{
			// In auto mode, each spawned note on channels 11 and 16 whose time has come is hit
			// automatically.
			for (int	cl_num = 0; cl_num < m_ChannelList[start_channel].Count; cl_num++)
			{
				// 見やすいように代入
				var	note_data = m_ChannelList[start_channel][cl_num];

				if (note_data.end_type != 0)
					continue;

				if (note_data.note_object == null)
				{
					continue;
				}
				
				if (m_NowCount < note_data.note_count)
				{
					continue;
				}

				// The object goes back to the pool with its tween stopped; no grade or tension is
				// applied, only the sound and the combo.
				note_data.note_object.transform.parent = m_NotePool.transform;
				iTween.Stop(note_data.note_object);
				note_data.note_object = null;
				note_data.end_type = 1;

				AudioManager.PlaySE(SoundDataName.LiveGame_SE_CueSheetName, SoundDataName.LiveGame_se_0001);
				AddCombo();
			}


			// 右ボタン
			start_channel = m_RightChannelId;
			for (int	cl_num = 0; cl_num < m_ChannelList[start_channel].Count; cl_num++)
			{
				// 見やすいように代入
				var	note_data = m_ChannelList[start_channel][cl_num];

				if (note_data.end_type != 0)
					continue;

				if (note_data.note_object == null)
				{
					continue;
				}
				
				if (m_NowCount < note_data.note_count)
				{
					continue;
				}

				note_data.note_object.transform.parent = m_NotePool.transform;
				iTween.Stop(note_data.note_object);
				note_data.note_object = null;
				note_data.end_type = 1;

				AudioManager.PlaySE(SoundDataName.LiveGame_SE_CueSheetName, SoundDataName.LiveGame_se_0001);
				AddCombo();
			}
		}
	}

	public void OnPointerDownLeft(BaseEventData data)
	{
		var evData = (PointerEventData)data;
      	// The press position is stored for the swipe check in ButtonExitAction.
      	m_LeftEnterPos = evData.position;

		// Both checks run on every press, so one press can hit a tap and a long start if both are
		// in range.
		NoteAction(m_LeftChannelId, SoundNoType.Tap);
		NoteAction(m_LeftChannelId, SoundNoType.LongNoteStart);
	}
	public void OnPointerDownRight(BaseEventData data)
	{
		var evData = (PointerEventData)data;
      	m_RightEnterPos = evData.position;

		NoteAction(m_RightChannelId, SoundNoType.Tap);
		NoteAction(m_RightChannelId, SoundNoType.LongNoteStart);
	}

	private void NoteAction(int checkChannel, SoundNoType checkType)
	{
		// Scans in sorted order, and the first eligible note of the requested type decides the
		// outcome.
		for (int	cl_num = 0; cl_num < m_ChannelList[checkChannel].Count; cl_num++)
		{
			// 見やすいように代入
			var	note_data = m_ChannelList[checkChannel][cl_num];

			if (note_data.end_type != 0)
				continue;
			if (note_data.note_object == null)
			{
				continue;
			}

			if ((int)note_data.sound_no != (int)checkType)
				continue;

			// Absolute distance from the note time in counts; early and late are judged the same.
			double chcek_num = m_NowCount - note_data.note_count;
			if (chcek_num < 0)
			{
				chcek_num = -chcek_num;
			}
			// 中心からズレ過ぎたら判定対象外
			if (m_BadRange < chcek_num)
			{
				// ロングノートの処理用
				if (checkType == SoundNoType.LongNoteEnd)
				{
					if (checkChannel == m_LeftChannelId)
					{
						m_LongNoteStartLeft = null;
					}
					else
					{
						m_LongNoteStartRight = null;
					}
				}
				// Too far away: this note is left alone and the scan moves on to later notes; for
				// a LongNoteEnd the held start on that side is also cleared.
				continue;
			}
			// 判定範囲外ならバッド
			else if (m_GoodRange < chcek_num)
			{
				// ロングノートの処理用
				if (checkType == SoundNoType.LongNoteEnd)
				{
					if (checkChannel == m_LeftChannelId)
					{
						m_LongNoteStartLeft = null;
					}
					else
					{
						m_LongNoteStartRight = null;
					}
				}

				// バッドリセット
				m_Combo = 0;
				// Bad: combo reset, tension -4, and the note is destroyed without setting
				// end_type, so only one note is judged per call.
				AddTension(m_BadTensionMinusPoint);

				GameObject.Destroy(note_data.note_object);
				note_data.note_object = null;
				break;
			}
			// ロングノートの処理用
			if (checkType == SoundNoType.LongNoteEnd)
			{
				if (checkChannel == m_LeftChannelId)
				{
					// A release only counts for a long end while a long start on the same side was
					// hit.
					if (m_LongNoteStartLeft == null)
					{
						continue;
					}
				}
				else
				{
					if (m_LongNoteStartRight == null)
					{
						continue;
					}
				}
			}


			// ロングノート開始時はトレイルを退避させる
			if (checkType == SoundNoType.LongNoteStart)
			{

		        // The trail is moved out before the Destroy below; Unity delays Destroy to the end
		        // of the frame, so the object is still usable for the success handling that
		        // follows.
		        NoteMoveBillboard nmb = note_data.note_object.GetComponent<NoteMoveBillboard>();
		        nmb.m_TrailRenderer.gameObject.transform.parent = m_TraileTmpSpace.transform;

				
				// 先行した管理位置を引き継ぐ
				if (checkChannel == m_LeftChannelId)
				{
					m_LongNoteStartLeft = note_data;
				}
				else
				{
					m_LongNoteStartRight = note_data;
				}


				GameObject.Destroy(note_data.note_object);
			}
			else
			{
				// Other types only have their scale tween stopped before the success animation.
				iTween.Stop(note_data.note_object);
			}

			// Hit notes move to the success holder, and NoteAnimation is handed the pool.
			note_data.note_object.transform.SetParent(m_SuccessNotePool.transform);
			NoteAnimation	na = note_data.note_object.GetComponent<NoteAnimation>();
			na.Sucsses(m_NotePool);

			// サウンドエフェクトの再生
			AudioManager.PlaySE(SoundDataName.LiveGame_SE_CueSheetName, SoundDataName.LiveGame_se_0001);
			AddCombo();

            note_data.note_object = null;
            note_data.end_type = 1;

			// Grades by distance, e.g. 300 counts is Perfect (+1.0x), 380 is Great (+0.7x) and 450
			// is Good (+0.4x).
			if (chcek_num <= m_PerfectRange)
			{
				AddTension(m_AddTesionBase * m_PerfectPointRate);
				m_PerfectCount++;
			}
			else if(chcek_num <= m_GreateRange)
			{
				AddTension(m_AddTesionBase * m_GreatePointRate);
				m_GreateCount++;
			}
			else if (chcek_num <= m_GoodRange)
			{
				AddTension(m_AddTesionBase * m_GoodPointRate);
				m_GoodCount++;
			}

			// 敵が存在していたら攻撃
			if (m_EnemyStatus != null)
			{
				// Each hit deals one damage calculation from the unit to the current enemy, with
				// knockback turned off.
				DamageCalc damageCalc = new DamageCalc();
				DamageCalc.Option option;

				// ノックバックさせない
				option = new DamageCalc.Option();
				option.m_NotKnockback = true;
				DamageData.Single data = damageCalc.Calc(m_UnitStatus, m_EnemyStatus, option);

				Debug.Log(data.m_Damage);
				m_EnemyStatus.Hp -= data.m_Damage;
                BarGauge bg = m_Enemy.GetComponent<BarGauge>();
                if (bg != null)
                {
                    bg.UpdateBar(m_EnemyStatus.HpRate);
                }
                
				// 消去処理はココで見る、壊れていたら次のにいく
				if (m_EnemyStatus.IsDeath())
				{
					Debug.Log("敵削除処理");
					// 敵削除
					Destroy(m_EnemyStatus.gameObject);

					// 敵生成
					CreateEnemy(m_EnemyList[m_EnemyOrderNum]);
					m_EnemyOrderNum++;

					if (m_EnemyList.Count <= m_EnemyOrderNum)
					{
						m_EnemyOrderNum = 0;
					}

				}
				
			}
			// Only the first matching note in range is judged per call.
			break;
		}
	}

	public void OnPointerExitLeft(BaseEventData data)
	{
		ButtonExitAction(data, m_LeftChannelId);
	}
	public void OnPointerExitRight(BaseEventData data)
	{
		ButtonExitAction(data, m_RightChannelId);
	}

	private void ButtonExitAction(BaseEventData data, int checkChannel )
	{
		PointerEventData evData = (PointerEventData)data;

		// Only drags that leave the button count as swipes.
		if (!evData.dragging)
			return;

		// 左ボタン
		if (checkChannel == m_LeftChannelId)
		{
			// The swipe vector runs from the press position on that side to the exit position.
			m_checkVector = evData.position - m_LeftEnterPos;
		}
		// 右ボタン
		else if ( checkChannel == m_RightChannelId)
		{
			m_checkVector = evData.position - m_RightEnterPos;
		}

		// 縦横どちらの移動量が大きいかでスワイプ方向を判定する
		SoundNoType	swipe_type = SoundNoType.None;
		// The larger axis decides, and ties go horizontal; e.g. (50, -20) is right and (10, -40)
		// is down.
		if (Mathf.Abs(m_checkVector.y) <= Mathf.Abs(m_checkVector.x))
		{
			if ( 0.0f <= m_checkVector.x)
			{
				swipe_type = SoundNoType.SwipeRight;
			}
			else
			{
				swipe_type = SoundNoType.SwipeLeft;
			}
		}
		else
		{
			if ( 0.0f <= m_checkVector.y)
			{
				// Up maps to SwipeTypeStart, whose value 3 is the same as SwipeUp.
				swipe_type = SoundNoType.SwipeTypeStart;
			}
			else
			{
				swipe_type = SoundNoType.SwipeDown;
			}
		}
		
		NoteAction(checkChannel, swipe_type);
	}

	public void OnPointerUpLeft(BaseEventData data)
	{
		// Releasing a button only checks long-end notes on that side.
		NoteAction(m_LeftChannelId, SoundNoType.LongNoteEnd);
	}

	public void OnPointerUpRight(BaseEventData data)
	{
		NoteAction(m_RightChannelId, SoundNoType.LongNoteEnd);
	}

	/// <summary>
	/// コンボ数を増やす
	/// </summary>
	private void AddCombo()
	{
		m_Combo++;
		if (m_ComboMax < m_Combo)
		{
			m_ComboMax = m_Combo;
		}
	}

	/// <summary>
	/// テンションを増やす
	/// </summary>
	private void AddTension(float add)
	{
		// Clamped to 0..100; e.g. 98 + 4 gives 100, and 2 - 4 gives 0.
		m_Tension += add;
		if (m_Tension < 0.0f)
		{
			m_Tension = 0.0f;
		}
		if (100.0f < m_Tension)
		{
			m_Tension = 100.0f;
		}
	}

	/// <summary>
	/// Debug overlay with BGM time, last swipe vector and grade counts, shown once init ends and
	/// the BGM time is at least 0.01.
	/// </summary>
	void OnGUI()
	{
		if (!m_InitEnd)
			return;

		if (AudioManager.GetTimeBgm() < 0.01f)
			return;
		
		string tex = "time:" + 
						AudioManager.GetTimeBgm().ToString() +
						"\nX:" + m_checkVector.x.ToString () + 
						" Y:" + m_checkVector.y.ToString () + 
						"\nPerfect:" + m_PerfectCount +
						" Greate:" + m_GreateCount +
						" Good:" + m_GoodCount;
		GUI.TextArea(new Rect(5, 5, 200, 50), tex);
	}

	// 該当する場所に敵を生成する
	private void CreateEnemy(EnemyData_ newData)
	{
		// The database's base prefab supplies the rigidbody, collider and components; gravity is
		// switched off.
		m_Enemy = (GameObject)Instantiate(newData.m_Database.m_BasePrefab);
		m_Enemy.transform.SetParent(gameObject.transform);
		m_Enemy.GetComponent<Rigidbody>().useGravity = false; // 重力なし

		// プレハブからプレハブを生成して生成プレハブの中身を表示用敵プレハブの中身だけ入る
		var	tmp_prefab = (GameObject)Instantiate(newData.m_ViewPrefabWork.Prefab);
		GameObject	underParent = new GameObject();
		// 後々色々なモデル、エフェクトつける時のための下親
		tmp_prefab.transform.SetParent(m_Enemy.transform);
		// The second SetParent moves the view model under underParent, which is then placed under
		// the enemy.
		tmp_prefab.transform.SetParent(underParent.transform);
		underParent.transform.SetParent(m_Enemy.transform);

		// Every enemy is created at the same spot at four times scale.
		m_Enemy.transform.position = new Vector3(0.0f, 0.0f, -10.0f);
		m_Enemy.transform.localScale = new Vector3(4.0f, 4.0f, 4.0f);	// 敵キャラ自己主張強め

		// 当たり判定のコピー
		CapsuleCollider collider = m_Enemy.GetComponent<CapsuleCollider>();
		CapsuleCollider newCollider = tmp_prefab.GetComponent<CapsuleCollider>();
		// The view's capsule shape is copied onto the base collider and the view's own collider is
		// removed.
		if(collider != null && newCollider != null)
		{
			collider.direction = newCollider.direction;
			collider.radius = newCollider.radius;
			collider.center = newCollider.center;
			collider.height = newCollider.height;
			Destroy(newCollider);
		}

            GameObject loc = null;

		Enemy	instance = m_Enemy.GetComponent<Enemy>();
		instance.Init(newData.m_Database, m_LiveGameCamera.GetComponent<Camera>(), m_Canvas, loc);

		// 敵ステータスコピー
		m_EnemyStatus = m_Enemy.GetComponent<UnitStatus>();
		Debug.Log(m_EnemyStatus.Hp);
		Debug.Log(m_EnemyStatus.Atk);
		Debug.Log(m_EnemyStatus.Def);
	}

	public void OnClick_PauseButton()
	{
		// Pause stops the BGM and freezes time, then opens the confirmation popup.
		if (!m_Pause )
		{
			// 曲を止める
			AudioManager.PauseBGM(true);

			Time.timeScale = 0;
			m_Pause = true;
			
			CreatePauseConfirmWindow();
		}
	}

	private void CreatePauseConfirmWindow()
	{
		m_pauseUIControl 
                = ((GameObject)Instantiate(m_PauseConfirmPrefab))
                .GetComponent<MusicGamePauseUIControl>();

		// worldPositionStays false keeps the popup's own UI layout under the system canvas.
		m_pauseUIControl.transform.SetParent(m_SystemCanvas.transform, false);

		m_pauseUIControl.Init(this);
	}

	/// <summary>
	/// リザルトを表示するかリトライを行うか
	/// </summary>
	public void ResumeConfirm(bool resume)
	{
		// ここはそのまま復帰するか、
		if (resume)
		{
			// Either choice frees memory, restores time scale and resumes the BGM.
			System.GC.Collect();

			Time.timeScale = 1;
			m_Pause = false;
			AudioManager.PauseBGM(false);
		}
		else
		{
			System.GC.Collect();

			Time.timeScale = 1;
			m_Pause = false;
			AudioManager.PauseBGM(false);
		}
	}
}
