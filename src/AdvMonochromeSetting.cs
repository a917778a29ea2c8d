/*
 * Holds per-character settings read from CSV sheets, plus an animator controller set in the
 * inspector. CoLoadCsvFiles clears everything, loads each listed CSV and appends the grids that
 * loaded. Init must then run to turn the grid rows into settings keyed by character name.
 * GetMissMonochromeInfo reads tags from a displayed name, picks the lookup key from a Character
 * tag or from the name, and fills an AdvMonochromeData from the matching setting.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Lib;

/// <summary>
/// キャラ抜きの設定を保持するクラス
/// </summary>
[Serializable]
public class AdvMonochromeSetting
{
    [SerializeField]
    private RuntimeAnimatorController m_AnimatorController;
    /// <summary>
    /// Filled only by CoLoadCsvFiles; Init reads it but does not clear it.
    /// </summary>
    private List<AdvGrid> m_GridList = new List<AdvGrid>();
    private List<AdvMonochromeSettingData> m_SettingDataList = new List<AdvMonochromeSettingData>();
    /// <summary>
    /// Holds the same entries as m_SettingDataList, keyed by Name; Add keeps the two in step and
    /// the first registration of a name wins.
    /// </summary>
    private Dictionary<string, AdvMonochromeSettingData> m_Dictionary = new Dictionary<string, AdvMonochromeSettingData>();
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
    /// アニメーションコントローラー
    /// </summary>
    public RuntimeAnimatorController AnimatorController
    { 
        get
        {
            return m_AnimatorController;
        }
    }

    /// <summary>
    /// SettingDataのリスト
    /// </summary>
    private List<AdvMonochromeSettingData> SettingDataList
    {
        get
        {
            return m_SettingDataList;
        }
    }

    /// <summary>
    /// SettingDataのディクショナリ
    /// </summary>
    public Dictionary<string,AdvMonochromeSettingData> Dictionary
    {
        get
        {
            return m_Dictionary;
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
    /// リストとディクショナリをClear
    /// </summary>
    public void Clear()
    {
        // Unlike Init, this also empties the grids; each setting gets its own Clear before the
        // list is dropped.
        GridList.Clear();
        foreach(AdvMonochromeSettingData data in SettingDataList)
        {
            data.Clear();
        }
        SettingDataList.Clear();
        Dictionary.Clear();
    }

    /// <summary>
    /// CSV情報をパースする
    /// </summary>
    public void Init()
    {
        //ディクショナリと配列をクリア
        Dictionary.Clear();
        SettingDataList.Clear();
        //すべてのグリッドをパース
        foreach(AdvGrid grid in GridList)
        {
            ParseGrid(grid);
        }
    }

    private void ParseGrid(AdvGrid grid)
    {
        // The last accepted row, handed to the next row so a blank CharacterName or NameText cell
        // can fall back to it; rejected rows leave it unchanged.
        AdvMonochromeSettingData lastSetting = null;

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
            AdvMonochromeSettingData data = ParseFromGridRow(lastSetting, row);
            if (data != null)
            {
                lastSetting = data;
            }
        }
    }

    private void Add(AdvMonochromeSettingData data)
    {
        if (m_Dictionary.ContainsKey(data.Name))
        {
            Debug.LogError(data.Name + "すでに存在している");
            return;
        }

        m_Dictionary.Add(data.Name, data);
        m_SettingDataList.Add(data);
    }

    /// <summary>
    /// AdvGridRowからデータをパースする
    /// </summary>
    /// <param name="row"></param>
    private AdvMonochromeSettingData ParseFromGridRow(AdvMonochromeSettingData last, AdvGridRow row)
    {
        string characterName = row.ParseCell<string>( "CharacterName", string.Empty);
        string characterNameText = row.ParseCell<string>( "NameText", string.Empty);

        // A blank name borrows the previous accepted row's name; with no previous row the row is
        // rejected with an error.
        if (string.IsNullOrEmpty(characterName))
        {
            if (last == null)
            {
                Debug.LogError("キャラクター名が見つからない");
                return null;
            }

            characterName = last.Name;
        }

        // NameText fallback: if the name matches the previous row, that row's NameText is reused,
        // otherwise the name itself is used; e.g. a row "B" with a blank NameText after row "A"
        // gets NameText "B".
        if (string.IsNullOrEmpty(characterNameText))
        {
            if (last != null && characterName == last.Name)
            {
                characterNameText = last.NameText;
            }
            else
            {
                characterNameText = characterName;
            }
        }

        var data = new AdvMonochromeSettingData();
        data.Init(characterName, characterNameText, row);

        // Names that are already registered are logged and return null, so the caller's last-row
        // reference stays on the earlier row.
        if (!Dictionary.ContainsKey(characterName))
        {
            Add(data);
            return data;
        }
        else
        {
            Debug.LogError(data.Name + "はすでにあります");
        }

        return null;
    }

    public AdvMonochromeData GetMissMonochromeInfo(string nameText, string pattern)
    {
        bool isHide = false;

        string characterLabel = string.Empty;
        // Callback for AdvUtility.ParseTag: an Off tag marks the character hidden and a Character
        // tag supplies the lookup label; it returns true only for these two tag names.
        System.Func<string, string, bool> func = (tagName, value) =>
        {
            switch (tagName)
            {
                case "Off":
                    isHide = true;
                    return true;
                case "Character":
                    characterLabel = value;
                    return true;
            }
            return false;
        };

        // Whatever ParseTag returns replaces nameText, and the flags set by the callback are read
        // after the call.
        nameText = AdvUtility.ParseTag(nameText, func);

        return GetMissMonochromeInfoSub(nameText, characterLabel, pattern, isHide);
    }

    private AdvMonochromeData GetMissMonochromeInfoSub(string nameText, string characterLabel, string playAnimation, bool isHide)
    {
        //キャララベルが存在すればそれを利用し 空もしくはnullであれば、名前を利用する
        string characterName = string.IsNullOrEmpty(characterLabel) ? nameText : characterLabel;
        // The key is the Character label when present, otherwise the parsed name text; e.g. name
        // "A" with no tag looks up "A".
        var data = new AdvMonochromeData(characterName, isHide);
        data.NameText = nameText;
        //設定が存在しないので情報を取得せずに戻る
        if (!m_Dictionary.ContainsKey(characterName))
        {
            // An unknown key still yields data that carries the name, the hide flag and the name
            // text, but no graphic info.
            return data;
        }

        // Hidden characters skip the graphic info entirely.
        if (!isHide)
        {
            AdvMonochromeSettingData settingData = FindData(characterName);
            if (settingData == null)
            {
                data.GraphicObjectInfoMissMonochrome = new AdvGraphicObjectInfoMonochrome();
            }
            else
            {
                data.GraphicObjectInfoMissMonochrome = settingData.GraphicObjectInfo;
            }
            // The display text is swapped for the setting's NameText only when the name itself was
            // the key; with a Character label the typed name is kept.
            if (string.IsNullOrEmpty(characterLabel) && !string.IsNullOrEmpty(data.NameText))
            {
                data.NameText = settingData.NameText;
            }
        }

        return data;
    }

    private AdvMonochromeSettingData FindData(string key)
    {
        AdvMonochromeSettingData data;
        if(!m_Dictionary.TryGetValue(key, out data))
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

        // Every load is started before any is awaited, so the files download together; the wait
        // loop then takes them in list order.
        List<FileWork> fileList = new List<FileWork>();
        foreach (string filePath in filePathList)
        {
            // Checked for each path: remote loads use the directory as the bundle name and the
            // bare file name, while local loads pass the whole path to Resources.
            bool useLocal = DebugManager.UseLocalData();
            FileWork file = null;
            if (!useLocal)
            {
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

            // Failed files are dropped without a log, so IsLoadEnd turns true even when some
            // sheets are missing.
            if (!file.IsLoadError())
            {
                m_GridList.Add(file.Csv);
            }
        }
        m_IsLoadEnd = true;
        yield break;
    }
}
