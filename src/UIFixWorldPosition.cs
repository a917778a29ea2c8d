/*
 * Keeps this object at the screen projection of a fixed world point as seen by m_Camera. When
 * m_UICamera is set, the projection is converted back into world space through it, and the result
 * is then shifted by m_Offset. Update repeats this each frame once a camera is assigned.
 */
using UnityEngine;

public class UIFixWorldPosition : MonoBehaviour{
	public Vector3 m_TargetPos;
	public Camera m_Camera;
	public Vector3 m_Offset;
	public Camera m_UICamera;

	void Update(){
		if(m_Camera == null){ 
			return;
		}
		
		UpdatePos();
	}

	public void Init(Camera useCamera,
	                 Vector3 pos,
	                 Camera uiCamera){
		m_TargetPos = pos;
		m_Camera = useCamera;
		m_Offset.Set(0, 0, 0);
		m_UICamera = uiCamera;
		
		UpdatePos();
	}

	public void SetOffset(Vector3 offset){
		m_Offset = offset;
		UpdatePos();
	}

	private void UpdatePos(){
		Vector3 _cameraPos = m_Camera.WorldToScreenPoint(m_TargetPos);
		if(m_UICamera != null){
			_cameraPos = m_UICamera.ScreenToWorldPoint(_cameraPos);
		}
		_cameraPos += m_Offset;
		
		transform.position = _cameraPos;
	}
}
