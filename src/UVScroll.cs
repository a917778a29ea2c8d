/*
 * Scrolls the main texture of this renderer's material every frame in the chosen direction, by
 * m_AnimationSpeed UV units.
 */
using UnityEngine;

/// <summary>
/// UVアニメーションのスクリプト
/// </summary>
public class UVScroll : MonoBehaviour {
	
	/// <summary>
	/// スクロールの向き
	/// </summary>
	enum ScrollDirection{
      		TOP,
        	BOTTOM,
        	LEFT,
        	RIGHT
    	}

    	/// <summary>
	/// UVスクロールの方向
	/// </summary>
    	[SerializeField] ScrollDirection m_Scroll;
	/// <summary>
	/// UVアニメーションの速さ
	/// </summary>
	[SerializeField] float m_AnimationSpeed;

    	private Material m_material;
    	private Vector2 m_Offset;

	void Start () {
		// Renderer.material gives this renderer its own material instance, so other objects
		// sharing the material do not scroll.
		m_material = GetComponent<Renderer>().material;
		//テクスチャのオフセット行列をm_Offsetに入れている
        m_Offset = m_material.GetTextureOffset("_MainTex");
	}
	/// <summary>
	/// The offset is re-read each frame, so changes made elsewhere are kept; the step is per frame,
	/// not scaled by Time.deltaTime, so the scroll speed follows the frame rate.
	/// </summary>
	void Update () {

		//テクスチャのオフセット行列をm_Offsetに入れている
		m_Offset = m_material.GetTextureOffset("_MainTex");
		switch (m_Scroll) {
	            
	            //下からの上に向かってのスクロール
	            case ScrollDirection.TOP:
				m_Offset.y += m_AnimationSpeed; 
				break;

			//上から下に向かってのスクロール
	            case ScrollDirection.BOTTOM:
				m_Offset.y -= m_AnimationSpeed; 
				break;

			//右から左に向かってのスクロール
	            case ScrollDirection.LEFT:
				m_Offset.x -= m_AnimationSpeed; 
				break;

			//左から右に向かってのスクロール
	            case ScrollDirection.RIGHT:
				m_Offset.x += m_AnimationSpeed; 
				break;

	        }

	        m_material.SetTextureOffset("_MainTex", m_Offset);

	}
}
