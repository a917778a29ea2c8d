/*
 * Keeps this object at the screen projection of a tracked object's position plus m_TraceOffset as
 * seen by m_Camera. The projection is converted through m_UICamera when one is set and then
 * shifted by m_Offset. Init must supply the target, because positioning reads its cached
 * Transform.
 */
using UnityEngine;

public class UITraceObject : MonoBehaviour {
	[SerializeField] private Camera m_Camera;
	[SerializeField] private GameObject m_TraceObject;
	[SerializeField] private Transform m_TraceTransform;
	[SerializeField] private Vector3 m_TraceOffset;
	[SerializeField] private Vector3 m_Offset;
	[SerializeField] private Camera m_UICamera;

	void Start(){
	
	}

	void Update(){
		// Once the tracked object is gone or cleared, an attached SSEffect is stopped, and the
		// object is hidden and destroyed shortly after. Without an SSEffect the object simply
		// stops moving.
		if(m_TraceObject == null){
			SSEffect _ssEffect = gameObject.GetComponent<SSEffect>();
			if(_ssEffect != null){
				_ssEffect.Stop();
				gameObject.SetActive(false);
				Destroy(gameObject, 0.1f);
			}
			return;
		}

		UpdatePos();
	}

	public void Init(Camera useCamera,
	                 GameObject ob,
	                 Camera uiCamera){
		m_Camera = useCamera;
		m_TraceObject = ob;
		m_TraceTransform = m_TraceObject.transform;
		m_UICamera = uiCamera;
		m_Offset.Set(0, 0, 0);
		
		UpdatePos();
	}
	
	public void SetOffset(Vector3 offset){
		m_Offset = offset;
		UpdatePos();
	}

	public void SetTraceOffset(Vector3 offset){
		m_TraceOffset = offset;
		UpdatePos();
	}

	public void Clear(){
		m_TraceObject = null;
		m_TraceTransform = null;
		m_Offset.Set(0, 0, 0);
	}

	private void UpdatePos(){
		if(m_Camera == null){ 
			return;
		}

		Vector3 _cameraPos = m_Camera.WorldToScreenPoint(m_TraceTransform.position+m_TraceOffset);
		if(m_UICamera != null){
			_cameraPos = m_UICamera.ScreenToWorldPoint(_cameraPos);
		}
		_cameraPos += m_Offset;
		
		transform.position = _cameraPos;
	}
}
