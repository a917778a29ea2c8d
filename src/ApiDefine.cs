//------------------------------------------------
// 　EquipData  - 装備データクラス -
//------------------------------------------------
public class EquipData
{
	/// <summary>
	/// EquipData groups the four worn costume slots with three skill records; each field is a
	/// public reference that stays null until some code assigns it, so check it before use.
	/// </summary>
	public CostumeData	    m_Head;	                // 頭データ
	public CostumeData	    m_UpperBody;            // 上半身データ
	public CostumeData	    m_UnderBody;			// 下半身データ
	public CostumeData	    m_Accessory;			// アクセサリデータ
	/// <summary>
	/// Skills are held here as SkillInfo objects, whereas DungeonData keeps the same three skill
	/// kinds as plain int IDs.
	/// </summary>
	public SkillInfo		m_ActiveSkillInfo;		// アクティブスキル情報
	public SkillInfo      	m_PassiveSkillInfo;		// パッシブスキル情報
	public SkillInfo        m_AttackLineSkillInfo;  // 攻撃線スキル情報
};

//------------------------------------------------
// 　DungeonData  - ダンジョンデータクラス -
//------------------------------------------------
public class DungeonData
{
	/// <summary>
	/// These slot fields are spelled m_Upperbody and m_Underbody, unlike EquipData's m_UpperBody
	/// and m_UnderBody, so code copying between the two classes must map them by name.
	/// </summary>
	public CostumeData	    m_Head;				    // 装備の頭データ
	public CostumeData	    m_Upperbody;		    // 装備の上半身データ
	public CostumeData	    m_Underbody;		    // 装備の下半身データ
	public CostumeData	    m_Accessory;		    // 装備のアクセサリデータ
    /// <summary>
    /// The stats are ints that read 0 when never set, so a zero cannot tell an unset stat from a
    /// real zero.
    /// </summary>
    public int              m_ATK;                  // 攻撃力
    public int              m_DEF;                  // 防御力
    public int              m_HP;                   // HP

	/// <summary>
	/// Skill IDs also default to 0 when no value is assigned.
	/// </summary>
	public int	            m_ActiveSkillID;	   // 装備のアクティブスキルID
	public int	            m_PassiveSkillID;	   // 装備のパッシブスキルID
	public int	            m_AttackLineID;		   // 装備の攻撃線スキルID
	public int	            m_CostumeSetSkillID;   // 装備のセットスキルID（コスチュームボーナス用）

	// 各スキルの共通スキル情報
	public SkillBaseData[]  m_SkillBaseList;

	// 固有スキル条件情報
	public SkillCoditionData[] m_SkillCoditionList;

    /// <summary>
    /// The map is referenced only by a string name, which is null until assigned.
    /// </summary>
    public string           m_MapFile;              // ダンジョンマップ情報
    public int	            m_Floor;                // 攻略階層
    /// <summary>
    /// A total and an added friend count sit side by side; nothing in this class checks that the
    /// added count fits within the total.
    /// </summary>
    public int		        m_TotalFriendCapacity;  // 合計フレンド召喚可能数
    public int		        m_AddFriendCapacity;    // 追加フレンド召喚可能数
    /// <summary>
    /// Ticket and point counts are plain ints with no range check here, so negative values are not
    /// rejected.
    /// </summary>
    public int              m_StaimaTicketNum;      // スタミアチケット獲得数
    public int              m_ReviveTicketNum;      // 復活チケット獲得数
    public int              m_PaidPointNum;         // 有償ポイント獲得数

    /// <summary>
    /// The reward is spread over five flat fields rather than an ItemData object, although ItemData
    /// carries matching ID, type, name, count and file name fields.
    /// </summary>
    public int              m_RewardItemID;             // ドロップアイテムID
    /// <summary>
    /// Kept as an int like ItemData.m_ItemType, so any int value can be stored.
    /// </summary>
    public int              m_RewardItemType;           // ドロップアイテムタイプ
    public string           m_RewardItemName;           // ドロップアイテム名称
    public int              m_RewardItemNum;            // ドロップアイテム数
    public string           m_RewardItemFileName;       // ドロップアイテムのファイル名

    /// <summary>
    /// Defaults to false until set.
    /// </summary>
    public bool	 	        m_GotRewrd;		        // 報酬取得済みフラグ
    public BGMData	        m_BGMData;	  	        // BGMデータ
    public string	        m_AuditionTitle;	    // オーディション曲題名
    
    /// <summary>
    /// Null until assigned; the array length is not fixed by this class.
    /// </summary>
    public DungeonBonusData[]  m_DungeonBonusData;  // ダンジョンボーナスデータ

}

// BGMデータ
public class BGMData
{
	/// <summary>
	/// A full-length track is located by cue sheet, sheet and cue name, and a second Short set of
	/// the same three fields locates the matching-screen version.
	/// </summary>
	public int				m_Id;                       // 曲ID
	public string			m_Title;                    // 曲名
	public string			m_CpkName;                  // キューシートファイル名
	public string			m_SheetName	;               // シート名
	public string			m_QueName;                  // 曲ファイル名
	public string			m_JacketName;				// ジャケットファイル名
    public string           m_ShortCpkName;             // マッチング画面用キューシートファイル名
    public string			m_ShortSheetName;           // マッチング画面用シート名
    public string			m_ShortQueName;             // マッチング画面用曲ファイル名
    public string           m_LiveScriptBundleName;     // ライブスクリプトバンドル名
    public string           m_LiveScriptFileName;       // ライブスクリプトファイル名
};


// フレンドデータ
public class FriendData
{
    /// <summary>
    /// Each costume slot has its own int level field beside it; no head slot appears here, unlike
    /// EquipData and LoginData.
    /// </summary>
    public	int		        m_FriendDataMasterID;
    public	string		    m_NickName;
    public	int		        m_IdolRank;					// アイドルランク
    public	string			m_SocialID;					// SnsID
    public	string			m_Message;					// メッセージ
    public	string		    m_LastPlayDays;
    public	CostumeModelInfo  m_Accessory;
	public	int		        m_AccessoryLevel;
    public CostumeModelInfo  m_Upperbody;
    public int		        m_UpperbodyLevel;
    public CostumeModelInfo  m_Underbody;
    public int		        m_UnderbodyLevel;
    public VoiceData        m_VoiceData ;
}; 


//------------------------------------------------
//　ServerStatus  - サーバー状態データ -
//------------------------------------------------
public class ServerStatus
{
    public bool             m_OpenNotice;	 	// お知らせメッセージを表示するかどうかのフラグ
    public bool             m_OpenStorePage;	// 特殊商取引法到着ページ表示通知フラグ
    public string           m_Message;       	// お知らせメッセージ
    /// <summary>
    /// Held as an int, so versions compare numerically.
    /// </summary>
    public int				m_ResourceVer;		// 最新リソースバージョン	
};

//------------------------------------------------
//　Gacha - ガチャ情報 -
//------------------------------------------------
public class GachaData
{
	/// <summary>
	/// Null until assigned.
	/// </summary>
	public GachaDrawData[]	m_GachaDrawData;	// ガチャ抽選結果
	/// <summary>
	/// VIP progress is three separate ints; nothing here requires m_VipExp to stay below
	/// m_NextVipExp.
	/// </summary>
	public	int				m_VipRank;			// vipランク
	public	int				m_VipExp;			// vip経験値
	public	int				m_NextVipExp;		// 次ランクのvip経験値
    public int              m_Step;             // 装備ガチャ用の演出ステップ
};

//------------------------------------------------
//　ShopItem - ショップ商品情報 -
//------------------------------------------------
public class ShopItemData
{
	public int	    m_ItemId;		// 商品ID
	public int	    m_PayType;		// 支払い種別
	public string	m_ItemName;		// 商品名
	public string	m_PriceName;	// 支払い名
	public string	m_IconFileName;	// 商品アイコンのファイル名
	/// <summary>
	/// This order key is a string, so if items are sorted by it as text, "10" comes before "9".
	/// </summary>
	public string	m_OrderName;	// 表示上の並び順番
	public string	m_Info;		    // 商品説明文
	public int	    m_PriceNum;		// 支払い数
	public int	    m_ItemNum;		// 購入アイテム数
};

//------------------------------------------------
//　PresentItem - プレゼントアイテム情報 -
//------------------------------------------------
public class PresentData
{
	/// <summary>
	/// The date is kept as a string, not a DateTime, so any parsing happens elsewhere.
	/// </summary>
	public string	m_ReceivedDate;		// 受け取り日時
	public int	    m_PresentID;		// プレゼントID
	public string	m_Message;		    // メッセージ
	public int	    m_ItemID;		    // アイテムID
	public string	m_FileName;		    // 画像ファイルパス
	public int	    m_NumItem;		    // アイテム数
	public int	    m_ItemType;		    // アイテムタイプ
};

//------------------------------------------------
//　EnemyDataInfo  - 敵キャラのデータ情報 -
//------------------------------------------------
public class EnemyDataInfo
{
    // 全てのエネミーデータ
    public EnemyData[]				m_EnemyData;
    /// <summary>
    /// Enemies, skills and conditions are three separate arrays with no index link enforced between
    /// them.
    /// </summary>
    public SkillBaseData[]			m_SkillData;
    public SkillCoditionData[]		m_ConditionData;
};

//------------------------------------------------
//　EnemyData  - 敵キャラデータクラス -
//------------------------------------------------
public class EnemyData
{
    public int		m_Id;
    public string	m_Name;
    public int		m_HP;
    public int		m_ATK;
    public int		m_DEF;
    public int		m_BaseTypeId;
    public int		m_ModelNo;
    public int		m_MoveSpeed;
    public int		m_ItemDropRuleId;
    /// <summary>
    /// The nine drop items are separate fields rather than an array, so code that walks them must
    /// name each of m_DropItem1 through m_DropItem9.
    /// </summary>
    public string	m_DropItem1;
    public string	m_DropItem2;
    public string	m_DropItem3;
    public string	m_DropItem4;
    public string	m_DropItem5;
    public string	m_DropItem6;
    public string	m_DropItem7;
    public string	m_DropItem8;
    public string	m_DropItem9;
    public int		m_DamageTypeActionTypeId;
    public int		m_ActionType;
    public int		m_Toughness;
    /// <summary>
    /// Scale and knockback are floats while the other stats are ints; both read 0 when unset.
    /// </summary>
    public float	m_Scale;
    public float	m_Knockback;

    public int		m_BoxAttackType;

    /// <summary>
    /// Three fixed skill slots, each an int that reads 0 when unset.
    /// </summary>
    public int		m_Skill_1;
    public int		m_Skill_2;
    public int		m_Skill_3;

    public int		m_LinkEnemy;
};

//------------------------------------------------
// 　ItemData  - アイテムデータクラス -
//------------------------------------------------
public class ItemData
{
    public int		m_ItemID;
    public string	m_ItemName;
    public int      m_ItemType;			// アイテムの識別（ItemDefine.csを参照）
    public string   m_FileName;			// ファイル名
    public int      m_ItemNum;			// 所持数
    public string   m_GetDate;			// 取得日時    
    /// <summary>
    /// The values are numbered explicitly from 0 to 10, so an int such as m_ItemType can be cast
    /// with (ItemData.ItemType)m_ItemType; a value like 11 still casts without error but matches no
    /// named member.
    /// </summary>
    public enum ItemType { Costume = 0, Consumption = 1, Money = 2, ADV = 3, Unlock = 4, Movie = 5, Voice = 6, EventVoice = 7, BGM = 8, Stage = 9, Edit = 10 }	// GameId.ItemTypeと同じ値
};

//------------------------------------------------
//　LoginData  - ログインデータ -
//------------------------------------------------
public class LoginData
{
    public string m_UserID;				// ユーザーID
    public string m_Password;			// パスワード
    /// <summary>
    /// The token is a plain string with no expiry field kept beside it.
    /// </summary>
    public string m_Token;				// 認証用のトークン(セッション的な扱い)
    public string m_NickName;			// ニックネーム
    public string m_SocialID;			// SnsID
    public string m_InheritCode;		// 引き継ぎナンバー
    public CostumeModelInfo m_Head_data;	// 着用している頭のデータ
    public CostumeModelInfo m_Upperbody_data;// 着用している上半身のデータ
    public CostumeModelInfo m_Underbody_data;// 着用している下半身のデータ
    public CostumeModelInfo m_Accessory_data;// 着用しているアクセサリのデータ
    public bool m_HomeEndTutorial;			// ホームが終了したか？
    public bool m_Resume;				    // データは引き継ぎか？
    public bool m_FinishedAudition;			// オーディションを終了したか？
    public bool m_InputBirthday;			// 誕生日を入力したか？
    /// <summary>
    /// The next allowed nickname change is stored as a string, not a parsed date.
    /// </summary>
    public string m_NicknameNextUpdate;		// ニックネームの変更可能日
    /// <summary>
    /// A reference that is null until assigned.
    /// </summary>
    public TutorialTypeData m_Tutorial;		// チュートリアル種別
};
