/*
 * Yes/no confirmation shown in the dungeon in one of two modes. The mode given to Init decides
 * whether the answer goes to the scene's RecomConfirm (Pause) or RestartRecomConfirm (Restart).
 * Yes sends true and No sends false.
 */
using Lib;
using UnityEngine;
using UnityEngine.UI;

public class DungeonReconUIControl : MonoBehaviour
{
	public enum DungeonReconUIControlMode
	{
		Pause,		// ポーズ画面
		Restart		// リスタート画面
	}
	//------------------------------
	// ボタン
	//------------------------------
	[Header("ボタン")]
	[SerializeField]
	private Button m_YesButton;	// はい
	[SerializeField]
	private Button m_NoButton;  // いいえ

	//------------------------------
	// その他
	//------------------------------
	[Header("その他")]
	[SerializeField]
	private DungeonSceneManger m_SceneData;

	[SerializeField]
	UIAnimeManager m_UIAniManager;

	DungeonReconUIControlMode m_Mode;


	public void Init(DungeonSceneManger scene, DungeonReconUIControlMode mode)
	{
		AudioManager.PlaySE(
				SoundDataName.System_SE_CueSheetName,
				SoundDataName.System_SE_142
			);
		// Returns after the sound once a scene is set. A later call with a different mode
		// therefore keeps the first mode, and listeners are not added twice.
		if (m_SceneData != null)
		{
			return;
		}
		m_SceneData = scene;

		m_Mode = mode;

		m_YesButton.onClick.AddListener(OnClick_Yes);
		m_NoButton.onClick.AddListener(OnClick_No);

		// 出現フェードイン.
		m_UIAniManager.Open(0.05f, true);
	}

	public void OnClick_Yes()
	{
		AudioManager.PlaySE(
			SoundDataName.System_SE_CueSheetName,
			SoundDataName.System_SE_144
			);
		m_UIAniManager.Close(0.05f, true, true);

		// A mode outside the two values closes the window without notifying the scene.
		if (m_Mode == DungeonReconUIControlMode.Pause)
		{
			m_SceneData.RecomConfirm(true);
		}
		else if (m_Mode == DungeonReconUIControlMode.Restart)
		{
			m_SceneData.RestartRecomConfirm(true);
		}
	}
	public void OnClick_No()
	{
		AudioManager.PlaySE(
			SoundDataName.System_SE_CueSheetName,
			SoundDataName.System_SE_002
			);
		m_UIAniManager.Close(0.05f, true, true);

		if (m_Mode == DungeonReconUIControlMode.Pause)
		{
			m_SceneData.RecomConfirm(false);
		}
		else if (m_Mode == DungeonReconUIControlMode.Restart)
		{
			m_SceneData.RestartRecomConfirm(false);
		}
	}
}
