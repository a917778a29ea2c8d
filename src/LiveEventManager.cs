/*
 * Loads a per-song event script, turns it into a timed list of LiveEventStatus entries, and runs
 * them against the song clock each frame. LiveEventInit must finish first: it parses the script,
 * draws one entry per random table, binds the voice cue sheet, preloads particle prefabs and sets
 * up the moving-stage object. TimeInit then supplies the Animator whose MainState behaviour gives
 * the clock, and until it does LiveEventUpdate does nothing. Each frame the three command handlers
 * share m_EventStatus and move entries from wait to play to used. LiveEventEnd clears the
 * preloaded lists and releases the voice cue sheet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using MiniJSON;

public class LiveEventManager : MonoBehaviour
{
	/// <summary>
	/// Set once by TimeInit; while it is null, LiveEventUpdate skips all work.
	/// </summary>
	private Animator			m_Animator;

	/// <summary>
	/// Active events for the current song and stage, rebuilt by LoadEvent; every handler indexes
	/// into this shared list and updates each entry's state.
	/// </summary>
	[SerializeField]
	private List<LiveEventStatus> m_EventStatus = new List<LiveEventStatus>();

	[SerializeField]
	public GameObject			m_Parent = null;

	private MainState			m_MainState = null;
	/// <summary>
	/// Script clock compared against each entry's start and end times: MainState.CurrentTime plus
	/// m_AddTime, refreshed at the top of each LiveEventUpdate.
	/// </summary>
	private float				m_Time = 0;

	/// <summary>
	/// Becomes true the first time CheckEventPlay returns true, which starts the m_AddTime ramp.
	/// </summary>
	private bool				m_Once = false;

	/// <summary>
	/// Offset added to the clock after the first event fires; it grows by 0.001 per update while it
	/// is at most 0.1, so it stops near 0.101 after about 101 updates.
	/// </summary>
	private float				m_AddTime = 0.0f;

	/// <summary>
	/// Set by MoveStageUpdate from an event's third sub-command, and cleared when a move ends or
	/// another one starts.
	/// </summary>
	private bool				m_NoFollowing = false;

	[SerializeField]
	private List<LiveSkyBoxData> m_SkyBoxData = new List<LiveSkyBoxData>();

	/// <summary>
	/// One inactive template per distinct particle name, cloned by ParticleUpdate whenever a
	/// Particle event starts.
	/// </summary>
	[SerializeField]
	private List<ParticleData>	m_ParticleData = new List<ParticleData>();

	/// <summary>
	/// Prefab name of the resting stage, and also the value m_MoveStageData.m_Name returns to when
	/// no move is running, which MoveStageUpdate uses to tell idle from moving.
	/// </summary>
	[SerializeField]
	public string m_MoveStageDataBaseName = "mono_roochan_vr_stay";

	/// <summary>
	/// Instantiated base stage whose Animator plays the moves; its m_Name holds the current move
	/// name, or the base name when idle.
	/// </summary>
	[SerializeField]
	public MoveStageData m_MoveStageData = new MoveStageData();

	/// <summary>
	/// For each MoveStage event, the loaded prefab, its name and its no-following flag.
	/// </summary>
	[SerializeField]
	private List<MoveStageData>	m_MoveStageMoveData = new List<MoveStageData>();

	/// <summary>
	/// 移動用に利用
	/// </summary>
	public bool NoFollowing
	{
		set{ m_NoFollowing = value; }
		get{ return m_NoFollowing; }
	}

	/// <summary>
	/// イベント初期化
	/// </summary>
	/// <param name="music_name">Music name.</param>
	public IEnumerator LiveEventInit( string music_name , string stage_name )
	{
		// The script must be parsed before the steps below, since the particle and stage setup
		// scan m_EventStatus for their commands.
		yield return StartCoroutine(LoadEvent(music_name, stage_name));

		Debug.Log("↓↓↓読込イベント↓↓↓");

		for (int i = 0; i < m_EventStatus.Count; ++i)
		{
			LiveEventStatus status = m_EventStatus[i];

			Debug.Log("i:" + i
				+ " ID:" + status.GetID()
				+ " Command:" + status.GetCommand()
				+ " StartTime:" + status.GetStartTime()
				+ " EndTime:" + status.GetEndTime()
				+ " RandomTable:" + status.GetRandomTable()
				+ " Position(x:" + status.GetPosition().x
				+ " y:" + status.GetPosition().y
				+ " z:" + status.GetPosition().z
				+ ") SubCommand1:" + status.GetSubCommand1()
				+ " SubCommand2:" + status.GetSubCommand2()
				+ " SubCommand3:" + status.GetSubCommand3()
				+ " State:" + status.GetState());
		}

		// Voice binding, particle preload and stage setup run one after another, each waiting for
		// the previous coroutine to finish.
		yield return StartCoroutine (PlayVoiceInit ());

		yield return StartCoroutine(ParticleInit());

		yield return StartCoroutine(MoveStageInit());
	}

	// 毎フレーム処理
	public void LiveEventUpdate()
	{
		if (m_Animator == null)
		{
			return;
		}

		// m_Once is only set inside CheckEventPlay, so the offset stays zero until some event has
		// started.
		if (m_Once == true)
		{
			if (m_AddTime <= 0.1f)
			{
				m_AddTime += 0.001f;
			}
		}

		// Example: with CurrentTime 12.0 after the ramp has finished, m_Time is about 12.101, so
		// an event starting at 12.1 fires one frame sooner than the raw clock alone would allow.
		m_Time = m_MainState.CurrentTime + m_AddTime;

		// All three handlers read the same m_Time for this frame and each only acts on entries of
		// its own command: Particle, MoveStage or PlayVoice.
		ParticleUpdate();

		MoveStageUpdate();

		PlayVoiceUpdate();

	}

	public void LiveEventEnd()
	{
		// Only the particle and move lists are cleared here; the particle objects themselves are
		// parented to m_Parent, which the line below empties.
		ParticleEnd();

		MoveStageEnd();

		PlayVoiceEnd();

		//保険
		this.m_Parent.transform.DestroyChildren();

	}

	/// <summary>
	/// Animator情報取得
	/// </summary>
	/// <param name="animator"></param>
	public void TimeInit(Animator animator)
	{
		// A null animator is ignored and a second call keeps the first animator, so the clock
		// source stays fixed once set.
		if (animator == null)
		{
			return;
		}

		if (m_Animator != null)
		{
			return;
		}

		m_Animator = animator;

		// MainState must be present on the animator's state machine, because its CurrentTime
		// drives every event timing.
		m_MainState = m_Animator.GetBehaviour<MainState>();
		m_Time = m_MainState.CurrentTime;
	}

	/// <summary>
	/// イベントスクリプト読込
	/// </summary>
	private IEnumerator LoadEvent( string music , string stage )
	{
		string music_name = music;

		string directory = string.Format("live/event/event_script");
		string scriptFileName = directory + "/" + "live_event_" + music_name;

		Lib.FileWork work = null;

		// Without local data the script is fetched through WWW storage by directory and bare name;
		// with local data it comes from Resources by full path, for example music "abc" gives
		// live/event/event_script/live_event_abc.
		if (DebugManager.UseLocalData() == false)
		{
			scriptFileName = "live_event_" + music_name;
			work = Lib.FileManager.Load(directory, scriptFileName, Lib.AssetFileType.Text, Lib.AssetFileStrageType.WWW, Lib.LoadPriority.Default);
		}
		else
		{
			work = Lib.FileManager.Load(scriptFileName, Lib.AssetFileType.Text, Lib.AssetFileStrageType.Resources, Lib.LoadPriority.Default);
		}

		// Polls once per frame; on a load error it logs and stops, leaving m_EventStatus as it was
		// before the call.
		while (work.IsLoadEnd() == false)
		{
			if (work.IsLoadError() == true)
			{
				Debug.LogError("スクリプトファイルが見つかりません : " + work.FileName);
				yield break;
			}
			yield return null;
		}

		string text = work.Text;

		// The script is a JSON array of objects with string values, every key optional; absent
		// keys keep the LiveEventStatus defaults (start 0, end 999999, ID -1, table 0).
		IList scriptCommand = MiniJSON.Json.Deserialize(text) as IList;

		List<LiveEventStatus> eventlist = new List<LiveEventStatus>();

		for (int i = 0; i < scriptCommand.Count; ++i)
		{
			LiveEventStatus status = new LiveEventStatus();

			IDictionary commandData = (IDictionary)scriptCommand[i];

			// An entry with no #Stage applies to every stage, while one with a stage name is kept
			// only when it matches the stage argument.
			if (commandData["#Stage"] != null) { status.SetStage((string)commandData["#Stage"]); }

			//他ステージのデータなら除外
			if (status.GetStage() != "" && status.GetStage() != stage)
			{
				continue;
			}

			if (commandData["#Command"] != null) { status.SetCommand((string)commandData["#Command"]); }
			if (commandData["#ID"] != null) { status.SetID(int.Parse((string)commandData["#ID"])); }
			// Times and coordinates are parsed with the invariant culture so "1.5" reads the same
			// in every locale; IDs and table numbers use plain int.Parse.
			if (commandData["#StartTime"] != null) { status.SetStartTime(float.Parse((string)commandData["#StartTime"], CultureInfo.InvariantCulture)); }
			if (commandData["#EndTime"] != null) { status.SetEndTime(float.Parse((string)commandData["#EndTime"], CultureInfo.InvariantCulture)); }
			if (commandData["#RandomTable"] != null) { status.SetRandomTable(int.Parse((string)commandData["#RandomTable"])); }

			// Missing axes default to zero, and a position is set on every entry even when no axis
			// is given.
			Vector3 pos = new Vector3(0, 0, 0);

			if (commandData["#x"] != null) { pos.x = float.Parse((string)commandData["#x"], CultureInfo.InvariantCulture); }
			if (commandData["#y"] != null) { pos.y = float.Parse((string)commandData["#y"], CultureInfo.InvariantCulture); }
			if (commandData["#z"] != null) { pos.z = float.Parse((string)commandData["#z"], CultureInfo.InvariantCulture); }

			status.SetPosition(pos);

			if (commandData["#SubCommand1"] != null) { status.SetSubCommand1((string)commandData["#SubCommand1"]); }
			if (commandData["#SubCommand2"] != null) { status.SetSubCommand2((string)commandData["#SubCommand2"]); }
			if (commandData["#SubCommand3"] != null) { status.SetSubCommand3((string)commandData["#SubCommand3"]); }

			eventlist.Add(status);
		}

		// #RandomTableを判別してリストを作る
		m_EventStatus.Clear();

		// Groups of entries sharing a nonzero #RandomTable, kept in order of first appearance; the
		// first element of each group gives its table number.
		List<List<LiveEventStatus>> eventlist2 = new List<List<LiveEventStatus>>();

		for (int i = 0; i < eventlist.Count; ++i)
		{
			// #RandomTableが0番の場合はそのままイベントに登録
			if (eventlist[i].GetRandomTable() == 0)
			{
				m_EventStatus.Add(new LiveEventStatus(eventlist[i]));
			}
			// #RandomTableが0番以外はリストに登録
			else
			{
				bool exist = false;
				// 登録済みのテーブル番号ならそこに登録
				for (int j = 0; j < eventlist2.Count; ++j)
				{
					if (eventlist2[j].Count <= 0)
					{
						continue;
					}
					if (eventlist[i].GetRandomTable() == eventlist2[j][0].GetRandomTable())
					{
						eventlist2[j].Add(eventlist[i]);
						exist = true;
						break;
					}
				}

				if (exist)
				{
					continue;
				}

				// 登録されていないテーブル番号を登録
				List<LiveEventStatus> status = new List<LiveEventStatus>();
				eventlist2.Add(status);
				eventlist2[eventlist2.Count - 1].Add(new LiveEventStatus(eventlist[i]));
			}
		}
		// 抽選処理(テーブル番号分回す)
		for (int i = 0; i < eventlist2.Count; ++i)
		{
			//抽選処理
			int drawing_result = Random.Range(0, eventlist2[i].Count);

			// Random.Range with int bounds excludes the upper bound, so a group of 3 yields index
			// 0, 1 or 2 with equal chance; each drawn entry is appended after all table-0 entries.
			m_EventStatus.Add(new LiveEventStatus(eventlist2[i][drawing_result]));
		}
	}

	/// <summary>
	/// パーティクルスクリプト初期化
	/// </summary>
	private IEnumerator ParticleInit()
	{
		// Only Particle entries need a prefab; the first entry naming a given SubCommand1 loads
		// it, and later entries with the same name are skipped.
		for (int i = 0; i < m_EventStatus.Count; ++i)
		{
			if (m_EventStatus[i].GetCommand() != "Particle")
			{
				continue;
			}

			string filename = m_EventStatus[i].GetSubCommand1();

			bool exist = false;

			for (int j = 0; j < m_ParticleData.Count; ++j)
			{
				if (m_ParticleData[j].m_Name == filename)
				{
					exist = true;
				}
			}

			if (exist == true)
			{
				continue;
			}

			string directory = string.Format("live/event/particle");
			string scriptFileName = directory + "/" + filename;

			Lib.FileWork work = null;

			// Same storage switch as the script load: bare name through WWW storage, or full
			// Resources path with local data.
			if (DebugManager.UseLocalData() == false)
			{
				scriptFileName = filename;
				work = Lib.FileManager.Load(directory, scriptFileName, Lib.AssetFileType.Prefab, Lib.AssetFileStrageType.WWW, Lib.LoadPriority.Default);
			}
			else
			{
				work = Lib.FileManager.Load(scriptFileName, Lib.AssetFileType.Prefab, Lib.AssetFileStrageType.Resources, Lib.LoadPriority.Default);
			}

			while (work.IsLoadEnd() == false)
			{
				// A load error ends the whole preload, so particle names after the failing one are
				// not loaded.
				if (work.IsLoadError() == true)
				{
					Debug.LogError("ファイルが見つかりません : " + work.Prefab);
					yield break;
				}
				yield return null;
			}

			// The template is kept inactive under m_Parent, and ParticleUpdate only ever shows
			// clones of it.
			ParticleData pdata = new ParticleData();

			pdata.m_Object = GameObject.Instantiate(work.Prefab);
			pdata.m_Name = filename;

			pdata.m_Object.SetActive(false);

			m_ParticleData.Add(pdata);

			pdata.m_Object.transform.SetParent(m_Parent.transform);
		}
	}

	/// <summary>
	/// パーティクル処理
	/// </summary>
	private void ParticleUpdate()
	{
		// Each Particle entry goes through three steps in order: spawn when it starts, stop when
		// it ends, and destroy once a used entry's particles have all died out.
		for (int i = 0; i < m_EventStatus.Count; ++i)
		{
			if (m_EventStatus[i].GetCommand() != "Particle")
			{
				continue;
			}

			if (CheckEventPlay(i, "Particle") == true)
			{
				for (int j = 0; j < m_ParticleData.Count; ++j)
				{
					if (m_ParticleData[j].m_Name != m_EventStatus[i].GetSubCommand1())
					{
						continue;
					}

					GameObject obj = GameObject.Instantiate(m_ParticleData[j].m_Object);
					// The clone's name, built from SubCommand1 and the event ID, is the key that
					// the stop and cleanup steps below search for under m_Parent.
					obj.name = "Particle_" + m_ParticleData[j].m_Name + "_" + m_EventStatus[i].GetID();

					// Transform処理(現在位置を加算して初期化していますので、再生ごとに等倍数する可能性があります)
					obj.transform.position += m_EventStatus[i].GetPosition();

					// SubCommand2, when present, multiplies all three scale axes, for example "2"
					// turns a scale of (1,1,1) into (2,2,2).
					if (m_EventStatus[i].GetSubCommand2() != string.Empty)
					{
						float scale = float.Parse(m_EventStatus[i].GetSubCommand2(), CultureInfo.InvariantCulture);

						Vector3 scale2 = new Vector3(obj.transform.localScale.x * scale, obj.transform.localScale.y * scale, obj.transform.localScale.z * scale);

						obj.transform.localScale = scale2;
					}

					// SubCommand3, when present, is added in degrees to the Y Euler angle.
					if (m_EventStatus[i].GetSubCommand3() != string.Empty)
					{
						Vector3 rot2 = obj.transform.localEulerAngles;
						rot2.y += float.Parse(m_EventStatus[i].GetSubCommand3(), CultureInfo.InvariantCulture);
						obj.transform.localEulerAngles = rot2;
					}

					obj.SetActive(true);

					obj.transform.SetParent(m_Parent.transform);

					m_EventStatus[i].SetState(LiveEventStatus.EventState.play);

					// Only the first template with a matching name is cloned.
					break;
				}
			}
			// Can be reached in the same frame as spawning when the end time has already passed,
			// since the state was just set to play; Stop halts emission but leaves live particles,
			// which the used-state step waits out.
			if (CheckEventEnd(i, "Particle") == true)
			{
				//パーティクルが消せない場合は、止める
				m_Parent.transform.FindChild("Particle_" + m_EventStatus[i].GetSubCommand1() + "_" + m_EventStatus[i].GetID()).gameObject.GetComponent<ParticleSystem>().Stop();

				m_EventStatus[i].SetState(LiveEventStatus.EventState.used);
			}

			// A used entry is checked every frame until its clone has no particles left; after the
			// clone is destroyed the lookup finds nothing and the entry does no more.
			if (m_EventStatus[i].GetState() == LiveEventStatus.EventState.used)
			{
				//コンポーネント持ってるか確認
				GameObject obj = null;

				if (m_Parent.transform.FindChild("Particle_" + m_EventStatus[i].GetSubCommand1() + "_" + m_EventStatus[i].GetID()))
				{
					obj = m_Parent.transform.FindChild("Particle_" + m_EventStatus[i].GetSubCommand1() + "_" + m_EventStatus[i].GetID()).gameObject;
				}

				if (obj != null && obj.GetComponent<ParticleSystem>())
				{

					//エフェクトが残っている場合はエフェクトを消してはいけないので、
					//particleCountが0の場合に
					//consoleにはParticleが大量発生しているように見えるが、ただ消すのを待っているだけ
					ParticleSystem	ps = obj.GetComponent<ParticleSystem>();

					if (ps.particleCount == 0)
					{
						ps.Clear();
						Destroy(ps.gameObject);
					}
				}
			}


		}
	}

	/// <summary>
	/// 移動ロケーション初期化
	/// </summary>
	private IEnumerator MoveStageInit()
	{
		// Object setup must come first, because the animator step assigns a controller to the
		// instantiated base stage.
		yield return StartCoroutine(MoveStageInitObject());
		yield return StartCoroutine(MoveStageInitAnimator());
	}

	/// <summary>
	/// 移動ロケーションスクリプト初期化
	/// </summary>
	private IEnumerator MoveStageInitObject()
	{
		// The base stage and every move prefab come from this directory, chosen through the same
		// local-data switch as the script.
		string directory = string.Format("live/event/move_stage/roochan");

		Lib.FileWork basefilework = null;

		string basefile = m_MoveStageDataBaseName;
		string scriptFileName = directory + "/" + basefile;

		if (DebugManager.UseLocalData() == false)
		{
			scriptFileName = basefile;
			basefilework = Lib.FileManager.Load(directory, scriptFileName, Lib.AssetFileType.Prefab, Lib.AssetFileStrageType.WWW, Lib.LoadPriority.Default);
		}
		else
		{
			basefilework = Lib.FileManager.Load(scriptFileName, Lib.AssetFileType.Prefab, Lib.AssetFileStrageType.Resources, Lib.LoadPriority.Default);
		}

		while (basefilework.IsLoadEnd() == false)
		{
			if (basefilework.IsLoadError() == true)
			{
				Debug.LogError("ファイルが見つかりません : " + basefilework.Prefab);
				yield break;
			}
			yield return null;
		}

		m_MoveStageData.m_Name = m_MoveStageDataBaseName;
		// The base stage is instantiated, while the move prefabs below are stored as loaded
		// without instantiating them.
		m_MoveStageData.m_Object = GameObject.Instantiate(basefilework.Prefab);

		for (int i = 0; i < m_EventStatus.Count; ++i)
		{
			if (m_EventStatus[i].GetCommand() != "MoveStage")
			{
				continue;
			}

			string name = m_EventStatus[i].GetSubCommand1();

			Lib.FileWork movefilework = null;

			string moveFileName = directory + "/" + name;

			if (DebugManager.UseLocalData() == false)
			{
				moveFileName = name;
				movefilework = Lib.FileManager.Load(directory, moveFileName, Lib.AssetFileType.Prefab, Lib.AssetFileStrageType.WWW, Lib.LoadPriority.Default);
			}
			else
			{
				movefilework = Lib.FileManager.Load(moveFileName, Lib.AssetFileType.Prefab, Lib.AssetFileStrageType.Resources, Lib.LoadPriority.Default);
			}

			while (movefilework.IsLoadEnd() == false)
			{
				if (movefilework.IsLoadError() == true)
				{
					Debug.LogError("ファイルが見つかりません : " + movefilework.Prefab);
					yield break;
				}
				yield return null;
			}

			MoveStageData mdata = new MoveStageData();

			mdata.m_Object = movefilework.Prefab;
			mdata.m_Name = name;

			string noFollow = m_EventStatus[i].GetSubCommand3();

			// Any of "1", "true", "TRUE" or "True" counts as true; anything else, including an
			// empty string, leaves the flag false.
			if (noFollow == "1" || noFollow == "true" || noFollow == "TRUE" || noFollow == "True")
			{
				mdata.m_NoFollowing = true;
			}

			m_MoveStageMoveData.Add(mdata);
		}
	}

	/// <summary>
	/// 移動ロケーションアニメ初期化
	/// </summary>
	private IEnumerator MoveStageInitAnimator()
	{
		// The controller name is fixed here rather than taken from the script.
		string animeName = "move_stage_animator";

		string animatordirectory = string.Format("live/event/move_stage/roochan");
		string animeFileName = animatordirectory + "/" + animeName;
		
		Lib.FileWork animeFileWork = null;
		
		if (DebugManager.UseLocalData() == false)
		{
			animeFileName = animeName;
			animeFileWork = Lib.FileManager.Load(animatordirectory, animeFileName, Lib.AssetFileType.AnimatorController, Lib.AssetFileStrageType.WWW, Lib.LoadPriority.Default);
		}
		else
		{
			animeFileWork = Lib.FileManager.Load(animeFileName, Lib.AssetFileType.AnimatorController, Lib.AssetFileStrageType.Resources, Lib.LoadPriority.Default);
		}

		while (animeFileWork.IsLoadEnd() == false)
		{
			if (animeFileWork.IsLoadError() == true)
			{
				Debug.LogError("ファイルが見つかりません : " + animeFileWork.AnimatorController);
				yield break;
			}
			yield return null;
		}

		m_MoveStageData.m_Object.GetComponent<Animator>().runtimeAnimatorController = animeFileWork.AnimatorController;
		// AlwaysAnimate keeps the stage animator advancing even when its renderers are off screen.
		m_MoveStageData.m_Object.GetComponent<Animator>().cullingMode = AnimatorCullingMode.AlwaysAnimate;
	}
	
	/// <summary>
	/// 移動ロケーション処理
	/// </summary>
	private void MoveStageUpdate()
	{
		// Nothing runs if stage setup stopped before the base object was instantiated.
		if(m_MoveStageData.m_Object == null){return;}

		// While a move is running and its animation has not reached normalizedTime 1, both ending
		// and starting moves are held back; in the idle base state this gate is skipped.
		if (m_MoveStageData.m_Object.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 1 && m_MoveStageData.m_Name != m_MoveStageDataBaseName)
		{
			return;
		}
		for (int i = 0; i < m_EventStatus.Count; ++i)
		{
			// Ending a move restores the base name, speed 1 and following, so the gate at the top
			// no longer blocks on the next frame.
			if (CheckEventEnd (i, "MoveStage") == true) {

				m_EventStatus [i].SetState (LiveEventStatus.EventState.used);
				m_MoveStageData.m_Name = m_MoveStageDataBaseName;
				m_MoveStageData.m_Object.GetComponent<Animator> ().speed = 1;
				NoFollowing = false;
			}
		}

		for (int i = 0; i < m_EventStatus.Count; ++i)
		{
			// Starting a move first marks any MoveStage entry still in play as used, so at most
			// one move is in play at a time.
			if (CheckEventPlay(i, "MoveStage") == true)
			{
				// 実行中のイベントがあれば終了させる
				for (int j = 0; j < m_EventStatus.Count; ++j)
				{
					if (m_EventStatus[j].GetCommand() != "MoveStage")
					{
						continue;
					}
					if (m_EventStatus[j].GetState() != LiveEventStatus.EventState.play)
					{
						continue;
					}

					m_EventStatus[j].SetState(LiveEventStatus.EventState.used);
				}

				m_MoveStageData.m_Name = m_EventStatus[i].GetSubCommand1();

				// SubCommand2 sets the animator speed only when it parses above zero; empty, zero
				// or negative values leave speed 1, and "0.5" halves it.
				float animatorSpeed = 1.0f;
				if(
					m_EventStatus[i].GetSubCommand2() != string.Empty &&
					float.Parse(m_EventStatus[i].GetSubCommand2(), CultureInfo.InvariantCulture) > 0.0f)
				{
					animatorSpeed = float.Parse(m_EventStatus[i].GetSubCommand2(), CultureInfo.InvariantCulture);
				}
				m_MoveStageData.m_Object.GetComponent<Animator>().speed = animatorSpeed;

				// NoFollowing is reset first, so a move without the flag clears the previous
				// move's setting.
				NoFollowing = false;

				string noFollow = m_EventStatus[i].GetSubCommand3();

				if (noFollow == "1" || noFollow == "true" || noFollow == "TRUE" || noFollow == "True")
				{
					NoFollowing = true;
				}

				m_EventStatus[i].SetState(LiveEventStatus.EventState.play);
			}
		}

	}

	/// <summary>
	/// 歌声初期化
	/// </summary>
	private IEnumerator PlayVoiceInit()
	{
		// Binding runs asynchronously, and the cue sheet is added only after IsBinding turns
		// false.
		Lib.AudioManager.BindFile(SoundDataName.VoiceLivePck.m_InstallPath);
		
		while (Lib.AudioManager.IsBinding())
		{
			yield return null;
		}

		Lib.AudioManager.AddCueSheet(SoundDataName.VoiceLive_CueSheetName);
	}

	/// <summary>
	/// 歌声処理
	/// </summary>
	private void PlayVoiceUpdate()
	{
		// PlayVoice entries go straight from wait to used, so they have no play phase and their
		// end time is never checked.
		for (int i = 0; i < m_EventStatus.Count; ++i)
		{
			if (CheckEventPlay(i, "PlayVoice") == true)
			{
				// An entry with no cue name is left in wait and is checked again each frame.
				if (m_EventStatus[i].GetSubCommand1() == string.Empty)
				{
					continue;
				}

				// Volume defaults to 1 and is replaced by SubCommand2 when that is set, parsed
				// with the invariant culture.
				float volume = 1.0f;

				if (m_EventStatus[i].GetSubCommand2() != string.Empty && m_EventStatus[i].GetSubCommand2() != null)
				{
					volume = float.Parse(m_EventStatus[i].GetSubCommand2(), CultureInfo.InvariantCulture);
				}

				Lib.AudioManager.PlayVoice(SoundDataName.VoiceLive_CueSheetName, m_EventStatus[i].GetSubCommand1(), volume, -1);

				m_EventStatus[i].SetState(LiveEventStatus.EventState.used);
			}
		}
	}

	/// <summary>
	/// 歌声終了
	/// </summary>
	private void PlayVoiceEnd()
	{
		// Releases in reverse order of PlayVoiceInit: the cue sheet first, then the bound file.
		Lib.AudioManager.RemoveCueSheet(SoundDataName.VoiceLive_CueSheetName);

		Lib.AudioManager.UnBindFile(SoundDataName.VoiceLivePck.m_InstallPath);
	}

	private void MoveStageEnd()
	{
		// Only the move list is cleared; the base stage object in m_MoveStageData is left as it
		// is.
		m_MoveStageMoveData.Clear();
	}

	private void ParticleEnd()
	{
		// Clears the template list; the template objects themselves sit under m_Parent.
		m_ParticleData.Clear();
	}

	/// <summary>
	/// コマンド実行判定
	/// </summary>
	/// <param name="no"></param>
	/// <returns></returns>
	public bool CheckEventPlay(int no , string command)
	{
		// Has a side effect: the first true result sets m_Once, which starts the clock offset. It
		// does not change the entry's state; callers do that.
		if (m_EventStatus[no].GetCommand() != command)
		{
			return false;
		}

		if (m_EventStatus[no].GetState() != LiveEventStatus.EventState.wait)
		{
			return false;
		}

		// An entry fires once its start time is at or before m_Time, for example a start of 10
		// fires when m_Time reaches 10.0.
		if (m_EventStatus[no].GetStartTime() > m_Time)
		{
			return false;
		}

		if (m_Once == false)
		{
			m_Once = true;
		}

		return true;
	}

	/// <summary>
	/// コマンド終了判定
	/// </summary>
	/// <param name="no"></param>
	/// <returns></returns>
	public bool CheckEventEnd(int no, string command)
	{
		// True for an entry in play whose end time is at or before m_Time; with the default end of
		// 999999, an entry without #EndTime stays in play.
		if (m_EventStatus[no].GetCommand() != command)
		{
			return false;
		}

		if (m_EventStatus[no].GetState() != LiveEventStatus.EventState.play)
		{
			return false;
		}

		if (m_EventStatus[no].GetEndTime() > m_Time)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// ソフトウェアスカイボックス用データ
	/// </summary>
	class LiveSkyBoxData
	{
		/// <summary>
		/// Name and material pair held in m_SkyBoxData.
		/// </summary>
		public string		m_Name = string.Empty;
		public Material		m_Sprite;
	}

	/// <summary>
	/// パーティクル用データ
	/// </summary>
	class ParticleData
	{
		/// <summary>
		/// Name is the particle's SubCommand1, matched by ParticleUpdate to pick the template to
		/// clone.
		/// </summary>
		public string		m_Name = string.Empty;
		public GameObject	m_Object;
	}

	/// <summary>
	/// 移動ロケーション用データ
	/// </summary>
	public class MoveStageData
	{
		/// <summary>
		/// For the base stage m_Name tracks the current move; for entries in m_MoveStageMoveData it
		/// is the move prefab name.
		/// </summary>
		public string m_Name = string.Empty;
		public GameObject m_Object;
		public bool m_NoFollowing;
	}
}
