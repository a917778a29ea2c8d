// Stands in for the CRI Atom audio plug-in (CRIWARE ADX2): CriAtom, CriAtomSource, CriAtomEx, CriAtomExAcb,
// CriAtomExLatencyEstimator and CriWareInitializer. No sound is made.
// Cue sheets are registered by name (one added through a binder must be in an archive bound to it); a source "plays"
// a cue of a registered sheet silently, its time (ms) advancing with unscaled simulated time, and a cue that does not
// loop reaches PlayEnd after CriAtomExAcb.CueLengthMs. Category volumes are kept.
using System.Collections.Generic;
using UnityEngine;

public static class CriWareInitializer
{
	// the stand-in library needs no setting up, so it is ready from the start
	public static bool IsInitialized()
	{
		return true;
	}
}

public static class CriAtom
{
	static readonly Dictionary<string, CriAtomExAcb> s_CueSheets = new Dictionary<string, CriAtomExAcb>();
	static readonly Dictionary<string, float> s_CategoryVolumes = new Dictionary<string, float>();

	public static void AddCueSheet(string name, string acbFile, string awbFile, CriFsBinder binder = null)
	{
		if (binder != null && !binder.Contains(acbFile))
		{
			Debug.LogError("[CRIWARE] cue sheet file not found in the bound archives: " + acbFile);
			return;
		}
		s_CueSheets[name] = new CriAtomExAcb();
	}

	public static void RemoveCueSheet(string name)
	{
		s_CueSheets.Remove(name);
	}

	public static CriAtomExAcb GetAcb(string cueSheetName)
	{
		CriAtomExAcb acb;
		return cueSheetName != null && s_CueSheets.TryGetValue(cueSheetName, out acb) ? acb : null;
	}

	public static void SetCategoryVolume(string name, float volume)
	{
		s_CategoryVolumes[name] = volume;
	}
}

public static class CriAtomEx
{
	public struct AisacControlInfo
	{
		public uint id;
	}
}

public class CriAtomExAcb
{
	// how long a cue plays, as the stand-in has no sound data to measure
	internal const long CueLengthMs = 2000;

	// the stand-in's cues have no AISAC controls
	public int GetNumUsableAisacControls(string cueName)
	{
		return 0;
	}

	public CriAtomEx.AisacControlInfo[] GetUsableAisacControlList(string cueName)
	{
		return new CriAtomEx.AisacControlInfo[0];
	}
}

public class CriAtomSource : MonoBehaviour
{
	public enum Status
	{
		Stop,
		Playing,
		PlayEnd,
		Error,
	}

	public string cueSheet = "";
	public string cueName = "";
	public bool loop;
	public float volume = 1f;
	public bool androidUseLowLatencyVoicePool;

	Status m_Status = Status.Stop;
	bool m_Paused;
	float m_Time;
	readonly Dictionary<uint, float> m_Aisac = new Dictionary<uint, float>();

	public Status status { get { return m_Status; } }

	// playback time in milliseconds
	public long time { get { return (long)(m_Time * 1000f); } }

	public void Play()
	{
		m_Time = 0f;
		m_Paused = false;
		if (CriAtom.GetAcb(cueSheet) == null)
		{
			Debug.LogWarning("[CRIWARE] cue sheet not added: " + cueSheet + " (" + cueName + ")");
			m_Status = Status.Error;
			return;
		}
		m_Status = Status.Playing;
	}

	public void Stop()
	{
		m_Status = Status.Stop;
		m_Time = 0f;
	}

	public void Pause(bool sw)
	{
		m_Paused = sw;
	}

	public void SetAisac(uint controlId, float value)
	{
		m_Aisac[controlId] = value;
	}

	void Update()
	{
		if (m_Status != Status.Playing || m_Paused)
		{
			return;
		}
		m_Time += Time.unscaledDeltaTime;
		if (!loop && time >= CriAtomExAcb.CueLengthMs)
		{
			m_Status = Status.PlayEnd;
		}
	}
}

public static class CriAtomExLatencyEstimator
{
	public enum Status
	{
		Stop,
		Processing,
		Done,
	}

	public struct EstimatorInfo
	{
		public Status status;
		public uint estimated_latency;
	}

	static Status s_Status = Status.Stop;
	static int s_StartFrame;

	public static void InitializeModule()
	{
		s_Status = Status.Processing;
		s_StartFrame = Time.frameCount;
	}

	// the estimate is done a frame after it starts; a silent device adds no latency
	public static EstimatorInfo GetCurrentInfo()
	{
		if (s_Status == Status.Processing && Time.frameCount > s_StartFrame)
		{
			s_Status = Status.Done;
		}
		return new EstimatorInfo { status = s_Status, estimated_latency = 0 };
	}

	public static void FinalizeModule()
	{
		s_Status = Status.Stop;
	}
}
