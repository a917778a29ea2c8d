// Stand-in for the Unity engine's audio types: AudioSource, AudioClip and UnityEngine.Audio.AudioMixerGroup.
// Nothing is heard: a playing source advances its time with real (unscaled) simulated time and stops at the
// end of its clip, or wraps if it loops. A clip whose data is not loaded has a nominal length of one second.
using UnityEngine.Audio;

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
		internal AudioMixerGroup() { }
	}
}

namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal float m_Length = 1f;
		internal AudioClip() { }
		public float length { get { return m_Length; } }
	}

	public class AudioSource : Behaviour, IEngineTick
	{
		bool m_Playing;
		float m_Time;

		public AudioClip clip { get; set; }
		public AudioMixerGroup outputAudioMixerGroup { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get { return m_Playing; } }
		public float time { get { return m_Time; } }

		public void Play()
		{
			if (clip == null) return;
			m_Playing = true;
			m_Time = 0f;
		}
		public void Stop() { m_Playing = false; m_Time = 0f; }

		void IEngineTick.EngineTick(float deltaTime)
		{
			if (!m_Playing) return;
			if (clip == null) { Stop(); return; }
			m_Time += Time.unscaledDeltaTime;
			float len = clip.length;
			if (m_Time < len) return;
			if (loop && len > 0f) m_Time %= len;
			else Stop();
		}
	}
}
