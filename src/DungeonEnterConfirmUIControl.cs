/*
 * Drives the dungeon-entry confirmation window, where the player may borrow a friend's costume
 * part before entering. Init wires the buttons, clears the selection and starts CoLoad. CoLoad
 * puts the player's equipped parts on the preview model, creates one friend entry per
 * RentalCostumeList item and fills the status panel from PlayerCostumeData. Picking a friend part
 * (OnClick_CostumeIcon) or clearing it (OnClick_UnSelectCostume) runs CoLoadCostume, which swaps
 * only the slots that differ on the model and updates the panel's selected values. The enter
 * button passes the three Selected* values to the scene's EnterDungeon.
 */
using Lib;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class DungeonEnterConfirmUIControl : MonoBehaviour
{
	[SerializeField]
	private HomeScene_DungeonSelect m_Scene;
	[SerializeField]
	private GameObject m_RentalCostumeSelectWindow;
	[SerializeField]
	private GameObject m_InputGurad;
	[SerializeField]
	private bool m_DisableConfirmSE;
	[SerializeField]
	private Dropdown m_BGMSelect;

	public GameObject InputGurad { get { return m_InputGurad; } }
	public bool DisableConfirmSE { get { return m_DisableConfirmSE; } }
	public void SetDisableSE(bool value)
	{
		m_DisableConfirmSE = value;
	}

	public Dropdown BGMSelect { get { return m_BGMSelect; } }

	[SerializeField]
	private PlayerModelManager m_Model;

	[SerializeField]
	private Button m_UnSelectRentalCostumeButton;
	[SerializeField]
	private Button m_CloseButton;
	[SerializeField]
	private Button m_EnterDungeonButton;

	[SerializeField]
	UIAnimeManager m_CostumeSelectUIAnime;

	/// <summary>
	/// Friend entries to list. CoLoad reads this list when Init runs, so callers must assign it
	/// through RentalCostumeList beforehand.
	/// </summary>
	[SerializeField]
	private List<RentalData> m_RentalCostumeList = new List<RentalData>();
	public List<RentalData> RentalCostumeList
	{
		get
		{
			return m_RentalCostumeList;
		}
		set
		{
			m_RentalCostumeList = value;
		}
	}

	[SerializeField]
	private GameObject m_FriendCostumePrefab;
	[SerializeField]
	private GameObject m_RentalCostumeListParent;

	[SerializeField]
	private Text m_NextFloor;
	[SerializeField]
	private Text m_ConsumeStamina;
	[SerializeField]
	private Text m_ConsumeG;

	/// <summary>
	/// -1 here and in m_SelectedRentalCostumeId means no rental part is chosen. Init and
	/// OnClick_UnSelectCostume restore -1, -1 and level 1.
	/// </summary>
	[SerializeField]
	private int m_SelectedRentalDataId = -1;
	[SerializeField]
	private int m_SelectedRentalCostumeId = -1;
	[SerializeField]
	private int m_SelectedRentalCostumeLevel = 1;
	public int SelectedRentalDataId { get { return m_SelectedRentalDataId; } set { m_SelectedRentalDataId = value; } }
	public int SelectedRentalCostumeId { get { return m_SelectedRentalCostumeId; } set { m_SelectedRentalCostumeId = value; } }
	public int SelectedRentalCostumeLevel { get { return m_SelectedRentalCostumeLevel; } set { m_SelectedRentalCostumeLevel = value; } }
	public Text NextFloor { get { return m_NextFloor; } }
	public Text ConsumeStamina { get { return m_ConsumeStamina; } }
	public Text ConsumeG { get { return m_ConsumeG; } }

	public PlayerModelManager Model { get { return m_Model; } }

	[SerializeField]
	CostumeStatusUIControl m_StatusUIControl;
	public CostumeStatusUIControl StatusUIControl { get { return m_StatusUIControl; } }

	/// <summary>
	/// The player's own accessory, upper and lower body parts. CoLoad fills the status panel from
	/// it and CoLoadCostume uses it as the base outfit, so it must be set before Init.
	/// </summary>
	[SerializeField]
	private RentalData m_PlayerCostumeData = new RentalData();
	public RentalData PlayerCostumeData{ get { return m_PlayerCostumeData; }set { m_PlayerCostumeData = value; } }


	/// <summary>
	/// The enter-button lambda reads the Selected* properties when it is clicked rather than
	/// capturing them here, so it forwards whatever selection is current at that moment.
	/// </summary>
	public void Init(HomeScene_DungeonSelect scene)
	{
		AudioManager.PlaySE(
				SoundDataName.System_SE_CueSheetName,
				SoundDataName.System_SE_142
			);
		m_Scene = scene;
		m_CloseButton.onClick.AddListener(OnClick_CloseButton);
		m_EnterDungeonButton.onClick.AddListener(
			() =>
			{
				m_Scene.EnterDungeon(SelectedRentalDataId, SelectedRentalCostumeId, SelectedRentalCostumeLevel);
			}
		);
		m_UnSelectRentalCostumeButton.onClick.AddListener(OnClick_UnSelectCostume);

		// 初期化
		SelectedRentalDataId = -1;
		SelectedRentalCostumeId = -1;
		SelectedRentalCostumeLevel = 1;

		m_RentalCostumeSelectWindow.SetActive(true);

		// 出現フェードイン.
		m_CostumeSelectUIAnime.Open(0.05f, true);

		StartCoroutine(
			CoLoad()
		);
	}

	/// <summary>
	/// Started by Init. It finishes only after the preview model stops loading, but it does not
	/// wait for the friend entries, which load in their own coroutines.
	/// </summary>
	private IEnumerator CoLoad()
	{
		// 現在のプレイヤーの装備情報を取得
		Dictionary<int, string> modelData = new Dictionary<int, string>();
		UserData userData = UserData.GetInstance();
		// The head slot shows the accessory when one is equipped (ID not -1), otherwise the head
		// part. Keys are costume IDs, so Dictionary.Add throws if two parts share an ID.
		if(userData.Accessory.m_CostumeID != -1)
		{
			modelData.Add(userData.Accessory.m_CostumeID, userData.Accessory.m_FileName);
		}
		else
		{
			modelData.Add(userData.Head.m_CostumeID, userData.Head.m_FileName);
		}
		modelData.Add(userData.UpperBody.m_CostumeID, userData.UpperBody.m_FileName);
		modelData.Add(userData.UnderBody.m_CostumeID, userData.UnderBody.m_FileName);

		m_Model.Init(modelData);

		m_RentalCostumeListParent.transform.DestroyChildren();
		for (int i = 0; i < m_RentalCostumeList.Count; ++i)
		{
			// Each entry gets this control and its RentalData, and loads on its own. SetParent
			// with worldPositionStays false keeps the prefab's local layout under the list parent.
			FriendCostumeUIControl uiControl = Instantiate(m_FriendCostumePrefab).GetComponent<FriendCostumeUIControl>();
			StartCoroutine(
				uiControl.CoLoadFriendUser(this, m_RentalCostumeList[i])
			);
			uiControl.gameObject.transform.SetParent(m_RentalCostumeListParent.transform, false);
		}

		// Base values come from PlayerCostumeData rather than from the model, so they describe the
		// player's own parts.
		m_StatusUIControl
			.SetCostumeParams(m_PlayerCostumeData.m_Accessory.m_HP,
				m_PlayerCostumeData.m_Accessory.m_ATK,
				m_PlayerCostumeData.m_Accessory.m_DEF,
				GameId.PartsType.Accessory);
		m_StatusUIControl
			.SetCostumeParams(m_PlayerCostumeData.m_Upperbody.m_HP,
				m_PlayerCostumeData.m_Upperbody.m_ATK,
				m_PlayerCostumeData.m_Upperbody.m_DEF,
				GameId.PartsType.UpperBody);
		m_StatusUIControl
			.SetCostumeParams(m_PlayerCostumeData.m_Underbody.m_HP,
				m_PlayerCostumeData.m_Underbody.m_ATK,
				m_PlayerCostumeData.m_Underbody.m_DEF,
				GameId.PartsType.UnderBody);

		// Skills are awaited one slot at a time, so UpdateUI and UpdateParam run only after all
		// three are set.
		yield return StartCoroutine(
			m_StatusUIControl
			.SetCostumeSkill(m_PlayerCostumeData.m_Accessory.m_SkillInfo,
				GameId.PartsType.Accessory)
			);
		yield return StartCoroutine(
			m_StatusUIControl
			.SetCostumeSkill(m_PlayerCostumeData.m_Upperbody.m_SkillInfo,
				GameId.PartsType.UpperBody)
			);
		yield return StartCoroutine(
			m_StatusUIControl
			.SetCostumeSkill(m_PlayerCostumeData.m_Underbody.m_SkillInfo,
				GameId.PartsType.UnderBody)
			);

		m_StatusUIControl.UpdateUI();
		m_StatusUIControl.UpdateParam();

		while (m_Model.Loading)
		{
			yield return null;
		}
	}



	public void SetYesEvent(UnityEngine.Events.UnityAction call)
	{
	}
	public void SetNoEvent(UnityEngine.Events.UnityAction call)
	{
		m_CloseButton.onClick.AddListener(call);
	}


	/// <summary>
	/// Hides the preview model. Any callbacks added through SetNoEvent run on the same click.
	/// </summary>
	public void OnClick_CloseButton()
	{
		AudioManager.PlaySE(
				SoundDataName.System_SE_CueSheetName,
				SoundDataName.System_SE_002
			);
		m_CostumeSelectUIAnime.Close(0.05f, false, true);
		m_Model.gameObject.SetActive(false);
		m_CostumeSelectUIAnime.Close(0.05f, true, true);
	}
	/// <summary>
	/// Ignored while the model is still loading. Otherwise it records the friend entry, part ID and
	/// level, then previews the part with the equipped-list frame shown.
	/// </summary>
	public void OnClick_CostumeIcon(int friendDataId, CostumeDetailData data ,int level)
	{
		if (m_Model.Loading) { return; }

		AudioManager.PlaySE(
				SoundDataName.System_SE_CueSheetName,
				SoundDataName.System_SE_144
			);
		SelectedRentalDataId = friendDataId;
		SelectedRentalCostumeId = data.m_ItemID;
		SelectedRentalCostumeLevel = level;
		StartCoroutine(CoLoadCostume(data, true));
	}
	/// <summary>
	/// Resets the selection, then reloads only the slots where the model differs from the player's
	/// equipped IDs. A slot that already matches starts no load.
	/// </summary>
	public void OnClick_UnSelectCostume()
	{
		AudioManager.PlaySE(
			SoundDataName.System_SE_CueSheetName,
			SoundDataName.System_SE_144
		);
		SelectedRentalDataId = -1;
		SelectedRentalCostumeId = -1;
		SelectedRentalCostumeLevel = 1;

		// プレイヤーの装備一覧をモデルに読み込む
		UserData userData = UserData.GetInstance();

		m_StatusUIControl.ShowOffset(false);
		// The accessory/head slot reloads if either model ID differs. Up to three CoLoadCostume
		// coroutines can start in the same frame, one per differing slot.
		if (m_Model.AccId != userData.Accessory.m_CostumeID || m_Model.HeadId != userData.Head.m_CostumeID)
		{
			StartCoroutine(CoLoadCostume(m_PlayerCostumeData.m_Accessory, false));
		}
		if(m_Model.UpperId != userData.UpperBody.m_CostumeID)
		{
			StartCoroutine(CoLoadCostume(m_PlayerCostumeData.m_Upperbody, false));
		}
		if(m_Model.UnderId != userData.UnderBody.m_CostumeID)
		{
			StartCoroutine(CoLoadCostume(m_PlayerCostumeData.m_Underbody, false));
		}
	}
	/// <summary>
	/// Builds the outfit to show from the player's parts with one slot replaced by data, then loads
	/// only the parts that differ from what the model shows.
	/// </summary>
	private IEnumerator CoLoadCostume(CostumeDetailData data, bool selectRental)
	{
		Dictionary<int, string> costumeData = new Dictionary<int, string>();

		// 未選択時のデータ
		UserData userData = UserData.GetInstance();
		CostumeDetailData accessoryData = new CostumeDetailData();
		CostumeDetailData upperbodyData = new CostumeDetailData();
		CostumeDetailData underbodyData = new CostumeDetailData();
		// The ID range of data picks the slot it replaces: 1000–1999 or 4000–4999 go to accessory,
		// 2000–2999 to upper body, 3000–3999 to lower body. An ID outside these ranges replaces
		// nothing. For example, 2150 replaces upperbodyData and the other two slots stay the
		// player's own.
		accessoryData = m_PlayerCostumeData.m_Accessory;
		upperbodyData = m_PlayerCostumeData.m_Upperbody;
		underbodyData = m_PlayerCostumeData.m_Underbody;

		// モデルに読み込ませるフレンドデータ(頭部装備idが選択した装備idに当てはまるときだけ格納)
		// 頭部装備
		if((1000 <= data.m_ItemID && data.m_ItemID < 2000 )
			|| (4000 <= data.m_ItemID && data.m_ItemID < 5000 ))
		{
			accessoryData = data;
		}
		// 上半身装備
		else if (2000 <= data.m_ItemID && data.m_ItemID < 3000)
		{
			upperbodyData = data;
		}
		// 下半身装備
		else if (3000 <= data.m_ItemID && data.m_ItemID < 4000)
		{
			underbodyData = data;
		}

		// 選択中パラメータの初期化
		m_StatusUIControl.ResetTempParam();

		// プレイヤーの装備一覧をモデルに読み込む
		int modelAccessoryId = -1;
		// An AccId of -1 makes the slot compare against the model's HeadId instead.
		if (m_Model.AccId == -1)
		{
			modelAccessoryId = m_Model.HeadId;
		}
		else
		{
			modelAccessoryId = m_Model.AccId;
		}


		// Each differing slot is queued for loading and gets its selected skill and stats. For
		// example, model upper 2001 against target 2150 adds 2150, while slots that match add
		// nothing.
		if (modelAccessoryId != accessoryData.m_ItemID)
		{
			costumeData.Add(accessoryData.m_ItemID, accessoryData.m_FileName);
			yield return 
				StartCoroutine(
				m_StatusUIControl
				.SetSelectedSkill(accessoryData.m_SkillInfo,
				GameId.PartsType.Accessory)
				);
			m_StatusUIControl
				.SetSelectedParams
					(accessoryData.m_HP, 
					accessoryData.m_ATK,
					accessoryData.m_DEF,
					GameId.PartsType.Accessory);
		}
		if (m_Model.UpperId != upperbodyData.m_ItemID)
		{
			costumeData.Add(upperbodyData.m_ItemID, upperbodyData.m_FileName);
			yield return 
				StartCoroutine(m_StatusUIControl
				.SetSelectedSkill(upperbodyData.m_SkillInfo,
				GameId.PartsType.UpperBody)
				);
			m_StatusUIControl
				.SetSelectedParams(
					upperbodyData.m_HP,
					upperbodyData.m_ATK,
					upperbodyData.m_DEF,
					GameId.PartsType.UpperBody);
		}
		if (m_Model.UnderId!= underbodyData.m_ItemID)
		{
			costumeData.Add(underbodyData.m_ItemID, underbodyData.m_FileName);
			yield return 
				StartCoroutine(
					m_StatusUIControl
					.SetSelectedSkill(underbodyData.m_SkillInfo,
					GameId.PartsType.UnderBody)
					);
			m_StatusUIControl
				.SetSelectedParams
					(underbodyData.m_HP,
					underbodyData.m_ATK,
					underbodyData.m_DEF,
					GameId.PartsType.UnderBody);
		}

		// 選択したパーツ情報を反映
		if (modelAccessoryId == data.m_ItemID)
		{
			// Reached when the chosen part is already on the model, so the checks above skipped
			// it. Its stats are still written as the selected values for that slot.
			yield return 
				StartCoroutine(
					m_StatusUIControl
					.SetSelectedSkill(accessoryData.m_SkillInfo,
					GameId.PartsType.Accessory)
					);
			m_StatusUIControl.SetSelectedParams(data.m_HP, data.m_ATK, data.m_DEF, GameId.PartsType.Accessory);
		}
		else if(m_Model.UpperId == data.m_ItemID)
		{
			yield return 
				StartCoroutine(
					m_StatusUIControl
					.SetSelectedSkill(upperbodyData.m_SkillInfo,
					GameId.PartsType.UpperBody)
					);
			m_StatusUIControl.SetSelectedParams(data.m_HP, data.m_ATK, data.m_DEF, GameId.PartsType.UpperBody);
		}
		else if(m_Model.UnderId == data.m_ItemID)
		{
			yield return 
				StartCoroutine(
					m_StatusUIControl
					.SetSelectedSkill(underbodyData.m_SkillInfo,
					GameId.PartsType.UnderBody)
					);
			m_StatusUIControl.SetSelectedParams(data.m_HP, data.m_ATK, data.m_DEF, GameId.PartsType.UnderBody);
		}

		// 装備中一覧枠表示
		m_StatusUIControl.ShowOffset(selectRental);

		// 差分がある場合はパーツの読み込み
		if (costumeData.Count != 0)
		{
			// Only the differing parts are sent, and the model is restarted after loading ends.
			// With no difference the model is left untouched.
			m_Model.ChangeParts(costumeData, false);

			while (m_Model.Loading)
			{
				yield return null;
			}
			m_Model.Restart();
		}
	}
}
