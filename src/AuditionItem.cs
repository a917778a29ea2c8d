/*
 * Fills one audition list entry and builds its difficulty icon row. CoLoadImageData loads the
 * frame, sub-frame, top-frame, status and type-icon prefabs one after another, waiting on each
 * before copying its sprite. It then loads the banner and the reward icon, and finally sets the
 * type label colors, the status text and the special and friend badges. Both badges read
 * m_DisableScreen after the status switch has set it, so that switch must stay ahead of them.
 * SetAuditionRankIcon works on its own: it clears the rank icon row and rebuilds it from a numeric
 * value.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Lib;
using static GameId;


/// <summary>
/// オーディション一覧の各アイテム
/// </summary>
public class AuditionItem : MonoBehaviour
{
	#region public accessor
	/// <summary>
	/// These getters only expose the inspector-bound fields. Several of them (name, subtitle,
	/// money, time limit, tier, gold icon, reward back and front icon) are never written by
	/// CoLoadImageData, so callers fill them through these properties.
	/// </summary>
	public Image BaseFrame{ get{ return m_BaseFrame; } }
	public Image BaseSubFrame{ get{ return m_BaseSubFrame; } }
	public Image TopFrame{ get{ return m_TopFrame; } }
	public Image ImageBanner{ get{ return m_ImageBanner; } }
	public Image StatusBanner{ get{ return m_StatusBanner; } }
	public Image TypeIcon{ get{ return m_TypeIcon; } }
	public Text TypeText1{ get{ return m_TypeText1; } }
	public Text TypeText2{ get{ return m_TypeText2; } }
	public Text AuditionName{ get{ return m_AuditionName; } }
	public Text AuditionSubTitle{ get{ return m_AuditionSubTitle; } }
	public Text UseMoney{ get{ return m_UseMoney; } }
	public Text TimeLimit{ get{ return m_TimeLimit; } }
	public Text EntryStatus{ get{ return m_EntryStatus; } }

	public GameObject DisableScreen{ get{ return m_DisableScreen; } }

	public Image GoldIcon{ get{ return m_GoldIcon; } }

	public Text Tier{ get{ return m_Tier; } }
	public Image RewardIcon{ get{ return m_RewardIcon; } }
	public Image RewardBack{ get{ return m_RewardBack; } }
	public GameObject RewardFrontIcon{ get{ return m_RewardFrontIcon; } }
	#endregion


	#region public function
	/// <summary>
	/// Each load is started and then polled once per frame until IsLoadEnd is true, so this runs
	/// over several frames and must be driven with StartCoroutine. Each image keeps its previous
	/// sprite until its own step finishes. The enum ToString picks the asset name: for example,
	/// type Dance gives "BaseFrame_Dance".
	/// </summary>
	public IEnumerator CoLoadImageData( int imageId, bool specialFlag, int friendNum, AuditionParamType type, AuditionStatus status, int reward_type, int reward_id, string reward_filename, int reward_num)
	{
		// The flag is read once, so every load in this run uses the same source. When it is true,
		// assets come from Resources by a joined path such as "ui/audition/BaseFrame_Dance".
		// Otherwise they come over WWW by bundle name plus file name.
		bool useLocalDataFlag = DebugManager.UseLocalData();

		FileWork work = null;
		string assetBundleName = "ui/audition";
		string loadFileName = string.Format("BaseFrame_{0}", type.ToString());
		if( useLocalDataFlag == false )
		{
			work = FileManager.Load( assetBundleName, loadFileName, AssetFileType.Prefab, AssetFileStrageType.WWW, LoadPriority.Default);
		}else{
			string filePath = assetBundleName + "/" + loadFileName;
			work = FileManager.Load( filePath, AssetFileType.Prefab, AssetFileStrageType.Resources, LoadPriority.Default);
		}
		// Prefab is read only after the load reports its end.
		while( work.IsLoadEnd() == false )
		{
			yield return null;
		}
		// The loaded prefab serves only as a sprite carrier: the sprite of its Image component is
		// copied onto this item's frame.
		m_BaseFrame.sprite = work.Prefab.GetComponent<Image>().sprite;

		loadFileName = string.Format("BaseSubFrame_{0}", type.ToString());
		if( useLocalDataFlag == false )
		{
			work = FileManager.Load( assetBundleName, loadFileName, AssetFileType.Prefab, AssetFileStrageType.WWW, LoadPriority.Default);
		}else{
			string filePath = assetBundleName + "/" + loadFileName;
			work = FileManager.Load( filePath, AssetFileType.Prefab, AssetFileStrageType.Resources, LoadPriority.Default);
		}
		while( work.IsLoadEnd() == false )
		{
			yield return null;
		}
		m_BaseSubFrame.sprite = work.Prefab.GetComponent<Image>().sprite;

		loadFileName = string.Format("TopFrame_{0}", type.ToString());
		if( useLocalDataFlag == false )
		{
			work = FileManager.Load( assetBundleName, loadFileName, AssetFileType.Prefab, AssetFileStrageType.WWW, LoadPriority.Default);
		}else{
			string filePath = assetBundleName + "/" + loadFileName;
			work = FileManager.Load( filePath, AssetFileType.Prefab, AssetFileStrageType.Resources, LoadPriority.Default);
		}
		while( work.IsLoadEnd() == false )
		{
			yield return null;
		}
		m_TopFrame.sprite = work.Prefab.GetComponent<Image>().sprite;

		loadFileName = string.Format("Status_{0}", status.ToString());
		if( useLocalDataFlag == false )
		{
			work = FileManager.Load( assetBundleName, loadFileName, AssetFileType.Prefab, AssetFileStrageType.WWW, LoadPriority.Default);
		}else{
			string filePath = assetBundleName + "/" + loadFileName;
			work = FileManager.Load( filePath, AssetFileType.Prefab, AssetFileStrageType.Resources, LoadPriority.Default);
		}

		while( work.IsLoadEnd() == false )
		{
			yield return null;
		}
		m_StatusBanner.sprite = work.Prefab.GetComponent<Image>().sprite;

		// The banner name is built from imageId, so 12 gives "banner_12". Its result is read
		// through Sprite, not Prefab.
		work = Utility.GetAuditionIconInfo("banner_" + imageId.ToString());
		while( work.IsLoadEnd() == false )
		{
			yield return null;
		}
		m_ImageBanner.sprite = work.Sprite;

		//オーディションの種類ごとのアイコンロード
		loadFileName = string.Format("icon_{0}", type.ToString());
		if( useLocalDataFlag == false )
		{
			// The type icon comes from the shared "ui/common" location instead of "ui/audition",
			// with the same local/remote switch.
			work = Lib.FileManager.Load( "ui/common", loadFileName, Lib.AssetFileType.Prefab, Lib.AssetFileStrageType.WWW, LoadPriority.Default );
		}else{
			string filePath = "ui/common/" + loadFileName;
			work = Lib.FileManager.Load( filePath, Lib.AssetFileType.Prefab, Lib.AssetFileStrageType.Resources, LoadPriority.Default );
		}
		while( work.IsLoadEnd() == false )
		{
			yield return null;
		}

		m_TypeIcon.sprite = work.Prefab.GetComponent<Image>().sprite;

		//クリア報酬のアイコンをロード
		yield return StartCoroutine( Utility.CoLoadItemIcon( ( Sprite arg ) => { m_RewardIcon.sprite = arg; }, 
			                          reward_id,
			                          reward_filename,
			                          reward_type )
		                           );
		// The reward icon coroutine above is yielded on, so this line runs only after it
		// completes. A count of 3 shows as "×3".
		m_RewardItemNum.text = "×" + reward_num.ToString();

		//色設定
		switch( type )
		{
		// The whole switch shares one scope, so textColor is declared in this section and reused
		// by the later ones. Each type sets its label and gives both type texts the same color,
		// parsed from a hex string in Defines. A type with no case leaves the label and the colors
		// unchanged.
		case AuditionParamType.Appeal:
			m_TypeText1.text = "魅力";
			Color32 textColor = Utility.HexToColor32(Defines.m_TypeAppealColorHex);
			m_TypeText1.color = textColor;
			m_TypeText2.color = textColor;
			break;
		case AuditionParamType.Dance:
			m_TypeText1.text = "ダンス";
			textColor = Utility.HexToColor32(Defines.m_TypeDanceColorHex);
			m_TypeText1.color = textColor;
			m_TypeText2.color = textColor;
			break;
		case AuditionParamType.Acting:
			m_TypeText1.text = "演技力";
			textColor = Utility.HexToColor32(Defines.m_TypeActingColorHex);
			m_TypeText1.color = textColor;
			m_TypeText2.color = textColor;
			break;
		case AuditionParamType.Singer:
			m_TypeText1.text = "歌唱力";
			textColor = Utility.HexToColor32(Defines.m_TypeSingerColorHex);
			m_TypeText1.color = textColor;
			m_TypeText2.color = textColor;
			break;
		}

		// Calc and Close show the disable screen, and Open and Entry hide it. Any other status
		// leaves the screen as it was, and both badge blocks below read that state.
		switch( status )
		{
		case AuditionStatus.Open:
			m_EntryStatus.text = "受付中";
			m_DisableScreen.SetActive( false );
			break;
		case AuditionStatus.Entry:
			m_EntryStatus.text = "参加中";
			m_DisableScreen.SetActive( false );
			break;
		case AuditionStatus.Calc:
			m_EntryStatus.text = "集計中";
			m_DisableScreen.SetActive( true );
			break;
		case AuditionStatus.Close:
			m_EntryStatus.text = "受付終了";
			m_DisableScreen.SetActive( true );
			break;
		}

		// When specialFlag is false, the active state of the special badge is not touched. When it
		// is true, the ImageSwap condition is true only if the disable screen is hidden.
		if( specialFlag == true )
		{
			m_Special.gameObject.SetActive( specialFlag );
			if( m_DisableScreen.activeSelf == true){
				m_Special.gameObject.GetComponent<ImageSwap>().SetSwapCondition( false );
			}else{
				m_Special.gameObject.GetComponent<ImageSwap>().SetSwapCondition( true );
			}
		}
		// A friendNum of zero hides the friend badge. Otherwise the badge is shown, and the count
		// caption appears only while the item is not disabled.
		if( friendNum == 0 )
		{
			m_FriendAudition.gameObject.SetActive( false );
		}else{
			m_FriendAudition.gameObject.SetActive( true );
			if( m_DisableScreen.activeSelf == true)
			{
				m_FriendAudition.gameObject.GetComponent<ImageSwap>().SetSwapCondition( false );
				m_FriendNumCaption.SetActive( false );

			} else {

				m_FriendAudition.gameObject.GetComponent<ImageSwap>().SetSwapCondition( true );
				m_FriendNumCaption.SetActive( true );
				// The count is padded to two digits, with a rich-text size tag on the unit. For
				// example, 7 gives "07<size=10>人</size>", while 100 prints all three digits.
				m_FriendNum.text = friendNum.ToString( "D2") + "<size=10>人</size>";
			}

		}

	}

	/// <summary>
	/// 難易度アイコンのセット
	/// </summary>
	/// <param name="num">Number.</param>
	public void SetAuditionRankIcon( int num )
	{
		// Existing children are destroyed first, so repeated calls replace the row instead of
		// stacking icons.
		m_AuditionRank.DestroyChildren();
		int lv = 0;
		// num maps to a lit level: 0–9 gives 1, 10–19 gives 2, 20–39 gives 3, 40–59 gives 4 and
		// 60–99 gives 5. A negative value or one above 99 leaves lv at 0, so every icon is gray.
		if( 0 <= num && num <= 9 )
		{
			lv = 1;

		}else if( 10 <= num && num <= 19 )
		{
			lv = 2;

		}else if( 20 <= num && num <= 39 )
		{
			lv = 3;

		}else if( 40 <= num && num <= 59 )
		{
			lv = 4;

		}else if( 60 <= num && num <= 99 )
		{
			lv = 5;
		}

		// Exactly Defines.m_AUDITION_TIER_MAX icons are created, with the first lv yellow and the
		// rest gray. For example, num 25 gives lv 3, and a maximum of 5 would show 3 yellow then 2
		// gray. If lv exceeds the maximum, all icons are yellow.
		for( int i = 0; i < Defines.m_AUDITION_TIER_MAX; ++i )
		{
			GameObject go = null;
			if( i < lv )
			{
				go = GameObject.Instantiate( m_RankIconPrefabYellow );

			}else{
				go = GameObject.Instantiate( m_RankIconPrefabGray );
			}
			// Passing false keeps the prefab's local layout under the row instead of preserving
			// its world position.
			go.transform.SetParent( m_AuditionRank, false );
		}
	}
	#endregion

	#region inspector private variables
	[SerializeField, Header("アクセス先のオブジェクト登録")]
	private Image m_BaseFrame;

	[SerializeField]
	private Image m_BaseSubFrame;


	[SerializeField]
	private Image m_TopFrame;


	[SerializeField]
	private Image m_ImageBanner;

	[SerializeField]
	private Image m_StatusBanner;

	[SerializeField]
	private Image m_TypeIcon;

	[SerializeField]
	private Text m_TypeText1;

	[SerializeField]
	private Text m_TypeText2;


	[SerializeField]
	private Text m_AuditionName;

	[SerializeField]
	private Text m_AuditionSubTitle;

	[SerializeField]
	private Text m_UseMoney;

	[SerializeField]
	private Text m_TimeLimit;

	[SerializeField]
	private Text m_EntryStatus;

	[SerializeField]
	private Text m_Tier;

	[SerializeField]
	private GameObject m_DisableScreen;	//集計中・受付終了になったら出す

	[SerializeField]
	private Image m_GoldIcon;

	/// <summary>
	/// It needs an ImageSwap component, which is looked up with GetComponent on each call.
	/// </summary>
	[SerializeField]
	private Image m_Special;

	/// <summary>
	/// It needs an ImageSwap component. Its active state is set on every call, unlike the special
	/// badge.
	/// </summary>
	[SerializeField]
	private GameObject m_FriendAudition;

	[SerializeField]
	private GameObject m_FriendNumCaption;

	[SerializeField]
	private Text m_FriendNum;

	/// <summary>
	/// SetAuditionRankIcon destroys all children of this transform, so it should hold only rank
	/// icons.
	/// </summary>
	[SerializeField, Header("難易度情報"),Tooltip("アイコンの登録先")]
	private RectTransform m_AuditionRank;

	[SerializeField]
	private GameObject m_RankIconPrefabYellow;

	[SerializeField]
	private GameObject m_RankIconPrefabGray;

	[SerializeField]
	private Image m_RewardIcon;

	[SerializeField]
	private Image m_RewardBack;

	[SerializeField]
	private GameObject m_RewardFrontIcon;

	[SerializeField]
	private Text m_RewardItemNum;
	#endregion
}
