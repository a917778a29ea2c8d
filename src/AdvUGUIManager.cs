/*
 * uGUI version of AdvUIManager. It picks the normal or the popup message window from m_SystemType
 * and opens or closes that window as the UI state changes. It routes left clicks: a click while
 * hidden shows the window again; in Default it advances text that is still displaying, and
 * otherwise hands the event to the base class. It also sets the popup window's position, offset
 * and size, doing nothing if the window or its RectTransform is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvUGUIManager : AdvUIManager
{
	[SerializeField]
	private AdvMessageWindow m_MessageWindow;
	[SerializeField]
	private AdvMessageWindow m_PopUpMessageSystemWindow;

	private AdvMessageWindow UseMessageWindow()
	{
		switch (m_SystemType)
		{
		case SystemType.Adv:
			return m_MessageWindow;
		case SystemType.TutorialPopUp:
			return m_PopUpMessageSystemWindow;
		}

		// Any system type not handled above falls back to the normal message window.
		return m_MessageWindow;
	}

	public override void SetPosForPopUpMessageSystemUI(Vector3 position)
	{
		if (null == m_PopUpMessageSystemWindow)
		{
			return;
		}
		
		RectTransform rtms = m_PopUpMessageSystemWindow.GetComponent< RectTransform >();
		if (null == rtms)
		{
			return;
		}

		rtms.localPosition = position;
	}

	public override void SetTranslateForPopUpMessageSystemUI(Vector3 translation)
	{
		if (null == m_PopUpMessageSystemWindow)
		{
			return;
		}
		
		RectTransform rtms = m_PopUpMessageSystemWindow.GetComponent< RectTransform >();
		if (null == rtms)
		{
			return;
		}

		// Adds to the current position, so repeated calls move the window further each time.
		rtms.localPosition += translation;
	}

	public override void SetSizeDeltaForPopUpMessageSystemUI(Vector2 size)
	{
		if (null == m_PopUpMessageSystemWindow)
		{
			return;
		}
		
		RectTransform rtms = m_PopUpMessageSystemWindow.GetComponent< RectTransform >();
		if (null == rtms)
		{
			return;
		}

		rtms.sizeDelta = size;
	}

	public override void Open()
	{
		// Calls ChangeState directly rather than the State setter, so the window opens even when
		// the state is already Default.
		ChangeState(UiStates.Default);
		gameObject.SetActive(true);
	}

	public override void Close()
	{
		gameObject.SetActive(false);
		if(null != UseMessageWindow())
		{
			UseMessageWindow().Close();
		}
	}

	protected override void ChangeState(UiStates nextState)
	{
		switch(nextState)
		{
		case UiStates.HideMessageWindow:
			if(null != UseMessageWindow())
			{
				UseMessageWindow().Close();
			}
			break;

		case UiStates.Default:
			if(null != UseMessageWindow())
			{
				UseMessageWindow().Open();
			}
			break;
		}

		// The state is stored after the window is opened or closed; other states are only
		// recorded.
		m_State = nextState;
	}

	private void OnCloseWindow()
	{
		// Goes through the State setter, which does nothing if the window is already hidden.
		State = UiStates.HideMessageWindow;
	}

	private void Update()
	{
		switch(AdvSingleton< AdvSystemManager >.GetInstance().UIManager.State)
		{
		case UiStates.HideMessageWindow:
			break;
		
		case UiStates.Default:
			if (AdvSingleton<AdvSystemManager>.GetInstance().TextController.IsDisplayingText)
			{
			}
			break;
		}
	}

	public void OnPointerDown(UnityEngine.EventSystems.BaseEventData data)
	{
		UnityEngine.EventSystems.PointerEventData pointerData = data as UnityEngine.EventSystems.PointerEventData;
		// Only left-button presses are handled.
		if(pointerData.button != UnityEngine.EventSystems.PointerEventData.InputButton.Left)
		{
			return;
		}

		switch(AdvSingleton< AdvSystemManager >.GetInstance().UIManager.State)
		{
		case UiStates.HideMessageWindow:
			// Reads and writes the UI manager held by AdvSystemManager, not necessarily this
			// instance.
			AdvSingleton< AdvSystemManager >.GetInstance().UIManager.State = UiStates.Default;
			break;
		
		case UiStates.Default:
			if(AdvSingleton<AdvSystemManager>.GetInstance().TextController.IsDisplayingText)
			{
				AdvSingleton<AdvSystemManager>.GetInstance().TextController.InputNextText();
			}
			else
			{
				// With no text being displayed, the click is stored by the base class until its
				// LateUpdate clears it.
				base.OnPointerDown(pointerData);
			}
			break;
		}
	}
}
