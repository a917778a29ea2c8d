/*
 * Shows home-scene tutorial popups. CheckTutorial takes the first data entry with the requested ID
 * whose flag conditions hold against the local flag set. It creates a window under the canvas, may
 * start a scripted message sequence, and then updates the flags. m_View tracks the open window:
 * EndTutorial destroys it, and IsEndTutorial reports true once none is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HomeSceneOperateTutorial : MonoBehaviour
{
	[Serializable]
	public class Data
	{
		public ID m_ID;

		public string m_Text;

        public Vector3 m_BaseMessageWindowPosition;

        public Vector3 m_MessageWindowTranslation;

		public string m_OperateTutorialName;

		public List<int> m_CheckFlagOn = new List<int>();

		public List<int> m_CheckFlagOff = new List<int>();

	    public List<int> m_OperateFlagOn = new List<int>();

	    public List<int> m_OperateFlagOff = new List<int>();
	}

	public enum ID
	{
		None = 0,
		Costume_01 = 1,
		Audition_01 = 2,
		Audition_02 = 3,
		Audition_03 = 4,
		Audition_04 = 5,
		Audition_05 = 6,
		EndTutorial = 7,
		GShop = 8,
		Num = 9,
	}

	/// <summary>
	/// This is set in Start and cleared in OnDestroy, so GetInstance returns null before Start runs
	/// or after this object is destroyed.
	/// </summary>
	private static HomeSceneOperateTutorial m_Instance = null;

	[SerializeField]
	private List<Data> m_EventData;

	[SerializeField]
	private GameObject m_ViewPrefab;

	[SerializeField]
	private GameObject m_View;

	[SerializeField]
	private Canvas m_ParentCanvas;

    [Range(0.0f,1.0f)]
    [SerializeField]
    private float m_MessageSpeed = 0.5f;

    [SerializeField]
	private HashSet<int> m_Flag = new HashSet<int>();

	public bool CheckTutorial(ID eventId)
	{
		// Entries are tried in list order, and the first match wins, so the order of m_EventData
		// decides which entry takes priority.
		for(int i = 0, max = m_EventData.Count; i < max; ++i)
		{
			if(m_EventData[i].m_ID != eventId)
			{
				continue;
			}

			if(CheckFlagCondition(m_EventData[i]) == false)
			{
				continue;
			}

			CreateEvent(m_EventData[i]);

			return true;

		}

		return false;
	}

	public void EndTutorial()
	{
		Destroy(m_View);
		m_View = null;
	}

	public bool IsEndTutorial()
	{
		if(m_View != null)
		{
			return false;
		}

		return true;
	}

	public void SetTutorialLocalFlag(int flag)
	{
		m_Flag.Add(flag);
	}

	/// <summary>
	/// An entry matches only if every On flag is set and no Off flag is. For example, On {1} and
	/// Off {2} match flags {1} but not {1,2}. Empty lists always match.
	/// </summary>
	private bool CheckFlagCondition(Data data)
	{
		for(int i = 0; i < data.m_CheckFlagOn.Count; ++i)
		{
			if(m_Flag.Contains(data.m_CheckFlagOn[i]) == false)
			{
				return false;
			}
		}

		for(int i = 0; i < data.m_CheckFlagOff.Count; ++i)
		{
			if(m_Flag.Contains(data.m_CheckFlagOff[i]) == true)
			{
				return false;
			}
		}

		return true;
	}

	private void CreateEvent(Data data)
	{
		GameObject viewObj = Instantiate(m_ViewPrefab);
		viewObj.transform.SetParent(m_ParentCanvas.transform, false);
		
		HomeSceneOperateTutorialWindow window = viewObj.GetComponent<HomeSceneOperateTutorialWindow>();
		window.Init(this);
		
		window.m_Text.text		= data.m_Text;
		window.m_ManagerName.text = UserData.GetInstance().NickName;
		window.m_Text.enabled	= true;
		m_View					= viewObj;

		// With a sequence name set, the static text is hidden and window.OnClick runs when the
		// sequence ends, which closes the window through EndTutorial.
		if(string.IsNullOrEmpty(data.m_OperateTutorialName) == false)
		{
			window.m_Text.enabled = false;
		    PopupMessageSystemStarter.GetInstance().SetMessageSpeed(m_MessageSpeed);
		    PopupMessageSystemStarter.GetInstance().SetPositionForBaseRect(data.m_BaseMessageWindowPosition);
		    PopupMessageSystemStarter.GetInstance().CopyBaseRectToTargetRects();
		    PopupMessageSystemStarter.GetInstance().SetTranslateForMessageWindow(data.m_MessageWindowTranslation);
            PopupMessageSystemStarter.GetInstance().SetAsLastSiblingForPopupSystemWindowObj();
			PopupMessageSystemStarter.GetInstance().SetEndSystemDelegate(window.OnClick);
			PopupMessageSystemStarter.GetInstance().StartAdvSystem(data.m_OperateTutorialName);
		}

		// On flags are added before Off flags are removed, so a flag in both lists ends up
		// cleared.
		for(int i = 0; i < data.m_OperateFlagOn.Count; ++i)
		{
			m_Flag.Add(data.m_OperateFlagOn[i]);
		}

		for(int i = 0; i < data.m_OperateFlagOff.Count; ++i)
		{
			m_Flag.Remove(data.m_OperateFlagOff[i]);
		}
	}

	public static HomeSceneOperateTutorial GetInstance()
	{
		return m_Instance;
	}

	private void Start()
	{
		m_Instance = this;
	}

	private void OnDestroy()
	{
		m_Instance = null;
	}
}
