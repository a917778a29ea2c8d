/*
 * Runs the dungeon ADV scene as a small state machine. Start covers the screen and sets Init; the
 * first Update starts CoInit and moves to InitWait. CoInit fades in, moves to Main, reads and
 * clears the scenario name and live flags from UserData, and starts the ADV system as a Live or
 * Other play scene. With no scenario name it goes straight to the end. In Main, Update polls for
 * the ADV system to finish and then starts CoEndAction, which fades out and loads the Live or Home
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DungeonAdvSceneManager : AdvSingleton<DungeonAdvSceneManager> 
{
	enum State
	{
		None = 0,

		Init,
		InitWait,

		Main,

		NextSceneLoad,
	}

	private State m_state;

	[SerializeField]
	private Image m_SceneFade;

	private	bool m_IsToLiveAdv;

	//--------------------------------------------------

	IEnumerator CoInit()
	{
		float time = 0.5f;
		m_SceneFade.CrossFadeAlpha(0.0f, time, false);
		yield return new WaitForSeconds(time+0.01f);

		// Main is set before the empty-scenario check. With no scenario, CoEndAction runs to its
		// first yield inside this call, so the state is NextSceneLoad before the next Update.
		m_state = State.Main;
		string scenarioName = UserData.GetInstance().DungeonScenarioName;
		// The scenario name and live flags are cleared once read, so they apply to this visit
		// only.
		UserData.GetInstance().SetDungeonScenarioName( null );

		// ライブADVか
		bool isLiveAdv = UserData.GetInstance().GetLiveAdv();
		UserData.GetInstance().SetLiveAdv(false);
		m_IsToLiveAdv = UserData.GetInstance().GetToLiveAdv();
		UserData.GetInstance().SetToLiveAdv(false);

		if (string.IsNullOrEmpty(scenarioName))
		{//シナリオが登録されていないので終了処理へ
			StartCoroutine(CoEndAction());
		}
		else
		{
			if (!isLiveAdv)
			{//ライブADVではない
				AdvSceneStarter_Dungeon.GetInstance().SetPlayScene(AdvSystemManager.AdvPlayScene.Other);
				AdvSceneStarter_Dungeon.GetInstance().StartAdvSystem(scenarioName);
			}
			else
			{//ライブADV
				AdvSceneStarter_Dungeon.GetInstance().SetPlayScene(AdvSystemManager.AdvPlayScene.Live);
				AdvSceneStarter_Dungeon.GetInstance().StartAdvSystem(scenarioName);
			}
		}

		yield return null;
	}

	private IEnumerator CoEndAction()
	{//正常にシナリオ再生が終わった時に呼ばれる
		// Leaving Main first stops Update from starting a second end coroutine on the next frame.
		m_state = State.NextSceneLoad;

		float time = 0.5f;
		m_SceneFade.CrossFadeAlpha(1.0f, time, false);
		yield return new WaitForSeconds(time+0.01f);

		if(m_IsToLiveAdv)
		{
            // Writes the live settings to PlayerPrefs before the Live scene loads.
            ToLiveSet();
			LoadWait.AutoLoad(SceneName.Live);
		}
		else
		{
			LoadWait.AutoLoad(SceneName.Home);
		}

		yield return null;
	}

	/// <summary>
	/// ライブシーンでのフレンドデータ取得用の設定
	/// </summary>
	private void ToLiveSet()
	{
		// Fixed music and stage ids, then the costume id and file name of each of the four costume
		// slots in UserData.
		PlayerPrefs.SetInt("LiveMusicId", 1);
		PlayerPrefs.SetInt("LiveStageId", 0);

		var userData = UserData.GetInstance();
		PlayerPrefs.SetInt("LiveHeadId", userData.Head.m_CostumeID);
		PlayerPrefs.SetString("LiveHeadName", userData.Head.m_FileName);
		PlayerPrefs.SetInt("LiveUpperBodyId", userData.UpperBody.m_CostumeID);
		PlayerPrefs.SetString("LiveUpperBodyName", userData.UpperBody.m_FileName);
		PlayerPrefs.SetInt("LiveUnderBodyId", userData.UnderBody.m_CostumeID);
		PlayerPrefs.SetString("LiveUnderBodyName", userData.UnderBody.m_FileName);
		PlayerPrefs.SetInt("LiveAccessoryId", userData.Accessory.m_CostumeID);
		PlayerPrefs.SetString("LiveAccessoryName", userData.Accessory.m_FileName);
	}

	//--------------------------------------------------

	void Start()
	{
		m_state = State.Init;
		// The scene starts fully covered, and CoInit fades it in.
		m_SceneFade.canvasRenderer.SetAlpha(1.0f);
	}
	
	void Update () 
	{
		switch(m_state)
		{
		case State.Init:
			StartCoroutine(CoInit());
			m_state = State.InitWait;
			break;

		case State.InitWait:
		//do nothing
			break;
		
		case State.Main:
			if(AdvSceneStarter_Dungeon.GetInstance().IsFinishedAdvSystem)
			{
				StartCoroutine(CoEndAction());
			}
			break;
		
		case State.NextSceneLoad:
			break;
		}
	}
}
