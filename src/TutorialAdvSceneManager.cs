/*
 * Runs the tutorial ADV scene with the same state flow as the dungeon manager. Start covers the
 * screen; the first Update starts CoInit, which fades in, moves to Main and starts a fixed
 * tutorial scenario. Update then polls for the ADV system to finish and starts CoEndAction, which
 * fades out and loads Home.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialAdvSceneManager : AdvSingleton<TutorialAdvSceneManager> 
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

	//--------------------------------------------------

	IEnumerator CoInit()
	{
		float time = 0.5f;
		m_SceneFade.CrossFadeAlpha(0.0f, time, false);
		yield return new WaitForSeconds(time+0.01f);

		m_state = State.Main;

		AdvSceneStarter_Tutorial.GetInstance().StartAdvSystem("scene_tutorial_0003");

		yield return null;
	}

	IEnumerator CoEndAction()
	{//シナリオ再生が終わった時に呼ばれる（正常終了へ向かう時）
		// Leaving Main first keeps Update from starting this coroutine twice.
		m_state = State.NextSceneLoad;

		float time = 0.5f;
		m_SceneFade.CrossFadeAlpha(1.0f, time, false);
		yield return new WaitForSeconds(time+0.01f);

        LoadWait.AutoLoad(SceneName.Home);

		yield return null;
	}

	//--------------------------------------------------

	void Start()
	{
		m_state = State.Init;
		// Alpha 1 covers the screen until CoInit fades it in.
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
			if(AdvSceneStarter_Tutorial.GetInstance().IsFinishedAdvSystem)
			{
				StartCoroutine(CoEndAction());
			}
			break;
		
		case State.NextSceneLoad:
			break;
		}
	}
}
