/*
 * One costume entry in the VIP shop. It holds identity and display fields, price, stock and
 * purchase counts, and base and upgrade HP, ATK and DEF values. It also holds a linked skill's ID,
 * name and description, and an end date kept as a string.
 */
using UnityEngine;

public class VIPShopCostumeData {
    public int m_Id;
    public int m_VipRank;
    public int m_ItemId;
    public int m_ItemType;
    public string m_ItemName;
    public string m_FileName;
    public string m_PickUpIcon;
    public int m_Level;

    public int m_Price;

    /// <summary>
    /// Base stats and upgrade stats are stored as separate fields; this class does not combine
    /// them.
    /// </summary>
    public int m_BaseHP;
    public int m_BaseATK;
    public int m_BaseDEF;

    public int m_UpgradeHP;
    public int m_UpgradeATK;
    public int m_UpgradeDEF;

    public int m_SkillId;
    public string m_SkillName;
    public string m_SkillDesc;

    public string m_EndDate;
    public bool m_SoldOut;

    public int m_PayType;
    public int m_Stock;
    public int m_BuyNum;

    public string m_Info;
}
