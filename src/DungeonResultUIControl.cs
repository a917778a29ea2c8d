using System.Collections;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ダンジョンリザルト画面のUI制御.
/// DungeonSceneManger.StartResult fills in the values and calls SetData, which works out what this
/// run adds with the reached bonuses, the same way the result sent to the server does. ManualUpdate
/// then counts the stats up, waits for the result button and ends the dungeon.
/// </summary>
public class DungeonResultUIControl : MonoBehaviour
{
	[Header("構成情報")]
	[SerializeField]
	private Text m_Floor;

	[Header("ステータス(現在値)")]
	[SerializeField]
	private Text m_Appeal;
	[SerializeField]
	private Text m_Dance;
	[SerializeField]
	private Text m_Acting;
	[SerializeField]
	private Text m_Singer;
	[SerializeField]
	private Text m_Money;

	[Header("今回の獲得値")]
	[SerializeField]
	private Text m_GetAppeal;
	[SerializeField]
	private Text m_GetDance;
	[SerializeField]
	private Text m_GetActing;
	[SerializeField]
	private Text m_GetSinger;
	[SerializeField]
	private Text m_GetMoney;

	[Header("ステータスによるブースト")]
	[SerializeField]
	private Text m_BoostAtk;
	[SerializeField]
	private Text m_BoostDef;
	[SerializeField]
	private Text m_BoostHp;
	[SerializeField]
	private Text m_BoostDrop;

	[Header("アイコン")]
	[SerializeField]
	private Image m_AppealIcon;
	[SerializeField]
	private Image m_DanceIcon;
	[SerializeField]
	private Image m_ActingIcon;
	[SerializeField]
	private Image m_SingerIcon;
	[SerializeField]
	private Image m_GoldIcon;

	/// <summary>達成したボーナスの一覧.</summary>
	[Header("その他")]
	[SerializeField]
	private Text m_BonusMessage;
	/// <summary>オーディション終了のお知らせ.</summary>
	[SerializeField]
	private GameObject m_AuditionClosedObject;
	/// <summary>カウントアップにかける時間(秒).</summary>
	[SerializeField]
	private float m_CountUpTime = 1.0f;

	/// <summary>
	/// Set by DungeonSceneManger.OnClick_ResultButton. The first press skips the count up and the
	/// next one ends the result.
	/// </summary>
	public bool m_OnClickResultButton = false;

	private DungeonSceneManger m_SceneData = null;

	// 今回の加算値(ボーナス・上限を反映済み)
	private int m_AddAppeal;
	private int m_AddDance;
	private int m_AddActing;
	private int m_AddSinger;
	private int m_AddMoney;

	public Text Floor { get { return m_Floor; } }

	public bool AuditionClosed { get; set; }

	public int NowAppealVal { get; set; }
	public int NowDanceVal { get; set; }
	public int NowActingVal { get; set; }
	public int NowSingerVal { get; set; }
	public int NowMoneyVal { get; set; }

	public float GetAppealVal { get; set; }
	public float GetDanceVal { get; set; }
	public float GetActingVal { get; set; }
	public float GetSingerVal { get; set; }
	public float GetIngameMoneyVal { get; set; }

	public float BoostParamAtkVal { get; set; }
	public float BoostParamDefVal { get; set; }
	public float BoostParamHpExpVal { get; set; }
	public float BoostParamDropExpVal { get; set; }

	/// <summary>
	/// Bonus multipliers, 1.0 before SetData adds the rates of the reached bonuses.
	/// </summary>
	public float BonusValG { get; set; }
	public float BonusValAppeal { get; set; }
	public float BonusValDance { get; set; }
	public float BonusValSinger { get; set; }
	public float BonusValActing { get; set; }

	// 初期化(シーンを受け取る)
	public void CoInit(DungeonSceneManger scene)
	{
		m_SceneData = scene;
		m_OnClickResultButton = false;
	}

	/// <summary>
	/// Rounds up after dropping float noise, so 10 * 1.1 gives 11 and not 12.
	/// </summary>
	public float Ceil(float value)
	{
		return Mathf.Ceil((float)System.Math.Round(value, 4));
	}

	/// <summary>
	/// Adds the rates of the reached bonuses (All to every value, the others to their own), works
	/// out the values this run adds and shows them.
	/// </summary>
	public void SetData()
	{
		string bonusMessage = string.Empty;

		DungeonResultBonusFlagManager bonusManager = m_SceneData.BonusManager;
		for (int i = 0; i < bonusManager.BonusMax; i++)
		{
			int flagNo = bonusManager.GetFlagNo(i);
			if (!bonusManager.GetFlag(flagNo))
			{
				continue;
			}

			float rate = bonusManager.GetBonusRate(flagNo);
			switch (bonusManager.GetType(flagNo))
			{
				case DungeonResultBonusFlagManager.AddBonusType.All:
					{
						BonusValG += rate;
						BonusValAppeal += rate;
						BonusValDance += rate;
						BonusValSinger += rate;
						BonusValActing += rate;
					}
					break;
				case DungeonResultBonusFlagManager.AddBonusType.G: BonusValG += rate; break;
				case DungeonResultBonusFlagManager.AddBonusType.Appeal: BonusValAppeal += rate; break;
				case DungeonResultBonusFlagManager.AddBonusType.Dance: BonusValDance += rate; break;
				case DungeonResultBonusFlagManager.AddBonusType.Singer: BonusValSinger += rate; break;
				case DungeonResultBonusFlagManager.AddBonusType.Acting: BonusValActing += rate; break;
			}

			string message = bonusManager.GetResultMessage(flagNo);
			if (!string.IsNullOrEmpty(message))
			{
				bonusMessage += (bonusMessage.Length == 0 ? string.Empty : "\n") + message;
			}
		}

		m_AddMoney = CalcAddValue(GetIngameMoneyVal * BonusValG, NowMoneyVal, GameId.Defines.m_GETGOLD_MAX, GameId.Defines.m_GOLD_MAX);
		m_AddAppeal = CalcAddValue(GetAppealVal * BonusValAppeal, NowAppealVal, GameId.Defines.m_GETEXP_MAX, GameId.Defines.m_EXP_MAX);
		m_AddDance = CalcAddValue(GetDanceVal * BonusValDance, NowDanceVal, GameId.Defines.m_GETEXP_MAX, GameId.Defines.m_EXP_MAX);
		m_AddActing = CalcAddValue(GetActingVal * BonusValActing, NowActingVal, GameId.Defines.m_GETEXP_MAX, GameId.Defines.m_EXP_MAX);
		m_AddSinger = CalcAddValue(GetSingerVal * BonusValSinger, NowSingerVal, GameId.Defines.m_GETEXP_MAX, GameId.Defines.m_EXP_MAX);

		m_GetMoney.text = "+" + m_AddMoney.ToString("N0");
		m_GetAppeal.text = "+" + m_AddAppeal.ToString("N0");
		m_GetDance.text = "+" + m_AddDance.ToString("N0");
		m_GetActing.text = "+" + m_AddActing.ToString("N0");
		m_GetSinger.text = "+" + m_AddSinger.ToString("N0");

		m_BoostAtk.text = "+" + BoostParamAtkVal.ToString("0.0");
		m_BoostDef.text = "+" + BoostParamDefVal.ToString("0.0");
		m_BoostHp.text = "+" + BoostParamHpExpVal.ToString("0.0");
		m_BoostDrop.text = "+" + BoostParamDropExpVal.ToString("0.0") + "%";

		m_BonusMessage.text = bonusMessage;
		m_AuditionClosedObject.SetActive(AuditionClosed);

		UpdateValueText(0.0f);
	}

	/// <summary>
	/// Counts the stats up from the current values to the new ones, waits for the result button,
	/// keeps the new values in UserData and ends the dungeon.
	/// </summary>
	public IEnumerator ManualUpdate(DungeonSceneManger scene)
	{
		m_OnClickResultButton = false;

		// カウントアップ(ボタンで飛ばせる)
		float time = 0.0f;
		while (time < m_CountUpTime && !m_OnClickResultButton)
		{
			time += Time.unscaledDeltaTime;
			UpdateValueText(time / m_CountUpTime);
			yield return null;
		}
		UpdateValueText(1.0f);

		m_OnClickResultButton = false;

		// ボタン待ち
		while (!m_OnClickResultButton)
		{
			yield return null;
		}

		// 結果送信の完了待ち
		while (!scene.CheckSendResult())
		{
			yield return null;
		}

		UserData userData = UserData.GetInstance();
		userData.SetAppeal(NowAppealVal + m_AddAppeal);
		userData.SetDance(NowDanceVal + m_AddDance);
		userData.SetActing(NowActingVal + m_AddActing);
		userData.SetSinger(NowSingerVal + m_AddSinger);
		userData.InGameMoney = NowMoneyVal + m_AddMoney;

		scene.ResultEnd();
	}

	/// <summary>
	/// ステータスアイコン読み込み. Icons load one after another; each is set once its load ends.
	/// </summary>
	public IEnumerator CoLoadIconData(DungeonSceneManger scene)
	{
		Image[] iconList = new Image[] { m_AppealIcon, m_DanceIcon, m_ActingIcon, m_SingerIcon, m_GoldIcon };
		StatusType.IconImageName[] nameList = new StatusType.IconImageName[]
		{
			StatusType.IconImageName.appeal,
			StatusType.IconImageName.dance,
			StatusType.IconImageName.acting,
			StatusType.IconImageName.song,
			StatusType.IconImageName.gold,
		};

		for (int i = 0; i < iconList.Length; i++)
		{
			Lib.FileWork work = Utility.GetLoadStatusIconInfo(nameList[i].ToString());
			while (!work.IsLoadEnd())
			{
				yield return null;
			}
			iconList[i].sprite = work.Sprite;
		}
	}

	/// <summary>
	/// The same rules as the result sent to the server: the gain is rounded up and capped at
	/// getMax, then cut so the total stays within max, and never negative.
	/// </summary>
	private int CalcAddValue(float value, int now, int getMax, int max)
	{
		float add = Mathf.Min(Ceil(value), getMax);

		if (max < now + add)
		{
			add = max - now;
		}

		if (add < 0.0f)
		{
			add = 0.0f;
		}

		return (int)add;
	}

	// 現在値の表示(rate 0で元の値、1で加算後の値)
	private void UpdateValueText(float rate)
	{
		rate = Mathf.Clamp01(rate);

		m_Money.text = ((int)(NowMoneyVal + (double)m_AddMoney * rate)).ToString("N0");
		m_Appeal.text = ((int)(NowAppealVal + (double)m_AddAppeal * rate)).ToString("N0");
		m_Dance.text = ((int)(NowDanceVal + (double)m_AddDance * rate)).ToString("N0");
		m_Acting.text = ((int)(NowActingVal + (double)m_AddActing * rate)).ToString("N0");
		m_Singer.text = ((int)(NowSingerVal + (double)m_AddSinger * rate)).ToString("N0");
	}
}
