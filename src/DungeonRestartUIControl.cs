/*
 * Shows the dungeon-continue dialog, where the player picks between spending Evoluta (PaidPoint)
 * and a revive ticket. Init wires the buttons, starts icon loading and opens the panel, and
 * ResetUI routes each item button to either its select handler or OnClick_Invalid by owned count.
 * Selecting stores a use type and enables Confirm. Confirm and Cancel report the outcome to the
 * scene manager through RestartConfirm. Invalid clicks close the panel and open a confirm window
 * that leads to the shop.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


// ダンジョンを継続選択のUI
public class DungeonRestartUIControl : MonoBehaviour
{
	[Header("各アイテムの所持数")]
	[SerializeField]
	private Text							m_EvolutaNum;
	[SerializeField]
	private Text							m_TicketNum;
	[SerializeField]
	[Header("選択するUIの情報")]
	Lib.ImageSwap							m_Evoluta;
	[SerializeField]
	Lib.ImageSwap							m_Ticket;
	[SerializeField]
	private Image							m_EvolutaIcon;
	[SerializeField]
	private Image							m_TicketIcon;

	[SerializeField]
	[Header("ボタン")]
	Button									m_ConfirmButton;
	[SerializeField]
	Button									m_CancelButton;
	[SerializeField]
	Button									m_EvolutaButton;
	[SerializeField]
	Button									m_TicketButton;
	
	[SerializeField]
	[Header("その他")]
	private GameObject						m_EvolutaInvalidFrame;
	[SerializeField]
	private GameObject						m_TicketInvalidFrame;

	[SerializeField]
	private DungeonSceneManger				m_SceneData = null;
	[SerializeField]
	public UIAnimeManager					m_UIAniManager;

	/// <summary>
	/// Stays whatever was serialized until a selection, then 1 for Evoluta or 2 for ticket; only
	/// Confirm passes it on.
	/// </summary>
	[SerializeField]
	private int								m_RestartUseType;
	/// <summary>
	/// Set by OnClick_Invalid; while non-null, further invalid clicks return at once.
	/// </summary>
	GeneralConfirmWindowUIControl			m_OpenConfirmWindowUI;

	public Text EvolutaNum { get { return m_EvolutaNum; } }
	public Text TiketNum { get { return m_TicketNum; } }
	public Button EvolutaButton { get { return m_EvolutaButton; } }
	public Button TicketButton { get { return m_TicketButton; } }
	public GameObject EvolutaInvalidFrame { get { return m_EvolutaInvalidFrame; } }
	public GameObject TicketInvalidFrame { get { return m_TicketInvalidFrame; } }

	/// <summary>
	/// The sound plays before the guard, so a call with a scene already set only plays it and
	/// returns, skipping listener wiring and icon loading.
	/// </summary>
	public void Init( DungeonSceneManger scene )
	{
		Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_142, -1, 1f, false);

		if (m_SceneData != null)
		{
			return;
		}

		// シーンを渡す
		m_SceneData = scene;

		// アイコン読み込み
		StartCoroutine(CoLoadIconData());

		// ボタンイベント
		m_ConfirmButton.onClick.AddListener(OnClick_Confirm);
		m_CancelButton.onClick.AddListener(OnClick_Cancel);

		// UIを開く
		ResetUI();
		m_UIAniManager.Open(0.05f, true);
	}
	/// <summary>
	/// Callable repeatedly: listeners are removed before re-adding so handlers don't stack, and
	/// Confirm is disabled until a new selection. For example, PaidPoint 0 shows the invalid frame
	/// and routes the Evoluta button to OnClick_Invalid, while 1234 displays as "1,234" under N0 in
	/// an English-style culture.
	/// </summary>
	public void ResetUI()
	{
		UserData userData = UserData.GetInstance();

		// 所持数UIを変更
		EvolutaNum.text = userData.PaidPoint.ToString("N0");
		TiketNum.text = userData.ReviveTicketNum.ToString("N0");

		// 決定ボタンを無効
		m_ConfirmButton.interactable = false;

		m_EvolutaButton.onClick.RemoveAllListeners();
		m_TicketButton.onClick.RemoveAllListeners();

		// 所持数が0なら無効ボタンにする
		if (userData.PaidPoint <= 0)
		{
			EvolutaInvalidFrame.SetActive(true);
			m_EvolutaButton.onClick.AddListener(OnClick_Invalid);
		}
		else
		{
			EvolutaInvalidFrame.SetActive(false);
			m_EvolutaButton.onClick.AddListener(OnClick_Evoluta);
		}

		if (userData.ReviveTicketNum <= 0)
		{
			TicketInvalidFrame.SetActive(true);
			m_TicketButton.onClick.AddListener(OnClick_Invalid);
		}
		else
		{
			TicketInvalidFrame.SetActive(false);
			m_TicketButton.onClick.AddListener(OnClick_Ticket);
		}
	}


	// 確認ボタン
	public void OnClick_Confirm()
	{
		Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144, -1, 1f, false);

		// The chosen type is reported after closing, and the object is then destroyed, so this
		// panel handles one confirmation.
		m_UIAniManager.Close(0.05f, true, true);
		m_SceneData.RestartConfirm(true, m_RestartUseType);

		m_Evoluta.SetSwapCondition(false); // 選択解除
		m_Ticket.SetSwapCondition(false); // 選択解除

		// 自分を削除
		Destroy(this.gameObject);
	}

	// キャンセルボタン
	public void OnClick_Cancel()
	{
		Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_002, -1, 1f, false);

		// Unlike Confirm, the object stays alive and reports type 0, but m_RestartUseType itself
		// keeps its last value.
		m_UIAniManager.Close(m_UIAniManager.SlowFadeTime, false, false);
		m_SceneData.RestartConfirm(false, 0);

		m_Evoluta.SetSwapCondition(false); // 選択解除
		m_Ticket.SetSwapCondition(false); // 選択解除
		// 確認ボタンを無効
		m_ConfirmButton.interactable = false;

	}

	// エヴォルタ選択
	public void OnClick_Evoluta()
	{
		Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_143, -1, 1f, false);

		m_RestartUseType = 1;
		// Exactly one of the two swaps is turned on, so only the chosen item looks selected.
		m_Evoluta.SetSwapCondition(true);
		m_Ticket.SetSwapCondition(false);
		// 確認ボタンのアクティブ
		m_ConfirmButton.interactable = true;
	}
	// 復活チケット選択
	public void OnClick_Ticket()
	{
		Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_143, -1, 1f, false);

		m_RestartUseType = 2;
		m_Evoluta.SetSwapCondition(false);
		m_Ticket.SetSwapCondition(true);
		// 確認ボタンのアクティブ
		m_ConfirmButton.interactable = true;
	}

	//  無効ボタン
	public void OnClick_Invalid()
	{
		// 確認ウィンドウが開かれている時は何もしない。
		if (m_OpenConfirmWindowUI != null)
		{
			return;
		}



		Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_143, -1, 1f, false);

		// 自身を非表示
		m_UIAniManager.Close(m_UIAniManager.SlowFadeTime, false, false);

		m_Evoluta.SetSwapCondition(false); // 選択解除
		m_Ticket.SetSwapCondition(false); // 選択解除
		// 確認ボタンを無効
		m_ConfirmButton.interactable = false;



		// 確認用のウィンドウを開く
		GeneralConfirmWindowUIControl ui = m_SceneData.GetComponent<DungeonSceneManger>().CreateGeneralConfirmWindow( null );
		m_OpenConfirmWindowUI = ui;
		{
			ui.Title.text = MessageData.m_MSG_INFOTITLE;
			ui.Message.text = MessageData.m_MSG_USE_ENOUGH_ITEM;

			// Fully transparent guard colour: input stays blocked, but nothing is drawn over the
			// screen.
			ui.InputGurad.GetComponent<Image>().color = new Color(0,0,0,0);

			// Yes leads to the shop and No to CloseConfirmUiData, both receiving this panel.
			ui.SetYesEvent(		() => { m_SceneData.GetComponent<DungeonSceneManger>().OpenShopWindow(this); } );
			ui.SetNoEvent(		() => { m_SceneData.GetComponent<DungeonSceneManger>().CloseConfirmUiData(this); } );
		}
	}

	/// <summary>
	/// The two icons load one after another, polling once per frame until each load ends before
	/// assigning its sprite.
	/// </summary>
	private IEnumerator CoLoadIconData()
	{
		Lib.FileWork work = null;
		work = Utility.GetLoadItemIconInfo("evoluta");
		while (!work.IsLoadEnd())
		{
			yield return null;
		}
		m_EvolutaIcon.sprite = work.Sprite;

		work = Utility.GetLoadItemIconInfo("revivalticket");
		while (!work.IsLoadEnd())
		{
			yield return null;
		}
		m_TicketIcon.sprite = work.Sprite;
		yield break;
	}
}
