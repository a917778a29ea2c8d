/*
 * Groups the VIP shop's costume entries and other-item entries with a rank reset date kept as a
 * string.
 */
using UnityEngine;

public class VIPShopData {

    public VIPShopCostumeData[] m_CostumeItemList;
    public VIPShopConsumeItemData[] m_OtherItemList;
    public string m_RankResetDate;
}
