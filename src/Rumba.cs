/*
 * A companion object that grows to a set size, spins while bobbing above and left of its parent,
 * and fires at the nearest enemy ahead once every CoolTime fixed steps. Start attaches a
 * magic-circle effect that follows the object between cameras, and caches the skill number and
 * bullet from sibling components. Each FixedUpdate moves the object, waits out the cooldown, stops
 * while the game has ended, then picks a target and spawns a bullet that carries the cached skill
 * and attack.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rumba : MonoBehaviour {

    /// <summary>
    /// Counted in FixedUpdate steps; it is both the fire cooldown and the period of actionSwitch.
    /// </summary>
    private const int CoolTime = 60;

    private int m_SkillNo;
    private int time = CoolTime;
    private int actionSwitch = 1;
    private int actionCount = CoolTime;
    private DungeonSceneManger m_SceneManager;
    private Bullet m_RumbaBullet;

    // Use this for initialization
    void Start () {
        m_SceneManager = DungeonSceneManger.GetInstance();
        GameObject Gui2D = DungeonEffectManager.GetInstance().PlayGui2DEffect(GameId.EffectId.Dungeon_MagicCircle_01, transform.position, SSEffect.UpdateMode.Normal);

        GameObject CreateCanvas = GameObject.Find("Canvas-ObjectEffect_Ball");
        UITraceObject Trace = Gui2D.AddComponent<UITraceObject>();
        Trace.Init(DungeonSceneManger.GetInstance().MainCamera, gameObject, CreateCanvas.GetComponent<Canvas>().worldCamera);

        SSEffect Effect = Gui2D.GetComponent<SSEffect>();
        Effect.SetAutoDestroyFlag(true);

        m_SkillNo = gameObject.GetComponent<UnitObjectData>().m_SkillNo;
        m_RumbaBullet = gameObject.GetComponent<Bullet>();
    }


    void FixedUpdate()
    {
        // 規定値以下の大きさなら拡大
        if (transform.localScale.x < 0.0015f)
        {
            // Grows 0.0001 per step on every axis until x reaches 0.0015.
            transform.localScale = new Vector3(transform.localScale.x + 0.0001f, transform.localScale.y + 0.0001f, transform.localScale.z + 0.0001f);
        }

        // 360度回転
        transform.eulerAngles += new Vector3(0f, 2f, 0f);

        // 現在の回転角度から高さを調整
        float rate = transform.eulerAngles.y * 2f;
        if (360f < rate)
        {
            rate -= 360f;
        }
        transform.position = new Vector3(transform.parent.position.x - 0.5f, transform.parent.position.y + 2.5f + (0.5f) * Mathf.Sin(rate * Mathf.Deg2Rad), 0f);

        actionCount --;
        if(actionCount < 0)
        {
            // actionCount runs down to -1 before resetting, so the sign flips every CoolTime + 1
            // steps.
            actionSwitch = -actionSwitch;
            actionCount = CoolTime;
        }

        // time starts at CoolTime, so the first shot comes only after 60 steps.
        if (0 < time)
        {
            time --;
            return;
        }
        if(null != m_SceneManager && true == m_SceneManager.GameEndFlag)
        {
            return;
        }
        
        BulletManager bulletManager = BulletManager.GetInstance();
        Vector3 myPosition = transform.position;
        float distance = 0;
        float nearDistance = 0f;
        // This evaluates to 345 degrees and is the fire angle used when no target is found.
        float nearAngle = 12.5f+360f-27.5f;
        GameObject targetObj = null;

        List<GameObject> targetList = m_SceneManager.GetEnemiesObjectList();

        for (int i=0; i<targetList.Count; i++ ) {
            GameObject targetObject = targetList[i];
            // Only enemies strictly to the right and at most 17 units away horizontally qualify.
            if (targetObject.transform.position.x <= myPosition.x )
            {
                continue;
            }
            float clampX = targetObject.transform.position.x - myPosition.x;
            if (17 < clampX)
            {
                continue;
            }
            distance = Vector3.Distance(targetObject.transform.position, myPosition);
            // A nearDistance of 0 means no candidate yet; a real distance can't be 0 because x
            // must be strictly greater.
            if (nearDistance == 0f || nearDistance > distance)
            {
                nearDistance = distance;
                targetObj = targetObject;
            }
        }
        if(null != targetObj)
        {
            // ベクトルなす角を求める
            Vector3 targetVec = Vector3.right;
            Vector3 myVec = targetObj.transform.position - transform.position;
            // Vector3.Angle is unsigned (0 to 180), so it is negated for targets below; e.g.
            // offset (3, -3) gives -45.
            nearAngle = Vector3.Angle(targetVec, myVec);
            if (myVec.y < 0f)
            {
                nearAngle = -nearAngle;
            }     
        }
        
        int BulletId = 10010;
        GameObject obj = bulletManager.CreateBullet(BulletId, myPosition, nearAngle, 0);

        Bullet bullet = obj.GetComponent<Bullet>();
        bullet.AddSkillId(m_SkillNo, 0, 0);
        bullet.AddSkillId(20061, 0, 0);
        bullet.Atk = m_RumbaBullet.Atk;

        obj.transform.eulerAngles = new Vector3(0f, 0f, nearAngle + 90f);
        Lib.AudioManager.PlaySE(SoundDataName.Dungeon_SE_CueSheetName, SoundDataName.Dungeon_SE_016);
        // The cooldown resets only after firing, so while GameEndFlag holds, time stays at 0 and
        // firing resumes on the first step after it clears.
        time = CoolTime;
    }
}
