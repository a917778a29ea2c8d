/*
 * Spawns a floating damage number for a hit. It picks the player or enemy prefab by the target's
 * unit type, shifts the world position by that type's offset, writes the amount into the prefab's
 * DamageTextData text and parents it under the canvas. UIFixWorldPosition then receives the main
 * camera, the world point and the canvas camera.
 */
using UnityEngine;

/// <summary>
/// ダメージの表示物
/// </summary>
public class DamageView : MonoBehaviour{

    [SerializeField]
    private GameObject m_PlayerDamagePrefab;
    [SerializeField]
    private GameObject m_EnemyDamagePrefab;

    [SerializeField]
    private Camera m_MainCamera;
    [SerializeField]
    private Canvas m_Parent;

    [SerializeField]
    private Vector3 m_PlayerOffset = new Vector3();
    [SerializeField]
    private Vector3 m_EnemyOffset = new Vector3();

    public DamageView()
    {

    }

    public void Create(UnitStatus targetStatus,DamageData.Single damage,Vector3 pos)
    {
        // Bullets get no number.
        if(targetStatus.Type == UnitStatus.UnitType.Bulllet)
        {
            return;
        }

        //ダメージを表示するオブジェクト
        GameObject dis_damage_obj = null;

        switch (targetStatus.Type)
        {
            case UnitStatus.UnitType.Player:
                dis_damage_obj = Instantiate(m_PlayerDamagePrefab);

                pos += m_PlayerOffset;
                break;
            case UnitStatus.UnitType.Enemy:
                dis_damage_obj = Instantiate(m_EnemyDamagePrefab);

                pos += m_EnemyOffset;
                break;
        }

        DamageTextData data = dis_damage_obj.GetComponent<DamageTextData>();

        data.DamageText.text = damage.m_Damage.ToString();

        // Recovery amounts are drawn in a different color from damage.
        if (damage.m_Type == DamageData.Type.HPRecovery)
        {
            data.DamageText.color = new Color(0, 255f, 22f, 255f);
        }

        dis_damage_obj.transform.SetParent(m_Parent.transform, false);
        
        dis_damage_obj.AddComponent<UIFixWorldPosition>().Init(m_MainCamera, pos, m_Parent.worldCamera);
    }
}
