/*
 * Holds one skill's database record and its effect timeline data. It is created empty, filled
 * later by Setup, and read back through the properties.
 */
using UnityEngine;

[System.Serializable]
public class DungeonSkillData
{
    [SerializeField]
    private SkillDatabase.Data m_ParamData;

    [SerializeField]
    private EffectTimelineDataFormat m_EffectData;

    public DungeonSkillData()
    {

    }

    public void Setup( SkillDatabase.Data param , EffectTimelineDataFormat effectData )
    {
        m_ParamData = param;
        m_EffectData = effectData;
    }

    public int SkillId
    {
        get
        {
            // Reads through m_ParamData, so Setup must have been given a non-null record first.
            return m_ParamData.m_Id;
        }
    }

    public SkillDatabase.Data ParamData
    {
        get
        {
            return m_ParamData;
        }
    }

    public EffectTimelineDataFormat EffectData
    {
        get
        {
            return m_EffectData;
        }
    }
}
