/*
 * Collects the results of damage calculations. Each Single records one hit or heal: its amount,
 * the units involved, knockback, and flags for effects, combo, hit stop and drops. DamageData
 * keeps these in a list in the order Add is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ダメージ計算後に受け取るためのデータ
/// </summary>
[System.Serializable]
public class DamageData
{
    public enum Type
    {
        HPDamage,               //HPが受けるダメージ
        HPRecovery,             //HPの回復量
    }

    [System.Serializable]
    public class Single
    {
        public int m_Damage;
        public int m_ToughnessDamage;       //トンネラーダメージ
        public Type m_Type;
        public UnitStatus m_AtkStatus;
        public UnitStatus m_DefStatus;
        public Vector3 m_KnockBack = new Vector3();
        public bool m_ChangePinballMode;    //マグナレールか
        public bool m_PlayEffect;           //ヒットエフェクトを出す
        public bool m_CriticalEffect;       //クリティカルエフェクトの再生を有効にする
        public bool m_HideDamageView;       //ダメージ表示をしない
        public bool m_NotAddComboCount;     //コンボカウントを加算しない
        public bool m_NotHitStop;           //ヒットストップさせない
        public bool m_ItemDropDisable;      //アイテムドロップを無視する
    }

    [SerializeField]
    private List<Single> m_List = new List<Single>();

    public DamageData() {
    }

    public void Add(Single single)
    {
        m_List.Add(single);
    }

    /// <summary>
    /// Returns the internal list itself, so a caller that modifies it changes this DamageData.
    /// </summary>
    public List<Single> List
    {
        get
        {
            return m_List;
        }
    }
}
