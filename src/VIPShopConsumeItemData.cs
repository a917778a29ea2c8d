using UnityEngine;
using SimpleJSON;
/// <summary>
/// GShopConsumeItemDataメンバ変数
/// キー                   |値                   |必須
/// id (Int)	             | ID
/// item_id (Int)          |	アイテムID
/// item_type (Int)        |	アイテム種別
/// item_name (String)     |	アイテム名
/// file_name (String)     |	ファイル名
/// item_ammunt (Int)      |	内容数
/// price (Int)            |	石消費
/// buy_num (Int)          |	ユーザーの購入数
/// stock (Int)            |	在庫
/// sold_out (Boolean)     |	売り切れてるかどうか
/// end_at (String)        |	販売終了日
/// </summary>
public class VIPShopConsumeItemData
{
    /// <summary>
    /// The header lists item_ammunt, while the field is m_ItemAmmount, so any mapping must be
    /// written by hand.
    /// </summary>
    public int m_Id;
    public int m_ItemId;
    public int m_ItemType;
    public string m_ItemName;
    public string m_FileName;
    public int m_ItemAmmount;
    public int m_Price;
    public int m_BuyNum;
    public int m_Stock;
    public bool m_SoldOut;
    public string m_EndDate;
    /// <summary>
    /// m_VipRank, m_PayType, m_ItemNum, m_Info and m_PickUpIcon are fields not listed in the
    /// header.
    /// </summary>
    public int m_VipRank;
    public int m_PayType;

    public int m_ItemNum;
    public string m_Info;
    public string m_PickUpIcon;
}
