/*
 * Linear interpolation over time. Init sets a duration and the start and end values; each IncTime
 * advances the clock and recomputes the value, which GetValue returns. A non-looping value clamps
 * at the end and reports IsEnd, while a looping one wraps its clock and never ends. AudioPlayer
 * drives its fades with it.
 */
namespace Lib
{
    using UnityEngine;
    using System;

    [Serializable]
    public class LinearValue
    {
        [SerializeField] float m_TimeLimit = 0f;
        [SerializeField] float m_TimeCurrent = 0f;
        [SerializeField] float m_ValueBegin = 0f;
        [SerializeField] float m_ValueEnd = 0f;
        [SerializeField] float m_ValueCurrent = 0f;
        [SerializeField] bool m_Loop = false;

        public LinearValue()
        {
        }

        public void Init(float time, float valueBegin, float valueEnd, bool loop = false)
        {

            m_TimeLimit = time;
            m_TimeCurrent = 0.0f;

            m_ValueBegin = valueBegin;
            m_ValueEnd = valueEnd;
            m_ValueCurrent = valueBegin;

            m_Loop = loop;
        }

        public void ChangeTimeLimit(float time)
        {
            // Keeps the same fraction done, so 1 second into 4 becomes 2 seconds into 8. A zero
            // limit gives NaN.
            float rate = m_TimeCurrent / m_TimeLimit;
            m_TimeLimit = time;
            m_TimeCurrent = m_TimeLimit * rate;
        }

        public void Clear()
        {
            m_TimeLimit = 0.0f;
            m_TimeCurrent = 0.0f;
            m_ValueBegin = 0.0f;
            m_ValueEnd = 0.0f;
            m_ValueCurrent = 0.0f;
            m_Loop = false;
        }

        public void IncTime(float addTime)
        {
            if (m_Loop && m_TimeLimit <= m_TimeCurrent)
            {
                // The wrap happens on the call after the limit is reached, so the end value shows
                // for one step before the cycle restarts.
                m_TimeCurrent -= m_TimeLimit;
            }

            if (IsEnd())
            {
                return;
            }

            m_TimeCurrent = Mathf.Min(m_TimeCurrent + addTime, m_TimeLimit);
            // For example, 0 to 1 over 2 seconds gives 0.25 after 0.5 seconds. A zero limit
            // without looping never gets here, because IsEnd returns true first.
            m_ValueCurrent = Mathf.Lerp(m_ValueBegin, m_ValueEnd, m_TimeCurrent / m_TimeLimit);
        }

        public bool IsEnd()
        {
            if (m_Loop)
            {
                return false;
            }

            if (m_TimeLimit <= m_TimeCurrent)
            {
                return true;
            }

            return false;
        }

        public float GetValue()
        {
            return m_ValueCurrent;
        }
    }
}
