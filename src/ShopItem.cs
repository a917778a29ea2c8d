using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one shop entry and greys out its buy button while the item is sold out; ManualUpdate must
/// be called after SetShopItemData for the state to appear.
/// </summary>
public class ShopItem : MonoBehaviour
{
	//------------------------------------------------------------------
	//
	// パラメータ
	//
	//------------------------------------------------------------------
	#region SerializeFields

	/// <summary>
	/// アイテム名
	/// </summary>
	[SerializeField]
	private Text m_ItemName = null;

	/// <summary>
	/// 価格
	/// </summary>
	[SerializeField]
	private Text m_Price = null;

	/// <summary>
	/// アイコン画像
	/// </summary>
	[SerializeField]
	private Image m_Icon = null;

	/// <summary>
	/// ECサイト用アイコン画像
	/// </summary>
	[SerializeField]
	private Image m_EvolutaIcon = null;

	/// <summary>
	/// ECサイト用アイコンオフセット
	/// </summary>
	[SerializeField]
	private float m_EvolutaIconOfset = 0f;

	/// <summary>
	/// SOLD OUT表示
	/// </summary>
	[SerializeField]
	private GameObject m_SoldOut = null;

	/// <summary>
	/// 購入ボタン
	/// </summary>
	[SerializeField]
	private Button m_BuyButton = null;

	#endregion

	/// <summary>
	/// ボタンのインタラクション設定
	/// </summary>
	private bool m_OriginalInteractable = true;

	/// <summary>
	/// ボタンのカラー設定（Disabled時のαチャンネル値）
	/// </summary>
	private float m_OriginalDisabledColorAlpha;

	/// <summary>
	/// アイテムデータ
	/// </summary>
	private ShopItemData m_ItemData = null;


	//------------------------------------------------------------------
	//プロパティ
	//------------------------------------------------------------------
	#region プロパティ
	/// <summary>
	/// アイテム名
	/// </summary>
	public Text ItemName
	{
		get { return m_ItemName; }
	}

	/// <summary>
	/// Price
	/// </summary>
	public Text Price
	{
		get { return m_Price; }
	}

	/// <summary>
	/// アイコン画像
	/// </summary>
	public Image Icon
	{
		get { return m_Icon; }
	}

	/// <summary>
	/// ECサイト用アイコン画像
	/// </summary>
	public Image EvolutaIcon
	{
		get { return m_EvolutaIcon; }
	}

	/// <summary>
	/// ECサイト用アイコンオフセット
	/// </summary>
	public float EvolutaIconOfset
	{
		get { return m_EvolutaIconOfset; }
	}

	/// <summary>
	/// Sold Out表示
	/// </summary>
	public GameObject SoldOut
	{
		get { return m_SoldOut; }
	}
	#endregion プロパティ

	/// <summary>
	/// アイテム用データ設定
	/// </summary>
	/// <param name="itemData"></param>
	public void SetShopItemData(ShopItemData itemData)
	{
		m_ItemData = itemData;
	}


	//------------------------------------------------------------------
	//メソッド
	//------------------------------------------------------------------
	#region メソッド

	/// <summary>
	/// 購入数制限による表示制御
	/// </summary>
	public void ManualUpdate()
	{
		// Before SetShopItemData is called there is nothing to check, so the sold-out marker and
		// button keep whatever state they already have.
		if (m_ItemData == null)
		{
			return;
		}

		if (HomeScene_SystemMenu.CheckSoldOut(m_ItemData) == true)
		{
			m_SoldOut.SetActive(true);
			ChangeSoldOutState(true);
		}
		else
		{
			m_SoldOut.SetActive(false);
			ChangeSoldOutState(false);
		}
	}
	/// <summary>
	/// SoldOut状態変更
	/// </summary>
	/// <param name="soldOut"></param>
	public void ChangeSoldOutState(bool soldOut)
	{
		// Sold out makes the disabled tint fully transparent so only the SOLD OUT marker shows
		// over the button; the other case puts back the alpha captured in Awake.
		if (soldOut == true)
		{
			m_BuyButton.interactable = false;
			ColorBlock cb = m_BuyButton.colors;
			cb.disabledColor = new Color(cb.disabledColor.r, cb.disabledColor.g, cb.disabledColor.b, 0.0f);
			m_BuyButton.colors = cb;
		}
		else
		{
			m_BuyButton.interactable = true;
			ColorBlock cb = m_BuyButton.colors;
			// This alpha is only valid once Awake has run; calling this earlier restores zero,
			// because the field still holds its default.
			cb.disabledColor = new Color(cb.disabledColor.r, cb.disabledColor.g, cb.disabledColor.b, m_OriginalDisabledColorAlpha);
			m_BuyButton.colors = cb;
		}
	}

	#endregion メソッド

	/// <summary>
	/// Captures the prefab's disabled alpha before any sold-out change overwrites it, so it can be
	/// restored later.
	/// </summary>
	private void Awake()
	{
		// Recorded here but never read in the shown code; the sold-out switch always sets
		// interactable directly.
		m_OriginalInteractable = m_BuyButton.interactable;
		m_OriginalDisabledColorAlpha = m_BuyButton.colors.disabledColor.a;
	}
}
