/*
 * Turns pointer presses on this UI area into attack calls. Each press invokes the registered
 * callback at once and records its pointer id and position, and each release drops that record.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

//プレイヤーのキャラクター移動攻撃ができる画面でのタッチ判定
//画面を押しっぱなしだと攻撃連打してくるが、この通りにしている。
//指の数、タッチの長さで無効化なり、異なる動作になる可能性あり(現在はなっていない)
public class AttackInputArea : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    //呼び出し関数。攻撃の処理コントローラーに送られる。
    private class KeyData
    {
        public int m_PointerId = 0;
        public Vector2 m_Pos = new Vector2();
    }
    //呼び出し先を登録する。キャラクターのAllyActorを関連付ける
    public delegate void AttackCallBack(PointerEventData e);
    [SerializeField]
    private AttackCallBack m_AttackCallBack = null;
    [SerializeField]
    private List<KeyData> m_List = new List<KeyData>();

    public void SetAttackCallBack(AttackCallBack c)
    {
        // Must be set before the first press, because OnPointerDown invokes the callback without a
        // check.
        m_AttackCallBack = c;
    }

    public void OnPointerDown(PointerEventData e)
    {
        KeyData key = new KeyData();
        key.m_PointerId = e.pointerId;
        key.m_Pos = e.position;
        // The attack fires on press, before the entry is stored.
        m_AttackCallBack(e);

        m_List.Add(key);
    }
    public void OnPointerUp(PointerEventData e)
    {
        if (DebugManager.UseDebugMode() == true)
        {
            Debug.Log("clickTime : " + e.clickTime.ToString());
        }
        
        KeyData key = GetKeyData(e.pointerId);
        // If no entry matches, key is null and Remove leaves the list unchanged.
        m_List.Remove(key);
    }
    private KeyData GetKeyData(int id)
    {
        for (int a = 0; a < m_List.Count; ++a)
        {
            if (m_List[a].m_PointerId == id)
            {
                return m_List[a];
            }
        }
        return null;
    }
}
