/*
 * One preset row in the costume screen, showing a saved head, upper and lower body combination as
 * three icons. CoInit copies the given parts into the CostumeDetailData component on each icon
 * object and waits for each icon to load; those components then hold the row's state. Save reads
 * the preview model, stores its parts through PresetManager and refreshes the icons from them.
 * Load sends the icons' IDs and file names back to the manager to put on the model.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Lib;

public class PresetItemUIControl : MonoBehaviour
{
	[SerializeField]
	private GameObject m_HeadIconObj;
	[SerializeField]
	private GameObject m_UpperbodyIconObj;
	[SerializeField]
	private GameObject m_UnderbodyIconObj;
	[SerializeField]
	private Button m_SaveButton;
	[SerializeField]
	private Button m_LoadButton;
	[SerializeField]
	private GameObject m_GeneralWindow;
	/// <summary>
	/// Set in CoInit from the manager. CreateGeneralWindow parents popups to it, so CoInit must run
	/// first.
	/// </summary>
	GameObject m_PopUpCanvas;

	HomeScene_Costume m_Manager;
	int m_PresetId;


	/// <summary>
	/// Icons load one after another, head first. The coroutine ends one frame after the last icon
	/// is ready.
	/// </summary>
	public IEnumerator CoInit(HomeScene_Costume manager, int presetId, CostumeDetailData head, CostumeDetailData upper, CostumeDetailData under)
	{
		m_Manager = manager;
		m_PresetId = presetId;
		m_PopUpCanvas = manager.Manager.GetPopUpCanvas();

		yield return StartCoroutine(
			CoSetup_Head(head)
			);
		yield return StartCoroutine(
			CoSetup_Upperbody(upper)
			);
		yield return StartCoroutine(
			CoSetup_Underbody(under)
			);


		yield return null;
	}

	// Head
	private IEnumerator CoSetup_Head(CostumeDetailData data)
	{
		// Every field is copied onto the icon's own component, so Save and Load later read the
		// icon's component, not the passed object.
		var headData = m_HeadIconObj.GetComponent<CostumeDetailData>();
		headData.m_ItemID = data.m_ItemID;
		headData.m_FileName = data.m_FileName;
		headData.m_ItemName = data.m_ItemName;
		headData.m_Level = data.m_Level;
		headData.m_Rarity = data.m_Rarity;
		headData.m_HP = data.m_HP;
		headData.m_ATK = data.m_ATK;
		headData.m_DEF = data.m_DEF;
		headData.m_SkillInfo = data.m_SkillInfo;
		headData.m_UnixAcquisitionDate = data.m_UnixAcquisitionDate;

		yield return StartCoroutine(
			m_HeadIconObj.GetComponent<PresetIconUIControl>()
			.CoSetupIcon(headData.m_ItemID, headData.m_FileName, headData.m_Rarity, headData.m_Level)
		);
		yield return null;
	}
	private IEnumerator CoSetup_Upperbody(CostumeDetailData data)
	{
		var upperData = m_UpperbodyIconObj.GetComponent<CostumeDetailData>();
		upperData.m_ItemID = data.m_ItemID;
		upperData.m_FileName = data.m_FileName;
		upperData.m_ItemName = data.m_ItemName;
		upperData.m_Level = data.m_Level;
		upperData.m_Rarity = data.m_Rarity;
		upperData.m_HP = data.m_HP;
		upperData.m_ATK = data.m_ATK;
		upperData.m_DEF = data.m_DEF;
		upperData.m_SkillInfo = data.m_SkillInfo;
		upperData.m_UnixAcquisitionDate = data.m_UnixAcquisitionDate;

		yield return StartCoroutine(
			m_UpperbodyIconObj.GetComponent<PresetIconUIControl>()
			.CoSetupIcon(upperData.m_ItemID, upperData.m_FileName, upperData.m_Rarity, upperData.m_Level)
		);
		yield return null;
	}
	private IEnumerator CoSetup_Underbody(CostumeDetailData data)
	{
		var underData = m_UnderbodyIconObj.GetComponent<CostumeDetailData>();
		underData.m_ItemID = data.m_ItemID;
		underData.m_FileName = data.m_FileName;
		underData.m_ItemName = data.m_ItemName;
		underData.m_Level = data.m_Level;
		underData.m_Rarity = data.m_Rarity;
		underData.m_HP = data.m_HP;
		underData.m_ATK = data.m_ATK;
		underData.m_DEF = data.m_DEF;
		underData.m_SkillInfo = data.m_SkillInfo;
		underData.m_UnixAcquisitionDate = data.m_UnixAcquisitionDate;

		yield return StartCoroutine(
			m_UnderbodyIconObj.GetComponent<PresetIconUIControl>()
			.CoSetupIcon(underData.m_ItemID, underData.m_FileName, underData.m_Rarity, underData.m_Level)
		);
		yield return null;
	}

	public void OnClick_SaveButton()
	{
		// A click while any of the three icons reports IsLoading is ignored, with no sound or
		// message.
		if(m_HeadIconObj.GetComponent<PresetIconUIControl>().IsLoading
			|| m_UpperbodyIconObj.GetComponent<PresetIconUIControl>().IsLoading
			|| m_UnderbodyIconObj.GetComponent<PresetIconUIControl>().IsLoading)
		{
			// ロード中は何もしない
			return;
		}

		// 現在のプレビューのモデルを取得
		var model = m_Manager.ModelManager;

		int modelHeadId = 0;
		// A positive accessory ID stands in for the head part in this comparison. For example,
		// AccId 4010 is compared with the head icon's ID, while AccId -1 or 0 falls back to
		// HeadId. If all three slots match, the row already holds this outfit and nothing is
		// saved.
		if(0 < model.AccId) modelHeadId = model.AccId;
		else modelHeadId = model.HeadId;
		if (modelHeadId == m_HeadIconObj.GetComponent<CostumeDetailData>().m_ItemID
			&& model.UpperId == m_UpperbodyIconObj.GetComponent<CostumeDetailData>().m_ItemID
			&& model.UnderId == m_UnderbodyIconObj.GetComponent<CostumeDetailData>().m_ItemID)
		{
			// 現在のプレビューに対して同じ組み合わせのプリセットを登録しようとしたら終了
			return;
		}
		// A part whose file name is "rental" blocks saving and opens a warning popup instead. This
		// check comes after the unchanged-outfit check, so an unchanged row shows no warning.
		if (model.HeadFileName == "rental" || model.UpperFileName == "rental" || model.UnderFileName == "rental" || model.AccFileName == "rental" )
		{
			// レンタルは登録できないようにする
			var _window = CreateGeneralWindow();
			_window.Title.text = MessageData.m_MSG_WARNING;
			_window.Message.text = MessageData.m_MSG_RENTAL_COSTUME_PRESET;

			return;
		}

		// プリセット登録処理(保存)
		
		AudioManager.PlaySE(
			SoundDataName.System_SE_CueSheetName,
			SoundDataName.System_SE_144
		);

		// Head and accessory IDs and names are stored separately, exactly as the model reports
		// them, including an AccId of -1.
		PresetManager.PresetData data = new PresetManager.PresetData();
		data.m_PresetId = m_PresetId;
		data.m_HeadId			= model.HeadId;
		data.m_HeadName			= model.HeadFileName;
		data.m_UpperbodyId		= model.UpperId;
		data.m_UpperbodyName	= model.UpperFileName;
		data.m_UnderbodyId		= model.UnderId;
		data.m_UnderbodyName	= model.UnderFileName;
		data.m_AccessoryId		= model.AccId;
		data.m_AccessoryName	= model.AccFileName;

		PresetManager.GetInstance().Save(data);

		// The icons are refreshed from the manager's detail data for the saved IDs, with the
		// accessory preferred over the head when AccId is not -1. These coroutines are not
		// awaited.
		if (model.AccId != -1)
		{
			StartCoroutine(
				CoSetup_Head(
					m_Manager.GetCostumeDetailData(model.AccId)
				)
			);
		}
		else
		{
			StartCoroutine(
				CoSetup_Head(
					m_Manager.GetCostumeDetailData(model.HeadId)
				)
			);
		}
		StartCoroutine(
			CoSetup_Upperbody(
				m_Manager.GetCostumeDetailData(model.UpperId)
			)
		);
		StartCoroutine(
			CoSetup_Underbody(
				m_Manager.GetCostumeDetailData(model.UnderId)
			)
		);

		//チュートリアル表示処理
		StartCoroutine(m_Manager.Manager.CoEndTutorial(GameId.TutorialType.Preset));
	}

	/// <summary>
	/// Sends the icons' stored IDs and file names to the manager. Keys are item IDs, so the
	/// initializer throws if two icons hold the same ID.
	/// </summary>
	public void OnClick_LoadButton()
	{
		// パーツIDを取得して表示する
		Dictionary<int, string> modelData = new Dictionary<int, string>()
		{
			{
				m_HeadIconObj.GetComponent<CostumeDetailData>().m_ItemID,
				m_HeadIconObj.GetComponent<CostumeDetailData>().m_FileName
			},
			{
				m_UpperbodyIconObj.GetComponent<CostumeDetailData>().m_ItemID,
				m_UpperbodyIconObj.GetComponent<CostumeDetailData>().m_FileName
			},
			{
				m_UnderbodyIconObj.GetComponent<CostumeDetailData>().m_ItemID,
				m_UnderbodyIconObj.GetComponent<CostumeDetailData>().m_FileName
			}
		};

		m_Manager.Load(modelData);
	}

	public void SetSaveEvent(UnityEngine.Events.UnityAction call)
	{
		m_SaveButton.onClick.AddListener(call);
	}
	public void SetLoadEvent(UnityEngine.Events.UnityAction call)
	{
		m_LoadButton.onClick.AddListener(call);
	}

	/// <summary>
	/// The popup is placed at the canvas origin and returned so the caller can set its title and
	/// message text.
	/// </summary>
	public GeneralConfirmWindowUIControl CreateGeneralWindow()
	{
		GameObject _window = Instantiate(m_GeneralWindow);
		_window.transform.SetParent(m_PopUpCanvas.transform, false);
		_window.transform.localPosition = new Vector3(0, 0, 0);
		return _window.GetComponent<GeneralConfirmWindowUIControl>();
	}
}
