/*
 * Holds the serialized widgets of one shop item row (icon, level, name, cost, buy and try buttons,
 * sold-out mark and the masks over both buttons) and exposes each through a read-only property.
 * The class sets nothing itself, so all filling, showing, hiding and listener wiring happens in
 * the code that uses the row.
 */
using UnityEngine;

using UnityEngine.UI;
using Lib;

public class GShopItemUIControl : MonoBehaviour
{
    #region public プロパティ
    public Image Icon
    {
        get { return this.m_Icon; }
    }

    public Text Level
    {
        get { return this.m_Level; }
    }

    public Text ItemName
    {
        get { return this.m_ItemName; }
    }

    public Text Cost
    {
        get { return this.m_Cost; }
    }

    /// <summary>
    /// Returns the Button itself, so listeners a caller adds stay on it until something removes
    /// them.
    /// </summary>
    public Button BuyButton
    {
        get { return this.m_BuyButton; }
    }

    public Button TryButton
    {
        get { return this.m_TryButton; }
    }

    public GameObject SoldOut
    {
        get { return this.m_SoldOut; }
    }

    public GameObject BuyButtonScreen
    {
        get { return this.m_BuyButtonScreen; }
    }

    public GameObject TryButtonScreen
    {
        get { return this.m_TryButtonScreen; }
    }
    #endregion

    #region private SerializeField
    // コスチュームのアイコン
    [SerializeField] private Image m_Icon = null;
    
    // レベル(アップグレードなら)
    [SerializeField] private Text m_Level = null;
    
    // アイテムの名前
    [SerializeField] private Text m_ItemName = null;
    
    // コスト
    [SerializeField] private Text m_Cost = null;
    
    // 購入ボタン
    [SerializeField] private Button m_BuyButton = null;
    
    // おためしボタン
    [SerializeField] private Button m_TryButton = null;
    
    // 売却済みの時出るアレ
    [SerializeField] private GameObject m_SoldOut = null;

    // 既に持っている時出るボタンの仮面
    [SerializeField] private GameObject m_BuyButtonScreen = null;

    // 既に持っている時出るボタンの仮面
    [SerializeField] private GameObject m_TryButtonScreen = null;
    #endregion
}
