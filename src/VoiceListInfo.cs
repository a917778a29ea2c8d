/*
 * Holds a collection maximum, the ID of the equipped voice and an array of VoiceData entries.
 */
using UnityEngine;

public class VoiceListInfo {
    public int m_CollectionMaxNum;
    public int m_EquipVoiceId;
    public VoiceData[] m_VoiceList;
}
