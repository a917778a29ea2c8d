/*
 * OnClick applies m_Force once to m_Target, doing nothing while unassigned.
 */
using UnityEngine;

public class ForceTest : MonoBehaviour {
	public Rigidbody m_Target;
	public Vector3 m_Force = new Vector3();
	
	public void OnClick() {
		if (m_Target == null) return;
		m_Target.AddForce (m_Force);
	}
}
