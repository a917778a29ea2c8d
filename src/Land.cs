/*
 * Destroys this object once its world x falls below m_BorderX, first calling Get on any VacuumItem
 * attached to the same object.
 */
using UnityEngine;

// 地面にアタッチしてパラメータをセット
[DisallowMultipleComponent]
public class Land : MonoBehaviour
{
	// 消えるアイテムのTransform
	private Transform m_Transform;
	// 最大で行く場所
	public float m_BorderX = -5;

	void Start()
	{
		m_Transform = this.transform;
	}
	
	void Update ()
	{
		// 位置が境界を越えたら消す
		if( m_Transform.position.x < m_BorderX )
		{
			VacuumItem vacuumItem = GetComponent<VacuumItem>();
			if( vacuumItem )
			{
				vacuumItem.Get( );
			}
			// 消す
			Destroy( this.gameObject );
		}
	}
}
