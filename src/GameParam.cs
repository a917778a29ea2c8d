/*
 * Holds shared game constants: frame rate, scene transition times, tag and layer names, and name
 * patterns for tutorials.
 */
using UnityEngine;

public class GameParam {
	/// <summary>
	/// Declared as float so that divisions by it stay in floating point.
	/// </summary>
	public const float FPS         		       = 60.0f;
	public const float SceneStartActionTime    = 0.5f;
	public const float SceneEndActionTime      = 0.5f;
	public const float ViewMapBlockNum  	   = 20.0f;
	public const string EnemyBulletTag         = "EnemyBullet";
	public const string HomeCameraAnimatorFlag_CostumeCheck = "CostumeCheck";
	public const string LoadWaitLayerName		= "GuiMain-LoadWait";
	// チュートリアル名
	public const string TutorialNameFormat_Dungeon = "dungeon_{0:D2}";
	/// <summary>
	/// These patterns pad the number to at least two digits. For example, formatting
	/// TutorialNameFormat_DungeonSelect with 3 gives dungeon_select_03, and with 123 gives
	/// dungeon_select_123.
	/// </summary>
	public const string TutorialNameFormat_DungeonSelect = "dungeon_select_{0:D2}";
	public const string TutorialNameFormat_Audition = "audition_{0:D2}";	// オーディション
	public const string TutorialNameFormat_Home = "home_{0:D2}";	// ホーム
	public const string TutorialNameFormat_Costume = "change_{0:D2}";	// 着せ替え
	public const string TutorialNameFormat_Contents = "contents_{0:D2}";	// コンテンツ
	public const string TutorialNameFormat_Gacha = "gacha_{0:D2}";	// ガチャ（交換所）
	public const string TutorialNameFormat_SystemMenu = "menu_{0:D2}";	// メニュー
	public const string TutorialNameFormat_GShop = "gshop_{0:D2}";	// ガチャ（ガシャ券）
	public const string TutorialNameFormat_Live = "live_{0:D2}";	// ライブ
	public const string TutorialNameFormat_Friend = "friend_{0:D2}";	// フレンド
	public const string TutorialNameFormat_VipShop = "vipshop_{0:D2}";	// VIPガチャ
}
