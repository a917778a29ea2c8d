/*
 * Builds and owns the hit areas of an attack. For the active AttackData entry it instantiates area
 * prefabs under this transform and turns each mesh into a trigger collider with an
 * AttackAreaCollider that records touching units. It then hands the same objects to an
 * AttackAreaView, which clones them for drawing. LoadStart fills each entry's box prefab list over
 * later frames, and IsLoadEnd should be true before Init or ChangeAttackData read those lists.
 * GetList and GetCriticalList merge the per-mesh collider sets, while RemoveCollider, registered
 * in Init as the scene's unit-death callback, strips dead units from them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;


//攻撃アタリ判定の管理をしている
//描画を行うのはAttackAreaViewクラスで中にインスタンスされている
public class AttackArea : MonoBehaviour
{

    //攻撃エフェクトが出現する場所
    // used in editor
    [SerializeField]
    private GameObject m_AttackBoxBase = null;

    // used in editor
    [SerializeField]
    private short m_ActiveId = 0;

    // used in editor
    [SerializeField]
    private List<AttackData> m_Data = new List<AttackData>();
    //Unity上での使用のためデータはエディタ上の設定情報に依存する

    //攻撃エフェクトをインスタンスするためのプレファブ
    private List<AttackAreaCollider> m_ColliderList = new List<AttackAreaCollider>();
    /// <summary>
    /// Root objects instantiated by the last ChangeAttackData; destroyed and cleared on the next
    /// rebuild and walked by UpdateScaleOffset.
    /// </summary>
    private List<GameObject> m_AreaObject = new List<GameObject>();

    // used in editor
    [SerializeField]
    private GameObject m_View = null;
    /// <summary>
    /// Last offset applied by UpdateMoveOffset; reset to 0 on each rebuild.
    /// </summary>
    private float m_OffsetX = 0f;
    /// <summary>
    /// Last child scale applied by UpdateScaleOffset; reset to 1 on each rebuild.
    /// </summary>
    private float m_ScaleOffset = 1f;
    // used in editor
    [SerializeField]
    private Vector3 m_SavePos = new Vector3();
    /// <summary>
    /// True while the view must stay hidden; ReStart and UpdateHideViewCondition check it before
    /// showing the view.
    /// </summary>
    private bool m_HideViewCondition = false;

    /// <summary>
    /// When true, ChangeAttackData builds from the loaded box prefabs and overwrites the entry's
    /// scales and x position.
    /// </summary>
    private bool m_UseDebugBoxAttackArea = true;

    //データは保存用、設計図
    [Serializable]
    public class AttackData
    {
        /// <summary>
        /// Key matched by GetData and formatted into the box prefab file name in CoLoadFile.
        /// </summary>
        public short m_Id = 0;
        //攻撃位置の設定
        public float m_X = 0f;
        //攻撃エフェクト
        public Vector3 m_Scale = new Vector3();
        //攻撃エフェクト
        public Vector3 m_ViewScale = new Vector3();
        //アリアリスト
        public List<GameObject> m_PrefabList = new List<GameObject>();
        //アリアリストのテスト版
        public List<GameObject> m_BoxPrefabList = new List<GameObject>();
        //クリティカルライン
        public List<string> m_CriticalList = new List<string>();
    }
    //ファイル読み込み
    private bool m_FirstLoadEnd = false;
    public void LoadStart()
    {
        // Loading continues over later frames, so callers poll IsLoadEnd rather than assume the
        // lists are filled on return.
        StartCoroutine(CoLoadFile());
    }
    private IEnumerator CoLoadFile()
    {
        // Entries load one after another: the next load starts only after the previous one has
        // finished.
        for (int a = 0; a < m_Data.Count; ++a)
        {
            string assetBundleName = "dungeon/object/attackline";
            // D2 pads to at least two digits, so id 3 gives "attackline_box_03" and id 123 gives
            // "attackline_box_123".
            string loadFileName = string.Format("attackline_box_{0:D2}", m_Data[a].m_Id);
            Lib.FileWork work = null;
            // Chooses between an asset bundle load and a Resources load of the joined path,
            // depending on the local-data switch.
            if (DebugManager.UseLocalData() == false)
            {
                work = Lib.FileManager.Load(assetBundleName, loadFileName, Lib.AssetFileType.Prefab, Lib.AssetFileStrageType.WWW, Lib.LoadPriority.Default);
            }
            else
            {
                string filePath = assetBundleName + "/" + loadFileName;
                work = Lib.FileManager.Load(filePath, Lib.AssetFileType.Prefab, Lib.AssetFileStrageType.Resources, Lib.LoadPriority.Default);
            }
            // Checks once per frame, so a slow load delays every later entry.
            while (!work.IsLoadEnd())
            {
                yield return null;
            }

            // Appends rather than replaces, so a second LoadStart adds another prefab to each
            // entry's list.
            m_Data[a].m_BoxPrefabList.Add(work.Prefab);
            //何故か一段挟むとエラーがでない
        }
        //ロード完了
        m_FirstLoadEnd = true;
        yield return null;
    }
    //ロード完了
    public bool IsLoadEnd()
    {
        // Becomes true only after every entry is processed; with an empty m_Data it is already set
        // during LoadStart, before the first yield.
        return m_FirstLoadEnd;
    }
    //動的描画呼び出しのためのゲット
    public short ActiveId { get { return m_ActiveId; } }

    //初期化
    public void Init(short id, AttackAreaView areaView)
    {
        // The view must be stored before ChangeAttackData, which hands the new areas to it.
        m_View = areaView.gameObject;
        ChangeAttackData(id);
        // Lets a unit that dies while inside an area drop out of the hit sets.
        DungeonSceneManger.GetInstance().AddDeathUnitCallback(RemoveCollider);
    }
    /// <summary>
    /// Linear search returning the first entry with the id, or null when none matches; with
    /// duplicate ids, later entries are never reached.
    /// </summary>
    public AttackData GetData(short id)
    {
        for (int a = 0; a < m_Data.Count; ++a)
        {
            if (m_Data[a].m_Id == id)
            {
                return m_Data[a];
            }
        }
        return null;
    }

    public void RemoveCollider(GameObject ob)
    {
        // Collects the colliders on the unit and all its children, since any of them may have been
        // recorded by an area.
        Collider[] colList = ob.GetComponentsInChildren<Collider>();
        foreach (Collider col in colList)
        {
            for (int a = 0; a < m_ColliderList.Count; ++a)
            {
                // Removes from every segment; a segment that never saw the collider is left
                // unchanged.
                m_ColliderList[a].RemoveCollider(col);
            }
        }
    }
    public HashSet<Collider> GetList()
    {
        // A fresh set on each call; a unit touching several segments appears only once.
        HashSet<Collider> set = new HashSet<Collider>();
        for (int a = 0; a < m_ColliderList.Count; ++a)
        {
            foreach (Collider col in m_ColliderList[a].ColliderList)
            {
                set.Add(col);
            }
        }
        return set;
    }

    public HashSet<Collider> GetCriticalList()
    {
        HashSet<Collider> set = new HashSet<Collider>();
        for (int a = 0; a < m_ColliderList.Count; ++a)
        {
            // Only segments flagged from the entry's critical list during ChangeAttackData
            // contribute.
            if (m_ColliderList[a].CriticalFlag == false)
            {
                continue;
            }
            foreach (Collider col in m_ColliderList[a].ColliderList)
            {
                set.Add(col);
            }
        }
        return set;
    }
    //攻撃停止
    public void Stop()
    {
        gameObject.SetActive(false);
        // Hides the view together with the area, so no outline is drawn while attacks are off.
        m_View.SetActive(false);
    }

    //攻撃可能化(初期化して再起動)
    public void ReStart()
    {
        gameObject.SetActive(true);
        // A hidden view stays hidden; only a shown view gets its own restart to re-apply renderer
        // settings.
        if (m_HideViewCondition == false)
        {
            m_View.SetActive(true);
            AttackAreaView view = m_View.GetComponent<AttackAreaView>();
            view.ReStart();
        }
    }
    public void ChangeAttackData(short id)
    {
        AttackData attackData = GetData(id);
        if (attackData == null)
        {
            // An unknown id leaves the current areas, position and active id untouched.
            return;
        }
        //スイッチ
        m_ActiveId = id;

        //位置調整
        Vector3 pos = transform.position;
        pos.x = attackData.m_X;
        transform.position = pos;

        for (int a = 0; a < m_AreaObject.Count; ++a)
        {
            // Each old root goes through the mesh renderer and material cleanup calls before being
            // destroyed.
            m_AreaObject[a].DestroyMeshRenderer();
            m_AreaObject[a].DestroyMaterial();
            Destroy(m_AreaObject[a]);
        }

        m_AreaObject.Clear();
        // The old AttackAreaCollider components vanish with their objects, so the hit lists start
        // empty after a switch.
        m_ColliderList.Clear();
        //オブジェクト作成
        List<GameObject> prefList = attackData.m_PrefabList;

        if (m_UseDebugBoxAttackArea == true)
        {
            //デバッグで使う場合ボックスの大きさが4マス固定なので、倍率指定と位置指定を固定する
            prefList = attackData.m_BoxPrefabList;
            // These assignments write into the stored entry itself, so later GetData reads, as in
            // UpdateScaleOffset, see scale (1,1,1), view scale (0.652,0.652,1) and x 0.
            attackData.m_Scale = new Vector3(1f, 1f, 1f);
            attackData.m_ViewScale = new Vector3(0.652f, 0.652f, 1f);
            attackData.m_X = 0f;
            pos.x = attackData.m_X;
            // Re-applied because the position was already set from the earlier m_X.
            transform.position = pos;
        }

        for (int a = 0; a < prefList.Count; ++a)
        {
            if (prefList[a] == null)
            {
                continue;
            }
            GameObject obj = Instantiate(prefList[a]);
            obj.transform.SetParent(transform, false);
            MeshFilter[] mfList = obj.GetComponentsInChildren<MeshFilter>();
            for (int b = 0; b < mfList.Length; ++b)
            {
                MeshCollider mc = mfList[b].gameObject.AddComponent<MeshCollider>();
                mc.sharedMesh = mfList[b].mesh;
                // Unity only raises trigger events on convex mesh colliders, so each mesh becomes
                // a convex trigger.
                mc.convex = true;
                mc.isTrigger = true;
                AttackAreaCollider atc = mfList[b].gameObject.AddComponent<AttackAreaCollider>();

                for (int c = 0; c < attackData.m_CriticalList.Count; ++c)
                {
                    // Exact, case-sensitive match of the mesh object's name against the critical
                    // names; the first match ends the search.
                    if (attackData.m_CriticalList[c].Equals(mfList[b].gameObject.name))
                    {
                        atc.CriticalFlag = true;
                        break;
                    }
                }
                m_ColliderList.Add(atc);
                MeshRenderer meshRenderer = mc.GetComponent<MeshRenderer>();
                // The hit mesh stays invisible here; drawing is done by the view's clones.
                meshRenderer.enabled = false;
            }
            m_AreaObject.Add(obj);
            //ステージとレイヤーを合わせる(親考慮しない)
            obj.ChangeLayer(gameObject.layer);
            //ステージとタグを合わせる(親考慮しない)
            obj.ChangeTag(gameObject.tag);
        }
        // Applied to the parent after all children are attached, so one scale covers every area.
        transform.localScale = attackData.m_Scale;

        AttackAreaView view = m_View.GetComponent<AttackAreaView>();
        // The view clones these objects, so this call must come after they are fully configured.
        view.ChangeAttackArea(m_AreaObject, attackData.m_ViewScale, attackData.m_CriticalList);

        // Base position for UpdateMoveOffset; resetting both offsets lets the next Update call
        // with a non-default value take effect.
        m_SavePos = gameObject.transform.position;
        m_OffsetX = 0f;
        m_ScaleOffset = 1f;
    }
    private void GenerateTestAttackLine()
    {
        float basePosX = 2.91f;
        float basePosY = -4.72f;

        GameObject parentObj = new GameObject();
        parentObj.transform.SetParent(transform, false);
        parentObj.transform.localPosition = new Vector3(basePosX, basePosY, 0);


        for (int a = 0; a < 1; ++a)
        {
            GameObject obj = Instantiate(m_AttackBoxBase);
            obj.transform.SetParent(parentObj.transform, false);
            obj.transform.localPosition = new Vector3(a * -1, a * 1, 0);
        }

        MeshFilter[] mfList = parentObj.GetComponentsInChildren<MeshFilter>();
        for (int a = 0; a < mfList.Length; ++a)
        {
            MeshCollider mc = mfList[a].gameObject.AddComponent<MeshCollider>();
            mc.sharedMesh = mfList[a].mesh;
            mc.convex = true;
            mc.isTrigger = true;
            AttackAreaCollider atc = mfList[a].gameObject.AddComponent<AttackAreaCollider>();
            m_ColliderList.Add(atc);
            MeshRenderer meshRenderer = mc.GetComponent<MeshRenderer>();
            meshRenderer.enabled = false;
        }
        m_AreaObject.Add(parentObj);
        //ステージとレイヤーを合わせる(親考慮しない)
        parentObj.ChangeLayer(gameObject.layer);
        //ステージとタグを合わせる(親考慮しない)
        parentObj.ChangeTag(gameObject.tag);
    }
    public void UpdateMoveOffset(float offset)
    {
        // A value within 0.0001 of the last one is ignored.
        if (Math.Abs(m_OffsetX - offset) <= 0.0001f)
        {
            return;
        }
        // The offset is applied to the saved base, not added to the current position: with base x
        // 1.5, offsets 0.5 then 0.2 give x 2.0 then 1.7.
        Vector3 pos = new Vector3(m_SavePos.x + offset, m_SavePos.y, m_SavePos.z);
        gameObject.transform.position = pos;
        m_OffsetX = offset;
    }
    public void UpdateScaleOffset(float offset)
    {
        if (Math.Abs(m_ScaleOffset - offset) <= 0.0001f)
        {
            return;
        }
        for (int a = 0; a < m_AreaObject.Count; ++a)
        {
            Transform parent = m_AreaObject[a].transform;
            for (int b = 0; b < parent.childCount; ++b)
            {
                Transform child = parent.GetChild(b);
                // Only the direct children of each root are scaled, in x and y; z stays 1.
                child.localScale = new Vector3(offset, offset, 1);
            }
        }
        // Relies on the active id existing in m_Data; otherwise data is null here.
        AttackData data = GetData(m_ActiveId);
        Vector3 areaScale = new Vector3(data.m_Scale.x, data.m_Scale.y, data.m_Scale.z);
        transform.localScale = areaScale;

        Vector3 viewScale = new Vector3(data.m_ViewScale.x, data.m_ViewScale.y, data.m_ViewScale.z);
        AttackAreaView view = m_View.GetComponent<AttackAreaView>();
        // The view rebuilds its clones so they pick up the new child scales.
        view.ChangeAttackArea(m_AreaObject, viewScale, data.m_CriticalList);

        m_ScaleOffset = offset;
    }
    public void UpdateHideViewCondition(bool hide)
    {
        if (m_HideViewCondition == hide)
        {
            return;
        }
        if (hide == true)
        {
            m_View.SetActive(false);
        }
        else
        {
            // When unhiding, the view follows the area's own active state, so a stopped area keeps
            // its view hidden.
            if (gameObject.activeSelf == true)
            {
                m_View.SetActive(true);
            }
            else
            {
                m_View.SetActive(false);
            }
        }

        m_HideViewCondition = hide;
    }
}
