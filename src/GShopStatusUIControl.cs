/*
 * Holds the serialized widgets of a costume status panel (base and upgrade HP, ATK and DEF, name,
 * skill name and description, attack line icon) and exposes each through a read-only property,
 * leaving all filling to the caller.
 */
using UnityEngine;

using UnityEngine.UI;
using Lib;

public class GShopStatusUIControl : MonoBehaviour
{
    #region public プロパティ
    /// <summary>
    /// Each getter returns the referenced component directly; it is null when its inspector slot is
    /// left empty, since every field starts as null.
    /// </summary>
    public Text BaseHP
    {
        get { return this.m_BaseHP; }
    }

    public Text BaseATK
    {
        get { return this.m_BaseATK; }
    }

    public Text BaseDEF
    {
        get { return this.m_BaseDEF; }
    }

    public Text UpgradeHP
    {
        get { return this.m_UpgradeHP; }
    }

    public Text UpgradeATK
    {
        get { return this.m_UpgradeATK; }
    }

    public Text UpgradeDEF
    {
        get { return this.m_UpgradeDEF; }
    }

    /// <summary>
    /// Each upgrade value has its own base object, which a caller can show or hide separately from
    /// the text inside it.
    /// </summary>
    public GameObject UpgradeHPBase
    {
        get { return this.m_UpgradeHPBase; }
    }

    public GameObject UpgradeATKBase
    {
        get { return this.m_UpgradeATKBase; }
    }

    public GameObject UpgradeDEFBase
    {
        get { return this.m_UpgradeDEFBase; }
    }

    public Text ItemName
    {
        get { return this.m_ItemName; }
    }

    public Text SkillName
    {
        get { return this.m_SkillName; }
    }

    public Text SkillDesc
    {
        get { return this.m_SkillDesc; }
    }

    /// <summary>
    /// An Image rather than a Text, so the caller sets a sprite for the attack line.
    /// </summary>
    public Image AttackLineIcon
    {
        get { return this.m_AttackLineIcon; }
    }
    #endregion

    #region private SerializeField
    // ベースHP
    [SerializeField] private Text m_BaseHP = null;

    // ベースATK
    [SerializeField] private Text m_BaseATK = null;

    // ベースDEF
    [SerializeField] private Text m_BaseDEF = null;

    // アップグレードHPの表示土台
    [SerializeField] private GameObject m_UpgradeHPBase = null;

    // アップグレードATKの表示土台
    [SerializeField] private GameObject m_UpgradeATKBase = null;

    // アップグレードDEFの表示土台
    [SerializeField] private GameObject m_UpgradeDEFBase = null;

    // アップグレードHP
    [SerializeField] private Text m_UpgradeHP = null;

    // アップグレードATK
    [SerializeField] private Text m_UpgradeATK = null;

    // アップグレードDEF
    [SerializeField] private Text m_UpgradeDEF = null;

    // 衣装名
    [SerializeField] private Text m_ItemName = null;

    // スキル名
    [SerializeField] private Text m_SkillName = null;

    // スキル説明
    [SerializeField] private Text m_SkillDesc = null;

    // アタックラインのアイコン
    [SerializeField] private Image m_AttackLineIcon = null;
    #endregion
}
