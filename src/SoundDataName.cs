/*
 * Builds the download and local install locations for the game's sound archives, and holds fixed
 * cue sheet and cue name strings. Each archive is described by a PckData pair. Its source path is
 * the resource server address plus a media folder plus the file name, and its install path is the
 * install target directory plus the same file name. The predefined packs are created once during
 * static initialization. GetPckData builds the same pairing on demand for any other file name.
 * Nothing here loads or plays sound; it only supplies strings.
 */
using UnityEngine;

public class SoundDataName
{
	/// <summary>
	/// Relative folder appended to the server address; its trailing slash is what separates it from
	/// each file name.
	/// </summary>
	private static readonly string SoundPackPath = "media/ios/";
	/// <summary>
	/// Static readonly initializers run in the order written, so this must stay after
	/// SoundPackPath. Moved above it, SoundPackPath would still be null, and string concatenation
	/// would treat it as empty, silently dropping the folder from every source path.
	/// </summary>
	private static readonly string SoundSourcePath = DataPath.ResourceServerAddress + SoundPackPath;
	/// <summary>
	/// The appended slash lets file names be concatenated without a separator. This is evaluated
	/// once at type initialization, so a later change to installTargetPath is not reflected here.
	/// </summary>
	public static readonly string SoundInstallPath = CriWare.installTargetPath + "/";

	/// <summary>
	/// Each pack pairs a remote and a local path built from the same file name. For example,
	/// "bgm_001.cpk" gives SoundSourcePath + "bgm_001.cpk" and SoundInstallPath + "bgm_001.cpk".
	/// These rely on the three path fields above being initialized first. The objects are shared
	/// and their fields are public and writable, so changing one affects every user of that pack.
	/// </summary>
	public static readonly PckData
		HomeSoundPck			= new PckData(SoundSourcePath + "title_bgm_home.cpk",			SoundInstallPath + "title_bgm_home.cpk"	   		),
		MonoVoicePck			= new PckData(SoundSourcePath + "title_sound_voice_mono.cpk",	SoundInstallPath + "title_sound_voice_mono.cpk"		),
		DungeonBGMPck			= new PckData(SoundSourcePath + "title_sound_bgm_dungeon.cpk",	SoundInstallPath + "title_sound_bgm_dungeon.cpk"	),
		AuditionBGMPck			= new PckData(SoundSourcePath + "title_sound_bgm_audition.cpk",	SoundInstallPath + "title_sound_bgm_audition.cpk"	),
		ADVBGMPck				= new PckData(SoundSourcePath + "title_sound_bgm_adv.cpk",		SoundInstallPath + "title_sound_bgm_adv.cpk"		),
		DungeonSEPck			= new PckData(SoundSourcePath + "title_sound_se_dungeon.cpk",	SoundInstallPath + "title_sound_se_dungeon.cpk"		),
		SystemSEPck				= new PckData(SoundSourcePath + "title_sound_se_system.cpk",	SoundInstallPath + "title_sound_se_system.cpk"		),
		SkillSEPck				= new PckData(SoundSourcePath + "title_sound_se_skill.cpk",		SoundInstallPath + "title_sound_se_skill.cpk"		),
		ADVSEPck				= new PckData(SoundSourcePath + "title_sound_se_adv.cpk",		SoundInstallPath + "title_sound_se_adv.cpk"			),
		GachaSEPck				= new PckData(SoundSourcePath + "title_sound_se_gacha.cpk",		SoundInstallPath + "title_sound_se_gacha.cpk"		),
		AuditionSEPck			= new PckData(SoundSourcePath + "title_sound_se_audition.cpk",	SoundInstallPath + "title_sound_se_audition.cpk"	),
		LiveGameSEPck			= new PckData(SoundSourcePath + "title_live_game_se.cpk",		SoundInstallPath + "title_live_game_se.cpk"			),
		VoiceCollectionPck		= new PckData(SoundSourcePath + "title_voice_collection_01.cpk",SoundInstallPath + "title_voice_collection_01.cpk"	),
		VoiceBattlePck			= new PckData(SoundSourcePath + "title_voice_battle.cpk",		SoundInstallPath + "title_voice_battle.cpk"			),
		VoiceHomePck			= new PckData(SoundSourcePath + "title_voice_home.cpk",			SoundInstallPath + "title_voice_home.cpk"			),
		VoiceCostumePck			= new PckData(SoundSourcePath + "title_voice_costume_0100.cpk",	SoundInstallPath + "title_voice_costume_0100.cpk"	),
		LiveBgm001Pck			= new PckData(SoundSourcePath + "bgm_001.cpk",					SoundInstallPath + "bgm_001.cpk"					),
		LiveBgm002Pck			= new PckData(SoundSourcePath + "bgm_002.cpk",					SoundInstallPath + "bgm_002.cpk"					),
		LiveBgm003Pck			= new PckData(SoundSourcePath + "bgm_003.cpk",					SoundInstallPath + "bgm_003.cpk"			  		),
		VoiceLivePck			= new PckData(SoundSourcePath + "title_voice_vr_0200.cpk",		SoundInstallPath + "title_voice_vr_0200.cpk"		),
		LiveBgmPreviewPck		= new PckData(SoundSourcePath + "title_bgm_preview.cpk",		SoundInstallPath + "title_bgm_preview.cpk"	   		);

	/// <summary>
	/// Cue sheet names are separate from the archive file names and often differ from them, as with
	/// the dungeon archives and the battle sheet names. Nothing in this class links a sheet name to
	/// its pack, so callers must pair them themselves.
	/// </summary>
	public static readonly string
		Local_CueSheetName = "local",
		Home_BGM_CueSheetName = "bgm_home",
		Audition_BGM_CueSheetName = "bgm_audition",
		Audition_SE_CueSheetName = "se_audition",
		Dungeon_BGM_CueSheetName = "bgm_battle",
		Dungeon_SE_CueSheetName = "se_battle",
		Skill_SE_CueSheetName = "se_skill",
		Gacha_SE_CueSheetName = "se_gacha",
		System_SE_CueSheetName = "se_system",
		ADV_BGM_CueSheetName = "bgm_adv",
		ADV_SE_CueSheetName = "se_adv",
		VoiceCollection_01_CueSheetName = "voice_collection_01",
		VoiceBattle_CueSheetName = "voice_battle",
		VoiceHome_CueSheetName = "voice_home",
		LiveGame_SE_CueSheetName = "live_game_se",
		bgm_001_CueSheetName = "bgm_001",
		bgm_002_CueSheetName = "bgm_002",
		bgm_003_CueSheetName = "bgm_003",
		VoiceLive_CueSheetName = "voice_vr_0200",
		bgm_preview_CueSheetName = "bgm_preview";


	/// <summary>
	/// Cue names are grouped by field prefix only; the code does not tie each name to a cue sheet.
	/// Values are plain strings compared by content, so fields holding the same text, such as
	/// Local_SE_144 and System_SE_144, are indistinguishable to anything receiving them.
	/// </summary>
	public static readonly string
		Local_BGM_No01				= "No01_theme",
		Local_SE_144				= "mcrm_se_144_sys_enter",
		Local_TitleCall				= "title_call",
		System_SE_146				= "mcrm_se_146_sys_decide",
		System_SE_001				= "mcrm_se_001_sys_select",
		System_SE_002				= "mcrm_se_002_sys_cancel",
		System_SE_003				= "mcrm_se_003_sys_error",
		System_SE_142				= "mcrm_se_142_sys_dialog",
		System_SE_143				= "mcrm_se_143_sys_equip",
		System_SE_144				= "mcrm_se_144_sys_enter",
		System_SE_145				= "mcrm_se_145_sys_word",
		ADV_BGM_No01				= "No01_theme",
		Home_BGM_No02				= "No02_home",
		Dungeon_BGM_No03			= "No03_dungeon",
		Dungeon_SE_004				= "mcrm_se_004_btl_m_barrier",
		Dungeon_SE_008_01			= "mcrm_se_008_btl_e_bound1",
		Dungeon_SE_008_02			= "mcrm_se_008_btl_e_bound2",
		Dungeon_SE_008_03			= "mcrm_se_008_btl_e_bound3",
		Dungeon_SE_009				= "mcrm_se_009_btl_m_get_gold",
		Dungeon_SE_010				= "mcrm_se_010_btl_m_get_mana",
		Dungeon_SE_011_01			= "mcrm_se_011_btl_m_get_item1",
		Dungeon_SE_013				= "mcrm_se_013_btl_m_jump",
		Dungeon_SE_016				= "mcrm_se_016_btl_m_laser_shot",
		Dungeon_SE_018				= "mcrm_se_018_btl_e_death",
		Dungeon_SE_028				= "mcrm_se_028_btl_e_laser_hit",
		Dungeon_SE_068				= "mcrm_se_068_btl_m_damage",
		Dungeon_SE_141				= "mcrm_se_141_btl_readygo",
		Dungeon_SE_ADD_001			= "se_battle_add_001_decision24",
		Gacha_SE_049				= "mcrm_se_049_gacha_roo_mv_start",
		Gacha_SE_050				= "mcrm_se_050_gacha_roo_mv_motor",
		Gacha_SE_051				= "mcrm_se_051_gacha_roo_drink",
		Gacha_SE_052				= "mcrm_se_052_gacha_roo_catch",
		Gacha_SE_053				= "mcrm_se_053_gacha_roo_open",
		Gacha_SE_054				= "mcrm_se_054_gacha_itemget",
		Audition_BGM_No03			= "No04_audition",
		Audition_SE_055_01			= "mcrm_se_055_aud_foot_heel1",
		Audition_SE_055_02			= "mcrm_se_055_aud_foot_heel2",
		Audition_SE_056_01			= "mcrm_se_056_aud_foot_sand1",
		Audition_SE_056_02			= "mcrm_se_056_aud_foot_sand2",
		Audition_SE_057_01			= "mcrm_se_057_aud_foot_nor1",
		Audition_SE_057_02			= "mcrm_se_057_aud_foot_nor2",
		Audition_SE_058_01			= "mcrm_se_058_aud_foot_geta1",
		Audition_SE_058_02			= "mcrm_se_058_aud_foot_geta2",
		Audition_SE_059				= "mcrm_se_059_aud_camera",
		Audition_SE_060				= "mcrm_se_060_aud_cheer_s",
		Audition_SE_061				= "mcrm_se_061_aud_cheer_l",
		VoiceBattle_Jump			= "jump",
		VoiceBattle_Attack			= "attack",
		VoiceBattle_Damage			= "damage",
		VoiceBattle_RecorveryItemGet= "get_item",
		VoiceBattle_ExpItemGet		= "get_point",
		VoiceBattle_UseSkill		= "use_skill",
		VoiceBattle_Danger			= "high_damage",
		VoiceBattle_Revive			= "use_revival_ticket",
		VoiceBattle_Result			= "result",
		VoiceBattle_GiveUp			= "give_up",
		VoiceHome_JoinAudition		= "entry_audition",
		VoiceHome_DungeonSelect		= "select_dungeon_menu",
		VoiceHome_DungeonStart		= "dungeon_start",
		VoiceHome_Touch				= "touch_mono",
		VoiceHome_ContentsSelect	= "select_content_menu",
		VoiceHome_CostumeSelect		= "select_costume_menu",
		VoiceHome_AuditionSelect	= "select_audition_menu",
		VoiceHome_GachaSelect		= "select_gacha_menu",
		VoiceHome_AuditionRankingSelect = "select_audition_ranking",
		VoiceHome_EquipCostume		= "change_costume",
		VoiceHome_ResultPass		= "audition_result_pass",
		VoiceHome_ResultTopPass		= "audition_result_first",
		VoiceHome_ResultFailuer		= "audition_result_rejecion",
		VoiceHome_IdolRankUp		= "idlerank_up",
		VoiceHome_ContentsADVSelect = "select_adv_menu",
		VoiceHome_ContentsCollectionSelect = "select_voice_collection",
		VoiceHome_CostumeLevelUp	= "costume_level_up",
		VoiceHome_UseStaminaTicket	= "use_stamina_ticket",
		VoiceHome_UseStaminaDecline	= "stamina_decline",
		VoiceHome_SelectGachaList	= "select_gacha_list",
		VoiceHome_SelectItemList	= "select_item_list",
		VoiceHome_SystemMenuHelp	= "voice_sub_0194",
		VoiceHome_AuditionRanking	= "voice_sub_0117",
		VoiceHome_IdolRanking		= "voice_sub_0142",
		VoiceHome_GShopSelect_01	= "voice_sub_0310",
		VoiceHome_GShopSelect_02	= "voice_sub_0311",
		VoiceHome_GShopBuy_01		= "voice_sub_0312",
		VoiceHome_GShopBuy_02		= "voice_sub_0313",
		VoiceHome_MissionSelect_01	= "voice_sub_0308",
		VoiceHome_MissionSelect_02	= "voice_sub_0309",
		VoiceHome_LoginBonusGet		= "voice_sub_0306",
		VoiceHome_LoginBonusNext	= "voice_sub_0307",
		Bgm_001_BW					= "Bgm_001_BW",
		Bgm_002_col					= "Bgm_002_col",
		Bgm_003_wa					= "Bgm_003_wa",
		LiveGame_se_0001			= "live_game_se_0001",
		LiveGame_se_0002			= "live_game_se_0002",
		LiveGame_se_0003			= "live_game_se_0003",
		LiveGame_se_0004			= "live_game_se_0004",
		Bgm_pre_001_BW				= "Bgm_pre_001_BW",
		Bgm_pre_002_col				= "Bgm_pre_002_col",
		Bgm_pre_003_wa				= "Bgm_pre_003_wa",
		No03_dungeon_pre			= "No03_dungeon_pre";

	


	/// <summary>
	/// Builds paths for an archive not listed above, using the same source and install rules as the
	/// predefined packs. A new object is returned on every call. So GetPckData("bgm_001.cpk")
	/// yields paths equal to those of LiveBgm001Pck, but a different instance that reference
	/// comparison treats as unequal.
	/// </summary>
	public static PckData GetPckData( string fileName )
	{
		// fileName is not checked; a null name concatenates as empty and yields the bare directory
		// paths.
		return new PckData( SoundSourcePath + fileName, SoundInstallPath + fileName );
	}


	/// <summary>
	/// Plain holder for a source and install path pair; the constructor stores both strings
	/// unchecked, and the fields stay public and mutable afterwards.
	/// </summary>
	public class PckData { public PckData( string src, string install ) { m_SrcPath = src; m_InstallPath = install; }  public string m_SrcPath, m_InstallPath; }
}
