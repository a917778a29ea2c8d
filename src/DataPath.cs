/*
 * Builds the server addresses, asset bundle names and file paths the game loads from, all as
 * static members of one class. Most members are format strings whose placeholders are filled by
 * callers with string.Format, and each family pairs a bundle name with the paths of assets inside
 * it. The Get methods build icon paths by concatenation, and the costume helpers derive a part
 * folder from the numeric ID range through GetCostumePartName. Two methods return the image
 * folders on device, one from Unity's persistent data path and one through Android Java calls.
 * Nothing here holds state beyond the public static fields, which any code can overwrite.
 */
using System;
using static GameId;


public class DataPath
{
    /// <summary>
    /// Server base URLs come in API and resource pairs for each environment, and every one ends in
    /// a slash, so relative paths can be appended without adding a separator.
    /// </summary>
    public static string DevAPIServerAddress_1 = "http://192.168.5.110/monochrome/";
    public static string DevRecourceServerAddress_1 = "http://192.168.5.110/monochrome_resource/";

    public static string DevAPIServerAddress_2 = "http://192.168.5.110/monochrome_m2/";
    public static string DevRecourceServerAddress_2 = "http://192.168.5.110/monochrome_m2_resource/";

    public static string DevAPIServerAddress_Local = "http://127.0.0.1/monochrome/";

    public static string APIServerAddress_1 = "https://ssl.gameserver.example/monochrome/";
    public static string APIServerAddress_2 = "https://ssl.gameserver.example/monochrome_m2/";

    public static string ResourceServerAddress_1 = "http://data.gameserver.example/monochrome/";
    public static string ResourceServerAddress_2 = "http://data.gameserver.example/monochrome_m2/";

    public static string APIServerAdressStaging_1 = "http://stg.gameserver.example/monochrome/";
    public static string ResourceServerAddressStaging_1 = "http://data.gameserver.example/monochrome_staging/";

    public static string APIServerMaintenanceAddress = "http://chk.gameserver.example/";

    /// <summary>
    /// These two active addresses are not assigned anywhere in this class, so their value is
    /// whatever other code last wrote to these public static fields.
    /// </summary>
    public static string APIServerAddress = string.Empty;
    public static string ResourceServerAddress = string.Empty;

    /// <summary>
    /// A static field initializer, so the CriWare install path is read once when the class is first
    /// used, and later changes to it are not reflected here; the trailing slash lets file names be
    /// appended directly.
    /// </summary>
    public static string FileInstallPath = CriWare.installTargetPath + "/";

    /// <summary>
    /// GetStorageImageDirectory calls Android Java classes whatever this field holds.
    /// </summary>
    public static string Platform = "android";

    // エネミー.
    public static readonly string EnemyPrefabAssetBundleName    = "enemy/enemy_{0:D3}";
    /// <summary>
    /// D3 pads the ID to three digits, and both placeholders take the same argument: ID 7 gives
    /// "enemy/enemy_007/prefab_enemy_007".
    /// </summary>
    public static readonly string EnemyPrefabPathFormat         = "enemy/enemy_{0:D3}/prefab_enemy_{0:D3}";

    //------------------------------------------------------------------------------
    //  式定数
    //------------------------------------------------------------------------------

    // Gachaエフェクト用.
    public const string GachaEffect_AssetBundleName     = "gacha/{0}";
    /// <summary>
    /// {0} appears twice, so the script name repeats the folder name: arguments ("a", "b") give
    /// "gacha/a/gacha_script_a_b".
    /// </summary>
    public const string GachaEffect_ScriptPathFormat    = "gacha/{0}/gacha_script_{0}_{1}";
    public const string GachaEffect_DataPathFormat      = "gacha/{0}/{1}";

    // Auditionエフェクト用.
    public const string AuditionEffect_AssetBundleName  = "audition/effect/{0}";
    /// <summary>
    /// This format takes a single argument, used both as the folder and in the script name: "x"
    /// gives "audition/effect/x/audition_script_x".
    /// </summary>
    public const string AuditionEffect_ScriptPathFormat = "audition/effect/{0}/audition_script_{0}";
    public const string AuditionEffect_DataPathFormat   = "audition/effect/{0}/{1}";

    // アクティブスキルエフェクト用.
    public const string SkillEffect_CommonFileAssetBundleName = "skill/common";
    public const string SkillEffect_CommonFilePathFormat      = "skill/common/{0}";
    public const string SkillEffect_ActiveAssetBundleName    = "skill/active/{0}";
    public const string SkillEffect_ActiveDataPathFormat     = "skill/active/{0}/{1}";
    /// <summary>
    /// Active and passive script formats differ only in their folder, so one ID gives
    /// "skill/active/5/effect_script_5" or "skill/passive/5/effect_script_5".
    /// </summary>
    public const string SkillEffect_ActiveScriptPathFormat   = "skill/active/{0}/effect_script_{0}";

    // パッシブスキルエフェクト用.
    public const string SkillEffect_PassiveAssetBundleName    = "skill/passive/{0}";
    public const string SkillEffect_PassiveDataPathFormat     = "skill/passive/{0}/{1}";
    public const string SkillEffect_PassiveScriptPathFormat   = "skill/passive/{0}/effect_script_{0}";

    // ダンジョンイベントエフェクト用.
    public const string Dungeon_EventAssetBundleName   = "dungeon/event/{0}";
    public const string Dungeon_EventDataPathFormat    = "dungeon/event/{0}/{1}";
    public const string Dungeon_EventScriptPathFormat  = "dungeon/event/{0}/dungeon_script_{0}";

    //チュートリアル用.
    public const string Tutorial_AssetBundleName = "tutorial"; 
    public const string Tutorial_FilePathFormat = "tutorial/{0}";
    public const string Tutorial_ScriptFileFormat = "tutorial_script_{0}";

    //ピクチャーチュートリアル用
    public const string PictureTutorial_FilePathFormat = "picture_tutorial/{0}";

    // オーディションUI.
    public const string AuditionUI_AssetBundleName = "ui/audition";
    /// <summary>
    /// These audition UI formats, like the common, gacha and item icon formats below, carry no
    /// folder prefix, unlike the effect path formats above.
    /// </summary>
    public const string AuditionUI_BaseFramePathFormat = "BaseFrame_{0}";
    public const string AuditionUI_BaseSubFramePathFormat = "BaseSubFrame_{0}";
    public const string AuditionUI_TopFramePathFormat = "TopFrame_{0}";
    public const string AuditionUI_AuditionFramePathFormat = "AuditionFrame_{0}";
    public const string AuditionUI_StatusPathFormat = "Status_{0}";

    // Common.
    public const string CommonUI_AssetBundleName = "ui/common";
    public const string CommonUI_IconPathFormat = "icon_{0}";

    // Gacha.
    public const string GachaUI_AssetBundleName = "ui/gacha";
    public const string GachaUI_RarityBackPathFormat = "rarity_back_{0}";
    public const string GachaUI_EventBanner = "gacha/event_banner";
    public const string GachaUI_StepupBanner = "gacha/stepup_banner";

    // Contents.
    public const string ContentsUI_AssetBundleName = "ui/contents";

    // Item Icon.
    public const string ItemIcon_AssetBundleName = "icon/item";
    public const string ItemIcon_IconPathFormat = "icon_item_{0}";

    // AttackLine.
    public const string AttackLine_AssetBundleName = "dungeon/object/attackline";
    /// <summary>
    /// D2 pads to two digits, so 3 gives "attackline_box_03".
    /// </summary>
    public const string AttackLine_FlilePathFormat = "attackline_box_{0:D2}";

    // ミッション系UI.
    public const string MissionUI_AssetBundleName   = "ui/mission";            // ミッション系UIのAssetBundle.
    public const string MissionUI_BaseFrame         = "MissionBaseFrame_{0}";   // ミッション系UIのベースフレーム. 

    // Live用エフェクト用.
    public const string Live_EventAssetBundleName = "live/{0}";
    public const string Live_EventDataPathFormat = "live/{0}/{1}";
    public const string Live_EventScriptPathFormat = "live/{0}/live_script_{0}";

    //------------------------------------------------------------------------------
    //  Functions
    //------------------------------------------------------------------------------

    /// <summary>衣装アイコン用の画像ファイルパス.</summary>
    /// <param name="costumeId">衣装ID.</param>
    /// <param name="fileName">画像ファイル名.</param>
    public static string GetCostumeIconFilePath(int costumeId, string fileName)
    {
        // The part folder comes from the ID range: ID 2050 maps to "upperbody", so file "a" gives
        // "icon/upperbody/icon_upperbody_a". This path equals GetCostumeIconAssetBundleName plus
        // "/" plus GetCostumeIconFileName for the same ID.
        var costumeName = GetCostumePartName(costumeId);
        return "icon/" + costumeName + "/icon_" + costumeName + "_" + fileName;
    }

    /// <summary>衣装アイコン用のAssetBundle名.</summary>
    /// <param name="costumeId">衣装ID.</param>
    /// <param name="fileName">画像ファイル名.</param>
    public static string GetCostumeIconAssetBundleName(int costumeId, string fileName)
    {
        var costumeName = GetCostumePartName(costumeId);
        // Returns only the folder part of GetCostumeIconFilePath, so ID 1200 gives "icon/head".
        return "icon/" + costumeName;
    }

    /// <summary>衣装アイコン用の画像ファイル名.</summary>
    /// <param name="costumeId">衣装ID.</param>
    /// <param name="fileName">画像ファイル名.</param>
    public static string GetCostumeIconFileName(int costumeId, string fileName)
    {
        var costumeName = GetCostumePartName(costumeId);
        return "icon_" + costumeName + "_" + fileName;
    }

    public static string GetItemIconFilePath(string fileName)
    {
        // Matches ItemIcon_AssetBundleName plus "/" plus ItemIcon_IconPathFormat filled with the
        // same name.
        return "icon/item/icon_item_" + fileName;
    }

    public static string GetSkillIconFilePath(string fileName)
    {
        return "icon/skill/icon_skill_" + fileName;
    }

    public static string GetStatusIconFilePath(string fileName)
    {
        return "icon/status/icon_status_" + fileName;
    }

    public static string GetAttackLineIconFilePath(string fileName)
    {
        return "icon/attackline/icon_attackline_" + fileName;
    }

    public static string GetAuditionIconFilePath(string fileName)
    {
        return "icon/audition/icon_audition_" + fileName;
    }

    public static string GetLiveObjectIconFilePath(string fileName, string category)
    {
        // The arguments come in the order fileName, then category, and the category becomes a
        // folder: ("x", "y") gives "icon/live_edit/y/icon_live_edit_x".
        return "icon/live_edit/" + category + "/icon_live_edit_" + fileName;
    }

    public static string GetCostumePartName(int costumeId)
    {
        // Each range is inclusive at both ends and tested in order, so 1999 is "head" and 2000 is
        // "upperbody".
        if (1000 <= costumeId && costumeId <= 1999) { return "head"; }
        if (2000 <= costumeId && costumeId <= 2999) { return "upperbody"; }
        if (3000 <= costumeId && costumeId <= 3999) { return "underbody"; }
        if (4000 <= costumeId && costumeId <= 4999) { return "accessory"; }
        // An ID outside 1000 to 4999 logs an error and yields an empty part name, which callers
        // concatenate as is.
        UnityEngine.Debug.LogError("Invalid Type : " + costumeId);
        return string.Empty;
    }

    public static string GetRarityName(int rarityId)
    {
        switch (rarityId)
        {
            // The name is the enum member name in lower case, so SuperRare gives "superrare".
            case (int)Rarity.Normal: return Rarity.Normal.ToString().ToLower();
            case (int)Rarity.Rare: return Rarity.Rare.ToString().ToLower();
            case (int)Rarity.SuperRare: return Rarity.SuperRare.ToString().ToLower();
            case (int)Rarity.Legend: return Rarity.Legend.ToString().ToLower();
        }
        // Any ID that matches none of the four enum values falls through the switch to this log
        // and the empty result.
        UnityEngine.Debug.LogError("Invalid Rarity : " + rarityId);
        return string.Empty;
    }

    public static string GetImageDirectory()
    {
        // Uses Unity's per-app writable folder, which needs no Android interop, unlike
        // GetStorageImageDirectory.
        return UnityEngine.Application.persistentDataPath + "/Images";
    }

    public static string GetStorageImageDirectory()
    {
        // Walks UnityPlayer.currentActivity, then getExternalFilesDir(null), then getCanonicalPath
        // through JNI; each using block releases its Java reference when the block exits,
        // including after the return.
        using (var UnityPlayer = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var currentActivity = UnityPlayer.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity"))
            {
                using (var filesDir = currentActivity.Call<UnityEngine.AndroidJavaObject>("getExternalFilesDir", null))
                {
                    // Passing null to getExternalFilesDir asks Android for the app's own external
                    // files root rather than a typed subfolder, and getCanonicalPath resolves it
                    // to an absolute path.
                    return filesDir.Call<string>("getCanonicalPath") + "/Images";
                }
            }
        }
    }
}
