/*
 * Loads the home-screen motion transition tables from six CSV files into AnimTransData objects and
 * hands them to a MonoAnimControl component that Entry adds to each unit. CoInit must finish
 * before Entry, because Entry only passes on whatever the lists hold at that moment. Entry stores
 * the new control in one of two slots, the home-scene unit or the other preview unit. The public
 * click and state methods forward to the control in the matching slot. One instance is shared
 * through GetInstance, and Awake removes duplicate components of this type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// ホーム画面でユニットのモデルをタッチしたときに再生するモーションの遷移データ管理用のマネージャークラス
/// </summary>
public class MonoAnimControlManager : MonoBehaviour
{
    /// <summary>
    /// Shared instance. Awake sets it through CheckInstance, or GetInstance sets it lazily with a
    /// scene search.
    /// </summary>
    private static MonoAnimControlManager m_Instance;

    /// <summary>
    /// Idle motion. CoInit replaces this inspector value with a new object and fills it from the
    /// base CSV, so the inspector contents are lost after loading.
    /// </summary>
    [Header("待機モーション")]
    [SerializeField]
    private AnimTransData m_BaseAnimTransData;
    [Header("確認用オーディション Win Lose")]
    [SerializeField]
    private AnimTransData m_AuditionWinAnimTransData;
    [SerializeField]
    private AnimTransData m_AuditionLoseAnimTransData;

    private List<AnimTransData> m_AnimTransDataList = new List<AnimTransData>();

    #region //インターバルで再生する関しての項目
    /// <summary>
    /// Exposed through IntervalNum. The Range attribute only limits inspector input; nothing here
    /// checks the value at runtime.
    /// </summary>
    [Header("合間に待機モーションを何回再生するか")]
    [Range(0, 100)]
    [SerializeField]
    private int m_IntervalNum = 3;
      
    #endregion

    #region //放置モーションに関しての項目
    /// <summary>
    /// Exposed through MaxMotionLoopCount. As with the interval count, the 0 to 100 range applies
    /// only in the inspector.
    /// </summary>
    [SerializeField]
    [Header("放置モーションの最大ループ数")]
    [Range(0, 100)]
    private int m_MaxMotionLoopCount = 5;
    
    #endregion

    #region //着替えシーンで着替えるボタンを押したときに再生するモーションに関しての項目
    /// <summary>
    /// Filled from CostumePath by CoCreateList and passed unchanged to every control that Entry
    /// creates.
    /// </summary>
    [SerializeField]
    [Header("着替えシーンで着替えるボタンを押したときに待機モーションを変更する")]
    private List<AnimTransData> m_CostumeAnimTransDataList = new List<AnimTransData>();
    #endregion

    #region //モノクロのプレビューをタッチしたときに再生するモーションに関しての項目
    /// <summary>
    /// Filled from TouchPath. Entry gives home-scene units a copy of the whole list and gives other
    /// units a filtered copy.
    /// </summary>
    [Header("モノクロをタッチしたとき再生するモーション")]
    [SerializeField]
    private List<AnimTransData> m_TouchUnitAnimTransDataList = new List<AnimTransData>();
    #endregion
    
    #region //放置したときに再生する項目
    private List<AnimTransData> m_LeavingAnimTransDataList = new List<AnimTransData>();
    /// <summary>
    /// Filled from NormalLeavingPath and passed to each control in Entry.
    /// </summary>
    [SerializeField]
    [Header("放置したとき再生するモーション")]
    private List<AnimTransData> m_NormalLeavingAnimTransDataList = new List<AnimTransData>();
    /// <summary>
    /// Filled from LimitLeavingPath and passed to each control in Entry.
    /// </summary>
    [SerializeField]
    private List<AnimTransData> m_LimitLeavingAnimTransDataList = new List<AnimTransData>();
    #endregion

    #region //専用モーション置き換えに関すること
    /// <summary>
    /// The only list CoInit neither clears nor loads from CSV. It keeps its inspector contents and
    /// is passed to controls as-is.
    /// </summary>
    [SerializeField]
    [Header("専用モーション置き換え用")]
    private List<AnimTransData> m_SubstituteAnimTransDataList = new List<AnimTransData>();
    #endregion

    #region //ランキング画面でプレビューしたときの項目
    /// <summary>
    /// Filled from NotPlayPreviewPath. Entry reads it only to drop matching touch motions for units
    /// outside the home scene.
    /// </summary>
    [SerializeField]
    [Header("ランキングのプレビューで再生しないモーション")]
    private List<AnimTransData> m_NotPlayPreviewAnimTransDataList = new List<AnimTransData>();
    #endregion

    /// <summary>
    /// Slot for the unit registered with isHomeScene true. Most forwarding methods act on this
    /// slot, and each new home-scene Entry replaces it.
    /// </summary>
    private HomeScene_Model m_HomeSceneMainModel = new HomeScene_Model();
    /// <summary>
    /// Slot for the unit registered with isHomeScene false. Only ChangePlayStateForSubstitute and
    /// OnClick_Unit_AuditionRanking read it.
    /// </summary>
    private HomeScene_Model m_HomeSceneSubModel = new HomeScene_Model();

    #region //遷移データを格納したCsvのファイルパス
    /// <summary>
    /// CoCreateList compares these exact strings against the path it receives to pick the target
    /// list. A constant must therefore be passed through unchanged, including its letter case, or
    /// the loaded rows are discarded.
    /// </summary>
    private static readonly string BasePath = "home/motion_trans_data/HomeScene_BaseMotionTransDataList.csv";
    private static readonly string CostumePath = "home/motion_trans_data/HomeScene_CostumeMotionTransDataList.csv";
    private static readonly string TouchPath = "home/motion_trans_data/HomeScene_TouchMotionTransDataList.csv";
    private static readonly string NormalLeavingPath = "home/motion_trans_data/HomeScene_NormalLeavingMotionTransDataList.csv";
    private static readonly string LimitLeavingPath = "home/motion_trans_data/HomeScene_LimitLeavingMotionTransDataList.csv";
    private static readonly string NotPlayPreviewPath = "home/motion_trans_data/HomeScene_NotPlayPreviewMotionTransDataList.csv";
    #endregion

    #region//シングルトンパターン
    /// <summary>
    /// Returns the cached instance, or searches the loaded scene for one the first time. When no
    /// instance exists it logs, pauses the editor through Debug.Break and returns null, so callers
    /// still receive null.
    /// </summary>
    public static MonoAnimControlManager GetInstance()
    {
        if (m_Instance == null)
        {
            // FindObjectOfType only finds active objects, so a manager on an inactive object is
            // not found here.
            m_Instance = (MonoAnimControlManager)FindObjectOfType(typeof(MonoAnimControlManager));

            if (m_Instance == null)
            {

                Debug.Log(typeof(MonoAnimControlManager) + "存在しない");
                Debug.Break();
            }
        }


        return m_Instance;
    }
    /// <summary>
    /// Registers this component as the shared instance when none is set. It returns true when this
    /// component is, or already was, the registered instance.
    /// </summary>
    bool CheckInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = this;
            return true;
        }
        else if (this == m_Instance)
        {
            return true;
        }   

        // Removes only this duplicate component, not its GameObject, so other components on that
        // object keep running.
        Destroy(this);  
return false;
    }
    /// <summary>
    /// The return value of CheckInstance is ignored here. Its only effect is registering the
    /// instance or destroying the duplicate.
    /// </summary>
    void Awake()
    {
        CheckInstance();
    }
    #endregion

    /// <summary>
    /// インターバルで再生するモーション数
    /// </summary>
    public int IntervalNum
    {
        get { return m_IntervalNum; }
    }
    /// <summary>
    /// 放置モーションを再生する最大数
    /// </summary>
    public int MaxMotionLoopCount
    {
        get { return m_MaxMotionLoopCount; }
    }

    /// <summary>
    /// Gives access to the current base object. After CoInit runs again, a reference obtained
    /// earlier still points at the old object, because CoInit assigns a new instance.
    /// </summary>
    public AnimTransData BaseAnimData
    {
        get { return m_BaseAnimTransData; }
    }
    /// <summary>
    /// csvの情報を元に遷移管理に使用するデータのリストを生成する
    /// </summary>
    /// <returns></returns>
    public IEnumerator CoInit()
    {
        #region //使用するリストをクリア
        // A new object is needed because the base CSV rows write into it directly. Reusing the old
        // object would keep its parameter entries, since m_ParamDataList is only ever appended to.
        m_BaseAnimTransData = null;
        m_BaseAnimTransData = new AnimTransData();
        // The lists filled from the CSV files are emptied before loading, so calling this again
        // rebuilds them rather than appending duplicate rows.
        m_CostumeAnimTransDataList.Clear();
        m_TouchUnitAnimTransDataList.Clear();
        m_LeavingAnimTransDataList.Clear();
        m_NormalLeavingAnimTransDataList.Clear();
        m_LimitLeavingAnimTransDataList.Clear();
        m_NotPlayPreviewAnimTransDataList.Clear();
        #endregion

        #region //csvデータからリストを生成
        // The files load one after another. Each StartCoroutine finishes before the next begins,
        // so the lists are complete when CoInit ends.
        yield return StartCoroutine(CoCoLoadAnimTransData(BasePath));
        yield return StartCoroutine(CoCoLoadAnimTransData(CostumePath));
        yield return StartCoroutine(CoCoLoadAnimTransData(TouchPath));
        yield return StartCoroutine(CoCoLoadAnimTransData(NormalLeavingPath));
        yield return StartCoroutine(CoCoLoadAnimTransData(LimitLeavingPath));
        yield return StartCoroutine(CoCoLoadAnimTransData(NotPlayPreviewPath));
        #endregion
    }

    /// <summary>
    /// csvのファイルから遷移データ管理クラスのリストを生成する
    /// </summary>
    /// <param name="filePath">csvのファイル名</param>
    /// <returns></returns>
    private IEnumerator CoCoLoadAnimTransData(string filePath)
    {
        // Chooses between a download for the asset bundle and a load from local Resources. Both
        // paths end in the same polling loop.
        var advUseLocalData = DebugManager.UseLocalData();
        AdvGrid grid = null;

        // The lowercased copy is used only to build the asset bundle and file names. The original
        // filePath is still passed to CoCreateList, whose comparisons are case-sensitive.
        string path = filePath.ToLower();
        Lib.FileWork file = null;
        if (advUseLocalData == false)
        {
            // サーバーならwwwでダウンロードする
            string assetBundleName = System.IO.Path.GetDirectoryName(path);
            // The directory part becomes the asset bundle name, and the file name without its .csv
            // extension becomes the asset name. For example, the base path yields the lowercase
            // name homescene_basemotiontransdatalist.
            string fileName = System.IO.Path.GetFileNameWithoutExtension(path);
            // Strips a single leading slash so the bundle name is relative.
            if (assetBundleName[0] == '/')
            {
                assetBundleName = assetBundleName.Substring(1);
            }

            // The local branch below passes the original path, extension and case included,
            // instead of the split names.
            file = Lib.FileManager.Load(
                assetBundleName,
                fileName,
                Lib.AssetFileType.Csv,
                Lib.AssetFileStrageType.WWW,
                Lib.LoadPriority.Default
            );
        }
        else
        {
            // ローカルならresources
            file = Lib.FileManager.Load(
                filePath,
                Lib.AssetFileType.Csv,
                Lib.AssetFileStrageType.Resources,
                Lib.LoadPriority.Default
            );
        }

        // Waits one frame per check until the loader reports completion, whether it succeeded or
        // failed.
        while (file.IsLoadEnd() == false)
        {
            yield return null;
        }

        // On a load error, grid stays null and nothing is built. The target list then stays empty
        // because CoInit cleared it, or the base data keeps its fresh defaults.
        if (file.IsLoadError() == false)
        {
            grid = file.Csv;
        }
         
        if (grid != null)
        {
            // Passes the unmodified filePath so the equality checks in CoCreateList can match the
            // path constants.
            yield return StartCoroutine(CoCreateList(filePath,grid));
        }
       
        yield return null;
    }

    private IEnumerator CoCreateList(string path, AdvGrid grid)
    {
        #region //待機モーションの動作設定リストを作成する
        // Only one block below runs for a given path, because each one tests equality against a
        // different constant. A path matching none of them produces no data.
        if (path == BasePath)
        {
            foreach (AdvGridRow row in grid.Rows)
            {
                // データ以前は無視する
                if (row.RowIndex < grid.DataTopRow)
                {
                    continue;
                }

                //Empty行は無視する
                if (row.IsEmpty)
                {
                    continue;
                }
                // All base rows write into the same object. With several data rows, the last row's
                // scalar fields win, while the parameter entries from every row accumulate in
                // m_ParamDataList.
                m_BaseAnimTransData.m_MotionType = row.ParseCell<AnimTransData.MotionType>("Arg1", AnimTransData.MotionType.Default);
                m_BaseAnimTransData.m_StartStateName = row.ParseCell<string>("Arg2", string.Empty);
                m_BaseAnimTransData.m_LoopStateName = row.ParseCell<string>("Arg3", string.Empty);
                m_BaseAnimTransData.m_EndStateName = row.ParseCell<string>("Arg4", string.Empty);
                // The fallback here is 0, not the field initializer of 1, so a blank loop count in
                // the CSV becomes 0.
                m_BaseAnimTransData.m_LoopNum = row.ParseCell<int>("Arg5", 0);
                m_BaseAnimTransData.m_StartTime_Hour = row.ParseCell<int>("Arg6", 0);
                m_BaseAnimTransData.m_StartTime_Minute= row.ParseCell<int>("Arg7", 0);
                m_BaseAnimTransData.m_ElapsedTime_Hour = row.ParseCell<int>("Arg8", 0);
                m_BaseAnimTransData.m_ElapsedTime_Minute = row.ParseCell<int>("Arg9", 0);
                // Each row yields at most two parameter entries: one from columns Arg10 to Arg12
                // and one from Arg13 to Arg15. Each entry is created only when its name column is
                // non-empty.
                var boolData = new AnimTransData.AnimParamData();
                var triggerData = new AnimTransData.AnimParamData();

                // The Arg11 name decides whether the first entry exists. Its type comes from
                // Arg10, defaulting to Bool, and the bool value comes from Arg12.
                if (!string.IsNullOrEmpty(row.ParseCell<string>("Arg11", string.Empty)))
                {
                    boolData.m_ParamType = row.ParseCell<AnimTransData.AnimParamData.ParamType>("Arg10", AnimTransData.AnimParamData.ParamType.Bool);
                    boolData.m_ParamName = row.ParseCell<string>("Arg11",string.Empty);
                    boolData.m_InvocatingValue = row.ParseCell<bool>("Arg12", false);
                    m_BaseAnimTransData.m_ParamDataList.Add(boolData);
                }
                // The assignment inside the condition stores the Arg14 name before the test. The
                // body then reads it again, so the result is the same, and the type defaults to
                // Trigger when Arg13 is blank.
                if (!string.IsNullOrEmpty(triggerData.m_ParamName = row.ParseCell<string>("Arg14", string.Empty)))
                {
                    triggerData.m_ParamType = row.ParseCell<AnimTransData.AnimParamData.ParamType>("Arg13", AnimTransData.AnimParamData.ParamType.Trigger);
                    triggerData.m_ParamName = row.ParseCell<string>("Arg14",string.Empty);
                    triggerData.m_InvocatingValue = row.ParseCell<bool>("Arg15", false);
                    m_BaseAnimTransData.m_ParamDataList.Add(triggerData);
                }
                // Yields after each data row, so parsing a table takes one frame per data row.
                // Skipped rows do not consume a frame.
                yield return null;
            }
        }
        #endregion

        #region //着替えモーションの動作設定リストを作成する
        // Same column layout as the base table, but each data row becomes its own AnimTransData
        // appended to the costume list.
        if (path == CostumePath)
        {
            foreach (AdvGridRow row in grid.Rows)
            {
                // データ以前は無視する
                if (row.RowIndex < grid.DataTopRow)
                {
                    continue;
                }

                //Empty行は無視する
                if (row.IsEmpty)
                {
                    continue;
                }
                AnimTransData data = new AnimTransData();
                data.m_MotionType = row.ParseCell<AnimTransData.MotionType>("Arg1", AnimTransData.MotionType.Default);
                data.m_StartStateName = row.ParseCell<string>("Arg2", string.Empty);
                data.m_LoopStateName = row.ParseCell<string>("Arg3", string.Empty);
                data.m_EndStateName = row.ParseCell<string>("Arg4", string.Empty);
                data.m_LoopNum = row.ParseCell<int>("Arg5", 0);
                data.m_StartTime_Hour = row.ParseCell<int>("Arg6", 0);
                data.m_StartTime_Minute = row.ParseCell<int>("Arg7", 0);
                data.m_ElapsedTime_Hour = row.ParseCell<int>("Arg8", 0);
                data.m_ElapsedTime_Minute = row.ParseCell<int>("Arg9", 0);
                var boolData = new AnimTransData.AnimParamData();
                var triggerData = new AnimTransData.AnimParamData();
                if (!string.IsNullOrEmpty(row.ParseCell<string>("Arg11", string.Empty)))
                {
                    boolData.m_ParamType = row.ParseCell<AnimTransData.AnimParamData.ParamType>("Arg10", AnimTransData.AnimParamData.ParamType.Bool);
                    boolData.m_ParamName = row.ParseCell<string>("Arg11", string.Empty);
                    boolData.m_InvocatingValue = row.ParseCell<bool>("Arg12", false);
                    data.m_ParamDataList.Add(boolData);
                }
                if (!string.IsNullOrEmpty(triggerData.m_ParamName = row.ParseCell<string>("Arg14", string.Empty)))
                {
                    triggerData.m_ParamType = row.ParseCell<AnimTransData.AnimParamData.ParamType>("Arg13", AnimTransData.AnimParamData.ParamType.Trigger);
                    triggerData.m_ParamName = row.ParseCell<string>("Arg14", string.Empty);
                    triggerData.m_InvocatingValue = row.ParseCell<bool>("Arg15", false);
                    data.m_ParamDataList.Add(triggerData);
                }
                // The order of rows in the CSV is kept in the list.
                m_CostumeAnimTransDataList.Add(data);
                yield return null;
            }
        }
        #endregion

        #region //モノクロのプレビューをタッチしたときに各のモーションの動作設定リストを作成する
        // Touch table: one entry per data row, in file order, later filtered by Entry for non-home
        // units.
        if (path == TouchPath)
        {
            foreach (AdvGridRow row in grid.Rows)
            {
                // データ以前は無視する
                if (row.RowIndex < grid.DataTopRow)
                {
                    continue;
                }

                //Empty行は無視する
                if (row.IsEmpty)
                {
                    continue;
                }
                AnimTransData data = new AnimTransData();
                data.m_MotionType = row.ParseCell<AnimTransData.MotionType>("Arg1", AnimTransData.MotionType.Default);
                data.m_StartStateName = row.ParseCell<string>("Arg2", string.Empty);
                data.m_LoopStateName = row.ParseCell<string>("Arg3", string.Empty);
                data.m_EndStateName = row.ParseCell<string>("Arg4", string.Empty);
                data.m_LoopNum = row.ParseCell<int>("Arg5", 0);
                data.m_StartTime_Hour = row.ParseCell<int>("Arg6", 0);
                data.m_StartTime_Minute = row.ParseCell<int>("Arg7", 0);
                data.m_ElapsedTime_Hour = row.ParseCell<int>("Arg8", 0);
                data.m_ElapsedTime_Minute = row.ParseCell<int>("Arg9", 0);
                var boolData = new AnimTransData.AnimParamData();
                var triggerData = new AnimTransData.AnimParamData();
                if (!string.IsNullOrEmpty(row.ParseCell<string>("Arg11", string.Empty)))
                {
                    boolData.m_ParamType = row.ParseCell<AnimTransData.AnimParamData.ParamType>("Arg10", AnimTransData.AnimParamData.ParamType.Bool);
                    boolData.m_ParamName = row.ParseCell<string>("Arg11", string.Empty);
                    boolData.m_InvocatingValue = row.ParseCell<bool>("Arg12", false);
                    data.m_ParamDataList.Add(boolData);
                }
                if (!string.IsNullOrEmpty(triggerData.m_ParamName = row.ParseCell<string>("Arg14", string.Empty)))
                {
                    triggerData.m_ParamType = row.ParseCell<AnimTransData.AnimParamData.ParamType>("Arg13", AnimTransData.AnimParamData.ParamType.Trigger);
                    triggerData.m_ParamName = row.ParseCell<string>("Arg14", string.Empty);
                    triggerData.m_InvocatingValue = row.ParseCell<bool>("Arg15", false);
                    data.m_ParamDataList.Add(triggerData);
                }
                m_TouchUnitAnimTransDataList.Add(data);
                yield return null;
            }
        }
        #endregion

        #region //放置して、一定時間経過したら再生するモーションの動作設定リストを作成する
        // Idle-after-inactivity table with the same column layout, appended to the normal leaving
        // list.
        if (path == NormalLeavingPath)
        {
            foreach (AdvGridRow row in grid.Rows)
            {
                // データ以前は無視する
                if (row.RowIndex < grid.DataTopRow)
                {
                    continue;
                }

                //Empty行は無視する
                if (row.IsEmpty)
                {
                    continue;
                }
                AnimTransData data = new AnimTransData();
                data.m_MotionType = row.ParseCell<AnimTransData.MotionType>("Arg1", AnimTransData.MotionType.Default);
                data.m_StartStateName = row.ParseCell<string>("Arg2", string.Empty);
                data.m_LoopStateName = row.ParseCell<string>("Arg3", string.Empty);
                data.m_EndStateName = row.ParseCell<string>("Arg4", string.Empty);
                data.m_LoopNum = row.ParseCell<int>("Arg5", 0);
                data.m_StartTime_Hour = row.ParseCell<int>("Arg6", 0);
                data.m_StartTime_Minute = row.ParseCell<int>("Arg7", 0);
                data.m_ElapsedTime_Hour = row.ParseCell<int>("Arg8", 0);
                data.m_ElapsedTime_Minute = row.ParseCell<int>("Arg9", 0);
                var boolData = new AnimTransData.AnimParamData();
                var triggerData = new AnimTransData.AnimParamData();
                if (!string.IsNullOrEmpty(row.ParseCell<string>("Arg11", string.Empty)))
                {
                    boolData.m_ParamType = row.ParseCell<AnimTransData.AnimParamData.ParamType>("Arg10", AnimTransData.AnimParamData.ParamType.Bool);
                    boolData.m_ParamName = row.ParseCell<string>("Arg11", string.Empty);
                    boolData.m_InvocatingValue = row.ParseCell<bool>("Arg12", false);
                    data.m_ParamDataList.Add(boolData);
                }
                if (!string.IsNullOrEmpty(triggerData.m_ParamName = row.ParseCell<string>("Arg14", string.Empty)))
                {
                    triggerData.m_ParamType = row.ParseCell<AnimTransData.AnimParamData.ParamType>("Arg13", AnimTransData.AnimParamData.ParamType.Trigger);
                    triggerData.m_ParamName = row.ParseCell<string>("Arg14", string.Empty);
                    triggerData.m_InvocatingValue = row.ParseCell<bool>("Arg15", false);
                    data.m_ParamDataList.Add(triggerData);
                }
                m_NormalLeavingAnimTransDataList.Add(data);
                yield return null;
            }
        }
        #endregion

        #region //放置して、一定の時間経過したら再生するモーションに関する動作設定リストを作成する
        // Timed idle table. For these rows, Arg6 to Arg9 hold the start time and duration that
        // GetDateTimeZoneData turns into a schedule.
        if (path == LimitLeavingPath)
        {
            foreach (AdvGridRow row in grid.Rows)
            {
                // データ以前は無視する
                if (row.RowIndex < grid.DataTopRow)
                {
                    continue;
                }

                //Empty行は無視する
                if (row.IsEmpty)
                {
                    continue;
                }
                AnimTransData data = new AnimTransData();
                data.m_MotionType = row.ParseCell<AnimTransData.MotionType>("Arg1", AnimTransData.MotionType.Default);
                data.m_StartStateName = row.ParseCell<string>("Arg2", string.Empty);
                data.m_LoopStateName = row.ParseCell<string>("Arg3", string.Empty);
                data.m_EndStateName = row.ParseCell<string>("Arg4", string.Empty);
                data.m_LoopNum = row.ParseCell<int>("Arg5", 0);
                data.m_StartTime_Hour = row.ParseCell<int>("Arg6", 0);
                
                data.m_StartTime_Minute = row.ParseCell<int>("Arg7", 0);
                data.m_ElapsedTime_Hour = row.ParseCell<int>("Arg8", 0);
                data.m_ElapsedTime_Minute = row.ParseCell<int>("Arg9", 0);
                AnimTransData.AnimParamData boolData = new AnimTransData.AnimParamData();
                AnimTransData.AnimParamData triggerData = new AnimTransData.AnimParamData();
                if (!string.IsNullOrEmpty(row.ParseCell<string>("Arg11", string.Empty)))
                {
                    boolData.m_ParamType = row.ParseCell<AnimTransData.AnimParamData.ParamType>("Arg10", AnimTransData.AnimParamData.ParamType.Bool);
                    boolData.m_ParamName = row.ParseCell<string>("Arg11", string.Empty);
                    boolData.m_InvocatingValue = row.ParseCell<bool>("Arg12", false);
                    data.m_ParamDataList.Add(boolData);
                }
                if (!string.IsNullOrEmpty(triggerData.m_ParamName = row.ParseCell<string>("Arg14", string.Empty)))
                {
                    triggerData.m_ParamType = row.ParseCell<AnimTransData.AnimParamData.ParamType>("Arg13", AnimTransData.AnimParamData.ParamType.Trigger);
                    triggerData.m_ParamName = row.ParseCell<string>("Arg14", string.Empty);
                    triggerData.m_InvocatingValue = row.ParseCell<bool>("Arg15", false);
                    data.m_ParamDataList.Add(triggerData);
                }
                m_LimitLeavingAnimTransDataList.Add(data);
                yield return null;
            }
        }
        #endregion

        #region //ランキング画面でプレビューしたときに再生しないモーションに関して動作設定リストを作成する
        // Exclusion table. Only the start and loop state names of these rows are compared in
        // Entry; the other columns are parsed but not read there.
        if (path == NotPlayPreviewPath)
        {
            foreach (AdvGridRow row in grid.Rows)
            {
                // データ以前は無視する
                if (row.RowIndex < grid.DataTopRow)
                {
                    continue;
                }

                //Empty行は無視する
                if (row.IsEmpty)
                {
                    continue;
                }
                AnimTransData data = new AnimTransData();
                data.m_MotionType = row.ParseCell<AnimTransData.MotionType>("Arg1", AnimTransData.MotionType.Default);
                data.m_StartStateName = row.ParseCell<string>("Arg2", string.Empty);
                data.m_LoopStateName = row.ParseCell<string>("Arg3", string.Empty);
                data.m_EndStateName = row.ParseCell<string>("Arg4", string.Empty);
                data.m_LoopNum = row.ParseCell<int>("Arg5", 0);
                data.m_StartTime_Hour = row.ParseCell<int>("Arg6", 0);
                data.m_StartTime_Minute = row.ParseCell<int>("Arg7", 0);
                data.m_ElapsedTime_Hour = row.ParseCell<int>("Arg8", 0);
                data.m_ElapsedTime_Minute = row.ParseCell<int>("Arg9", 0);
                var boolData = new AnimTransData.AnimParamData();
                var triggerData = new AnimTransData.AnimParamData();
                if (!string.IsNullOrEmpty(row.ParseCell<string>("Arg11", string.Empty)))
                {
                    boolData.m_ParamType = row.ParseCell<AnimTransData.AnimParamData.ParamType>("Arg10", AnimTransData.AnimParamData.ParamType.Bool);
                    boolData.m_ParamName = row.ParseCell<string>("Arg11", string.Empty);
                    boolData.m_InvocatingValue = row.ParseCell<bool>("Arg12", false);
                    data.m_ParamDataList.Add(boolData);
                }
                if (!string.IsNullOrEmpty(triggerData.m_ParamName = row.ParseCell<string>("Arg14", string.Empty)))
                {
                    triggerData.m_ParamType = row.ParseCell<AnimTransData.AnimParamData.ParamType>("Arg13", AnimTransData.AnimParamData.ParamType.Trigger);
                    triggerData.m_ParamName = row.ParseCell<string>("Arg14", string.Empty);
                    triggerData.m_InvocatingValue = row.ParseCell<bool>("Arg15", false);
                    data.m_ParamDataList.Add(triggerData);
                }
                m_NotPlayPreviewAnimTransDataList.Add(data);
                yield return null;
            }


        }
        #endregion
        // Ends with a final frame wait even when no block matched.
        yield return null;
    }

    /// <summary>
    /// UnitのMonoAnimControlをアタッチする。
    /// </summary>
    /// <param name="unit"></param>
    /// <param name="unitModel"></param>
    /// <param name="isHomeScene"></param>
    public void Entry(GameObject unit, PlayerModelManager unitModel, bool isHomeScene)
    {
        // Home-scene units receive a copy of the full touch list. Other units receive the touch
        // entries that survive the exclusion check below. Either way the control gets its own list
        // object.
        var touchAnimData = new List<AnimTransData>();
        if (isHomeScene)
        {
            touchAnimData = new List<AnimTransData>(m_TouchUnitAnimTransDataList);
        }
        else
        {
            // A touch entry is dropped when any exclusion entry matches it. Both start names may
            // be non-empty and equal, or both start names may be empty while both loop names are
            // non-empty and equal. For example, a touch entry with start "" and loop "A" matches
            // an exclusion entry with start "" and loop "A". It does not match one with start "X",
            // because one start name is empty and the other is not.
            for (int i = 0; i < m_TouchUnitAnimTransDataList.Count; i++)
            {
                var isSameValue = false;

                // Scanning continues after a match, so an exclusion list containing the same names
                // twice logs the same motion twice. It still drops the entry only once.
                for (int j = 0; j < m_NotPlayPreviewAnimTransDataList.Count; j++)
                {
                    if(!string.IsNullOrEmpty(m_TouchUnitAnimTransDataList[i].m_StartStateName) && !string.IsNullOrEmpty(m_NotPlayPreviewAnimTransDataList[j].m_StartStateName))
                    {
                        if (m_TouchUnitAnimTransDataList[i].m_StartStateName != m_NotPlayPreviewAnimTransDataList[j].m_StartStateName)
                        {
                            continue;
                        }
                        Debug.Log("再生しないもの"+ m_TouchUnitAnimTransDataList[i].m_StartStateName + ":" + m_TouchUnitAnimTransDataList[i].m_LoopStateName);
                        isSameValue = true;
                    }else if(string.IsNullOrEmpty(m_TouchUnitAnimTransDataList[i].m_StartStateName) && string.IsNullOrEmpty(m_NotPlayPreviewAnimTransDataList[j].m_StartStateName))
                    {
                        // When both start names are empty, the loop names decide the match. If
                        // either loop name is empty, the entry is not matched by this exclusion
                        // entry.
                        if (!string.IsNullOrEmpty(m_TouchUnitAnimTransDataList[i].m_LoopStateName) && !string.IsNullOrEmpty(m_NotPlayPreviewAnimTransDataList[j].m_LoopStateName))
                        {
                            if (m_TouchUnitAnimTransDataList[i].m_LoopStateName != m_NotPlayPreviewAnimTransDataList[j].m_LoopStateName)
                            {
                                continue;
                            }
                            Debug.Log("再生しないもの" + m_TouchUnitAnimTransDataList[i].m_StartStateName + ":" + m_TouchUnitAnimTransDataList[i].m_LoopStateName);
                            isSameValue = true;
                        }
                        else
                        {
                            continue;    
                        }
                    }
                    else
                    {
                        continue;
                    }
                    
                }
                // Entries that no exclusion row matched are appended in their original order.
                if (!isSameValue)
                {
                    touchAnimData.Add(m_TouchUnitAnimTransDataList[i]); 
                }
            }
        }

        

        // Each call adds another component, so calling Entry twice on the same unit leaves two
        // MonoAnimControl components on it.
        MonoAnimControl control = unit.AddComponent<MonoAnimControl>();
        // The base object and the costume, leaving and substitute lists are passed as the
        // manager's own instances. Only the touch list is a per-call copy.
        control.Init(unit, unitModel, isHomeScene,
            m_BaseAnimTransData, m_CostumeAnimTransDataList, touchAnimData, m_NormalLeavingAnimTransDataList, m_LimitLeavingAnimTransDataList
            , m_SubstituteAnimTransDataList);
        
        // The new control replaces whatever unit was previously stored in the chosen slot.
        if (isHomeScene)
        {
            m_HomeSceneMainModel.Init(unit, control);
        }
        else
        {
            m_HomeSceneSubModel.Init(unit, control);
        }
    }

    /// <summary>
    /// 専用モーションの再生状態を変更する
    /// </summary>
    /// <param name="type"></param>
    /// <param name="isPlay"></param>
    /// <returns></returns>
    public int ChangePlayStateForSubstitute(AnimTransData.MotionType type, bool isPlay, bool isHomeScene)
    {
        // Relies on enum order: Default through Costume come before Substitute and return -1
        // without touching any control. Substitute and every value declared after it are
        // forwarded.
        if(type < AnimTransData.MotionType.Substitute)
        {
            return -1;
        }
        // Unlike the click methods, this does not check for a registered control. Entry must
        // already have run for the chosen scene, or m_Control is null.
        if (isHomeScene)
        {
            return m_HomeSceneMainModel.m_Control.ChangePlayStateForSubstitute(type, isPlay);
        }
        else
        {
            return m_HomeSceneSubModel.m_Control.ChangePlayStateForSubstitute(type, isPlay);
        }
    }

    /// <summary>
    /// ユニットのモデルをクリックしたときの判定
    /// </summary>
    /// <param name="voiceDtataList">セリフの情報を持ったクラス</param>
    public void OnClick_Unit(List<VoiceData> voiceDtataList)
    {
        // The GameObject and component comparisons use Unity's null check, so a destroyed unit or
        // control also skips the call. Until Entry registers a home-scene unit, this does nothing.
        if (m_HomeSceneMainModel != null && m_HomeSceneMainModel.m_Model != null 
                                          && m_HomeSceneMainModel.m_Control != null)
        {
            m_HomeSceneMainModel.m_Control.OnClick_Unit(voiceDtataList);
        }
    }

    /// <summary>
    /// アイドルランキング画面でユニットのモデルがクリックされたときの判定
    /// </summary>
    /// <param name="voiceData">セリフの情報を持ったクラス</param>
    public void OnClick_Unit_AuditionRanking(VoiceData voiceData)
    {
        // Acts on the non-home slot, which only Entry with isHomeScene false fills.
        if (m_HomeSceneSubModel != null && m_HomeSceneSubModel.m_Model != null
                                          && m_HomeSceneSubModel.m_Control != null)
        {
            m_HomeSceneSubModel.m_Control.OnClick_Unit_AuditionRanking(voiceData);
        }
    }

    
    /// <summary>
    /// 着替えのアイコンをクリックしたときの判定
    /// </summary>
    public void OnClik_ChangeCostume()
    {
        // Forwards only to the home-scene unit. The other preview unit never receives costume
        // changes through this manager.
        if (m_HomeSceneMainModel != null && m_HomeSceneMainModel.m_Model != null
                                          && m_HomeSceneMainModel.m_Control != null)
        {
            m_HomeSceneMainModel.m_Control.OnClik_ChangeCostume();
        }
    }

    /// <summary>
    /// トップメニュー以外の状態に変更する
    /// </summary>
    public void ChangeToNonTopMenuState()
    {
        if (m_HomeSceneMainModel != null && m_HomeSceneMainModel.m_Model != null
                                          && m_HomeSceneMainModel.m_Control != null)
        {
            m_HomeSceneMainModel.m_Control.ChangeToNonTopMenuState();
        }
    }

    /// <summary>
    /// 上記メソッドの逆
    /// </summary>
    public void ChangeToTopMenuState()
    {
        if (m_HomeSceneMainModel != null && m_HomeSceneMainModel.m_Model != null
                                          && m_HomeSceneMainModel.m_Control != null)
        {
            m_HomeSceneMainModel.m_Control.ChangeToTopMenuState();
        }
    }

    /// <summary>
    /// ベースのモーションを再生する
    /// </summary>
    public void PlayBaseAnim()
    {
        // Like the other main-slot forwarders, this silently does nothing until a home-scene unit
        // is registered.
        if (m_HomeSceneMainModel != null && m_HomeSceneMainModel.m_Model != null
                                          && m_HomeSceneMainModel.m_Control != null)
        {
            m_HomeSceneMainModel.m_Control.PlayBaseAnim();
        }
    }

    /// <summary>
    /// 待機モーションセットアップでボタンを押したときの判定
    /// </summary>
    public void OnClick_Debug()
    {
        // The three debug forwarders below follow the same pattern and reach only the home-scene
        // unit.
        if (m_HomeSceneMainModel != null && m_HomeSceneMainModel.m_Model != null
                                          && m_HomeSceneMainModel.m_Control != null)
        {
            m_HomeSceneMainModel.m_Control.OnClick_Debug();
        }
    }
    /// <summary>
    /// 待機モーションセットアップでWinモーションのボタンを押したときの判定
    /// </summary>
    public void OnClick_DebugWinAnim()
    {
        if (m_HomeSceneMainModel != null && m_HomeSceneMainModel.m_Model != null
                                          && m_HomeSceneMainModel.m_Control != null)
        {
            m_HomeSceneMainModel.m_Control.OnClick_DebugWinAnim();
        }
    }
    /// <summary>
    /// 待機モーションセットアップでLoseモーションのボタンを押したときの判定
    /// </summary>
    public void OnClick_DebugLoseAnim()
    {
        if (m_HomeSceneMainModel != null && m_HomeSceneMainModel.m_Model != null
                                          && m_HomeSceneMainModel.m_Control != null)
        {
            m_HomeSceneMainModel.m_Control.OnClick_DebugLoseAnim();
        }
    }

    /// <summary>
    /// 遷移制御に関するクラス
    /// </summary>
    [Serializable]
    public class AnimTransData
    {
        /// <summary>
        /// いつ再生するモーションなのか判断する列挙型
        /// </summary>
        public enum MotionType
        {
            /// <summary>
            /// Declaration order matters: IsPossiblePlay and ChangePlayStateForSubstitute compare
            /// against Substitute with &lt;. A new value inserted before Substitute would change
            /// how both treat it.
            /// </summary>
            Default = 0,                    //通常
            Normal,                         //待機
            Leaving,                        //放置
            LimitLeaving,                   //放置(時限)
            Costume,                        //衣装
            Substitute,                     //専用モーション
            Substitute_Accessory,           //専用モーション アクセサリー
            Substitute_Tops,                //専用モーション 衣装
            Substitute_Bottoms,             //専用モーション インナー
            LimitSubstitute,                //専用モーション(時限)
            
        }

        #region//時限モーションに関しての項目
        
        /// <summary>
        /// Read from column Arg1 when the data comes from CSV.
        /// </summary>
        [Header("再生するモーションのタイプ（用途）")]
        [Space(10)]
        public MotionType m_MotionType;



        /// <summary>
        /// Consulted only for LimitLeaving and for Substitute or any later type. SetPossiblePlay
        /// and the schedule events from GetDateTimeZoneData change it.
        /// </summary>
        private bool m_IsPossiblePlay;
        #endregion
        [Header("再生するステート名 開始")]
        public string m_StartStateName;

        [Header("再生するステート名 ループ")]
        public string m_LoopStateName;

        [Header("再生するステート名 終了")]
        public string m_EndStateName;

        /// <summary>
        /// The Range attributes here only constrain inspector input. Values read from CSV are
        /// stored without clamping.
        /// </summary>
        [Header("タイプが時限モーションの場合")]
        [Header("開始時刻")]
        [Range(0, 23)]
        public int m_StartTime_Hour;
        [Range(0, 59)]
        public int m_StartTime_Minute;

        [Header("再生時間(最大24時間)")]
        [Range(0, 24)]
        public int m_ElapsedTime_Hour;
        [Range(0, 60)]
        public int m_ElapsedTime_Minute;

        /// <summary>
        /// A new instance starts at 1, but CSV rows with a blank Arg5 are set to 0 by CoCreateList.
        /// </summary>
        [Header("ループさせる回数")]
        public int m_LoopNum = 1;

        /// <summary>
        /// Filled from CSV with at most two entries per row. For the base data, entries from every
        /// row end up in this one list.
        /// </summary>
        [Header("遷移に必要なパラメータ情報リスト")]
        public List<AnimParamData> m_ParamDataList = new List<AnimParamData>();

        /// <summary>
        /// Replaced with a new object on every GetDateTimeZoneData call.
        /// </summary>
        private DateTimeZoneEventManagerForDevice.DateTimeZoneEventData m_Data = new DateTimeZoneEventManagerForDevice.DateTimeZoneEventData();

        public bool IsPossiblePlay
        {
            get
            {
                // Types before Substitute, other than LimitLeaving, can always play. For example,
                // Leaving returns true, while LimitLeaving and Substitute_Tops return the stored
                // flag.
                if (m_MotionType != MotionType.LimitLeaving && m_MotionType < MotionType.Substitute)
                {
                    return true;
                }

                // The flag starts false, so timed and substitute motions cannot play until
                // something sets it.
                return m_IsPossiblePlay;
            }
        }

        /// <summary>
        /// Lets callers set the flag directly, for example for substitute types, which get no
        /// schedule from GetDateTimeZoneData.
        /// </summary>
        public void SetPossiblePlay(bool value)
        {
            m_IsPossiblePlay = value;

        }
        /// <summary>
        /// 再生時刻を管理するクラスを返す
        /// </summary>
        /// <returns></returns>
        public DateTimeZoneEventManagerForDevice.DateTimeZoneEventData GetDateTimeZoneData()
        {
            // Only LimitLeaving gets a schedule. Every other type returns null, including
            // LimitSubstitute.
            if (m_MotionType != MotionType.LimitLeaving) return null;

            // Each call builds a fresh schedule. An object returned earlier keeps its listeners
            // and can still change this entry's flag.
            m_Data = new DateTimeZoneEventManagerForDevice.DateTimeZoneEventData();

            // The id is the three state names joined, followed by the type name. For example,
            // start "a", loop "b" and end "c" give "abcLimitLeaving", so two entries with
            // identical names share one id.
            m_Data.m_Id = m_StartStateName.ToString() + m_LoopStateName.ToString() + m_EndStateName + m_MotionType.ToString();
            m_Data.Init(m_StartTime_Hour, m_StartTime_Minute, m_ElapsedTime_Hour, m_ElapsedTime_Minute);

            // The start event enables playback and the end event disables it. This is how a timed
            // motion becomes playable only inside its window.
            m_Data.StartEvent.AddListener(() =>
            {
                m_IsPossiblePlay = true;
            });

            m_Data.EndEvent.AddListener(() =>
            {
                m_IsPossiblePlay = false;
            });

            return m_Data;
        }

        /// <summary>
        /// 遷移に必要なパラメータの情報を管理するクラス
        /// </summary>
        [Serializable]
        public class AnimParamData
        {
            /// <summary>
            /// パラメータの型を判定する列挙型
            /// </summary>
            public enum ParamType
            {
                /// <summary>
                /// Bool entries carry a target value in m_InvocatingValue. The CSV loader also
                /// reads a value column for Trigger entries.
                /// </summary>
                Bool = 0,
                Trigger,
            }
            [Header("パラメータの型")]
            public ParamType m_ParamType;

            [Header("パラメータの名前")]
            public string m_ParamName;

            /// <summary>
            /// Read from Arg12 for the first entry of a row and from Arg15 for the second.
            /// </summary>
            [Header("bool 型 遷移条件を満たす値")]
            public bool m_InvocatingValue;
        }

        
    }

    /// <summary>
    /// ホーム画面で登場するユニットのモデルを管理するクラス
    /// </summary>
    class HomeScene_Model
    {
        /// <summary>
        /// Filled by Init, which Entry calls. The forwarding methods test these two references to
        /// find out whether a unit is registered.
        /// </summary>
        public GameObject m_Model;
        public MonoAnimControl m_Control;


        public void Init(GameObject obj,MonoAnimControl ctrl)
        {
            m_Model = obj;
            m_Control = ctrl;
        }
    }
}
