/*
 * Keeps this object at a target's position plus an offset. It runs in LateUpdate so it follows
 * movement made in Update that frame.
 */
using UnityEngine;

/**
 * 追いかけるオブジェクト
 */
public class TraceObject : MonoBehaviour {

	[SerializeField]
	private Transform		m_Target;

	[SerializeField]
	private Vector3 m_Offset = new Vector3();


	public void Init(Transform t) {
		m_Target = t;
	}

	public void SetOffset(Vector3 offset) {
		m_Offset = offset;
	}

	void LateUpdate() {
		if (m_Target == null) {
			return;
		}

		transform.position = m_Target.position + m_Offset;
	}
}
