/*
 * Draws the attack area on the GUI layer. ChangeAttackArea clones the objects AttackArea built,
 * disables their colliders and switches their renderers on. LateUpdate then moves this view each
 * frame so it sits over the area on screen. ReStart re-applies the renderer settings only when
 * some source object was inactive when it was cloned.
 */
using System.Collections.Generic;
using UnityEngine;

//攻撃エリアの描画表現
//攻撃エリアのデータは図体はAttackAreaにあり、座標を合わせる
public class AttackAreaView : MonoBehaviour
{
    [SerializeField]
    private GameObject m_AttackArea = null;
    [SerializeField]
    private Camera m_MainCamera = null;
    [SerializeField]
    private GuiViewManager m_ViewManager = null;
    private List<GameObject> m_AttackAreaObject = new List<GameObject>();
    private bool m_FaultSetting = false;

    void LateUpdate()
    {
        // Projects the area's world position through the main camera to the screen, then back
        // through the GUI camera, keeping this object's own z depth; running in LateUpdate places
        // it after this frame's Update movement.
        float targetZ = this.transform.position.z;
        Vector3 pos = m_MainCamera.WorldToScreenPoint(m_AttackArea.transform.position);
        pos = m_ViewManager.Camera.ScreenToWorldPoint(pos);
        pos.z = targetZ;
        this.transform.position = pos;
    }
    public void Init(AttackArea attackArea, Camera mainCamera, GuiViewManager frontManager)
    {
        m_AttackArea = attackArea.gameObject;
        m_MainCamera = mainCamera;
        m_ViewManager = frontManager;
    }
    public void ChangeAttackArea(List<GameObject> viewObjectList, Vector3 scale, List<string> criticalList)
    {
        // Previous clones are destroyed before new ones are made, so repeated calls do not pile
        // up.
        m_AttackAreaObject.DestroyList();
        m_AttackAreaObject.Clear();
        for (int a = 0; a < viewObjectList.Count; ++a)
        {
            GameObject obj = Instantiate(viewObjectList[a]);
            obj.transform.SetParent(transform, false);

            MeshCollider[] mcList = obj.GetComponentsInChildren<MeshCollider>();
            for (int b = 0; b < mcList.Length; ++b)
            {
                // Clones carry the source's trigger colliders; disabling them keeps the drawing
                // copies from reporting hits.
                mcList[b].enabled = false;
            }



            //ここ描画にする
            MeshRenderer[] meshList = obj.GetComponentsInChildren<MeshRenderer>();
            for (int b = 0; b < meshList.Length; ++b)
            {
                // AttackArea switched the source renderers off, so the clones must switch them
                // back on.
                meshList[b].enabled = true;
                meshList[b].receiveShadows = false;
                meshList[b].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                meshList[b].reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;


            }

            //ステージとレイヤーを合わせる(親考慮しない)
            obj.ChangeLayer(gameObject.layer);
            //ステージとタグを合わせる(親考慮しない)
            obj.ChangeTag(gameObject.tag);

            AttackAreaAnimation anim = obj.AddComponent<AttackAreaAnimation>();
            anim.SetCriticalLine(criticalList);

            m_AttackAreaObject.Add(obj);
            // Any inactive source sets the flag that lets ReStart re-apply the settings.
            if (viewObjectList[a].activeInHierarchy == false ||
            viewObjectList[a].activeSelf == false)
            {
                m_FaultSetting = true;
            }
        }

        // One scale for all clones, taken from the entry's view scale.
        transform.localScale = scale;
    }
    public void ReStart()
    {
        if (m_FaultSetting == false)
        {
            return;
        }

        for (int a = 0; a < m_AttackAreaObject.Count; ++a)
        {
            MeshCollider[] mcList = m_AttackAreaObject[a].GetComponentsInChildren<MeshCollider>();
            for (int b = 0; b < mcList.Length; ++b)
            {
                mcList[b].enabled = false;
            }
            MeshRenderer[] meshList = m_AttackAreaObject[a].GetComponentsInChildren<MeshRenderer>();
            for (int b = 0; b < meshList.Length; ++b)
            {
                meshList[b].enabled = true;
                meshList[b].receiveShadows = false;
                meshList[b].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                meshList[b].reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
            }
        }

    }
    public void ChangeScaleAttackArea(Vector3 scale)
    {
        transform.localScale = scale;
    }

}
