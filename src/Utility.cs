/*
 * Helpers shared across the app: a hex color parser, builders that turn an asset name into a
 * FileWork load request for icons, banners and effect prefabs, item icon loading coroutines, and a
 * screenshot coroutine. Each builder asks DebugManager.UseLocalData whether to load from Resources
 * with one path, or over WWW with a path plus a separate asset name. The item icon coroutines map
 * an item type to one of these builders and wait until the FileWork finishes loading.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using Lib;

/// <summary>
/// アプリケーションで共通の値を返す関数を集めた便利クラス
/// </summary>
public class Utility : MonoBehaviour
{
    /// <summary>
    /// ヘックス文字をColorに変換
    /// </summary>
    /// <param name="hex"></param>
    /// <returns></returns>
    public static Color32 HexToColor32(string hex)
    {
        // Expects at least 8 hex digits in RRGGBBAA order with no leading '#': "FF8000FF" gives
        // (255,128,0,255); a shorter string throws ArgumentOutOfRangeException and non-hex digits
        // throw FormatException.
        var r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        var g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        var b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        var a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        return new Color32(r, g, b, a);
    }

    /// <summary>
    /// ロードに使用するファイルパスを取得する
    /// </summary>
    /// <param name="filename"></param>
    /// <returns></returns>
    public static FileWork GetLoadIconInfo(string filename)
    {
        // The part before the first underscore names the subfolder: "abc_001" loads
        // icon/abc/icon_abc_001, and a name without underscores uses the whole name as the folder.
        string[] names = filename.Split('_');
        //ローカルの場合
        if (DebugManager.UseLocalData())
        {
            return FileManager.Load("icon/" + names[0] + "/" + "icon_" + filename, AssetFileType.Sprite, AssetFileStrageType.Resources);
        }
        //WWWの場合
        else
        {
            string URL = "icon_" + filename;
            // The WWW overload takes the path plus the asset name, here the same icon_ name used
            // as the last path segment.
            return FileManager.Load("icon/" + names[0] + "/" + URL, URL, AssetFileType.Sprite, AssetFileStrageType.WWW);
        }
    }

    /// <summary>
    /// ロードに使用するファイルパスを取得する
    /// </summary>
    /// <param name="costume_id"></param>
    /// <param name="filename"></param>
    /// <returns></returns>
    public static FileWork GetLoadCostumeIconInfo(int costume_id, string filename)
    {
        //ローカルの場合
        if (DebugManager.UseLocalData())
        {
            // Locally, the whole Resources path comes from DataPath rather than being built here.
            return FileManager.Load(DataPath.GetCostumeIconFilePath(costume_id, filename), AssetFileType.Sprite, AssetFileStrageType.Resources);
        }
        //WWWの場合
        else
        {
            // GetCostumePartName supplies both the folder and the middle of the asset name, e.g.
            // part "p" and file "01" give icon/p/icon_p_01.
            string URL = "icon_" + DataPath.GetCostumePartName(costume_id) + "_" + filename;
            return FileManager.Load("icon/" + DataPath.GetCostumePartName(costume_id) + "/" + URL, URL, AssetFileType.Sprite, AssetFileStrageType.WWW);
        }
    }

    /// <summary>
    /// ロードに使用するファイルパスを取得する
    /// </summary>
    /// <param name="filename"></param>
    /// <returns></returns>
    public static FileWork GetLoadItemIconInfo(string filename)
    {
        if (DebugManager.UseLocalData())
        {
            return FileManager.Load(DataPath.GetItemIconFilePath(filename), AssetFileType.Sprite, AssetFileStrageType.Resources);
        }
        //WWWの場合
        else
        {
            string URL = "icon_item_" + filename;
            // For example, filename "adv" gives icon/item/icon_item_adv, which is the name
            // CoLoadItemIcon uses for item type 3.
            return FileManager.Load("icon/item/" + URL, URL, AssetFileType.Sprite, AssetFileStrageType.WWW);
        }
    }

    /// <summary>
    /// ロードに使用するファイルパスを取得する
    /// </summary>
    /// <param name="filename"></param>
    /// <returns></returns>
    public static FileWork GetLoadSkillIconInfo(string filename)
    {
        if (DebugManager.UseLocalData())
        {
            return FileManager.Load(DataPath.GetSkillIconFilePath(filename), AssetFileType.Sprite, AssetFileStrageType.Resources);
        }
        //WWWの場合
        else
        {
            string URL = "icon_skill_" + filename;
            return FileManager.Load("icon/skill/" + URL, URL, AssetFileType.Sprite, AssetFileStrageType.WWW);
        }
    }

    /// <summary>
    /// ロードに使用するファイルパスを取得する
    /// </summary>
    /// <param name="filename"></param>
    /// <returns></returns>
    public static FileWork GetLoadStatusIconInfo(string filename)
    {
        if (DebugManager.UseLocalData())
        {
            return FileManager.Load(DataPath.GetStatusIconFilePath(filename), AssetFileType.Sprite, AssetFileStrageType.Resources);
        }
        //WWWの場合
        else
        {
            string URL = "icon_status_" + filename;
            return FileManager.Load("icon/status/" + URL, URL, AssetFileType.Sprite, AssetFileStrageType.WWW);
        }
    }

    /// <summary>
    /// ロードに使用するファイルパスを取得する
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static FileWork GetLoadAttackLineIconInfo(int id)
    {
        // Zero-pads the id to five digits: 42 becomes "00042", and ids of six or more digits are
        // kept whole, e.g. 123456.
        string filePath = string.Format("{0:00000}", id);

        if (DebugManager.UseLocalData())
        {
            return FileManager.Load(DataPath.GetAttackLineIconFilePath(filePath), AssetFileType.Sprite, AssetFileStrageType.Resources);
        }
        //WWWの場合
        else
        {
            string URL = "icon_attackline_" + filePath;
            return FileManager.Load("icon/attackline/" + URL, URL, AssetFileType.Sprite, AssetFileStrageType.WWW);
        }
    }

    /// <summary>
    /// ロードに使用するファイルパスを取得する
    /// </summary>
    /// <param name="rarityId"></param>
    /// <returns></returns>
    public static FileWork GetCostumeRarityIconInfo(int rarityId)
    {
        if (DebugManager.UseLocalData())
        {
            // Both branches name the file from GetRarityName, so the rarity id itself never
            // appears in the path.
            return FileManager.Load("icon/rarity/icon_rarity_" + DataPath.GetRarityName(rarityId), AssetFileType.Sprite, AssetFileStrageType.Resources);
        }
        //WWWの場合
        else
        {
            string URL = "icon_rarity_" + DataPath.GetRarityName(rarityId);
            return FileManager.Load("icon/rarity/" + URL, URL, AssetFileType.Sprite, AssetFileStrageType.WWW);
        }
    }

    /// <summary>
    /// ロードに使用するファイルパスを取得する
    /// </summary>
    /// <param name="filename"></param>
    /// <returns></returns>
    public static FileWork GetAuditionIconInfo(string filename)
    {
        if (DebugManager.UseLocalData())
        {
            return FileManager.Load(DataPath.GetAuditionIconFilePath(filename), AssetFileType.Sprite, AssetFileStrageType.Resources);
        }
        else
        {
            string URL = "icon_audition_" + filename;
            return FileManager.Load("icon/audition/" + URL, URL, AssetFileType.Sprite, AssetFileStrageType.WWW);
        }
    }

    // ライブエディットアイテムのアイコン取得
    public static FileWork GetLoadLiveObjectIcon(string filename, string category)
    {
        //ローカルの場合
        if (DebugManager.UseLocalData())
        {
            return FileManager.Load(DataPath.GetLiveObjectIconFilePath(filename, category), AssetFileType.Sprite, AssetFileStrageType.Resources);
        }
        //WWWの場合
        else
        {
            string URL = "icon_live_edit_" + filename;
            // The category adds an extra folder level: category "front" and file "a" give
            // icon/live_edit/front/icon_live_edit_a.
            return FileManager.Load("icon/live_edit/" + category + "/" + URL, URL, AssetFileType.Sprite, AssetFileStrageType.WWW);
        }
    }

    /// <summary>
    /// ロードに使用するファイルパスを取得する
    /// </summary>
    /// <param name="filename"></param>
    /// <returns></returns>
    public static FileWork GetEventBannerInfo(string filename)
    {
        if (DebugManager.UseLocalData())
        {
            return FileManager.Load("icon/banner/" + "icon_banner_" + filename, AssetFileType.Sprite, AssetFileStrageType.Resources);
        }
        //WWWの場合
        else
        {
            string URL = "icon_banner_" + filename;
            return FileManager.Load("icon/banner/" + URL, URL, AssetFileType.Sprite, AssetFileStrageType.WWW);
        }
    }

    /// <summary>
    /// コンテンツ画面ロードに使用するファイルパスを取得する
    /// </summary>
    /// <param name="filename"></param>
    /// <returns></returns>
    public static FileWork GetContentsThumbnailInfo(string filename)
    {
        //ローカルの場合
        if (DebugManager.UseLocalData())
        {
            return FileManager.Load("icon/contents/" + "icon_contents_" + filename, AssetFileType.Sprite, AssetFileStrageType.Resources);
        }
        //WWWの場合
        else
        {
            string URL = "icon_contents_" + filename;
            return FileManager.Load("icon/contents/" + URL, URL, AssetFileType.Sprite, AssetFileStrageType.WWW);
        }
    }

    /// <summary>
    /// ロードに使用するファイルパスを取得する
    /// </summary>
    /// <param name="rarity"></param>
    /// <param name="effectType"></param>
    /// <returns></returns>
    public static FileWork GetGachaEffectInfo(string rarity, string effectType)
    {
        if (DebugManager.UseLocalData())
        {
            // Locally the prefab path includes the file name; over WWW the folder
            // gacha/gachaeffect is the path and the file name is passed separately.
            return FileManager.Load("gacha/gachaeffect" + "/" + "gachaeffect_" + rarity + "_" + effectType, AssetFileType.Prefab, AssetFileStrageType.Resources);
        }

        //WWWの場合
        else
        {
            string URL = "gachaeffect_" + rarity + "_" + effectType;
            return FileManager.Load("gacha/gachaeffect", URL, AssetFileType.Prefab, AssetFileStrageType.WWW);
        }
    }

    /// <summary>
    /// ロードに使用するファイルパスを取得する
    /// </summary>
    /// <param name="effectType"></param>
    /// <returns></returns>
    public static FileWork GetGachaEffectInfo(string effectType)
    {
        if (DebugManager.UseLocalData())
        {
            // The parameter names the prefab directly: "x" loads
            // audition/effect/auditonresult/x_control.
            return FileManager.Load("audition/effect/auditonresult" + "/" + effectType +
                                              "_control", AssetFileType.Prefab, AssetFileStrageType.Resources);
        }

        //WWWの場合
        else
        {
            string URL = effectType + "_control";
            return FileManager.Load("audition/effect/auditonresult", URL, AssetFileType.Prefab, AssetFileStrageType.WWW);
        }
    }

    /// <summary>
    /// ロードに使用するファイルパスを取得する
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static FileWork GetChangeAuditionResultLevelEffectInfo(string type)
    {
        // The type is both the folder and the prefab prefix: "up" gives
        // audition/effect/up/up_control.
        string path = ("audition/effect/" + type);

        if (DebugManager.UseLocalData())
        {
            return FileManager.Load(path + "/" + type + "_control", AssetFileType.Prefab, AssetFileStrageType.Resources);
        }

        //WWWの場合
        else
        {
            return FileManager.Load(path, (type + "_control"), AssetFileType.Prefab, AssetFileStrageType.WWW);
        }
    }

    /// <summary>
    /// ロードに使用するファイルパスを取得する
    /// </summary>
    /// <param name="filename"></param>
    /// <returns></returns>
    public static FileWork GetDungeonPreviewImageInfo(string filename)
    {
        if (DebugManager.UseLocalData())
        {
            return FileManager.Load("icon/dungeon/" + "icon_dungeon_" + filename, AssetFileType.Sprite, AssetFileStrageType.Resources);
        }

        //WWWの場合
        else
        {
            string URL = "icon_dungeon_" + filename;
            return FileManager.Load("icon/dungeon/" + URL, URL, AssetFileType.Sprite, AssetFileStrageType.WWW);
        }
    }

    /// <summary>
    /// アイテム画像をロードする（同期）
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="fileName"></param>
    /// <param name="itemType"></param>
    /// <returns></returns>
    public static IEnumerator CoLoadItemIcon(int itemId, string fileName, int itemType = -1)
    {
        FileWork work = null;

        // Type 4 and any unlisted type, including the default -1, end the coroutine at once
        // without yielding a sprite.
        switch (itemType)
        {
            case 0:
                // コスチューム
                work = GetLoadCostumeIconInfo(itemId, fileName);
                break;
            case 1:
            case 2:
                work = GetLoadItemIconInfo(fileName);
                break;
            // Types 3, 5, 6, 8 and 9 each load one fixed item icon per type and ignore fileName.
            case 3:
                work = GetLoadItemIconInfo("adv");
                break;
            case 4:
                yield break;
            case 5:
                work = GetLoadItemIconInfo("pv");
                break;
            case 6:
                work = GetLoadItemIconInfo("voice");
                break;
            case 8:
                // CRI
                work = GetLoadItemIconInfo("cd");
                break;
            case 9:
                // ステージ
                work = GetLoadItemIconInfo("stage");
                break;
            case 10:
                // ライブエディット
                string edit_category = string.Empty;
                // Id ranges pick the folder: below 2000 psyllium, 2000-2999 front, 3000-3999 back,
                // 4000-4999 spotlight, 5000-5999 stageset; 6000 and above leave the category as an
                // empty string.
                if (itemId < 2000)
                {
                    edit_category = "psyllium";
                }
                else if (itemId < 3000)
                {
                    edit_category = "front";
                }
                else if (itemId < 4000)
                {
                    edit_category = "back";
                }
                else if (itemId < 5000)
                {
                    edit_category = "spotlight";
                }
                else if (itemId < 6000)
                {
                    edit_category = "stageset";
                }
                work = GetLoadLiveObjectIcon(fileName, edit_category);
                break;
            default:
                // 未対応
                yield break;
        }

        // Yields null each frame until the FileWork reports that loading has ended; the sprite is
        // yielded last, so a caller stepping the enumerator reads it from Current.
        while (!work.IsLoadEnd())
        {
            yield return null;
        }

        //アイテム画像を返す
        yield return work.Sprite;
    }

    /// <summary>
    /// アイテム画像をロードする（同期）
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="itemId"></param>
    /// <param name="fileName"></param>
    /// <param name="itemType"></param>
    /// <returns></returns>
    public static IEnumerator CoLoadItemIcon(Action<Sprite> callback, int itemId, string fileName, int itemType = -1)
    {
        FileWork work = null;

        switch (itemType)
        {
            // Unlike the overload above, -1 loads a generic icon via GetLoadIconInfo, types 8 and
            // 9 are not handled, and all ids of 5000 and up map to stageset.
            case -1:
                work = GetLoadIconInfo(fileName);
                break;
            case 0:
                // コスチューム
                work = GetLoadCostumeIconInfo(itemId, fileName);
                break;
            case 1:
            case 2:
                work = GetLoadItemIconInfo(fileName);
                break;
            case 3:
                work = GetLoadItemIconInfo("adv");
                break;
            case 4:
                // On this exit and the default exit the callback is never invoked, so callers must
                // not wait for it with these types.
                yield break;
            case 5:
                work = GetLoadItemIconInfo("pv");
                break;
            case 6:
                work = GetLoadItemIconInfo("voice");
                break;
            case 10:
                // ライブエディット
                string category = "psyllium";
                if (itemId < 2000)
                {
                    category = "psyllium";
                }
                else if (itemId < 3000)
                {
                    category = "front";
                }
                else if (itemId < 4000)
                {
                    category = "back";
                }
                else if (itemId < 5000)
                {
                    category = "spotlight";
                }
                else
                {
                    category = "stageset";
                }
                work = GetLoadLiveObjectIcon(fileName, category);
                break;
            default:
                // 未対応
                yield break;
        }

        // The callback runs once, after loading ends, with whatever sprite the FileWork holds.
        while (!work.IsLoadEnd())
        {
            yield return null;
        }

        //アイテム画像を渡す
        callback(work.Sprite);
    }

    /// <summary>
    /// Captures the screen to a PNG in the image directory, then moves it into the storage image
    /// directory; yields false if either file does not appear within 5 seconds of real time,
    /// otherwise yields true last.
    /// </summary>
    public static IEnumerator CoCaptureScreenShot(string fileName)
    {
        float captureSSTimeout = 5.0f;//キャプチャ処理の最大待機秒
        // The .png extension is appended here, so callers pass the bare name.
        fileName += ".png";

        string imageDirectory = DataPath.GetImageDirectory();
        string filePath = imageDirectory + "/" + fileName;

        if (!Directory.Exists(imageDirectory))
        {
            Directory.CreateDirectory(imageDirectory);
        }
        // An older file is deleted first, so the File.Exists wait below succeeds only once the new
        // capture is written.
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }

        //ここでファイルを生成する
        Application.CaptureScreenshot("/Images/" + fileName);

        // Timing uses realtimeSinceStartup, so the 5 second timeout holds even when Time.timeScale
        // is 0.
        var basetime = Time.realtimeSinceStartup;

        // The screenshot is not written on the spot, so the file is polled once per frame until it
        // exists or the timeout passes.
        while (!File.Exists(filePath))
        {
            if (captureSSTimeout < Time.realtimeSinceStartup - basetime)
            {
                yield return false;//タイムアウトしたのファイルが見つからなかったなど
                yield break;
            }

            yield return null;
        }

        //ファイル確認出来たら
        string storageImageDirectory = DataPath.GetStorageImageDirectory();
        string storageFilePath = (storageImageDirectory + "/" + fileName);

        //このフォルダにファイルがあったら削除
        if (!Directory.Exists(storageImageDirectory))
        {
            Directory.CreateDirectory(storageImageDirectory);
        }
        // File.Move throws if the destination exists, so any previous file there is removed first.
        if (File.Exists(storageFilePath))
        {
            File.Delete(storageFilePath);
        }

        //ファイル移動
        File.Move(filePath, storageFilePath);

        // The timer restarts, giving the move its own 5 second limit.
        basetime = Time.realtimeSinceStartup;
        while (!File.Exists(storageFilePath))
        {
            if (captureSSTimeout < Time.realtimeSinceStartup - basetime)
            {
                yield return false;//タイムアウトしたのファイルが見つからなかったなど
                yield break;
            }

            yield return null;
        }

        // true is the final value a caller reads from Current on success.
        yield return true;
    }
}
