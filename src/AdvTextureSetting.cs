/*
 * Loads background and event graphics listed in CSV sheets and hands out their
 * AdvGraphicObjectInfo by label. CoLoadCsvFiles clears the manager and collects the CSV grids that
 * loaded. CoInit then makes one AdvTextureSettingData per data row; each one loads its asset in a
 * coroutine on the AdvSystemManager singleton and builds its graphic info, and CoInit yields until
 * every registered entry is initialised. Contains and GetGraphicObjectInfo answer lookups
 * afterwards, and the latter logs an error for unknown labels.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Lib;

/// <summary>
/// 背景設定の各データ
/// </summary>
public class AdvTextureSettingData
{
    /// <summary>
    /// グリッドの行（デバッグ用）
    /// </summary>
    AdvGridRow m_Row;

    /// <summary>
    /// ファイル名
    /// </summary>
    string m_FileName;

    /// <summary>
    /// ファイルパス
    /// </summary>
    string m_FilePath;

    /// <summary>
    /// テクスチャのタイプ
    /// </summary>
    public enum TextureType
    {
        Bg,
        Event,
    }

    /// <summary>
    /// Parsed from the Type cell with no fallback value given.
    /// </summary>
    TextureType m_Type;

    /// <summary>
    /// Built at the end of CoInit, so it stays null until IsInited turns true.
    /// </summary>
    AdvGraphicObjectInfo m_GraphicObjectInfo;
    string m_Label;

    bool m_IsInited = false;

    /// <summary>
    /// グリッドの行（デバッグ用）
    /// </summary>
    public AdvGridRow Row
    {
        get
        {
            return m_Row;
        }
    }

    /// <summary>
    /// テクスチャのタイプ
    /// </summary>
    public TextureType Type
    {
        get
        {
            return m_Type;
        }
    }

    public AdvGraphicObjectInfo GraphicObjectInfo
    {
        get
        {
            return m_GraphicObjectInfo;
        }
    }

    public string Label
    {
        get
        {
            return m_Label;
        }
    }

    public bool IsInited
    {
        get
        {
            return m_IsInited;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="row"></param>
    public void Init( AdvGridRow row )
    {
        // Returns immediately. The coroutine runs to its first yield inside StartCoroutine, which
        // sets Label before the manager uses it as a key.
        AdvSingleton<AdvSystemManager>.GetInstance().StartCoroutine(CoInit(row));
    }

    private IEnumerator CoInit(AdvGridRow row)
    {
        m_IsInited = false;

        //パース
        m_Row = row;
        m_Label = row.ParseCell<string>("Label", string.Empty);
        m_Type = row.ParseCell<TextureType>("Type");
        string path = row.ParseCell<string>( "FileName", string.Empty );

        bool useLocal = DebugManager.UseLocalData();
        FileWork file = null;
        if (!useLocal)
        {
            string fileName = Path.GetFileNameWithoutExtension(path).ToLower();
            // Each texture gets its own bundle named from its directory plus its file name, all
            // lower-case; e.g. "Bg/Room01.png" gives bundle "bg/room01" and file "room01".
            string assetBundleName = Path.GetDirectoryName(path).ToLower() + "/" + fileName;

            // The added "/" means the string is never empty, so index 0 exists even for a bare
            // file name: "Room01.png" gives "/room01", which is trimmed to "room01".
            if (assetBundleName[0] == '/')
            {
                assetBundleName = assetBundleName.Substring(1);
            }
            // The asset type comes from the path through AdvUtility.ParseFileType, not from the
            // FileType cell.
            file = FileManager.Load(assetBundleName, fileName, AdvUtility.ParseFileType(path), AssetFileStrageType.WWW, LoadPriority.Default);
        }
        else
        {
            file = FileManager.Load(path, AdvUtility.ParseFileType(path), AssetFileStrageType.Resources, LoadPriority.Default);
        }

        while (!file.IsLoadEnd())
        {
            yield return null;
        }

        // A failed load is only logged. The graphic info is still built from the failed FileWork
        // and IsInited still turns true, so CoInit does not stall.
        if (file.IsLoadError())
        {
            Debug.LogError("TextureSetting : " + m_Label + "の読み込みに失敗");
        }

        //データタイプ
        string fileType = row.ParseCell<string>( "FileType", string.Empty );
        // The FileType cell, the label, the row and the loaded file are handed to
        // AdvGraphicObjectInfo, whose Init runs before the entry is marked ready.
        m_GraphicObjectInfo = new AdvGraphicObjectInfo("Texture", m_Label, fileType, row, file);
        m_GraphicObjectInfo.Init();
        m_IsInited = true;
    }
}

/// <summary>
/// テクスチャ設定マネージャ
/// </summary>
public class AdvTextureSetting
{
    /// <summary>
    /// グリッドのリスト
    /// </summary>
    private List<AdvGrid> m_GridList = new List<AdvGrid>();

    /// <summary>
    /// テクスチャ設定データ
    /// </summary>
    private List<AdvTextureSettingData> m_AdvTextureSettingDataList = new List<AdvTextureSettingData>();

    /// <summary>
    /// テクスチャ設定データ
    /// </summary>
    private Dictionary<string, AdvTextureSettingData> m_AdvTextureSettingDataDictionary = new Dictionary<string, AdvTextureSettingData>();

    private bool m_IsLoadEnd = false;

    /// <summary>
    /// 1シートあたりのグリッド
    /// </summary>
    public List<AdvGrid> GridList
    {
        get
        {
            return m_GridList;
        }
    }

    /// <summary>
    /// テクスチャ設定データ
    /// </summary>
    private List<AdvTextureSettingData> AdvTextureSettingDataList
    {
        get
        {
            return m_AdvTextureSettingDataList;
        }
    }

    /// <summary>
    /// テクスチャ設定データ
    /// </summary>
    private Dictionary<string, AdvTextureSettingData> AdvTextureSettingDataDictionary
    {
        get
        {
            return m_AdvTextureSettingDataDictionary;
        }
    }


    public bool IsLoadEnd
    {
        get
        {
            return m_IsLoadEnd;
        }
    }

    /// <summary>
    /// Does not reset IsLoadEnd; CoLoadCsvFiles sets it to false itself before loading.
    /// </summary>
    public void Clear()
    {
        GridList.Clear();
        AdvTextureSettingDataDictionary.Clear();
        AdvTextureSettingDataList.Clear();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <returns></returns>
    public IEnumerator CoInit()
    {
        //ディクショナリと配列をクリア
        AdvTextureSettingDataDictionary.Clear();
        AdvTextureSettingDataList.Clear();
        //すべてのグリッドをパース
        foreach (var grid in GridList)
        {
            ParseGrid(grid);
        }
        // Waits on registered entries in list order; an entry rejected as a duplicate still loads
        // its asset but is not awaited.
        foreach(AdvTextureSettingData setting in m_AdvTextureSettingDataList)
        {
            while(!setting.IsInited )
            {
                //init待ち
                yield return null;
            }
        }
    }

    /// <summary>
    /// Unlike GetGraphicObjectInfo, this logs nothing, so it can be used to test a label first.
    /// </summary>
    public bool Contains(string textureName)
    {
        AdvTextureSettingData data = FindData(textureName);
        if(data == null)
        {
            return false;
        }
        return true;
    }

    public AdvGraphicObjectInfo GetGraphicObjectInfo(string textureName)
    {
        AdvTextureSettingData data = FindData(textureName);
        if(data != null )
        {
            return data.GraphicObjectInfo;
        }
        // Unknown labels are logged and return null, so callers must handle null.
        Debug.LogError("Texture Setting GetGraphicObjectInfo : "+textureName+"は存在しない");
        return null;
    }

    private AdvTextureSettingData FindData(string label)
    {
        AdvTextureSettingData data;
        // A null label makes TryGetValue throw ArgumentNullException.
        if (!AdvTextureSettingDataDictionary.TryGetValue(label, out data))
        {
            return null;
        }
        return data;
    }

    /// <summary>
    /// CSVをパースする
    /// </summary>
    private void ParseGrid(AdvGrid grid)
    {
        foreach (var row in grid.Rows)
        {
            //行番号がデータ先頭よりも小さかったらやり直し
            //最初は見出しなのでやり直しを行う
            if (row.RowIndex < grid.DataTopRow)
            {
                continue;
            }
            //行データが空だったらやり直し
            if (row.IsEmpty)
            {
                continue;
            }

            //データをパース
            ParseGridRow(row);
        }
    }

    /// <summary>
    /// AdvGridRowからデータをパースする
    /// </summary>
    /// <param name="row"></param>
    private void ParseGridRow(AdvGridRow row)
    {

        //データを生成する
        var data = new AdvTextureSettingData();
        data.Init(row);
        // The first row with a given label wins; later duplicates are logged and dropped.
        if (!AdvTextureSettingDataDictionary.ContainsKey(data.Label))
        {
            Add(data);
        }
        else
        {
            Debug.LogError("TextureSettingData: Key" + data.Label + "はすでに登録されている");
        }
    }

    /// <summary>
    /// Keeps the dictionary and the list in step; list order follows row order and sets the order
    /// in which CoInit waits.
    /// </summary>
    private void Add(AdvTextureSettingData data)
    {
        if (AdvTextureSettingDataDictionary.ContainsKey(data.Label))
        {
            Debug.LogError("AdvTextureSettingData:Key" + data.Label + "はすでに登録されている");
            return;
        }

        AdvTextureSettingDataDictionary.Add(data.Label, data);
        AdvTextureSettingDataList.Add(data);
    }

    /// **********************************************************
    /// データのロード
    /// **********************************************************

    /// <summary>
    /// CSVを読み込む
    /// </summary>
    /// <param name="filePathList"></param>
    public virtual IEnumerator CoLoadCsvFiles(List<string> filePathList)
    {
        // This version clears grids and entries first, so a reload discards the previous settings
        // until CoInit runs again.
        m_IsLoadEnd = false;
        Clear();

        // All loads start before any wait; grids are added in list order and failed files are
        // skipped without a log.
        List<FileWork> fileList = new List<FileWork>();
        foreach (string filePath in filePathList)
        {
            bool useLocal = DebugManager.UseLocalData();
            FileWork file = null;
            if (!useLocal)
            {
                // Remote CSVs use their directory as the bundle name, unlike the textures
                // themselves, which each get their own bundle.
                string assetBundleName = Path.GetDirectoryName(filePath);
                string fileName = Path.GetFileNameWithoutExtension(filePath);

                // A path with no directory part gives an empty bundle name, since GetDirectoryName
                // then returns an empty string.
                if (assetBundleName.Length > 0 && assetBundleName[0] == '/')
                {
                    assetBundleName = assetBundleName.Substring(1);
                }
                file = FileManager.Load(assetBundleName, fileName, AssetFileType.Csv, AssetFileStrageType.WWW, LoadPriority.Default);
            }
            else
            {
                file = FileManager.Load(filePath, AssetFileType.Csv, AssetFileStrageType.Resources, LoadPriority.Default);
            }
            fileList.Add(file);
        }

        foreach (var file in fileList)
        {
            while (!file.IsLoadEnd())
            {
                yield return null;
            }

            if (!file.IsLoadError())
            {
                m_GridList.Add(file.Csv);
            }
        }
        // Only marks the CSV loads as finished; entries exist only after CoInit has run.
        m_IsLoadEnd = true;
        yield break;
    }
}
