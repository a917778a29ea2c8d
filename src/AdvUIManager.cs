/*
 * Abstract base for the ADV UI: it holds the system type and the UI state, and subclasses react to
 * state changes in ChangeState. The State setter calls ChangeState only when the value differs.
 * The last pointer event from OnPointerDown is kept through the frame and cleared in LateUpdate.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class AdvUIManager : MonoBehaviour 
{
	public enum SystemType
	{
		Adv = 0,
		TutorialPopUp,
	};

	public enum UiStates
	{
		Default,
		HideMessageWindow,
		/// <summary>
		/// An alias with the same value as Default, so a switch on UpdateUI goes to the Default
		/// case.
		/// </summary>
		UpdateUI = Default,
	};

	protected SystemType m_SystemType;
	protected UiStates m_State;
	public SystemType Type { get { return m_SystemType; } }

	private PointerEventData m_PointerData;

	public abstract void Open();
	public abstract void Close();
	protected abstract void ChangeState(UiStates newState);

	public void SetSystemType(SystemType type)
	{
		m_SystemType = type;
	}

	public virtual void SetPosForPopUpMessageSystemUI(Vector3 position)
	{
	}

	public virtual void SetTranslateForPopUpMessageSystemUI(Vector3 translation)
	{
	}

	public virtual void SetSizeDeltaForPopUpMessageSystemUI(Vector2 size)
	{
	}

	public UiStates State // MessageWindowやBackLogの状態を管理する
	{
		get
		{
			return m_State;
		}
		set 
		{
			if (m_State == value)
			{
				return;
			}
			// m_State itself is updated by the subclass inside ChangeState.
			ChangeState(value);
		}
	}

	public PointerEventData PointerData
	{
		get { return( m_PointerData ); }
	}

	// Use this for initialization
	public virtual void Init() 
	{
		m_State = UiStates.Default;
	}

	public virtual void Clear()
	{
		Close();
	}

	public virtual void OnPointerDown( PointerEventData data )
	{
		m_PointerData = data;
	}

	public bool IsHide()
	{
		// True when the text controller is not displaying text.
		return !AdvSingleton< AdvSystemManager >.GetInstance().TextController.IsDisplayingText;
	}

	protected virtual void LateUpdate()
	{
		// Clears the stored pointer data once per frame, so PointerData is non-null only in the
		// frame of the press.
		m_PointerData = null;
	}
}
