/*
 * Holds one unit condition's settings; the overwrite kind defaults to OverWrite, other fields
 * start at their type defaults.
 */
using UnityEngine;

public class UnitCondition {

	public int					m_ConditionId;
	public float				m_Power;
	public float				m_Time;
	public float				m_MovementTime;
	public bool				m_TrigerOn;
	public UnitStatus.BoostType	m_BoostType;
	public UnitStatus.CreateType	m_CreateType;
	public ConditionDatabase.OverWriteType					m_OverWriteType = ConditionDatabase.OverWriteType.OverWrite;

}
