/*
 * Two components that only hold references to the widgets of one shop row and hand them out
 * through read-only getters. Other code fills the texts, images and buttons and toggles the
 * objects. The two classes declare the same fields and getters but share no base class, so a
 * change to one does not carry over to the other.
 */
using UnityEngine;
using UnityEngine.UI;





/// <summary>
/// First of the two row types. It has no methods, so every listener and displayed value is set by
/// whoever holds it.
/// </summary>
public class VIPShopItemUIControl : MonoBehaviour
{
    [SerializeField]
    private Image m_Icon;
    /// <summary>
    /// The getters return the component itself, so callers change the shown icon, text or button
    /// state directly on it.
    /// </summary>
    public Image Icon { get { return m_Icon; } }
    [SerializeField]
    private Text m_Level;
    public Text Level { get { return m_Level; } }
    [SerializeField]
    private Text m_ItemName;
    public Text ItemName { get { return m_ItemName; } }
    [SerializeField]
    private Text m_Cost;
    public Text Cost { get { return m_Cost; } }
    [SerializeField]
    private Button m_RankGuardButton;
    public Button RankGuardButton { get { return m_RankGuardButton; } }
    [SerializeField]
    private Button m_BuyButton;
    public Button BuyButton { get { return m_BuyButton; } }
    [SerializeField]
    private Button m_TryButton;
    public Button TryButton { get { return m_TryButton; } }
    [SerializeField]
    private GameObject m_SoldOut;
    /// <summary>
    /// SoldOut and the other GameObject fields are exposed as whole objects, so callers show or
    /// hide them with SetActive.
    /// </summary>
    public GameObject SoldOut { get { return m_SoldOut; } }
    [SerializeField]
    private GameObject m_BuyButtonScreen;
    public GameObject BuyButtonScreen { get { return m_BuyButtonScreen; } }
    [SerializeField]
    private GameObject m_TryButtonScreen;
    public GameObject TryButtonScreen { get { return m_TryButtonScreen; } }
    [SerializeField]
    private GameObject m_VIPRankBrock;
    public GameObject VIPRankBrock { get { return m_VIPRankBrock; } }
    [SerializeField]
    private Text m_RankBrockText;
    public Text RankBrockText { get { return m_RankBrockText; } }
    [SerializeField]
    private Text m_EndDate;
    public Text EndDate { get { return m_EndDate; } }
    [SerializeField]
    private Image m_PayType;
    public Image PayType { get { return m_PayType; } }

    //ピックアップアイコン
    [SerializeField]
    private GameObject m_PickUpIcon;
    /// <summary>
    /// The pick-up icon is exposed like the rest, and nothing in this class decides when it shows.
    /// </summary>
    public GameObject PickUpIcon { get { return m_PickUpIcon; } }
}

/// <summary>
/// Second row type with the same fields as the first. Code that fills rows must be written against
/// each type separately, since neither derives from the other.
/// </summary>
public class VIPShopOtherItemUIControl : MonoBehaviour
{
    [SerializeField]
    private Image m_Icon;
    /// <summary>
    /// As in the first type, the getter hands out the live component rather than a value.
    /// </summary>
    public Image Icon { get { return m_Icon; } }
    [SerializeField]
    private Text m_Level;
    public Text Level { get { return m_Level; } }
    [SerializeField]
    private Text m_ItemName;
    public Text ItemName { get { return m_ItemName; } }
    [SerializeField]
    private Text m_Cost;
    public Text Cost { get { return m_Cost; } }
    [SerializeField]
    private Button m_RankGuardButton;
    public Button RankGuardButton { get { return m_RankGuardButton; } }
    [SerializeField]
    private Button m_BuyButton;
    public Button BuyButton { get { return m_BuyButton; } }
    [SerializeField]
    private Button m_TryButton;
    public Button TryButton { get { return m_TryButton; } }
    [SerializeField]
    private GameObject m_SoldOut;
    public GameObject SoldOut { get { return m_SoldOut; } }
    [SerializeField]
    private GameObject m_BuyButtonScreen;
    public GameObject BuyButtonScreen { get { return m_BuyButtonScreen; } }
    [SerializeField]
    private GameObject m_TryButtonScreen;
    public GameObject TryButtonScreen { get { return m_TryButtonScreen; } }
    [SerializeField]
    private GameObject m_VIPRankBrock;
    public GameObject VIPRankBrock { get { return m_VIPRankBrock; } }
    [SerializeField]
    private Text m_RankBrockText;
    public Text RankBrockText { get { return m_RankBrockText; } }
    [SerializeField]
    private Text m_EndDate;
    public Text EndDate { get { return m_EndDate; } }
    [SerializeField]
    private Image m_PayType;
    public Image PayType { get { return m_PayType; } }
    [SerializeField]
    private GameObject m_PickUpIcon;
    public GameObject PickUpIcon { get { return m_PickUpIcon; } }
}
