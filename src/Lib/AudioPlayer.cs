/*
 * Wraps one sound for either of two back ends, Unity's AudioSource or CRI Atom's CriAtomSource,
 * chosen by AudioManager.UseUnitySystem() on every call. Each Ready overload acts only under its
 * own back end, and each Play overload calls Ready and then starts playback. Update runs a small
 * state machine. In Play it waits for the sound to finish; in FadeIn and FadeOut it steps a
 * LinearValue by unscaled time and writes the result to the volume. End deletes the object when
 * auto-destroy is set; otherwise Stop can return the player to Ready, where SetFadeIn can start it
 * again.
 */
namespace Lib
{
    using UnityEngine;
    using UnityEngine.Audio;
    using System.Collections.Generic;

    public class AudioPlayer : MonoBehaviour
    {
        /// <summary>
        /// Ready means prepared but not started. During FadeIn and FadeOut the sound plays while
        /// Update drives the volume.
        /// </summary>
        enum State
        {
            None = 0,
            Ready,
            Play,
            FadeIn,
            FadeOut,
        }

        [DisableAttribute]
        [SerializeField] private AudioSource m_AudioSource = null;

        [DisableAttribute]
        [SerializeField] CriAtomSource m_AtomSource = null;

        [SerializeField] private bool m_AutoDestroy = false;
        [SerializeField] State m_State = State.Ready;
        [SerializeField] LinearValue m_FadeValue = new LinearValue();
        /// <summary>
        /// Indexed directly by AISAC control id, so every id must be below CriDefine.AisacValueMax
        /// (16) or the array access throws.
        /// </summary>
        [SerializeField] float[] m_AisacValueList = new float[CriDefine.AisacValueMax];
        [SerializeField] List<CriAtomEx.AisacControlInfo> m_AisacControlInfoList = new List<CriAtomEx.AisacControlInfo>();

        public void Ready(AudioClip clip, AudioMixerGroup group, bool loop)
        {
            // Unity overload: when the CRI back end is active it returns without touching
            // m_AudioSource.
            if (!AudioManager.UseUnitySystem())
            {
                return;
            }

            // Needs an AudioSource on the same GameObject.
            m_AudioSource = GetComponent<AudioSource>();
            m_AudioSource.clip = clip;
            m_AudioSource.outputAudioMixerGroup = group;
            m_AudioSource.loop = loop;

            m_State = State.Ready;
        }

        public void Ready(string cueSheetName, string cueName, bool loop, bool lowLatency = false)
        {
            // CRI overload: does nothing while the Unity back end is active.
            if (AudioManager.UseUnitySystem())
            {
                return;
            }

            m_AtomSource = GetComponent<CriAtomSource>();
            m_AtomSource.cueSheet = cueSheetName;
            m_AtomSource.cueName = cueName;
            m_AtomSource.loop = loop;
            m_AtomSource.androidUseLowLatencyVoicePool = lowLatency;

            m_State = State.Ready;

            // Runs after cueSheet and cueName are set, because it reads them back from
            // m_AtomSource.
            GetAisacControlInfo();
        }

        /// <summary>
        /// Zeroes every AISAC value and sends 0 to each control the cue can use, so values from an
        /// earlier cue do not carry over. If CriAtom.GetAcb returns null, it returns before
        /// clearing, and the old list stays.
        /// </summary>
        void GetAisacControlInfo()
        {
            CriAtomExAcb acb = CriAtom.GetAcb(m_AtomSource.cueSheet);
            if (acb == null)
            {
                return;
            }

            m_AisacControlInfoList.Clear();

            int num = acb.GetNumUsableAisacControls(m_AtomSource.cueName);
            // A count of -1 skips all control setup, and the list stays empty.
            if (num != -1)
            {
                CriAtomEx.AisacControlInfo[] infoList = acb.GetUsableAisacControlList(m_AtomSource.cueName);
                foreach (CriAtomEx.AisacControlInfo info in infoList)
                {
                    m_AisacControlInfoList.Add(info);
                }

                for (int i = 0; i < m_AisacValueList.Length; i++)
                {
                    m_AisacValueList[i] = 0.0f;
                }

                foreach (CriAtomEx.AisacControlInfo info in m_AisacControlInfoList)
                {
                    m_AisacValueList[info.id] = 0.0f;
                    m_AtomSource.SetAisac(info.id, m_AisacValueList[info.id]);
                }
            }
        }

        public void Play(AudioClip clip, AudioMixerGroup group, bool loop)
        {
            // Ready is called before playing, and the state then becomes Play so that Update
            // watches for the end.
            Ready(clip, group, loop);

            if (AudioManager.UseUnitySystem())
            {
                m_AudioSource.Play();
            }
            else
            { 
                m_AtomSource.Play();
            }

            m_State = State.Play;
        }

        public void Play(string cueSheetName, string cueName, bool loop, bool lowLatency = false)
        {
            Ready(cueSheetName, cueName, loop, lowLatency);

            if (AudioManager.UseUnitySystem())
            {
                m_AudioSource.Play();
            }
            else
            {
                m_AtomSource.Play();
            }

            m_State = State.Play;
        }

        /// <summary>
        /// Only the CRI back end pauses; under Unity this call has no effect.
        /// </summary>
        public void Pause(bool flag)
        {
            if (AudioManager.UseUnitySystem())
            {
            }
            else
            {
                m_AtomSource.Pause(flag);
            }
        }

        public void SetAutoDestroyFlag(bool flag)
        {
            m_AutoDestroy = flag;
        }

        public void SetVolume(float volume)
        {
            if (AudioManager.UseUnitySystem())
            {
                m_AudioSource.volume = volume;
            }
            else
            {
                m_AtomSource.volume = volume;
            }
        }

        void Update()
        {
            switch (m_State)
            {
                case State.Ready:
                    break;

                case State.Play:
                    if (AudioManager.UseUnitySystem())
                    {
                        // A looping AudioSource keeps isPlaying true, so a looped sound never
                        // reaches End here.
                        if (!m_AudioSource.isPlaying)
                        {
                            End();
                        }
                    }
                    else if (m_AtomSource.status == CriAtomSource.Status.PlayEnd)
                    {
                        End();
                    }
                    break;

                case State.FadeIn:
                    // Unscaled time keeps fades moving even when Time.timeScale is 0.
                    m_FadeValue.IncTime(Time.unscaledDeltaTime);
                    if (AudioManager.UseUnitySystem())
                    {
                        m_AudioSource.volume = m_FadeValue.GetValue();
                    }
                    else
                    {
                        m_AtomSource.volume = m_FadeValue.GetValue();
                    }
                    if (m_FadeValue.IsEnd())
                    {
                        m_State = State.Play;
                        // The volume stays at the last value written, which is the fade's end
                        // value.
                        m_FadeValue.Clear();
                    }
                    break;

                case State.FadeOut:
                    m_FadeValue.IncTime(Time.unscaledDeltaTime);
                    if (AudioManager.UseUnitySystem())
                    {
                        m_AudioSource.volume = m_FadeValue.GetValue();
                    }
                    else
                    {
                        m_AtomSource.volume = m_FadeValue.GetValue();
                    }
                    if (m_FadeValue.IsEnd())
                    {
                        End();
                        // Under CRI without auto-destroy, End does nothing, so Stop is called
                        // here. Under Unity, End has already stopped the sound.
                        if (!m_AutoDestroy && !AudioManager.UseUnitySystem())
                        {
                            Stop();
                        }
                        m_FadeValue.Clear();
                    }
                    break;
            }
        }

        /// <summary>
        /// Ignored while a fade is running. From Ready it also starts playback. The volume rises
        /// from 0 to volume over time seconds; for example, SetFadeIn(1, 1) gives 0.5 after half a
        /// second.
        /// </summary>
        public void SetFadeIn(float volume, float time)
        {
            if (m_State != State.Play && m_State != State.Ready)
            {
                return;
            }

            if (m_State == State.Ready)
            {
                if (AudioManager.UseUnitySystem())
                {
                    m_AudioSource.Play();
                }
                else
                {
                    m_AtomSource.Play();
                }
            }

             // The fade starts at 0, so a sound already in Play drops to silence before it rises.
             m_FadeValue.Init(time, 0.0f, volume, false);
            m_State = State.FadeIn;
        }

        public void SetFadeOut(float time)
        {
            if (m_State != State.Play && m_State != State.FadeIn)
            {
                return;
            }

            // The fade starts from the current volume, so fading out in the middle of a fade-in
            // begins at the partial level, for example 0.4 down to 0.
            m_FadeValue.Init(time, GetVolume(), 0.0f, false);
            m_State = State.FadeOut;
        }

        /// <summary>
        /// Called when playback finishes or when a fade-out ends.
        /// </summary>
        public void End()
        {
            if (AudioManager.UseUnitySystem())
            {
                if (m_AutoDestroy)
                {
                    Delete();
                }
                else
                {
                    Stop();
                }
            }
            else if (m_AutoDestroy)
            {
                Delete();
            }
        }

        public void Stop()
        {
            if (AudioManager.UseUnitySystem())
            {
                m_AudioSource.Stop();
            }
            else
            {
                m_AtomSource.Stop();
            }

            // Returning to Ready lets SetFadeIn start the sound again.
            m_State = State.Ready;
        }

        public void Delete()
        {
            // AudioManager is told before the GameObject is destroyed.
            AudioManager.EndAudio(this);

            if (gameObject == null)
            {
                return;
            }

            Object.Destroy(gameObject);
        }

        /// <summary>
        /// Returns 0 if Ready has not yet set the active back end's source.
        /// </summary>
        public float GetVolume()
        {
            if (AudioManager.UseUnitySystem())
            {
                if (m_AudioSource == null)
                {
                    return 0.0f;
                }
                return m_AudioSource.volume;
            }
            else
            {
                if (m_AtomSource == null)
                {
                    return 0.0f;
                }
                return m_AtomSource.volume;
            }
        }

        public float GetTime()
        {
            if (AudioManager.UseUnitySystem())
            {
                if (m_AudioSource == null)
                {
                    return 0.0f;
                }
                return m_AudioSource.time;
            }
            else
            {
                if (m_AtomSource == null)
                {
                    return 0.0f;
                }
                return m_AtomSource.time;
            }
        }
    }
}
