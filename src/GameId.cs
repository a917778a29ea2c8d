/// <summary>
/// タグの指定場所
/// </summary>
public class GameId
{
	///プレイヤーのタグ
	public const string TagPlayer = "Player";
	///敵キャラのタグ
	public const string TagEnemy = "Enemy";
	///床のタグ
	public const string TagLand = "Land";
	///壁のタグ
	public const string TagWall = "Wall";


	/// <summary>
	/// ゲーム共通で使用するIDを定義する(マスター系以外)
	/// </summary>
	public class Defines
	{
		/// <summary> エヴォルタ系のitemstate</summary>
		public const string m_EvolutaName = "evoluta";

		/// <summary> スタミナチケットのitemstate</summary>
		public const string m_StaminaTiketName = "staminaticket";

		/// <summary> リバイバルチケットのitemstate</summary>
		public const string m_ReviveTicketName = "revivalticket";

		/// <summary> 友達オーディションアイテムのitemstate</summary>
		public const string m_AddFriendCapacityItemName = "addfriendcapacity";

		/// <summary> デフォルトの衣装番号</summary>
		public static int m_DEFAULT_COSTUME_ID = 1001;
		/// <summary> デフォルトの衣装番号(上半身)</summary>
		public static int m_DEFAULT_COSTUME_UPPERBODY_ID = 2001;
		/// <summary> デフォルトの衣装番号(下半身)</summary>
		public static int m_DEFAULT_COSTUME_UNDERBODY_ID = 3001;
		/// <summary> デフォルトの衣装の名前</summary>
		public static string m_DEFAULT_COSTUME_NAME = "default";
		/// <summary> オーディションのティアの最大数</summary>
		public static int m_AUDITION_TIER_MAX = 5;
		/// <summary> オーディション終了時点のジャッジ最大数</summary>
		public static int m_AUDITION_JUDGE_MAX_NUM = 3;
		/// <summary> オーディションデータで使用する項目無し</summary>
		public static int m_AUDITION_NONE = -1;
		/// <summary> オーディション参加上限無し時に入る値</summary>
		public static int m_AUDITION_ENTRY_LIMIT_INF = -1;
		/// <summary> ガチャで必要な通常エヴォルタの消費量</summary>
		public static int m_GACHA_REQUIRED_NORMAL_EVOLUTA = 3;
		/// <summary> ガチャで必要な通常マンガンの消費量</summary>
		public static int m_GACHA_REQUIRED_NORMAL_MANGAN = 6;
		/// <summary> ガチャで必要な連続エヴォルタの消費量</summary>
		public static int m_GACHA_REQUIRED_CONTINITY_EVOLUTA = 30;
		/// <summary> ガチャで必要な連続マンガンの消費量</summary>
		public static int m_GACHA_REQUIRED_CONTINITY_MANGAN = 60;
		/// <summary> ガチャで必要なステップアップガチャエヴォルタの消費量</summary>
		public static int m_GACHA_REQUIRED_STEPUP_STEP1 = 1;
		/// <summary> ガチャで必要なステップアップマンガンの消費量</summary>
		public static int m_GACHA_REQUIRED_STEPUP_STEP2 = 3;
		/// <summary> ガチャで必要なステップアップエヴォルタの消費量</summary>
		public static int m_GACHA_REQUIRED_STEPUP_STEP3 = 9;
		/// <summary> ガチャで必要なステップアップマンガンの消費量</summary>
		public static int m_GACHA_REQUIRED_STEPUP_STEP4 = 15;
		/// <summary> ガチャで必要なステップアップマンガンの消費量</summary>
		public static int m_GACHA_REQUIRED_STEPUP_STEP5 = 30;
		/// <summary> ガチャドロップ数</summary>
		public static int m_GACHA_CONTINITY_NUM = 11;
		/// <summary> ガチャ種別（タブ） </summary>
		public const int m_GACHA_TYPE_NORMAL = 1, m_GACHA_TYPE_CONTINITY = 2, m_GACHA_TYPE_STEPUP = 3, m_GACHA_TYPE_EVENT = 4;
		/// <summary> スタミナ回復出来る最低値</summary>
		public static int m_RECOVER_STAMINA_MIN = 2;
		/// <summary> スタミナ回復値</summary>
		public static int m_RECOVER_STAMINA_VALUE = 1;

		/// <summary> アピールのカラー</summary>
		public static string m_TypeAppealColorHex = "FF84E5FF";
		/// <summary> ダンスのカラー</summary>
		public static string m_TypeDanceColorHex = "71C2DDFF";
		/// <summary> 演技のカラー</summary>
		public static string m_TypeActingColorHex = "FF7E2DFF";
		/// <summary> 歌唱のカラー</summary>
		public static string m_TypeSingerColorHex = "2BE263FF";
		/// <summary> Gのカラー</summary>
		public static string m_GColorHex = "FFC400FF";
		/// <summary> HPのカラー</summary>
		public static string m_HPColorHex = "F39800FF";
		/// <summary> ATKのカラー</summary>
		public static string m_ATKColorHex = "CC3D11FF";
		/// <summary> DEFのカラー</summary>
		public static string m_DEFColorHex = "79B92FFF";
		/// <summary> 上昇中のカラー</summary>
		public static string m_StatusUpColorHex = "0000FFFF";
		/// <summary> エラー文字のカラー</summary>
		public static string m_ErrorColorHex = "D40000FF";
		/// <summary> 黒色のカラー</summary>
		public static string m_BlackColorHex = "000000FF";
		/// <summary> スタミナのテキスト色</summary>
		public static string m_StaminaColorHex = "7DD3D3FF";

		/// <summary> ステータス上限値</summary>
		public static int m_STATUSPARAM_MAX = 99999;
		/// <summary> ステータス上限値</summary>
		public static int m_BOOSTPARAM_MAX = 999;
		/// <summary> ステータス上限値</summary>
		public static float m_BOOSTDROP_MAX = 20.0f;
		/// <summary> ダンジョンでゲットできる経験値上限値</summary>
		public static int m_DUNGEON_EXP_MAX = 9999;
		/// <summary> ゲットできる経験値上限値</summary>
		public static int m_GETEXP_MAX = 999999;
		/// <summary> 経験値上限値</summary>
		public static int m_EXP_MAX = 999999;
		/// <summary> ダンジョンで周回する際に加算される金額のMAX</summary>
		public static int m_DUNGEON_GOLD_MAX = 99999;
		/// <summary> 一回でゲットできる上限値</summary>
		public static int m_GETGOLD_MAX = 999999;
		/// <summary> カンストする値</summary>
		public static int m_GOLD_MAX = 99999999;
		/// <summary> ショップ開放に必要な最低値</summary>
		public static int m_ShopItem_Max = 99999;
		/// <summary> ショップ開放に必要な最低値</summary>
		public static int m_ShopAddFriendItem_Max = 25;

		/// <summary> ライブ前戻りアドベンチャーモードボタンで選択されるアドベンチャーデータ名</summary>
		public static string m_LiveModeBack = "LiveModeBack";
		/// <summary> ライブでサポートアビリティを使えなくなるアイドルのランク値</summary>
		public static int m_LiveDisableIdolRank = 3;
		/// <summary> ランクアップチュートリアルの開放アイドルランク</summary>
		public static int m_RankUpTutorialIdolRank = 2;
		/// <summary> 設定画面で選択されている画質設定</summary>
		public static string m_QualitySettings = "settings_quality";
		/// <summary> 動作デバイスの画面横サイズ</summary>
		public static string m_DeviceScreenWidth = "device_screen_width";
		/// <summary> 動作デバイスの画面縦サイズ</summary>
		public static string m_DeviceScreenHeight = "device_screen_height";
		/// <summary> 画面横サイズ</summary>
		public static int m_ScreenWidth = 1136;
		/// <summary> 画面縦サイズ</summary>
		public static int m_ScreenHeight = 640;
		/// <summary> タッチのガード半透明度(背景になる部分)</summary>
		public static int m_InputGuardDefaultTranseparent = 128;
		/// <summary> ライブのジャイロ補正遷移待ち時間(秒)</summary>
		public static int m_VRLiveGyroWiatTime = 5;
		/// <summary> ライブのジャイロ補正遷移待ち時間(フレーム)</summary>
		public static int m_VRLiveGyroWiatFrame = m_VRLiveGyroWiatTime * 60;
		/// <summary> 端末保存情報の破棄管理バージョン</summary>
		public static int m_APIVersionCode = 16;
		/// <summary> アドブレークリンク遷移判定用のリソースバージョン</summary>
		public static int m_ResourceVersionCode = 26;
		/// <summary> バージョン情報</summary>
		public static string m_VersionString = "ver2.1.1";
	}

	/// <summary>
	/// 遠距離攻撃範囲の種類用のID
	/// </summary>
	public enum AttackAreaId
	{
		/// <summary>
		/// None is 0, the value C# gives an unset enum field, so a field that is never assigned
		/// reads as None.
		/// </summary>
		None = 0,
		/// <summary> 近距離攻撃範囲 </summary>
		Near = 1,
		/// <summary> 雷攻撃範囲 </summary>
		Thunder = 2,
	}

	/// <summary>
	/// オーディションで次表示させる衣装更新のタイプ
	/// </summary>
	public enum AuditionCostumeSelectType
	{
		/// <summary>
		/// An unset field reads as None here. Entry, Change and Live are the only members that
		/// select a costume update.
		/// </summary>
		None = 0,
		Normal = 0,
		Entry = 1,
		Change = 2,
		Live = 3,
	}

	/// <summary>
	/// オーディションかパラメータ項目
	/// </summary>
	public enum AuditionParamType
	{
		/// <summary> アピール </summary>
		Appeal = 1,
		/// <summary> ダンス </summary>
		Dance = 2,
		/// <summary> 演技 </summary>
		Acting = 3,
		/// <summary> 歌唱 </summary>
		Singer = 4,
	}
	/// <summary>
	/// オーディションゲージ状態
	/// </summary>
	public enum AuditionStatus
	{
		/// <summary> 受付中 </summary>
		Open = 0,
		/// <summary> 審査待ち </summary>
		Close = 1,
		/// <summary> 審査中（結果待ち） </summary>
		Calc = 2,
		/// <summary> 参加中 </summary>
		Entry = 3

	}
	/// <summary>
	/// ランク帯
	/// </summary>
	public enum AuditionTier
	{
		/// <summary>
		/// Tiers cover 0 to 99 with no gaps: each Start is the previous End plus one, and the End
		/// values are inclusive. The widths grow (10, 10, 20, 20, 40), so a value of 45 falls in
		/// Tier4 (40 to 59). The five bands match AuditionTierId 1 to 5 and m_AUDITION_TIER_MAX =
		/// 5, so adding a band means changing all three.
		/// </summary>
		Tier1_Start = 0,
		Tier1_End = 9,
		Tier2_Start = 10,
		Tier2_End = 19,
		Tier3_Start = 20,
		Tier3_End = 39,
		Tier4_Start = 40,
		Tier4_End = 59,
		Tier5_Start = 60,
		Tier5_End = 99,
	}
	/// <summary>
	/// ランク値
	/// </summary>
	public enum AuditionTierId
	{
		/// <summary>
		/// There is no zero member, so an unset AuditionTierId field holds 0, which has no name
		/// here.
		/// </summary>
		Tier1 = 1,
		Tier2 = 2,
		Tier3 = 3,
		Tier4 = 4,
		Tier5 = 5,
	}
	/// <summary>
	/// 弾のタイプ
	/// </summary>
	public enum BulletId
	{
		/// <summary>
		/// Rumba is set apart at 100, which leaves 4 to 99 free for more regular bullet kinds.
		/// </summary>
		None = 0,

		/// <summary>
		/// 通常弾
		/// </summary>
		Normal = 1,

		/// <summary>
		/// スキル_爆発
		/// </summary>
		Blast = 2,

		/// <summary>
		/// スキル_範囲
		/// </summary>
		SkillRect = 3,

		/// <summary>
		/// ルンバ
		/// </summary>
		Rumba = 100,
	};
	/// <summary>
	/// 衣装ID
	/// </summary>
	public enum CostumeId
	{
		/// <summary>
		/// Each slot owns a block of 1000 IDs with inclusive ends. The defaults in Defines fall
		/// inside these blocks: 1001 is Head, 2001 is Upper and 3001 is Under. A default moved
		/// outside its block would no longer match its slot's range.
		/// </summary>
		Head_Start			=  1000,
		Head_End			=  1999,
		Upper_Start			=  2000,
		Upper_End			=  2999,
		Under_Start			=  3000,
		Under_End			=  3999,
		Acc_Start			=  4000,
		Acc_End				=  4999,
	}
	/// <summary>
	/// 衣装選択項目
	/// </summary>
	public enum CostumeSelectType
	{
		/// <summary>
		/// The order here differs from PartsType (Head 0, UpperBody 1, UnderBody 2, Accessory 3).
		/// Casting between the two gives the wrong part: TOPS (2) cast to PartsType is UnderBody.
		/// </summary>
		None = 0,
		ACCESSORIES = 1,
		TOPS = 2,
		BOTTOMS = 3,
	}
	/// <summary>
	/// ガチャ関連ドロップロット用のガチャ消費タイプ
	/// </summary>
	public enum DrawGachaUseType
	{
		/// <summary>
		/// None (0) is what an unset use type holds, so only Evoluta and Mangan name a real
		/// currency.
		/// </summary>
		None = 0,
		/// <summary>
		/// The Mangan costs in Defines are twice the Evoluta costs (6 against 3, 60 against 30).
		/// </summary>
		Evoluta = 1,
		Mangan = 2,
	};
	/// <summary>
	/// エフェクトID
	/// </summary>
	public enum EffectId
	{
		//! @brief エラー

		None                        =  0,

		/// <summary>
		/// Effects are grouped by tens, one block per family: Aura uses 10 to 15, Barrier 20, Bound
		/// 30 to 31. A new variant takes a free number inside its family's block, and a new family
		/// starts on an unused multiple of ten.
		/// </summary>
		Dungeon_Aura_01             =  10,

		Dungeon_Aura_02             =  11,

		Dungeon_Aura_03             =  12,

		Dungeon_Aura_04             =  13,

		Dungeon_Aura_05             =  14,

		Dungeon_Aura_06             =  15,

		//! @brief バリア

		Dungeon_Barrier_01          =  20,

		//! @brief 壁バウンド

		Dungeon_Bound_01            =  30,

		Dungeon_Bound_02            =  31,

		//! @brief ダンジョンクリア時の撃破エフェクト

		Dungeon_Clear_01            =  40,

		//! @brief 撃破

		Dungeon_Death_01            =  50,

		Dungeon_Death_02            =  51,

		Dungeon_Death_03            =  52,

		Dungeon_Death_04            =  53,

		//! @brief 開始演出

		Dungeon_Entry_01            =  60,

		//! @brief 失敗演出

		Dungeon_Failed_01           =  70,

		/// <summary>
		/// Both Control variants belong to the Failed family, so they share its 70 block.
		/// </summary>
		Dungeon_Failed_1_Control    =  71,

		Dungeon_Failed_2_Control    =  72,

		//! @brief 床役

		Dungeon_MagicCircle_01      =  80,

		Dungeon_MagicCircle_02      =  81,

		Dungeon_MagicCircle_03      =  82,

		/// <summary>
		/// Reset belongs to the MagicCircle family and takes the next number after the numbered
		/// circles.
		/// </summary>
		Dungeon_MagicCircle_Reset   =  83,

		//! @brief 毒

		Dungeon_Poison_01           =  90,

		Dungeon_Poison_Diffusion    =  91,

		Dungeon_Poison_Yellow_01    =  92,

		Dungeon_Poison_Yellow_Diffusion = 93,

		//! @brief 開始演出

		Dungeon_ReadyGo_01          = 100,

		Dungeon_ReadyGo_02          = 101,

		//! @brief 雷役

		Dungeon_ShockWave_01        = 110,

		//! @brief キラのエフェクトという名の効果線

		Dungeon_SpeedUp_01          = 120,

		//! @brief 宝箱

		Dungeon_box_01              = 130,

		//! @brief レベルダウン

		LevelDown_01                = 140,

		//! @brief レベルアップ

		LevelUp_01                  = 150,

		//! @brief 不倒バフ発動時と解除時に出るエフェクト

		Dungeon_Unrivaled_01        = 160,

		Dungeon_Hit_01              = 170,

		Dungeon_Hit_02              = 171,

		Dungeon_Hit_03              = 172,

		Dungeon_Hit_04              = 173,

		Dungeon_Hit_05              = 174,

		/// <summary>
		/// ItemGet and Particle continue the Hit block after the five numbered hits, up to 176.
		/// </summary>
		Dungeon_Hit_ItemGet         = 175,

		Dungeon_Hit_Particle        = 176,

		Dungeon_Wind_01             = 180,

		Dungeon_Explosion_01        = 190,

		Dungeon_Explosion_02        = 191,

		Dungeon_Heal_01             = 200,

		Dungeon_Heal_02             = 201,

		//! @brief 銃弾発射時のエフェクト&レーザー

		Dungeon_Muzzleflash_01      = 210,

		Dungeon_SkillEffect_01      = 221,

		Dungeon_SkillEffect_02      = 233,

		Dungeon_SkillEffect_03      = 234,

		Dungeon_SkillEffect_04      = 235,

		//! @brief ピンチ演出

		Dungeon_Pinch               = 240,

		//! @brief カリン用スクロール加速エフェクト

		Dungeon_ScrollSpeedUp       = 250,

		//! @brief 弾パーティクルのみ

		Dungeon_Bullet              = 260,

		//! @brief 弾（爆発)

		Dungeon_Bullet_01            = 261,

		//! @brief 2段ジャンプエフェクト

		Dungeon_DoubleJump          = 270,
	}

	/// <summary>
	/// ガチャ種別
	/// </summary>
	public enum GachaType
	{
		/// <summary>
		/// Gacha_None (0) is what an unset GachaType holds. The kinds that can be drawn start at 1.
		/// </summary>
		Gacha_None = 0,
		Gacha_Normal = 1,
		/// <summary>
		/// A continuous draw costs ten single draws (3 × 10 = 30 Evoluta, 6 × 10 = 60 Mangan),
		/// while m_GACHA_CONTINITY_NUM gives 11 drops.
		/// </summary>
		Gacha_Continity = 2,
		Gacha_StepUp = 3,
		Gacha_Event = 4,
		Normal = 1, Continuity = 2, Event = 3, PrivateEvent = 4
	};
	public enum InstallRequestType
	{
		None = 0,
		/// <summary> 再取得確認 </summary>
		Category = 1,
		/// <summary> 再取得確認 </summary>
		Full = 2,
	}
	/// <summary>
	/// アイテムID
	/// </summary>
	public enum ItemId
	{
		/// <summary>
		/// The non-zero IDs 3001 to 3004 sit inside MapIdBorder.ItemStart to ItemEnd (3000 to
		/// 3999), the item range of map data. Money at 3001 has the same number as
		/// m_DEFAULT_COSTUME_UNDERBODY_ID, so a bare int cannot show which of the two it means
		/// without its kind.
		/// </summary>
		None				= 0,
		Money				= 3001,
		ItemChange_Archery	= 3002,
		ItemChange_Spear	= 3003,
		ItemChange_Sword	= 3004,

	}

	/// <summary>
	/// アイテム種別
	/// </summary>
	public enum ItemType
	{
		/// <summary> 衣装 </summary>
		Costume				= 0,
		/// <summary> 消費アイテム </summary>
		Consume				= 1,
		/// <summary>お金</summary>
		Money				= 2,
		/// <summary> ADV </summary>
		ADV					= 3,			
		/// <summary> 解禁アイテム </summary>
		Unlock				= 4,
		/// <summary> ムービー</summary>
		Movie				= 5,
		/// <summary> ボイス </summary>
		Voice				= 6,
		/// <summary> 即時消費アイテム </summary>
		ImmediateryConsume	= 7,
		/// <summary> 曲 </summary>
		BGM					= 8,
		/// <summary> ステージ </summary>
		Stage				= 9,
		/// <summary> ライブ演出上限解放 </summary>
		LiveEdit			= 10,
	}

	/// <summary>
	/// ライブ演出メニューカテゴリー
	/// </summary>
	public enum LiveEditCategory
	{
		psyllium = 0,
		front = 1,
		back = 2,
		spotlight = 3,
		stageset = 4,
	}
	/// <summary>
	/// マップで指定する各種IDの境界線
	/// </summary>
	public enum MapIdBorder
	{
		/// <summary> マップ開始位置</summary>
		MapStart = 1,
		/// <summary> マップ終了位置</summary>
		MapEnd = 999,
		/// <summary> 敵ID開始位置 </summary>
		EnemyStart = 1000,
		/// <summary> 敵ID終了位置 </summary>
		EnemyEnd = 1999,
		/// <summary> 床ブロックID開始位置 </summary>
		BlockStart = 2000,
		/// <summary> 床ブロックID終了位置 </summary>
		BlockEnd = 2999,
		/// <summary> アイテムID開始位置 </summary>
		ItemStart = 3000,
		/// <summary> アイテムID終了位置 </summary>
		ItemEnd = 3999,
		/// <summary> 宝箱ID開始位置 </summary>
		BoxStart = 4000,
		/// <summary> 宝箱ID終了位置 </summary>
		BoxEnd = 4999,
		/// <summary> 予約領域 </summary>
		ReserveMap = 10000
	}

	/// <summary>
	/// メニュー用番号、各シーンで必要なページに合わせて変更する
	/// </summary>
	public enum MenuID
	{
		/// <summary> ホームページ </summary>
		Home = 0,
		/// <summary> ステージ選択ページ </summary>
		Dungeon = 1,
		/// <summary> 衣装 </summary>
		Costume = 2,
		/// <summary> ガチャ </summary>
		Gacha = 3,
		/// <summary> オーディション </summary>
		Audition = 4,
		/// <summary> コンテンツ </summary>
		Contents = 5,
		/// <summary> システムメニュー </summary>
		SystemMenu = 6,
		/// <summary> プレゼント </summary>
		Present = 7,
		/// <summary> ショップ </summary>
		Shop = 8,
		/// <summary> HELP </summary>
		Help = 9,
		/// <summary> オーディションリザルト </summary>
		AuditionResult = 10,
		/// <summary> タイトル画面 </summary>
		Title = 11,
		/// <summary> シリアル画面 </summary>
		Serial = 12,
		/// <summary> 履歴画面 </summary>
		HistoryItem = 13,
		/// <summary> スタミナ回復画面 </summary>
		RecoverStamina = 14,
		/// <summary> インベントリ画面 </summary>
		Inventory = 15,
		/// <summary> Gショップ </summary>
		GShop,
		/// <summary> ライブ </summary>
		Live,
		/// <summary> 衣装：アクセサリー </summary>
		CostumeAccessory,
		/// <summary> 衣装：上半身 </summary>
		CostumeUpperbody,
		/// <summary> 衣装：下半身 </summary>
		CostumeUnderbody,
		/// <summary> オプション </summary>
		Option,
		/// <summary> デイリーミッション画面 </summary>
		DailyMission,
		/// <summary> フレンド編集画面 </summary>
		FriendList,
		/// <summary> VIPショップ画面 </summary>
		VIPShop,
		Schedule,

	}
	/// <summary>
	/// ミッション分類
	/// </summary>
	public enum MissionCategory
	{
		/// <summary> デイリー </summary>
		Daily = 0,
		/// <summary> チュートリアル </summary>
		Tutorial = 1,
		/// <summary> トータル </summary>
		Total = 2,
		/// <summary> レイド </summary>
		Raid = 3
	}
	/// <summary>
	/// ミッションタイプ
	/// </summary>
	public enum MissionType
	{
		/// <summary> ユニットタップ </summary>
		UnitTap = 37,
	}

	/// <summary>
	/// ユニットで使用するパーツID
	/// </summary>
	public enum PartsType
	{
		/// <summary>
		/// Num is not a part. It equals the count of the parts 0 to 3 above it, so a new part goes
		/// before Num and Num rises by one.
		/// </summary>
		Head = 0,
		UpperBody = 1,
		UnderBody = 2,
		Accessory = 3,
		Num = 4,
	}
	/// <summary>
	/// レアリティ
	/// </summary>
	public enum QualityType { Low = 0, Default = 1, High = 2 }
	public enum Rarity
	{
		Normal = 0,
		Rare = 1,
		SuperRare = 2,
		Legend = 3,
	}
	/// <summary>
	/// ステータス付与の上限を超えた際にスタミナ回復するアイテムで使えるパターン
	/// スタミナ割引やスタミナ回復アイテムを増やす場合必要
	/// </summary>
	public enum RecoverStaminaUseType
	{
		/// <summary>
		/// The numbers match RestartUseType: Evoluta is 1 and the ticket is 2 in both lists.
		/// </summary>
		None = 0,
		Evoluta = 1,
		Tiket = 2,
	};
	/// <summary>
	/// コンテニュー実行時に使えるパターン
	/// コンテニュー時の回復量を増やす場合必要
	/// </summary>
	public enum RestartUseType
	{
		/// <summary>
		/// None (0) is what an unset field holds. Evoluta is 1 and Ticket is 2, the same numbers as
		/// in RecoverStaminaUseType.
		/// </summary>
		None = 0,
		/// <summary> エヴォルタを使う場合 </summary>
		Evoluta = 1,
		/// <summary> チケットを使う場合 </summary>
		Ticket = 2,
	};
	/// <summary>
	/// スキル分類のID
	/// </summary>
	public enum SkillCategoryId
	{
		/// <summary>
		/// Categories start on multiples of 10000, so each base has 9999 values above it before the
		/// next base. With integer division, id / 10000 gives 1 for Passive through 4 for Enemy;
		/// for example, 20005 gives 2 (Active).
		/// </summary>
		None			=     0,
		/// <summary> パッシブ</summary>
		Passive			= 10000,
		/// <summary> アクティブ</summary>
		Active			= 20000,
		/// <summary> 遠距離攻撃範囲</summary>
		AttackArea		= 30000,
		/// <summary> 敵用</summary>
		Enemy			= 40000,
	}
	/// <summary>
	/// Next is 0, so a StageSelectType field that is never assigned reads as Next.
	/// </summary>
	public enum StageSelectType
	{
		/// <summary> 次 </summary>
		Next = 0,
		/// <summary> 踏破 </summary>
		Cleared = 1,
		/// <summary> 未踏破 </summary>
		Failed = 2,
	}
	/// <summary>
	/// チュートリアルタイプ
	/// </summary>
	public enum TutorialType
	{
		/// <summary> メインシナリオ </summary>
		Main = 0,
		/// <summary> ホーム画面 </summary>
		Home = 1,
		/// <summary> メニュー画面 </summary>
		Menu = 2,
		/// <summary> オーディション画面 </summary>
		Audition = 3,
		/// <summary> 衣装画面 </summary>
		Costume = 4,
		/// <summary> コンテンツ画面 </summary>
		Contents = 5,
		/// <summary> ダンジョン画面 </summary>
		Dungeon = 6,
		/// <summary> ガチャ画面 </summary>
		Gacha = 7,
		/// <summary> オーディション演出</summary>
		AuditionEnd = 8,
		/// <summary> ステージ選択 </summary>
		DungeonSelect = 9,
		/// <summary> オーディション操作説明 </summary>
		AuditionOperate = 10,
		/// <summary> Gショップ </summary>
		GShop = 11,
		/// <summary> ライブ前アドベンチャー </summary>
		BeforeLiveAdv = 12,
		/// <summary> ライブ後アドベンチャー</summary>
		AfterLiveAdv = 13,
		/// <summary> アイドルランクアップ</summary>
		IdolRankUp = 14,
		/// <summary> ライブ画面 </summary>
		Live = 15,
		/// <summary> オーディション審査アドベンチャー</summary>
		DemoLiveAdv = 16,
		/// <summary> プリセット</summary>
		Preset = 17,
		/// <summary> フレンド上限解放</summary>
		Friend = 18,
		/// <summary> VIPショップ画面 </summary>
		VipShop = 19,
		/// <summary> ダンジョン FLOOR1～F10 </summary>
		DungeonFloor01_10 = 20,
	}
	/// <summary>
	/// 武器ID
	/// </summary>
	public enum WeaponId
	{
		/// <summary> 武器無し </summary>
		None = 0,
		/// <summary> 剣のみ </summary>
		Sword = 1,
		/// <summary> 雷(剣と矢) </summary>
		Thunder = 2,
		/// <summary> 銃(槍) </summary>
		Gun = 3,
	}
}
