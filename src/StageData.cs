/*
 * A Unity component that holds a stage's select type, floor and cost in public fields that can be
 * set in the inspector.
 */
using UnityEngine;

public class StageData : MonoBehaviour 
{
	public int m_SelectType;
	public int m_Floor;
	public int m_Cost;
}
