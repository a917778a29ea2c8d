/*
 * Once at Start, sets this object's Z from its configured GuiZ layer plus m_OffsetZ. Objects with
 * a RectTransform get their anchored Z from GetZ_2D, and the others get their world Z from
 * GetZ_3D. SetLayerZ can be called again later, but it relies on the component Start cached.
 */
using UnityEngine;

namespace Lib{
	public class GuiZInitDevice : MonoBehaviour{
		[SerializeField] private GuiZLayer m_Layer = GuiZLayer.Back;	// 可視層指定
		[SerializeField] private float m_OffsetZ = 0.0f;				// オフセット
		private bool m_Use2D;					// 2Dレイヤー使用フラグ
		private Transform m_Transform;			// Transform コンポーネント格納用
		private RectTransform m_RectTransform;	// RectTransform コンポーネント格納用
	
		private void Start(){
			m_RectTransform = GetComponent<RectTransform>();
			if(m_RectTransform == null){
				m_Transform = transform;
			}else{
				//RectTransform がアタッチされていたら 2Dレイヤー使用に移行。
				m_Use2D = true;
			}
			SetLayerZ();
		}
	
		// 可視層に合わせて Z値の修正
		public void SetLayerZ(){
			if(m_Use2D){
				Vector3 _pos = m_RectTransform.anchoredPosition3D;
				_pos.z = GuiZ.GetZ_2D(m_Layer)+m_OffsetZ;
				m_RectTransform.anchoredPosition3D = _pos;
			}else{
				Vector3 _pos = m_Transform.position;
				_pos.z = GuiZ.GetZ_3D(m_Layer)+m_OffsetZ;
				m_Transform.position = _pos;
			}
		}
	}
}
