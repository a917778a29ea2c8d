/*
 * Only stores a public scale vector, defaulting to one on every axis.
 */
using UnityEngine;

public class PinballEffectSize : MonoBehaviour
{
	public Vector3 m_Scale = new Vector3(1f, 1f, 1f);
}
