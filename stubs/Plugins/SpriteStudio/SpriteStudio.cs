// Stands in for the SpriteStudio 5 player plug-in (a sprite-animation renderer): Script_SpriteStudio_Root,
// Script_SpriteStudio_ControlPrefab, Script_SpriteStudio_ManagerDraw and Library_SpriteStudio.FunctionCallBackPlayEnd.
// Nothing is drawn. A root keeps its play and pause state and advances its frame number with simulated time
// (scaled or not, by AffectedTimescale; not at all with ManualUpdateFlag); when the requested number of plays is
// done it stops and calls FunctionPlayEnd, and destroys its control object if that returns false.
// The links between them are properties, so the engine stand-in does not fill them with placeholders.
using UnityEngine;

namespace Library_SpriteStudio
{
	// called when a root's plays are done, with the root and its control object; false asks to destroy that object
	public delegate bool FunctionCallBackPlayEnd(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl);
}

public class Script_SpriteStudio_ManagerDraw : MonoBehaviour
{
	public Camera InstanceCamera { get; set; }
}

// the object a SpriteStudio prefab is placed through: starting it makes the animation's root as a child
public class Script_SpriteStudio_ControlPrefab : MonoBehaviour
{
	public Script_SpriteStudio_ManagerDraw InstanceManagerDraw { get; set; }

	public void ManualStart()
	{
		if (GetComponentInChildren<Script_SpriteStudio_Root>(true) != null)
		{
			return;
		}
		var child = new GameObject(name + "_Root");
		child.transform.SetParent(transform, false);
		child.layer = gameObject.layer;
		child.AddComponent<Script_SpriteStudio_Root>().InstanceGameObjectControl = gameObject;
	}
}

public class Script_SpriteStudio_Root : MonoBehaviour
{
	public enum PlayStyle
	{
		NO_CHANGE = -1,
	}

	// the animation's length and speed, which the stand-in has no data for
	const int FrameNoStart = 0, FramePerSecond = 30;
	public int FrameNoEnd = 29;

	public int FrameNo;
	public int TimesPlay = 1;                  // 0 plays on without end
	public float RateOpacity = 1f;
	public bool AffectedTimescale = true;
	public bool ManualUpdateFlag;
	public GameObject InstanceGameObjectControl { get; set; }
	public Library_SpriteStudio.FunctionCallBackPlayEnd FunctionPlayEnd;

	bool m_Started, m_Playing, m_Paused;
	int m_PlaysDone;
	float m_FrameTime;

	// starts the animation as the prefab set it up
	public void ManualStart()
	{
		if (m_Started)
		{
			return;
		}
		m_Started = true;
		AnimationPlay(-1, -1, -1, 0f, PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
	}

	// plays again with the current settings (the game passes "keep the current one" for each argument)
	public bool AnimationPlay(int NoAnimation, int TimesPlay, int FrameInitial, float RateSpeed, PlayStyle KindStylePlay,
		string LabelStart, int FrameOffsetStart, string LabelEnd, int FrameOffsetEnd)
	{
		m_Started = true;
		m_PlaysDone = 0;
		m_FrameTime = 0f;
		m_Playing = true;
		return true;
	}

	public void AnimationStop()
	{
		m_Playing = false;
	}

	public void AnimationPause(bool FlagSwitch)
	{
		m_Paused = FlagSwitch;
	}

	public bool AnimationCheckPlay()
	{
		return m_Playing;
	}

	// nothing is drawn, so there is nothing to hide
	public void HideSetForce(int IDParts, bool FlagSwitch, bool FlagSetChild)
	{
	}

	void Update()
	{
		if (!m_Playing || m_Paused || ManualUpdateFlag)
		{
			return;
		}
		m_FrameTime += (AffectedTimescale ? Time.deltaTime : Time.unscaledDeltaTime) * FramePerSecond;
		int frames = (int)m_FrameTime;
		m_FrameTime -= frames;
		FrameNo += frames;
		int length = Mathf.Max(1, FrameNoEnd - FrameNoStart + 1);
		while (FrameNo > FrameNoEnd)
		{
			m_PlaysDone++;
			if (TimesPlay > 0 && m_PlaysDone >= TimesPlay)
			{
				FrameNo = FrameNoEnd;
				m_Playing = false;
				PlayEnd();
				return;
			}
			FrameNo -= length;
		}
	}

	void PlayEnd()
	{
		if (FunctionPlayEnd == null)
		{
			return;
		}
		GameObject control = InstanceGameObjectControl ? InstanceGameObjectControl : gameObject;
		if (!FunctionPlayEnd(this, control))
		{
			Destroy(control);
		}
	}
}
