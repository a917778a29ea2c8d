/*
 * Turns the attached camera each frame to face a chosen target; setting null stops the tracking.
 * Update uses the camera cached by Init.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class EventCamera : MonoBehaviour
{
	private Camera m_Camera = null;

	private Transform m_LookAtTarget = null;

	public void Init()
	{
		m_Camera = GetComponent<Camera>();
	}

	public void SetLookAtTarget(GameObject target)
	{
		if( target == null ) {
			m_LookAtTarget = null;
		} else {
			m_LookAtTarget = target.transform;
		}
	}

	void Update()
	{
		if( m_LookAtTarget != null ) {
			m_Camera.transform.LookAt( m_LookAtTarget );
		}
	}
}
