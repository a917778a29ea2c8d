using UnityEngine;
using MiniJSON;

/// <summary>
/// ライブイベント情報
/// </summary>
public class LiveEventStatus : MonoBehaviour
{
	/// <summary>
	/// 状態
	/// </summary>
	public enum EventState
	{
		wait = 0,	//	実行前
		play,		//	実行中
		used		//  使用済み
	}

	private EventState			m_State = EventState.wait;

	private float				m_StartTime = 0;
	/// <summary>
	/// Stands in as "never ends" for entries without #EndTime.
	/// </summary>
	private float				m_EndTime = 999999;

	private int					m_ID = -1;
	/// <summary>
	/// 0 means the entry is not random; any other value groups alternatives.
	/// </summary>
	private int					m_RandomTable = 0;

	private string				m_Stage = string.Empty;

	private Vector3				m_Position = new Vector3(0,0,0);

	private string				m_Command = string.Empty;
	private string				m_SubCommand1 = string.Empty;
	private string				m_SubCommand2 = string.Empty;
	private string				m_SubCommand3 = string.Empty;

	/// <summary>
	/// ステータスを変更する
	/// </summary>
	/// <param name="state"></param>
	public void SetState(EventState state)
	{
		m_State = state;
	}

	/// <summary>
	/// ステータスを返す
	/// </summary>
	/// <returns></returns>
	public EventState GetState()
	{
		return m_State;
	}

	/// <summary>
	/// IDを設定する
	/// </summary>
	/// <param name="id"></param>
	public void SetID(int id)
	{
		m_ID = id;
	}

	/// <summary>
	/// IDを返す
	/// </summary>
	/// <returns></returns>
	public int GetID()
	{
		return m_ID;
	}

	/// <summary>
	/// 開始時刻を設定する
	/// </summary>
	/// <param name="time"></param>
	public void SetStartTime(float time)
	{
		m_StartTime = time;
	}

	/// <summary>
	/// 開始時刻を返す
	/// </summary>
	/// <returns></returns>
	public float GetStartTime()
	{
		return m_StartTime;
	}

	/// <summary>
	/// 終了時刻を設定する
	/// </summary>
	/// <param name="time"></param>
	public void SetEndTime(float time)
	{
		m_EndTime = time;
	}

	/// <summary>
	/// 終了時刻を返す
	/// </summary>
	/// <returns></returns>
	public float GetEndTime()
	{
		return m_EndTime;
	}

	/// <summary>
	/// ランダムテーブルを設定する
	/// </summary>
	/// <param name="random"></param>
	public void SetRandomTable(int random)
	{
		m_RandomTable = random;
	}

	/// <summary>
	/// ランダムテーブルを返す
	/// </summary>
	/// <returns></returns>
	public int GetRandomTable()
	{
		return m_RandomTable;
	}

	/// <summary>
	/// ステージ名を設定する
	/// </summary>
	/// <param name="stage"></param>
	public void SetStage(string stage)
	{
		m_Stage = stage;
	}

	/// <summary>
	/// ステージ名を返す
	/// </summary>
	/// <returns></returns>
	public string GetStage()
	{
		return m_Stage;
	}

	/// <summary>
	/// 座標を設定する
	/// </summary>
	/// <param name="position"></param>
	public void SetPosition(Vector3 position)
	{
		m_Position = position;
	}

	/// <summary>
	/// 座標を返す
	/// </summary>
	/// <returns></returns>
	public Vector3 GetPosition()
	{
		return m_Position;
	}

	/// <summary>
	/// コマンドを設定する
	/// </summary>
	/// <param name="command"></param>
	public void SetCommand(string command)
	{
		m_Command = command;
	}

	/// <summary>
	/// コマンドを返す
	/// </summary>
	/// <returns></returns>
	public string GetCommand()
	{
		return m_Command;
	}

	/// <summary>
	/// サブコマンド１を設定する
	/// </summary>
	/// <param name="command"></param>
	public void SetSubCommand1(string command)
	{
		m_SubCommand1 = command;
	}

	/// <summary>
	/// サブコマンド１を返す
	/// </summary>
	/// <returns></returns>
	public string GetSubCommand1()
	{
		return m_SubCommand1;
	}

	/// <summary>
	/// サブコマンド２を設定する
	/// </summary>
	/// <param name="command"></param>
	public void SetSubCommand2(string command)
	{
		m_SubCommand2 = command;
	}

	/// <summary>
	/// サブコマンド２を返す
	/// </summary>
	/// <returns></returns>
	public string GetSubCommand2()
	{
		return m_SubCommand2;
	}

	/// <summary>
	/// サブコマンド３を設定する
	/// </summary>
	/// <param name="command"></param>
	public void SetSubCommand3(string command)
	{
		m_SubCommand3 = command;
	}

	/// <summary>
	/// サブコマンド３を返す
	/// </summary>
	/// <returns></returns>
	public string GetSubCommand3()
	{
		return m_SubCommand3;
	}

	public LiveEventStatus() { }

	/// <summary>
	/// Copies every field, including the state, so the copies made while loading start in wait.
	/// </summary>
	public LiveEventStatus( LiveEventStatus leStatus )
	{
		this.m_ID				= leStatus.GetID();
		this.m_Command			= leStatus.GetCommand();
		this.m_State			= leStatus.GetState();
		this.m_RandomTable = leStatus.GetRandomTable();
		this.m_Stage			= leStatus.GetStage();
		this.m_StartTime		= leStatus.GetStartTime();
		this.m_EndTime			= leStatus.GetEndTime();
		this.m_Position			= leStatus.GetPosition();
		this.m_SubCommand1		= leStatus.GetSubCommand1();
		this.m_SubCommand2		= leStatus.GetSubCommand2();
		this.m_SubCommand3		= leStatus.GetSubCommand3();
	}
}
