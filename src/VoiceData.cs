/*
 * Identifies one voice entry by ID and item name, plus the cpk, sheet and cue names stored
 * alongside it.
 */
using UnityEngine;

public class VoiceData 
{
	public int m_Id;
	public string m_ItemName;
	public string m_CpkName;
	public string m_SheetName;
	public string m_QueName;
}
