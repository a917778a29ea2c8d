/*
 * Projectile or bomb thrown by a unit, carrying attack power, owner, target, side and a list of
 * skill entries. Every trigger contact is handed to the scene manager's BulletCollisionEvent. When
 * EffectID is positive, Start plays a 2D effect that follows the bullet on a GUI canvas and is
 * destroyed with it. Movement is either a tweened move by a scaled offset or a velocity with a
 * lifetime tied to the given time.
 */
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
/// <summary>キャラクターの投げる弾や、爆弾</summary>
public class Bullet : MonoBehaviour
{
    [System.Serializable]
    public class SkillData
    {
        public int m_SkillId = 0;
        public float m_AddPower = 0f;
        public float m_AddTime = 0f;
    }
    public List<SkillData> m_SkillList = new List<SkillData>();
    //攻撃命中時に相手に与えられる攻撃力
    [SerializeField]
    private float m_Atk = 0.0f;
    public float Atk { get { return m_Atk; } set { m_Atk = value; } }
    //投げたキャラクター、弾の所有者。
    private GameObject m_User = null;
    public GameObject User { get { return m_User; } set { m_User = value; } }
    //敵・味方識別
    public UnitStatus.CreateType m_Type = UnitStatus.CreateType.Abnormal;
    private Vector3 m_Velocity = Vector3.zero;
    private GameObject m_Target = null;
    public GameObject Target { get { return m_Target; } set { m_Target = value; } }
    // DungeonSceneManger[コードが入るクラスの略称]
    private DungeonSceneManger m_SceneManager = null;
    [SerializeField]
    private bool m_NotDeleteBorder = false;
    public bool NotDeleteBorder { get { return m_NotDeleteBorder; } set { m_NotDeleteBorder = value; } }
    [SerializeField]
    private int m_EffectID = 0;
    public int EffectID { get { return m_EffectID; } }
    private GameObject m_EffectObject = null;
    void Start()
    {
        m_SceneManager = DungeonSceneManger.GetInstance();
        // An EffectID of 0 or below means no effect.
        if (0 < m_EffectID)
        {
            m_EffectObject = DungeonEffectManager.GetInstance().PlayGui2DEffect((GameId.EffectId)m_EffectID, transform.position, SSEffect.UpdateMode.Normal);
            var parent = GameObject.Find("Canvas-ObjectEffect_Ball");
            // UITraceObject keeps the effect over the bullet, mapping from the main camera to the
            // effect canvas's camera.
            UITraceObject trace = m_EffectObject.AddComponent<UITraceObject>();
            trace.Init(DungeonSceneManger.GetInstance().MainCamera, gameObject, parent.GetComponent<Canvas>().worldCamera);

            var ssEffect = m_EffectObject.GetComponent<SSEffect>();
            ssEffect.SetAutoDestroyFlag(true);
        }
    }
    //スキルIDの追加
    public void AddSkillId(int id, float power = 0f, float addTime = 0f)
    {
        // Each call appends a new entry, so the same skill id can appear more than once.
        SkillData data = new SkillData();
        data.m_SkillId = id;
        data.m_AddPower = power;
        data.m_AddTime = addTime;
        m_SkillList.Add(data);
    }
    //寿命設定
    //setLifeTimeで0以下
    public void SetLifeTime(float time)
    {
        // Zero or negative time schedules nothing, leaving the bullet in place until something
        // else destroys it.
        if (time <= 0f)
        {
            return;
        }
        Destroy(this.gameObject, time);
    }
    //敵味方情報を設定
    public void SetCreateType(UnitStatus.CreateType type)
    {
        m_Type = type;
    }
    //対象の位置
    public void Move_Old(Vector3 pos, float time)
    {
        // Travel time is tripled and the x/y displacement scaled by three: pos (1,2,0) with time
        // 0.5 moves 3 right and 6 up over 1.5 seconds.
        time *= 3.0f;

        //移動の処理。これで移動できるのか？
        MapGenerator gene = MapGenerator.GetInstance();
        // Reparented under the map, so the tween runs in the map's local space.
        gameObject.transform.SetParent(gene.transform);
        float moveX = pos.x * 3f + transform.localPosition.x;
        float moveY = pos.y * 3f + transform.localPosition.y;
        float moveZ = pos.z + transform.localPosition.z;
        iTween.MoveTo(this.gameObject, iTween.Hash("x", moveX, "y", moveY, "z", moveZ, "easeType", "easeOutExpo", "islocal", true, "time", time));

        // The bullet is destroyed when the tween ends.
        Destroy(this.gameObject, time);

    }
    public void SetVelocity(Vector3 velocity, float time)
    {
        //カル、投げて死ぬと残る
        MapGenerator gene = MapGenerator.GetInstance();
        gameObject.transform.SetParent(gene.transform);

        // With velocity (1,0,0) and time 0.5 this gives (8,0,0), and the bullet is destroyed after
        // 15 seconds.
        m_Velocity = (velocity / time) * 4f;
        Destroy(this.gameObject, time * 30f);
    }

    void OnTriggerEnter(Collider col)
    {
        DungeonSceneManger manager = DungeonSceneManger.GetInstance();
        // All hit handling is delegated; the bullet does no side filtering here.
        manager.BulletCollisionEvent(gameObject, col);
    }
    void OnDestroy()
    {
        if (m_EffectObject != null)
        {
            // Removes the tracing effect so it does not outlive the bullet.
            Destroy(m_EffectObject);
        }
    }
    void FixedUpdate()
    {
    }
}
