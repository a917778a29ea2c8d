using UnityEngine;
using Soomla;
using Soomla.Store;


/// <summary>
/// Catalogue handed to Soomla; every pack grants 0 currency here, so the amount credited is left to
/// code outside these definitions.
/// </summary>
public class StoreData : IStoreAssets
{
	public const string		EVOLUTA_ID				 	= "evoluta";

	/// <summary>
	/// Static test product ids of the Google Play billing service; the packs using them are not
	/// returned by GetCurrencyPacks.
	/// </summary>
	public const string 	REFUND_PRODUCT_ID			= "android.test.refunded";
	public const string 	CANCEL_PRODUCT_ID			= "android.test.canceled";
	public const string 	PURCHASE_PRODUCT_ID			= "android.test.purchased";
	// 課金アイテム
	public const string		ONE_EVOLUTA_PRODUCT_ID 		= "evoluta_one";
	public const string		FIVE_EVOLUTA_PRODUCT_ID 	= "evoluta_five";
	public const string		ELEVEN_EVOLUTA_PRODUCT_ID 	= "evoluta_eleven";
	public const string		TWENTY_TWO_EVOLUTA_PRODUCT_ID 	= "evoluta_twenty_two";
	public const string		FIFTY_FIVE_EVOLUTA_PRODUCT_ID = "evoluta_fifty_five";

	// 課金アイテムSALE
	public const string		SALE_ONE_EVOLUTA_PRODUCT_ID 		= "sale_evoluta_one";
	public const string		SALE_FIVE_EVOLUTA_PRODUCT_ID 	= "sale_evoluta_five";
	public const string		SALE_ELEVEN_EVOLUTA_PRODUCT_ID 	= "sale_evoluta_eleven";
	public const string		SALE_TWENTY_TWO_EVOLUTA_PRODUCT_ID 	= "sale_evoluta_twenty_two";
	public const string		SALE_FIFTY_FIVE_EVOLUTA_PRODUCT_ID = "sale_evoluta_fifty_five";
	
	// 期間限定アイテム
	public const string		LIVE_EVOLUTA_PRODUCT_ID	 	= "evoluta_specialset_161106";
	public const string		LIVE_EVOLUTA_2_PRODUCT_ID	= "evoluta_specialset_161106_2";

	/// <summary>
	/// The item id must equal EVOLUTA_ID, since every pack names its currency through that
	/// constant.
	/// </summary>
	public static VirtualCurrency EVOLUTA_CURRENCY = new VirtualCurrency(
		"Evoluta",              // name
		string.Empty,              // description
		"evoluta"               // item id
	);

	public static VirtualCurrencyPack TENMUFF_PACK = new VirtualCurrencyPack(
		"Evoluta(refunded)",                           // name
		string.Empty,                                         // description
		"muffins_10",                                       // item id
		0,                                                    // number of currencies in the pack
		EVOLUTA_ID,                                        // the currency associated with this pack
		new PurchaseWithMarket(REFUND_PRODUCT_ID, 1.99)   // the cost of the pack, in real money
	);

	public static VirtualCurrencyPack FIFTYMUFF_PACK = new VirtualCurrencyPack(
		"Evoluta(cancel)",                           // name
		string.Empty,                                         // description
		"muffins_50",                                       // item id
		0,                                                    // number of currencies in the pack
		EVOLUTA_ID,                                        // the currency associated with this pack
		new PurchaseWithMarket(CANCEL_PRODUCT_ID, 1.99)   // the cost of the pack, in real money
	);

	public static VirtualCurrencyPack FOURHUNDMUFF_PACK = new VirtualCurrencyPack(
		"Evoluta(purchase)",                           // name
		string.Empty,                                         // description
		"muffins_400",                                       // item id
		0,                                                    // number of currencies in the pack
		EVOLUTA_ID,                                        // the currency associated with this pack
		new PurchaseWithMarket(PURCHASE_PRODUCT_ID, 4.99)   // the cost of the pack, in real money
	);

	// 課金アイテム
	public static VirtualCurrencyPack ONE_EVOLUTA = new VirtualCurrencyPack(
		"EVOLUTA 1コ",                           // name
		string.Empty,                                         // description
		"evoluta_one",                                       // item id
		0,                                                    // number of currencies in the pack
		EVOLUTA_ID,                                        // the currency associated with this pack
		new PurchaseWithMarket(ONE_EVOLUTA_PRODUCT_ID, 120)   // the cost of the pack, in real money
	);
	public static VirtualCurrencyPack FIVE_EVOLUTA = new VirtualCurrencyPack(
		"EVOLUTA 5コ",                           // name
		string.Empty,                                         // description
		"evoluta_five",                                       // item id
		0,                                                    // number of currencies in the pack
		EVOLUTA_ID,                                        // the currency associated with this pack
		new PurchaseWithMarket(FIVE_EVOLUTA_PRODUCT_ID, 600)   // the cost of the pack, in real money
	);
	public static VirtualCurrencyPack ELEVEN_EVOLUTA = new VirtualCurrencyPack(
		"EVOLUTA 11コ",                           // name
		string.Empty,                                         // description
		"evoluta_eleven",                                       // item id
		0,                                                    // number of currencies in the pack
		EVOLUTA_ID,                                        // the currency associated with this pack
		new PurchaseWithMarket(ELEVEN_EVOLUTA_PRODUCT_ID, 1100)   // the cost of the pack, in real money
	);
	public static VirtualCurrencyPack TWENTY_TWO_EVOLUTA = new VirtualCurrencyPack(
		"EVOLUTA 22コ",                           // name
		string.Empty,                                         // description
		"evoluta_twenty_two",                                       // item id
		0,                                                    // number of currencies in the pack
		EVOLUTA_ID,                                        // the currency associated with this pack
		new PurchaseWithMarket(TWENTY_TWO_EVOLUTA_PRODUCT_ID, 2400)   // the cost of the pack, in real money
	);
	public static VirtualCurrencyPack FIFTY_FIVE_EVOLUTA = new VirtualCurrencyPack(
		"EVOLUTA 55コ",                           // name
		string.Empty,                                         // description
		"evoluta_fifty_five",                                       // item id
		0,                                                    // number of currencies in the pack
		EVOLUTA_ID,                                        // the currency associated with this pack
		new PurchaseWithMarket(FIFTY_FIVE_EVOLUTA_PRODUCT_ID, 6000)   // the cost of the pack, in real money
	);

	// 課金アイテムSALE
	public static VirtualCurrencyPack SALE_ONE_EVOLUTA = new VirtualCurrencyPack(
		"EVOLUTA 1コ + 5コ",                           // name
		string.Empty,                                         // description
		"sale_evoluta_one",                                       // item id
		0,                                                    // number of currencies in the pack
		EVOLUTA_ID,                                        // the currency associated with this pack
		new PurchaseWithMarket(SALE_ONE_EVOLUTA_PRODUCT_ID, 120)   // the cost of the pack, in real money
	);
	public static VirtualCurrencyPack SALE_FIVE_EVOLUTA = new VirtualCurrencyPack(
		"EVOLUTA 5コ + 5コ",                           // name
		string.Empty,                                         // description
		"sale_evoluta_five",                                       // item id
		0,                                                    // number of currencies in the pack
		EVOLUTA_ID,                                        // the currency associated with this pack
		new PurchaseWithMarket(SALE_FIVE_EVOLUTA_PRODUCT_ID, 600)   // the cost of the pack, in real money
	);
	public static VirtualCurrencyPack SALE_ELEVEN_EVOLUTA = new VirtualCurrencyPack(
		"EVOLUTA 11コ + 5コ",                           // name
		string.Empty,                                         // description
		"sale_evoluta_eleven",                                       // item id
		0,                                                    // number of currencies in the pack
		EVOLUTA_ID,                                        // the currency associated with this pack
		new PurchaseWithMarket(SALE_ELEVEN_EVOLUTA_PRODUCT_ID, 1100)   // the cost of the pack, in real money
	);
	public static VirtualCurrencyPack SALE_TWENTY_TWO_EVOLUTA = new VirtualCurrencyPack(
		"EVOLUTA 22コ + 5コ",                           // name
		string.Empty,                                         // description
		"sale_evoluta_twenty_two",                                       // item id
		0,                                                    // number of currencies in the pack
		EVOLUTA_ID,                                        // the currency associated with this pack
		new PurchaseWithMarket(SALE_TWENTY_TWO_EVOLUTA_PRODUCT_ID, 2400)   // the cost of the pack, in real money
	);
	public static VirtualCurrencyPack SALE_FIFTY_FIVE_EVOLUTA = new VirtualCurrencyPack(
		"EVOLUTA 55コ + 5コ",                           // name
		string.Empty,                                         // description
		"sale_evoluta_fifty_five",                                       // item id
		0,                                                    // number of currencies in the pack
		EVOLUTA_ID,                                        // the currency associated with this pack
		new PurchaseWithMarket(SALE_FIFTY_FIVE_EVOLUTA_PRODUCT_ID, 6000)   // the cost of the pack, in real money
	);
	
	// 期間限定アイテム
	public static VirtualCurrencyPack LIVE_EVOLUTA = new VirtualCurrencyPack(
		"お手軽セット",                           // name
		string.Empty,                                         // description
		"evoluta_specialset_161106",                                       // item id
		0,                                                    // number of currencies in the pack
		EVOLUTA_ID,                                        // the currency associated with this pack
		new PurchaseWithMarket(LIVE_EVOLUTA_PRODUCT_ID, 960)   // the cost of the pack, in real money
	);

	// 期間限定アイテム
	public static VirtualCurrencyPack LIVE_EVOLUTA_2 = new VirtualCurrencyPack(
		"豪華セット",                           // name
		string.Empty,                                         // description
		"evoluta_specialset_161106_2",                                       // item id
		0,                                                    // number of currencies in the pack
		EVOLUTA_ID,                                        // the currency associated with this pack
		new PurchaseWithMarket(LIVE_EVOLUTA_2_PRODUCT_ID, 4600)   // the cost of the pack, in real money
	);


	/// <summary>
	/// Returned to Soomla as the catalogue version; raise it when the catalogue content changes.
	/// </summary>
	public int GetVersion()
	{
		return 1;
	}
	
	public VirtualCurrency[] GetCurrencies()
	{
		return new VirtualCurrency[]{EVOLUTA_CURRENCY};
	}
	
	public VirtualGood[] GetGoods() 
	{
		return new VirtualGood[]{};
	}
	
	/// <summary>
	/// Only packs listed here are registered with the store; adding a pack also needs an entry
	/// here.
	/// </summary>
	public VirtualCurrencyPack[] GetCurrencyPacks()
	{
		return new VirtualCurrencyPack[]{ONE_EVOLUTA
										, FIVE_EVOLUTA
										, ELEVEN_EVOLUTA
										, TWENTY_TWO_EVOLUTA
										, FIFTY_FIVE_EVOLUTA
										, SALE_ONE_EVOLUTA
										, SALE_FIVE_EVOLUTA
										, SALE_ELEVEN_EVOLUTA
										, SALE_TWENTY_TWO_EVOLUTA
										, SALE_FIFTY_FIVE_EVOLUTA
										, LIVE_EVOLUTA
										, LIVE_EVOLUTA_2};
	}
	
	public VirtualCategory[] GetCategories()
	{
		return new VirtualCategory[]{};
	}
}

/// <summary>
/// Sets up the store objects and Soomla, and records when billing is unavailable.
/// </summary>
public class StoreManager : MonoBehaviour, ISetupSystemData
{
	static StoreManager m_Instance = null;
	[SerializeField] private GameObject m_StoreCorePrefab = null;
	[SerializeField] private GameObject m_StoreEventPrefab = null;
	/// <summary>
	/// Serialized so it can be set in the inspector; at runtime it is only ever turned on.
	/// </summary>
	[SerializeField] private bool m_PurchaseNotSupported = false;

	public bool PurchaseNotSupported
	{
		get { return m_PurchaseNotSupported; }
	}

	/// <summary>
	/// Both prefabs are instantiated on every call, even when Soomla is already initialized, so
	/// calling Init twice duplicates them.
	/// </summary>
	public void Init()
	{
		GameObject ob = (GameObject)GameObject.Instantiate(m_StoreCorePrefab);
		ob.transform.SetParent (transform.gameObject.transform, false);

		// オブジェクトの生成
		GameObject obj = (GameObject)GameObject.Instantiate(m_StoreEventPrefab);
		obj.transform.SetParent (transform.gameObject.transform, false);

		// Guard keeps Soomla from being set up twice when this object is created again.
		if ( !SoomlaStore.Initialized ) {
			// Soomlaの制御の初期化
			SoomlaStore.Initialize(new StoreData ());
			// The handler is attached after Initialize and before starting the billing service so
			// an unsupported result is not missed.
			StoreEvents.OnBillingNotSupported = onBillingNotSupported;
			SoomlaStore.StartIabServiceInBg ();
		}
	}

	public bool IsInitEnd()
	{
		return true;
	}

	/// <summary>
	/// Once set, PurchaseNotSupported stays true for this instance's lifetime.
	/// </summary>
	private void onBillingNotSupported()
	{
		Debug.Log ("StoreNotSuppoerted");
		m_PurchaseNotSupported = true;
	}

	/// <summary>
	/// Looked up once and cached; returns null while no instance is in the loaded scenes.
	/// </summary>
	public static StoreManager GetInstance()
	{
		if(null == m_Instance)
		{
			m_Instance = (StoreManager)FindObjectOfType(typeof(StoreManager));
		}
		return m_Instance;
	}

}
