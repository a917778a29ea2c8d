/*
 * Records which living units currently touch one attack-area mesh, adding them on trigger enter or
 * stay and removing them on exit or through RemoveCollider. AttackArea merges these sets into its
 * hit lists.
 */
using System.Collections.Generic;
using UnityEngine;

//攻撃区間のコライダーの管理
//一度当たったコライダーを見る
public class AttackAreaCollider : MonoBehaviour
{
    //クリティカルライン
    private bool m_CriticalFlag = false;
    //リストやで
    private HashSet<Collider> m_List = new HashSet<Collider>();
    /// <summary>
    /// Filled in Start; a read before Start returns zero.
    /// </summary>
    private Vector3 m_DefaultScale = Vector3.zero;

    public HashSet<Collider> ColliderList { get { return m_List; } }
    public Vector3 DefaultScale { get { return m_DefaultScale; } }
    public bool CriticalFlag { get { return m_CriticalFlag; } set { m_CriticalFlag = value; } }
    public void Start()
    {
        Vector3 scale = transform.localScale;
        m_DefaultScale = new Vector3(scale.x, scale.y, scale.z);
    }
    //リストに残っているコライダーで消す
    public void RemoveCollider(Collider col)
    {
        m_List.Remove(col);
    }
    void OnTriggerStay(Collider col)
    {
        // Stay also adds, so a unit already inside when the trigger was enabled still gets
        // recorded.
        AddCollider(col);
    }
    void OnTriggerEnter(Collider col)
    {
        AddCollider(col);
    }
    void AddCollider(Collider col)
    {
        UnitStatus status = col.GetComponent<UnitStatus>();
        if (status == null)
        {
            return;
        }
        if (status.IsDeath() == true)
        {
            return;
        }
        if (status.Type == UnitStatus.UnitType.Enemy)
        {
            Enemy enemy = status.EnemyComponet;
            if (enemy != null)
            {
                //ピンボールモードは直線移動してくるので特殊処理。500m先くらいから移動して飛んでくるので、5m"辺り"をチェックしましょう。
                if (!enemy.IsPinballMode) {
                    // Map-relative x is the unit's local x plus the map generator's local x; a
                    // non-pinball enemy outside -3 to 14.5 is ignored.
                    float posX = col.gameObject.transform.localPosition.x + MapGenerator.GetInstance().gameObject.transform.localPosition.x;
                    if (posX < -3.0f || 14.5f < posX) {
                        return;
                    }
                }
            }
        }
        // The HashSet ignores repeats, so repeated stay events add nothing new.
        if (m_List.Add(col) == true)
        {
        }
    }
    void OnTriggerExit(Collider col)
    {
        m_List.Remove(col);
    }

}
