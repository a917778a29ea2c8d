// Stands in for the CRI Mana movie plug-in (CRIWARE Sofdec): CriManaPlayer. No picture is made.
// SetFile looks the movie up (in the archives bound to the binder, or as a file, absolute or under
// CriWare.installTargetPath); Play then runs it for MovieLengthSeconds of unscaled simulated time to PlayEnd, or gives
// Error for a movie that is not there.
using System.IO;
using UnityEngine;

public class CriManaPlayer : MonoBehaviour
{
	public enum Status
	{
		Stop,
		Playing,
		PlayEnd,
		Error,
	}

	public enum SetMode
	{
		New,
	}

	// how long a movie plays, as the stand-in has no movie data to measure
	const float MovieLengthSeconds = 3f;

	public Material movieMaterial { get; set; }

	Status m_Status = Status.Stop;
	bool m_Found;
	float m_Time;

	public bool SetFile(CriFsBinder binder, string moviePath, SetMode setMode)
	{
		m_Found = binder != null ? binder.Contains(moviePath)
			: !string.IsNullOrEmpty(moviePath) && (File.Exists(moviePath) || File.Exists(Path.Combine(CriWare.installTargetPath, moviePath)));
		if (!m_Found)
		{
			Debug.LogWarning("[CRIWARE] movie not found: " + moviePath);
		}
		m_Status = Status.Stop;
		return m_Found;
	}

	public void Play()
	{
		m_Time = 0f;
		m_Status = m_Found ? Status.Playing : Status.Error;
	}

	public Status GetStatus()
	{
		return m_Status;
	}

	void Update()
	{
		if (m_Status != Status.Playing)
		{
			return;
		}
		m_Time += Time.unscaledDeltaTime;
		if (m_Time >= MovieLengthSeconds)
		{
			m_Status = Status.PlayEnd;
		}
	}
}
