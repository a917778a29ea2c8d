/*
 * Loads bullet prefabs, spawns bullets from them, and removes bullets that cross a horizontal
 * border. CoInit has to finish first. It loads each listed entry's prefab by id, from an asset
 * bundle or from local resources, stores it in the entry, and then queues the prefabs' effect ids
 * with DungeonEffectManager. The CreateBullet overloads look an entry up by id and instantiate its
 * prefab under this object, some also setting position, attack and velocity. Update then scans
 * those children every frame, and GetInstance caches the scene's BulletManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Bullet管理
/// </summary>
public class BulletManager : MonoBehaviour {

    [System.Serializable]
    private class BulletInfo {
        public int m_Id;
        public GameObject m_Prefab;
        /// <summary>
        /// Passed as the move time to Bullet.Move_Old by the positioned overload.
        /// </summary>
        public float m_MoveTime = 1.5f;
        /// <summary>
        /// File name inside the bundle, or appended to the bundle path when loading locally.
        /// </summary>
        public string m_FileName = string.Empty;
    }

    [SerializeField]
    private List<BulletInfo> m_BulletPrefab;
    /// <summary>
    /// Speed magnitude that scales the unit direction vector in CreateBullet, so rot 0 gives
    /// (20,0,0).
    /// </summary>
    [SerializeField]
    private float m_BulletMoveDistance = 20.0f;

    //左と右に削除する
    [SerializeField]
    private float m_DeleteBorder = 14.0f;

    /// <summary>
    /// Filled lazily by GetInstance and cleared in OnDestroy.
    /// </summary>
    private static BulletManager m_Instance = null;

    //攻撃側の情報から生成するとき
    public GameObject CreateBullet(int bulletId, Vector3 pos, UnitStatus atkStatus)
    {
        // Reuses the positioned overload with rot 0, so the bullet moves along +x, then replaces
        // the zero attack with the attacker's Atk. An unknown id gives null.
        GameObject obj = CreateBullet(bulletId, pos, 0.0f, 0);

        if(obj == null)
        {
            return null;
        }

        UnitStatus s = obj.GetComponent<UnitStatus>();
        s.m_Atk = atkStatus.Atk;

        return obj;
    }

    //攻撃倍率を設定したいときに使用
    public GameObject CreateBullet(int bulletId, Vector3 pos, float rot, int atk)
    {
        BulletInfo info = GetBulletData(bulletId);

        if (info == null)
        {
            return null;
        }

        // Relies on CoInit having filled m_Prefab for this entry.
        GameObject obj = GameObject.Instantiate(info.m_Prefab);

        // Parenting under the manager puts the bullet into Update's border scan, and the world
        // position is set after parenting.
        obj.transform.SetParent(transform, false);
        obj.transform.position = pos;

        Vector3 vel = new Vector3(0.0f, 0.0f, 0.0f);

        // Converts degrees to radians; with the default distance, rot 90 gives roughly (0,20,0)
        // and rot 180 gives (-20,0,0).
        vel.x += m_BulletMoveDistance * Mathf.Cos(rot * Mathf.PI / 180);
        vel.y += m_BulletMoveDistance * Mathf.Sin(rot * Mathf.PI / 180);

        UnitStatus s = obj.GetComponent<UnitStatus>();
        s.m_Atk = atk;

        obj.GetComponent<Bullet>().Move_Old(vel, info.m_MoveTime);

        return obj;
    }

    //プレイヤーから呼び出し
    public GameObject CreateBullet(int bulletId)
    {
        BulletInfo info = GetBulletData(bulletId);

        if (info == null)
        {
            return null;
        }

        // Only instantiates and parents; position, attack and motion are left to the caller.
        GameObject obj = GameObject.Instantiate(info.m_Prefab);

        obj.transform.SetParent(transform, false);

        return obj;
    }


    private BulletInfo GetBulletData(int id)
    {
        // Linear scan: with duplicate ids the first entry wins, and an unknown id gives null.
        for (int i = 0; i < m_BulletPrefab.Count; i++)
        {
            if (m_BulletPrefab[i].m_Id == id)
            {
                return m_BulletPrefab[i];
            }
        }

        return null;
    }

    private void Update()
    {
        // Destroy takes effect at the end of the frame, so childCount and the indices stay stable
        // inside this loop.
        for(int i = 0; i < transform.childCount;i++)
        {
            GameObject obj =transform.GetChild(i).gameObject;

            //削除するのをキャンセルする
            if(obj.GetComponent<Bullet>().NotDeleteBorder)
            {
                continue;
            }

            //敵の弾ではないとき
            if(obj.tag != "EnemyBullet")
            {
                // Bullets not tagged EnemyBullet are removed once x exceeds +m_DeleteBorder, and
                // enemy bullets once x is at or below -m_DeleteBorder.
                if(m_DeleteBorder < obj.transform.position.x)
                {
                    Destroy(obj);
                }
            }
            else
            {
                if(obj.transform.position.x <= -m_DeleteBorder)
                {
                    Destroy(obj);
                }
            }
        }
    }

    public static BulletManager GetInstance()
    {
        if(m_Instance == null)
        {
            // Searches the scene only while nothing is cached; after OnDestroy clears the cache,
            // the next call searches again.
            m_Instance = GameObject.FindObjectOfType<BulletManager>();
        }

        return m_Instance;
    }

    private void OnDestroy()
    {
        m_Instance = null;
    }

    public IEnumerator CoInit() {

        bool useLocal = DebugManager.UseLocalData();

        int cnt = m_BulletPrefab.Count;

        Lib.FileWork[] workArray = new Lib.FileWork[cnt];

        for (int i = 0; i < cnt; i++) {
            // The id is zero-padded to five digits, so id 12 gives dungeon/bullet/bullet_00012.
            string assetBundleName = string.Format("dungeon/bullet/bullet_{0:D5}", m_BulletPrefab[i].m_Id);

            if (useLocal == false) {
                workArray[i] = Lib.FileManager.Load(assetBundleName, m_BulletPrefab[i].m_FileName, Lib.AssetFileType.Prefab, Lib.AssetFileStrageType.WWW, Lib.LoadPriority.Default);
            }
            else {
                string filePath = assetBundleName + "/" + m_BulletPrefab[i].m_FileName;
                workArray[i] = Lib.FileManager.Load(filePath, Lib.AssetFileType.Prefab, Lib.AssetFileStrageType.Resources, Lib.LoadPriority.Default);
            }
        }

        //全ロード待ち
        for (int i = 0; i < cnt; i++) {
            // Every load is requested above before this waits on each one in list order, polling
            // once per frame.
            while (workArray[i].IsLoadEnd() == false) {
                yield return null;
            }

            m_BulletPrefab[i].m_Prefab = workArray[i].Prefab;
        }

        //アセットバンドル追加読み込み
        AddLoadSkill();
        // Reads components on the loaded prefabs, so it has to follow the wait loop.
        AddLoadEffect();
        yield break;
    }

    private void AddLoadSkill() {
        for (int i = 0; i < m_BulletPrefab.Count; i++) {
            UnitObjectData obj_data = m_BulletPrefab[i].m_Prefab.gameObject.GetComponent<UnitObjectData>();

            if (obj_data == null) {
                continue;
            }

            if (obj_data.m_SkillNo <= 0) {
                continue;
            }
        }
    }

    private void AddLoadEffect() {
        for (int i = 0; i < m_BulletPrefab.Count; i++) {
            Bullet bullet_data = m_BulletPrefab[i].m_Prefab.GetComponent<Bullet>();

            // Both the Bullet component's EffectID and the UnitObjectData m_EffectNo are queued
            // when positive, so one prefab may queue two ids.
            if(0 < bullet_data.EffectID)
            {
                DungeonEffectManager.GetInstance().AddLoadEffect(bullet_data.EffectID);
            }

            UnitObjectData obj_data = m_BulletPrefab[i].m_Prefab.gameObject.GetComponent<UnitObjectData>();

            if (obj_data == null) {
                continue;
            }

            if (obj_data.m_EffectNo <= 0) {
                continue;
            }

            DungeonEffectManager.GetInstance().AddLoadEffect(obj_data.m_EffectNo);
        }
    }
}
