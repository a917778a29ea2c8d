/*
 * Runs scenarios as coroutines. BeginScenario stops the running flow and starts CoBeginScenario.
 * That coroutine waits until the label's data has loaded, then plays pages from the given one,
 * running each page's commands through CoStartPage. After the last page it moves to
 * NextScenarioLabelData at page 0 until none is returned, then calls EndScenario. IsLoading is
 * true only while waiting for data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdvScenarioManager : MonoBehaviour
{
	private bool m_IsEndScenario;
	private bool m_IsLoading;

	public bool IsEndScenario
	{
		get	{ return m_IsEndScenario;	}
	}

	public bool IsLoading
	{
		get { return m_IsLoading; }
	}

	public void Init()
	{
		m_IsEndScenario = false;
		m_IsLoading = false;
	}

	public void Clear()
	{
		m_IsLoading = false;
		StopAllCoroutines ();
	}

	public void BeginScenario(string scenarioLabel)
	{
		BeginScenario (scenarioLabel, 0);
	}

	public void BeginScenario(string scenarioLabel, int page)
	{
		m_IsEndScenario = false;
		// StopAllCoroutines also stops any page coroutine started here, so a new start cancels the
		// current flow.
		StopAllCoroutines ();
		StartCoroutine (CoBeginScenario (scenarioLabel, page));
	}

	public void EndScenario()
	{
		Debug.Log ("AdvScinarioManager.EndScenario : " + Time.time);
		m_IsEndScenario = true;
		AdvSingleton<AdvSystemManager>.GetInstance().StartCoroutine(AdvSingleton<AdvSystemManager>.GetInstance().CoEndScenario());
	}

	private IEnumerator CoBeginScenario(string scenarioLabel, int page)
	{
		m_IsLoading = true;
		while( AdvSingleton<AdvSystemManager>.GetInstance().DataManager.IsLoadEndScenarioLabel(scenarioLabel) == false ) {
			yield return null;
		}
		m_IsLoading = false;

		// A negative page is clamped to 0. A page past the end gives null and goes straight to the
		// next label.
		if (page < 0)
		{
			page = 0;
		}

		AdvScenarioLabelData currentScenarioLabelData = AdvSingleton<AdvSystemManager>.GetInstance().DataManager.FindScenarioLabelData(scenarioLabel);
		while ( currentScenarioLabelData != null )
		{
			AdvScenarioPageData currentScenarioPageData = currentScenarioLabelData.GetPageData (page);
			while( currentScenarioPageData != null ) {
				AdvSingleton<AdvSystemManager>.GetInstance().TextController.BeginText(currentScenarioLabelData.ScenarioLabel, page);

				Coroutine page_coroutine = StartCoroutine (CoStartPage (currentScenarioPageData));
				if (page_coroutine != null) {
					yield return page_coroutine;
				}

				AdvSingleton<AdvSystemManager>.GetInstance().TextController.EndText();

				// For example, a label holding pages 0 to 2 started at page 1 plays pages 1 and 2.
				// GetPageData(3) then returns null, and the next label starts at page 0.
				currentScenarioPageData = currentScenarioLabelData.GetPageData (++page);
			}
			currentScenarioLabelData = AdvSingleton<AdvSystemManager>.GetInstance().DataManager.NextScenarioLabelData (currentScenarioLabelData.ScenarioLabel);
			page = 0;
		}

		EndScenario ();
	}

	private IEnumerator CoStartPage(AdvScenarioPageData pageData)
	{
		int index = 0;
		AdvCommandBase command = pageData.GetCommand (index);
		while (command != null) {
			// Before a page-ending command runs, the voice is stopped and each graphic object with
			// a monochrome component plays its animation.
			if (command.IsPageEnd ()) {
				Lib.AudioManager.StopVoice (-1);

				List<AdvGraphicObjectBase> objList = AdvSingleton<AdvSystemManager>.GetInstance ().GraphicObjectManager.GetAllGraphicObject ();
				List<AdvGraphicObjectBase>.Enumerator enumObjList = objList.GetEnumerator ();
				while (enumObjList.MoveNext ()) {
					AdvGraphicObjectMonochrome objMono = enumObjList.Current.gameObject.GetComponent<AdvGraphicObjectMonochrome> ();
					if (objMono != null) {
						objMono.PlayForciblyAnimation ();
					}
				}
			}
			command.RunCommand ();
			// The wait is polled once per frame, and the next command starts only when it ends.
			while( command.IsWaitCommandEnd() ) {
				yield return null;
			}
			command = pageData.GetCommand (++index);
		}
	}
}
