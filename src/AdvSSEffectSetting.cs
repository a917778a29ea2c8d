/*
 * Loads screenshot-effect prefabs described in CSV sheets and looks them up by effect label.
 * CoLoadCsvFiles fills the grid list. CoInit then creates one AdvSSEffectSettingData per data row;
 * each one starts its own prefab-loading coroutine on the AdvSystemManager singleton, and CoInit
 * yields until all registered entries report IsInited. GetPrefab, Contains and FindData read the
 * label dictionary afterwards.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Lib;

/// <summary>
/// ひとつひとつのスクリーンショット再生用設定データ
/// </summary>
public class AdvSSEffectSettingData
{
    /// <summary>
    /// エフェクトラベル
    /// </summary>
    string m_EffectLabel;

    /// <summary>
    /// プレハブ
    /// </summary>
    GameObject m_Prefab;

    /// <summary>
    /// 表示スケール
    /// </summary>
    float m_Scale;
    /// <summary>
    /// Taken from the optional Arg1 cell; when set, it replaces the file's directory as the remote
    /// bundle name.
    /// </summary>
    string m_AssetBundleName;

    bool m_IsInited = false;

    /// <summary>
    /// エフェクトラベル
    /// </summary>
    public string EffectLabel
    {
        get
        {
            return m_EffectLabel;
        }
    }

    /// <summary>
    /// プレハブ
    /// </summary>
    public GameObject Prefab
    {
        get
        {
            return m_Prefab;
        }
    }

    /// <summary>
    /// 表示スケール
    /// </summary>
    public float Scale
    {
        get
        {
            return m_Scale;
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
        // Returns at once. Unity runs the coroutine up to its first yield inside StartCoroutine,
        // so EffectLabel is already set when the manager reads it right after this call.
        AdvSingleton<AdvSystemManager>.GetInstance().StartCoroutine(CoInit(row));
    }

    private IEnumerator CoInit(AdvGridRow row)
    {
        m_IsInited = false;

        //パース
        m_EffectLabel = row.ParseCell<string>( "Label", string.Empty );
        string path = row.ParseCell<string>( "FileName", string.Empty );
        // 1 is passed as the fallback value for the Scale cell.
        m_Scale = row.ParseCell<float>( "Scale", 1 );
        m_AssetBundleName = row.ParseCell<string>("Arg1", string.Empty);

        bool useLocal = DebugManager.UseLocalData();
        FileWork file = null;
        if (!useLocal)
        {
            // Remote names are lower-cased; e.g. "Effect/Flash01.prefab" with no Arg1 gives bundle
            // "effect" and file "flash01", while Arg1 "FX" would make the bundle "fx".
            string fileName = Path.GetFileNameWithoutExtension(path).ToLower();
            string assetBundleName = Path.GetDirectoryName(path).ToLower();
            if(!string.IsNullOrEmpty(m_AssetBundleName))
            {
                assetBundleName = m_AssetBundleName.ToLower();
            }

            // Length is checked because GetDirectoryName gives an empty string for a bare file
            // name when no Arg1 is set.
            if (assetBundleName.Length > 0 && assetBundleName[0] == '/')
            {
                assetBundleName = assetBundleName.Substring(1);
            }
            file = FileManager.Load(assetBundleName, fileName, AssetFileType.Prefab, AssetFileStrageType.WWW, LoadPriority.Default);
        }
        else
        {
            file = FileManager.Load(path, AssetFileType.Prefab, AssetFileStrageType.Resources, LoadPriority.Default);
        }

        //アセット読み込みが終わるまで待機
        while (!file.IsLoadEnd())
        {
            yield return null;
        }

        // On failure Prefab stays null, and GetPrefab passes that on as null.
        if(file.IsLoadError())
        {
            Debug.LogError("AdvSSEffectSetting : " + m_EffectLabel + "の読み込みに失敗");
        }
        else
        {
            //プレハブを取得する
            m_Prefab = file.Prefab;
        }

        // Set even after a failed load, so CoInit's wait loop does not stall on a failed asset.
        m_IsInited = true;
        yield return null;
    }
}

/// <summary>
/// スクリーンショット再生用設定マネージャ
/// </summary>
public class AdvSSEffectSetting
{
    /// <summary>
    /// グリッドのリスト
    /// </summary>
    List<AdvGrid> m_GridList = new List<AdvGrid>();

    /// <summary>
    /// エフェクト設定データ
    /// </summary>
    List<AdvSSEffectSettingData> m_EffectSettingDataList = new List<AdvSSEffectSettingData>();

    /// <summary>
    /// エフェクト設定データ
    /// </summary>
    Dictionary<string, AdvSSEffectSettingData> m_EffectSettingDataDictionary = new Dictionary<string, AdvSSEffectSettingData>();

    bool m_IsLoadEnd = false;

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

    public bool IsLoadEnd
    {
        get
        {
            return m_IsLoadEnd;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <returns></returns>
    public IEnumerator CoInit()
    {
        //ディクショナリと配列をクリア
        m_EffectSettingDataList.Clear();
        m_EffectSettingDataDictionary.Clear();
        //すべてのグリッドをパース
        foreach (var grid in GridList)
        {
            ParseGrid(grid);
        }
        //init終了待ち
        foreach (AdvSSEffectSettingData setting in m_EffectSettingDataList )
        {
            // Waits only on registered entries, in list order; an object dropped for a duplicate
            // label has already started its load but is not awaited.
            while ( !setting.IsInited )
            {
                yield return null;
            }
        }
    }

    public void Clear()
    {
        // Drops the grids as well as the entries, so CoLoadCsvFiles must run again before CoInit
        // has anything to parse.
        m_GridList.Clear();
        m_EffectSettingDataList.Clear();
        m_EffectSettingDataDictionary.Clear();
    }

    /// <summary>
    /// グリッドをパースする
    /// </summary>
    /// <param name="grid"></param>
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
        var data = new AdvSSEffectSettingData();
        data.Init(row);
        // The label can be read right after Init because the coroutine has set it by then; the
        // first row with a label wins and later ones are logged.
        if (!m_EffectSettingDataDictionary.ContainsKey(data.EffectLabel))
        {
            Add(data);
        }
        else
        {
            Debug.LogError("EffectSettingDataDictionary : Key" + data.EffectLabel + "はすでに登録されている");
        }
    }

    private void Add(AdvSSEffectSettingData data)
    {
        if (m_EffectSettingDataDictionary.ContainsKey(data.EffectLabel))
        {
            Debug.LogError("EffectSettingDataDictionary : Key" + data.EffectLabel + "はすでに登録されている");
            return;
        }

        m_EffectSettingDataDictionary.Add(data.EffectLabel, data);
        m_EffectSettingDataList.Add(data);
    }

    /// <summary>
    /// Returns null both for an unknown label and for an entry whose prefab failed to load or is
    /// still loading.
    /// </summary>
    public GameObject GetPrefab(string label)
    {
        AdvSSEffectSettingData data = FindData(label);
        if(data != null)
        {
            if(data.Prefab == null)
            {
                return null;
            }
            return data.Prefab;
        }
        return null;
    }

    public bool Contains(string label)
    {
        AdvSSEffectSettingData data = FindData(label);
        if (data == null)
        {
            return false;
        }
        return true;
    }

    public AdvSSEffectSettingData FindData(string label)
    {
        AdvSSEffectSettingData data;
        // A null label makes TryGetValue throw ArgumentNullException.
        if (!m_EffectSettingDataDictionary.TryGetValue(label, out data))
        {
            return null;
        }
        return data;
    }

    /// <summary>
    /// CSVを読み込む
    /// </summary>
    /// <param name="filePathList"></param>
    public IEnumerator CoLoadCsvFiles(List<string> filePathList)
    {
        m_IsLoadEnd = false;
        Clear();

        // All loads start before the first wait, so the files download together; grids are
        // appended in list order and failed files are skipped without a log.
        List<FileWork> fileList = new List<FileWork>();
        foreach (string filePath in filePathList)
        {
            bool useLocal = DebugManager.UseLocalData();
            FileWork file = null;
            if (!useLocal)
            {
                // Remote loads use the path's directory as the bundle name and the bare file name;
                // local loads give the full path to Resources.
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
        // This only means the CSV loads finished; CoInit still has to run to build the entries.
        m_IsLoadEnd = true;
        yield break;
    }
}
