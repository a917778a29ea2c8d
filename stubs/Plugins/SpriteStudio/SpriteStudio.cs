// Stands in for the SpriteStudio 5 player plug-in (a sprite-animation renderer): Script_SpriteStudio_Root,
// Script_SpriteStudio_ControlPrefab, Script_SpriteStudio_ManagerDraw and Library_SpriteStudio.FunctionCallBackPlayEnd.
// Nothing is drawn. A root keeps its play, pause and hide state and advances its frame number with simulated time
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
		NORMAL = 0,
		PINGPONG = 1,
	}

	// the animation's length and speed, which the stand-in has no data for
	public int FrameNoStart = 0;
	public int FrameNoEnd = 29;
	public int FramePerSecond = 30;

	public int FrameNo;
	public int TimesPlay = 1;                  // 0 plays on without end
	public float RateSpeed = 1f;
	public float RateOpacity = 1f;
	public bool AffectedTimescale = true;
	public bool ManualUpdateFlag;
	public GameObject InstanceGameObjectControl { get; set; }
	public Library_SpriteStudio.FunctionCallBackPlayEnd FunctionPlayEnd;

	bool m_Started, m_Playing, m_Paused, m_Hide;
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

	// a negative or zero argument keeps the current setting; the labels and offsets are not used by the stand-in
	public bool AnimationPlay(int NoAnimation = -1, int TimesPlay = -1, int FrameInitial = -1, float RateSpeed = 0f,
		PlayStyle KindStylePlay = PlayStyle.NO_CHANGE, string LabelStart = "", int FrameOffsetStart = int.MinValue,
		string LabelEnd = "", int FrameOffsetEnd = int.MaxValue)
	{
		m_Started = true;
		if (TimesPlay >= 0) this.TimesPlay = TimesPlay;
		if (FrameInitial >= 0) FrameNo = FrameInitial;
		if (RateSpeed > 0f) this.RateSpeed = RateSpeed;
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

	public bool AnimationCheckPause()
	{
		return m_Paused;
	}

	public void HideSetForce(int IDParts, bool FlagSwitch, bool FlagSetChild = false)
	{
		m_Hide = FlagSwitch;
	}

	public bool IsHidden { get { return m_Hide; } }

	void Update()
	{
		if (!m_Playing || m_Paused || ManualUpdateFlag)
		{
			return;
		}
		m_FrameTime += (AffectedTimescale ? Time.deltaTime : Time.unscaledDeltaTime) * RateSpeed * FramePerSecond;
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
