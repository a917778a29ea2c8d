/*
 * An integer counter clamped to a range whose upper bound is m_Max plus a separate m_MaxOffset.
 * Set, Add and ChangeLimit all clamp again, but the constructor and SetMaxOffset do not, so the
 * value can sit outside the range until the next change.
 */
using System;
using UnityEngine;

[Serializable]
public class LimitCounter
{
    [SerializeField]
    private int m_Value;
    [SerializeField]
    private int m_Max;
    [SerializeField]
    private int m_Min;
    [SerializeField]
    private int m_MaxOffset;

    public LimitCounter(int initValue, int max, int min)
    {
        m_Value = initValue;
        m_Max = max;
        m_Min = min;
        m_MaxOffset = 0;
    }

    public int Max
    {
        get
        {
            return m_Max;
        }
    }
    public int Min
    {
        get
        {
            return m_Min;
        }
    }

    public int Count
    {
        get
        {
            return m_Value;
        }
    }

    public void ChangeLimit(int max, int min)
    {
        m_Max = max;
        m_Min = min;
        CheckLimit();
    }

    public void Set(int value)
    {
        m_Value = value;
        CheckLimit();
    }

    public void Set(LimitCounter copyCounter)
    {
        // Copies the value and both limits but keeps this counter's own offset.
        m_Value = copyCounter.m_Value;
        m_Max   = copyCounter.m_Max;
        m_Min   = copyCounter.m_Min;
        CheckLimit();
    }

    public void SetMaxOffset(int offset)
    {
        m_MaxOffset = offset;
    }

    public void Add(int value)
    {
        m_Value += value;
        CheckLimit();
    }

    private void CheckLimit()
    {
        // The upper bound is applied first, so if min is above max plus offset, min wins: max 5,
        // min 8 and value 10 ends at 8.
        if (m_Max + m_MaxOffset < m_Value)
        {
            m_Value = m_Max + m_MaxOffset;
        }
        if (m_Value < m_Min)
        {
            m_Value = m_Min;
        }
    }
}
