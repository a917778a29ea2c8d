/*
 * Serializable holder for one ConditionDatabase.Data row: Setup stores the row, and the properties
 * read it, with ConditionId taken from its m_Id.
 */
using UnityEngine;

[System.Serializable]
public class DungeonConditionData
{
    [SerializeField]
    private ConditionDatabase.Data m_ParamData;

    public DungeonConditionData()
    {

    }

    public void Setup(ConditionDatabase.Data param) {
        m_ParamData = param;
    }

    public int ConditionId {
        get {
            return m_ParamData.m_Id;
        }
    }

    public ConditionDatabase.Data ParamData {
        get {
            return m_ParamData;
        }
    }
}
