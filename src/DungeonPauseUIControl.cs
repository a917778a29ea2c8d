/*
 * Pause window in the dungeon. Init wires the resume and give-up buttons and fades the window in.
 * Each button closes the window and reports the choice to the scene through ResumeConfirm: true to
 * resume, false to give up.
 */
using Lib;
using UnityEngine;
using UnityEngine.UI;

public class DungeonPauseUIControl : MonoBehaviour
{
	//------------------------------
	// ボタン
	//------------------------------
	[Header("ボタン")]
	[SerializeField]
	private Button m_ResumeButton;	// 再開ボタン.

	[SerializeField]
	private Button m_GiveUplButton;  // リタイアボタン.


	//------------------------------
	// その他
	//------------------------------
	[Header("その他")]
	[SerializeField]
	private DungeonSceneManger m_SceneData;    // シーン.

	[SerializeField]
	public UIAnimeManager m_UIAniManager;    // UIアニメーションマネージャ.


	public void Init(DungeonSceneManger scene)
	{
		AudioManager.PlaySE(
				SoundDataName.System_SE_CueSheetName,
				SoundDataName.System_SE_142
			);
		// The sound plays on every call, but once m_SceneData is set, later calls return here, so
		// listeners are added only once.
		if (m_SceneData != null)
		{
			return;
		}
		m_SceneData = scene;
		m_ResumeButton.onClick.AddListener(OnClick_Resume);
		m_GiveUplButton.onClick.AddListener(OnClick_GiveUp);

		// 登録デッキチュートリアル確認　登録デッキが未完了ならギブアップボタンは使えないようにする
		int tutoStatus = PlayerPrefs.GetInt(GameId.TutorialType.Home.ToString());
		if (tutoStatus == 0)
		{
			m_GiveUplButton.interactable = false;
		}

		// 出現フェードイン.
		m_UIAniManager.Open(0.05f, true);
	}

	public void OnClick_Resume()
	{
		AudioManager.PlaySE(
			SoundDataName.System_SE_CueSheetName,
			SoundDataName.System_SE_144
			);
		m_UIAniManager.Close(0.05f, true, true);
        m_SceneData.ResumeConfirm(true);
    }
	public void OnClick_GiveUp()
	{
		AudioManager.PlaySE(
			SoundDataName.System_SE_CueSheetName,
			SoundDataName.System_SE_144
		    );
		m_UIAniManager.Close(m_UIAniManager.SlowFadeTime, false, false);
		m_SceneData.ResumeConfirm(false);
	}

}
