/*
 * Builds a character from up to four separately loaded part prefabs (head, upper body, lower body
 * and accessory) and drives them as one. Init or ChangeParts stores a dictionary of part id to
 * file name and starts the CoLoad coroutine. CoLoad turns each new id into a load job, waits for
 * all jobs, and instantiates each prefab under this object in the slot that its id range selects.
 * It then passes every loaded part to ChainUtility to merge colliders. The m_Data slots are the
 * shared state: the accessors and animator methods walk them, skip empty ones, and make the same
 * call on each part so the parts move in step.
 */
using Lib;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerModelManager : MonoBehaviour
{
    #region 共通定義
    [System.Serializable]
    private class LoadData
    {
        [Tooltip("Database の ID")]
        public int m_FileId = -1;
        [Tooltip("ファイル名。デバッグ用")]
        public string m_FileName;
        [DisableAttribute]
        public GameObject m_SorcePrefab;
        [DisableAttribute]
        public GameObject m_Object;
        [DisableAttribute]
        public Animator m_Animator;
    }
    #endregion

    [SerializeField]
    private RuntimeAnimatorController m_BaseAnimatorController;    // アニメーションコントローラーとの紐づける対象

    [SerializeField]
    [Tooltip("ロード中の場合 true")]
    private bool m_LoadingFlag = false;
    public bool Loading
    {
        get
        {
            return m_LoadingFlag;
        }
    }

    [SerializeField]
    private LoadData[] m_Data = new LoadData[4];
    public int HeadId
    {
        get { return m_Data[0].m_FileId; }
    }
    public string HeadFileName
    {
        get { return m_Data[0].m_FileName; }
    }
    public int UpperId
    {
        get { return m_Data[1].m_FileId; }
    }
    public string UpperFileName
    {
        get { return m_Data[1].m_FileName; }
    }
    public int UnderId
    {
        get { return m_Data[2].m_FileId; }
    }
    public string UnderFileName
    {
        get { return m_Data[2].m_FileName; }
    }
    public int AccId
    {
        get { return m_Data[3].m_FileId; }
    }
    public string AccFileName
    {
        get { return m_Data[3].m_FileName; }
    }

    /// <summary>
    /// Returns the Animator of the first slot that has one, in slot order, so the head wins when it
    /// is loaded. Returns null when no part is loaded.
    /// </summary>
    public Animator GetTopObjectAnimator()
    {
        for (int i = 0; i < m_Data.Length; ++i)
        {
            if (m_Data[i] == null) continue;
            if (m_Data[i].m_Animator == null) continue;
            return m_Data[i].m_Animator;
        }
        return null;
    }
    /// <summary>
    /// Collects Animators in slot order and skips null slots and slots without an Animator. Before
    /// any load the list is empty.
    /// </summary>
    public List<Animator> GetAnimList()
    {
        List<Animator> animList = new List<Animator>();
        for (int i = 0; i < m_Data.Length; ++i)
        {
            if (m_Data[i] == null) continue;
            if (m_Data[i].m_Animator == null) continue;
            animList.Add(m_Data[i].m_Animator);
        }
        return animList;
    }

    /// <summary>
    /// Lists instantiated part objects in slot order. Unlike the two methods above, it reads each
    /// slot without a null check, so it relies on Init having filled the array.
    /// </summary>
    public List<GameObject> GetObjectList()
    {
        List<GameObject> objectList = new List<GameObject>();
        for(int i = 0; i < m_Data.Length; ++i)
        {
            if(m_Data[i].m_Object != null)
            {
                objectList.Add(m_Data[i].m_Object);
            }
        }
        return objectList;
    }

    public List<GameObject> GetObjectList_OtherThanAccessory()
    {
        List<GameObject> objectList = new List<GameObject>();
        for (int i = 0; i < m_Data.Length; ++i)
        {
            // The second test compares references, so it drops the accessory slot at index 3 and
            // keeps the other three. This holds because CoLoad and Init create each slot as a
            // separate LoadData.
            if (m_Data[i].m_Object != null && m_Data[i] != m_Data[3])
            {
                objectList.Add(m_Data[i].m_Object);
            }
        }
        return objectList;
    }

    /// <summary>
    /// Returns source prefabs, not instances. A slot keeps its prefab until a later load replaces
    /// it or, for the accessory, until removal clears it.
    /// </summary>
    public List<GameObject> GetPrefabList()
    {
        List<GameObject> prefabList = new List<GameObject>();
        for (int i = 0; i < m_Data.Length; ++i)
        {
            if (m_Data[i].m_SorcePrefab != null)
            {
                prefabList.Add(m_Data[i].m_SorcePrefab);
            }
        }
        return prefabList;
    }

    #region API

    /// <summary>
    /// Fills any null slots with an empty LoadData first, because CoLoad and most methods here
    /// dereference every slot. The dictionary maps part id to costume file name, and the key -1
    /// asks for accessory removal. Parts loaded through this path are never hidden.
    /// </summary>
    public void Init( Dictionary< int, string > loadData )
    {
        for( int i = 0; i < m_Data.Length; ++i )
        {
            if( m_Data[ i ] != null ) continue;
            m_Data[ i ] = new LoadData();
        }

        m_LoadingFlag = true;
        // The dictionary is stored by reference, not copied. CoLoad clears m_LoadIdList after
        // queuing its jobs, which also empties the caller's dictionary.
        m_LoadIdList = loadData;
        StartCoroutine( CoLoad(false) );
    }

    /// <summary>
    /// Makes the same request as Init but does not fill empty slots, so Init must have run first.
    /// With isHide true, the renderers of every part are disabled when the load ends.
    /// </summary>
    public void ChangeParts( Dictionary< int, string > loadData, bool isHide = false )
    {
        m_LoadingFlag = true;
        m_LoadIdList = loadData;
        StartCoroutine( CoLoad(isHide) );
    }

    #endregion    // API

    #region パーツ情報

    /// <summary>
    /// An id-to-file-name pair for the local table that CoLoad builds in local-data mode.
    /// </summary>
    [System.Serializable]
    private class CostumeData
    {
        public int m_Id;
        public string m_FileName;

        public CostumeData( int id, string fileName )
        {
            m_Id = id;
            m_FileName = fileName;
        }
    }

    [SerializeField]
    Dictionary<int, string> m_LoadIdList = new Dictionary<int, string>();

    [SerializeField]
    private List< CostumeData > m_CostumeData = new List< CostumeData >();

    /// <summary>
    /// Searches the list linearly by id. Returns the first match if an id appears twice, and null
    /// when the id is absent.
    /// </summary>
    private CostumeData GetCostume( int id )
    {
        for( int i = 0; i < m_CostumeData.Count; ++i )
        {
            if( m_CostumeData[ i ].m_Id == id )
            {
                return m_CostumeData[ i ];
            }
        }
        return null;
    }
    /// <summary>
    /// Returns an empty string instead of null for an unknown id, so callers can test for empty.
    /// </summary>
    public string Debug_GetCostumeFileName( int id )
    {
        CostumeData costumeData = GetCostume( id );
        if( costumeData == null )
        {
            return string.Empty;
        }
        return costumeData.m_FileName;
    }

    /// <summary>
    /// 読み込みジョブ
    /// </summary>
    private class LoadWork
    {
        public int m_Id;
        public string m_FileName;

        /// <summary>
        /// Holds the handle returned by FileManager.Load. CoLoad polls IsLoadEnd on it and then
        /// reads Prefab from it.
        /// </summary>
        public FileWork m_FileWork;
        /// <summary>
        /// The thousands range of the id picks the file prefix, and the file name picks the folder.
        /// For example, id 2003 with "mizugi_black" gives the folder "costume/mizugi_black/", the
        /// target "upperbody_mizugi_black" and the main asset "prefab_upperbody_mizugi_black". An
        /// id outside 1000–4999 logs an error and leaves the prefix empty, so the target becomes
        /// "_" plus the name.
        /// </summary>
        public void LoadFile( bool useAssetBundle )
        {
            // ディレクトリ抜きのフォルダ名
            string dir_name;

            // ID範囲で部位判定
            if( 1000 <= m_Id && m_Id <= 1999 )
            {
                dir_name = "head";
            }
            else if( 2000 <= m_Id && m_Id <= 2999 )
            {
                dir_name = "upperbody";
            }
            else if( 3000 <= m_Id && m_Id <= 3999 )
            {
                dir_name = "underbody";
            }
            else if (4000 <= m_Id && m_Id <= 4999)
            {
                dir_name = "accessory";
            }
            else
            {
                Debug.LogError( "Invalid Type : " + m_Id );
                dir_name = string.Empty;
            }

            // ディレクトリ
            string dir = "costume/" + m_FileName + "/";

            string targetFileName = dir_name + "_" + m_FileName;
            string mainAssetName = "prefab_" + targetFileName;

            // A bundle load takes the bundle path (folder plus target) and the main asset name
            // separately. A Resources load takes a single path built from the folder and the main
            // asset name.
            if( useAssetBundle )
            {
                // アセットバンドルから読み込み
                m_FileWork = FileManager.Load(
                    dir + targetFileName, mainAssetName, AssetFileType.Prefab,
                    AssetFileStrageType.WWW,
                    LoadPriority.Default
                );
            }
            else
            {
                // With the example above, this gives
                // "costume/mizugi_black/prefab_upperbody_mizugi_black".
                string targetAssetName = dir + mainAssetName;

                // Resources必須時のデバッグ用
                m_FileWork = FileManager.Load( targetAssetName, AssetFileType.Prefab, AssetFileStrageType.Resources, LoadPriority.Default );
            }
        }
    }

    /// <summary>
    /// Consumes m_LoadIdList, so it works only after Init or ChangeParts has filled that list.
    /// Every slot must be non-null because the duplicate check reads m_FileId on each one. The
    /// steps run in this order: queue jobs, wait, place body parts, remove the accessory if
    /// flagged, place accessories, hide, merge colliders. Because removal runs before accessory
    /// placement, a batch that changes the head and adds an accessory keeps the new accessory.
    /// </summary>
    public IEnumerator CoLoad( bool isHide = false )
    {
        // 読み込みジョブ
        List<LoadWork> workList = new List<LoadWork>();

        // アクセサリデータを削除するかどうか制御
        bool deleteAccessoryData = false;

        // Local data switches loading from asset bundles to Resources. In offline mode it also
        // lets file names come from the table below.
        bool useLocalData = DebugManager.UseLocalData();

        // The table is built only while it is empty, so it is built once and later loads reuse it.
        // Its ids follow the same ranges as the slots.
        if( useLocalData && m_CostumeData.Count == 0 )
        {
            m_CostumeData.Add( new CostumeData( 1001, "default" ) );
            m_CostumeData.Add( new CostumeData( 1002, "miko" ) );
            m_CostumeData.Add( new CostumeData( 1003, "maid" ) );
            m_CostumeData.Add( new CostumeData( 1004, "evoluta" ) );
            m_CostumeData.Add( new CostumeData( 1005, "china" ) );
            m_CostumeData.Add( new CostumeData( 1006, "mana" ) );
            m_CostumeData.Add( new CostumeData( 1007, "soccer" ) );
            m_CostumeData.Add( new CostumeData( 1008, "farmer" ) );
            m_CostumeData.Add( new CostumeData( 1009, "santa" ) );
            m_CostumeData.Add( new CostumeData( 1010, "kikuko" ) );
            m_CostumeData.Add( new CostumeData( 1011, "knd" ) );
            m_CostumeData.Add( new CostumeData( 1012, "bunny" ) );
            m_CostumeData.Add( new CostumeData( 1013, "bakery" ) );
            m_CostumeData.Add( new CostumeData( 1014, "pajama" ) );
            m_CostumeData.Add( new CostumeData( 1015, "gothic_lolita" ) );
            m_CostumeData.Add( new CostumeData( 1016, "painter" ) );
            m_CostumeData.Add( new CostumeData( 1017, "teacher" ) );
            m_CostumeData.Add( new CostumeData( 1018, "ninja" ) );
            m_CostumeData.Add( new CostumeData( 1019, "autumn_01" ) );
            m_CostumeData.Add( new CostumeData( 1020, "pumpkin_witch" ) );
            m_CostumeData.Add( new CostumeData( 1021, "winter_01" ) );
            m_CostumeData.Add( new CostumeData( 1022, "steampunk" ) );
            m_CostumeData.Add( new CostumeData( 1023, "general" ) );
            m_CostumeData.Add( new CostumeData( 1024, "white_fox" ) );
            m_CostumeData.Add( new CostumeData( 1025, "native" ) );
            m_CostumeData.Add( new CostumeData( 1026, "spaceship_crew_01" ) );
            m_CostumeData.Add( new CostumeData( 1027, "nurse_white" ) );
            m_CostumeData.Add( new CostumeData( 1028, "elementary_school" ) );

            m_CostumeData.Add( new CostumeData( 2001, "default" ) );
            m_CostumeData.Add( new CostumeData( 2002, "concert" ) );
            m_CostumeData.Add( new CostumeData( 2003, "mizugi_black" ) );
            m_CostumeData.Add( new CostumeData( 2004, "mizugi_flower" ) );
            m_CostumeData.Add( new CostumeData( 2005, "mizugi_orange" ) );
            m_CostumeData.Add( new CostumeData( 2006, "mizugi_white" ) );
            m_CostumeData.Add( new CostumeData( 2007, "race" ) );
            m_CostumeData.Add( new CostumeData( 2008, "miko" ) );
            m_CostumeData.Add( new CostumeData( 2009, "maid" ) );
            m_CostumeData.Add( new CostumeData( 2010, "evoluta" ) );
            m_CostumeData.Add( new CostumeData( 2011, "conveni" ) );
            m_CostumeData.Add( new CostumeData( 2012, "black" ) );
            m_CostumeData.Add( new CostumeData( 2013, "china" ) );
            m_CostumeData.Add( new CostumeData( 2014, "mana" ) );
            m_CostumeData.Add( new CostumeData( 2015, "soccer" ) );
            m_CostumeData.Add( new CostumeData( 2016, "farmer" ) );
            m_CostumeData.Add( new CostumeData( 2017, "white" ) );
            m_CostumeData.Add( new CostumeData( 2018, "santa" ) );
            m_CostumeData.Add( new CostumeData( 2019, "kikuko" ) );
            m_CostumeData.Add( new CostumeData( 2020, "knd" ) );
            m_CostumeData.Add( new CostumeData( 2021, "bunny" ) );
            m_CostumeData.Add( new CostumeData( 2022, "jersey" ) );
            m_CostumeData.Add( new CostumeData( 2023, "mountain" ) );
            m_CostumeData.Add( new CostumeData( 2024, "bakery" ) );
            m_CostumeData.Add( new CostumeData( 2025, "pajama" ) );
            m_CostumeData.Add( new CostumeData( 2026, "summer_01" ) );
            m_CostumeData.Add( new CostumeData( 2027, "gothic_lolita" ) );
            m_CostumeData.Add( new CostumeData( 2028, "painter" ) );
            m_CostumeData.Add( new CostumeData( 2029, "teacher" ) );
            m_CostumeData.Add( new CostumeData( 2030, "sailor" ) );
            m_CostumeData.Add( new CostumeData( 2031, "ninja" ) );
            m_CostumeData.Add( new CostumeData( 2032, "autumn_01" ) );
            m_CostumeData.Add( new CostumeData( 2033, "pumpkin_witch" ) );
            m_CostumeData.Add( new CostumeData( 2034, "spring_01" ) );
            m_CostumeData.Add( new CostumeData( 2035, "winter_01" ) );
            m_CostumeData.Add( new CostumeData( 2036, "steampunk" ) );
            m_CostumeData.Add( new CostumeData( 2037, "general" ) );
            m_CostumeData.Add( new CostumeData( 2038, "white_fox" ) );
            m_CostumeData.Add( new CostumeData( 2039, "native" ) );
            m_CostumeData.Add( new CostumeData( 2040, "spaceship_crew_01" ) );
            m_CostumeData.Add( new CostumeData( 2041, "nurse_white" ) );
            m_CostumeData.Add( new CostumeData( 2042, "elementary_school" ) );

            m_CostumeData.Add( new CostumeData( 3001, "default" ) );
            m_CostumeData.Add( new CostumeData( 3002, "concert" ) );
            m_CostumeData.Add( new CostumeData( 3003, "mizugi_black" ) );
            m_CostumeData.Add( new CostumeData( 3004, "mizugi_flower" ) );
            m_CostumeData.Add( new CostumeData( 3005, "mizugi_orange" ) );
            m_CostumeData.Add( new CostumeData( 3006, "mizugi_white" ) );
            m_CostumeData.Add( new CostumeData( 3007, "race" ) );
            m_CostumeData.Add( new CostumeData( 3008, "miko" ) );
            m_CostumeData.Add( new CostumeData( 3009, "maid" ) );
            m_CostumeData.Add( new CostumeData( 3010, "evoluta" ) );
            m_CostumeData.Add( new CostumeData( 3011, "conveni" ) );
            m_CostumeData.Add( new CostumeData( 3012, "black" ) );
            m_CostumeData.Add( new CostumeData( 3013, "china" ) );
            m_CostumeData.Add( new CostumeData( 3014, "mana" ) );
            m_CostumeData.Add( new CostumeData( 3015, "soccer" ) );
            m_CostumeData.Add( new CostumeData( 3016, "farmer" ) );
            m_CostumeData.Add( new CostumeData( 3017, "white" ) );
            m_CostumeData.Add( new CostumeData( 3018, "santa" ) );
            m_CostumeData.Add( new CostumeData( 3019, "kikuko" ) );
            m_CostumeData.Add( new CostumeData( 3020, "knd" ) );
            m_CostumeData.Add( new CostumeData( 3021, "bunny" ) );
            m_CostumeData.Add( new CostumeData( 3022, "jersey" ) );
            m_CostumeData.Add( new CostumeData( 3023, "mountain" ) );
            m_CostumeData.Add( new CostumeData( 3024, "bakery" ) );
            m_CostumeData.Add( new CostumeData( 3025, "pajama" ) );
            m_CostumeData.Add( new CostumeData( 3026, "summer_01" ) );
            m_CostumeData.Add( new CostumeData( 3027, "gothic_lolita" ) );
            m_CostumeData.Add( new CostumeData( 3028, "painter" ) );
            m_CostumeData.Add( new CostumeData( 3029, "teacher" ) );
            m_CostumeData.Add( new CostumeData( 3030, "sailor" ) );
            m_CostumeData.Add( new CostumeData( 3031, "ninja" ) );
            m_CostumeData.Add( new CostumeData( 3032, "autumn_01" ) );
            m_CostumeData.Add( new CostumeData( 3033, "pumpkin_witch" ) );
            m_CostumeData.Add( new CostumeData( 3034, "spring_01" ) );
            m_CostumeData.Add( new CostumeData( 3035, "winter_01" ) );
            m_CostumeData.Add( new CostumeData( 3036, "steampunk" ) );
            m_CostumeData.Add( new CostumeData( 3037, "general" ) );
            m_CostumeData.Add( new CostumeData( 3038, "white_fox" ) );
            m_CostumeData.Add( new CostumeData( 3039, "native" ) );
            m_CostumeData.Add( new CostumeData( 3040, "spaceship_crew_01" ) );
            m_CostumeData.Add( new CostumeData( 3041, "nurse_white" ) );
            m_CostumeData.Add( new CostumeData( 3042, "elementary_school" ) );

            m_CostumeData.Add( new CostumeData( 4001, "race" ) );
            m_CostumeData.Add( new CostumeData( 4002, "conveni" ) );
            m_CostumeData.Add( new CostumeData( 4003, "jersey" ) );
            m_CostumeData.Add( new CostumeData( 4004, "mountain" ) );
            m_CostumeData.Add( new CostumeData( 4005, "sailor" ) );
        }

        // 読み込み要求を取り出し
        Dictionary< int, string >.Enumerator iEnumLoadId = m_LoadIdList.GetEnumerator();
        while( iEnumLoadId.MoveNext() )
        {
            // A head request that changes the head, or the special key -1, removes the current
            // accessory. The key -1 exists only for that removal and loads nothing.
            if( iEnumLoadId.Current.Key == -1 )
            {
                // アクセサリ消去
                deleteAccessoryData = true;
            }

            if( iEnumLoadId.Current.Key == -1 )
            {
                continue;
            }

            // 既に読み込み済みなら一旦スキップ
            bool findFlag = false;
            // Compares the requested id with each slot's current id. A match means the part is
            // already loaded, so no job is queued. For a head id, a match also leaves the
            // accessory in place. Example: with head 1001 loaded, a request for {1001, 2002}
            // queues only 2002.
            for( int i = 0; i < m_Data.Length; ++i )
            {
                if( m_Data[ i ].m_FileId == iEnumLoadId.Current.Key )
                {
                    // 既に同じファイルがあるなら何もしない
                    findFlag = true;
                    break;
                }
            }

            if( findFlag )
            {
                // 既に同じファイルがあるのならここで終了
                continue;
            }

            if( 1000 <= iEnumLoadId.Current.Key && iEnumLoadId.Current.Key <= 1999 )
            {
                // アクセサリ消去
                deleteAccessoryData = true;
            }

            LoadWork work = new LoadWork();

            // アクセサリを装着する場合はベースコスチュームも同時に読み込む
            if (4000 <= iEnumLoadId.Current.Key &&
                iEnumLoadId.Current.Key <= 4999)
            {
                // Each newly requested accessory also queues the default costume from
                // GameId.Defines, ahead of the accessory's own job. This job skips the duplicate
                // check, so the default costume is reloaded and its slot replaced even if it was
                // already loaded.
                LoadWork subWork = new LoadWork();
                subWork.m_Id = GameId.Defines.m_DEFAULT_COSTUME_ID;
                subWork.m_FileName = GameId.Defines.m_DEFAULT_COSTUME_NAME;

                subWork.LoadFile( !useLocalData );
                workList.Add(subWork);
            }

            work.m_Id = iEnumLoadId.Current.Key;

            // ローカルデータ＆オフライン時はファイル名を都度取得する
            if ( useLocalData && DebugManager.OfflineMode() )
            {
                // Offline with local data, the file name in the request is ignored and taken from
                // the local table instead.
                work.m_FileName = GetCostume( iEnumLoadId.Current.Key ).m_FileName;
            }
            else
            {
                work.m_FileName = iEnumLoadId.Current.Value;
            }

            // ローカルの場合は resources を参照する
            work.LoadFile( !useLocalData );

            // 読み込みジョブに登録
            workList.Add( work );
        }

        // 読み込み要求を削除
        m_LoadIdList.Clear();

        // ファイルの読み込みを待つ
        for( int i = 0; i < workList.Count; ++i )
        {
            // Waits on the jobs in queue order, yielding one frame per check. A job that has
            // already finished costs no frame, so the total wait is roughly that of the slowest
            // job.
            while( !workList[ i ].m_FileWork.IsLoadEnd() )
            {
                yield return null;
            }
        }

        for( int i = 0; i < workList.Count; ++i )
        {
            // 使用配列番号判別
            int useIndex = -1;

            // Accessory ids and out-of-range ids leave useIndex at -1 and are skipped here.
            // Accessories are placed later, after the removal step.
            if( 1000 <= workList[ i ].m_Id && workList[ i ].m_Id <= 1999 )
            {
                useIndex = 0;
            }
            if( 2000 <= workList[ i ].m_Id && workList[ i ].m_Id <= 2999 )
            {
                useIndex = 1;
            }
            if( 3000 <= workList[ i ].m_Id && workList[ i ].m_Id <= 3999 )
            {
                useIndex = 2;
            }

            if( useIndex == -1 ) continue;

            // 入れ物がなければ生成
            if( m_Data[ useIndex ] == null )
            {
                m_Data[ useIndex ] = new LoadData();
            }

            // 既にあるなら削除
            if( m_Data[ useIndex ].m_Object != null )
            {
                // The old instance is destroyed before the slot is overwritten. If two queued jobs
                // map to the same slot, the later job in the list ends up in the slot.
                Destroy( m_Data[ useIndex ].m_Object );
            }

            // ロードしたデータをコピー
            m_Data[ useIndex ].m_FileName = workList[ i ].m_FileName;
            m_Data[ useIndex ].m_FileId = workList[ i ].m_Id;
            // The prefab is kept so that GetPrefabList can report what each instance was made
            // from.
            m_Data[ useIndex ].m_SorcePrefab = workList[ i ].m_FileWork.Prefab;

            // 生成
            m_Data[ useIndex ].m_Object = Instantiate( workList[ i ].m_FileWork.Prefab );

            #region レイヤ変更（ モード切替などの条件で切り替える場合は削除してください ）

            // With worldPositionStays false, the prefab keeps its own local position, rotation and
            // scale relative to this object. All parts therefore line up on the same origin.
            m_Data[ useIndex ].m_Object.transform.SetParent( this.gameObject.transform, false );
            int layerId = this.gameObject.layer;
            m_Data[ useIndex ].m_Object.ChangeLayer( layerId );

            #endregion

            // The prefab root must carry an Animator. The shared base controller replaces whatever
            // controller that Animator had.
            m_Data[ useIndex ].m_Animator = m_Data[ useIndex ].m_Object.GetComponent<Animator>();
            m_Data[ useIndex ].m_Animator.runtimeAnimatorController = m_BaseAnimatorController;
            // AlwaysAnimate keeps each part animating while off screen, so the parts do not drift
            // out of step.
            m_Data[ useIndex ].m_Animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;


        }

        // アクセサリを消去
        if (deleteAccessoryData)
        {        
            // Clears the slot only when an accessory instance exists. Resetting the id to -1 makes
            // AccId report -1 and stops the duplicate check from matching the old accessory.
            int AccessoryPartsId = 3;
            if ( m_Data[AccessoryPartsId].m_Object != null)
            {
                // 生成されたアクセサリを消去する
                Destroy(m_Data[AccessoryPartsId].m_Object);
                m_Data[AccessoryPartsId].m_FileName = string.Empty;
                m_Data[AccessoryPartsId].m_FileId = -1;
                m_Data[AccessoryPartsId].m_SorcePrefab = null;
                m_Data[AccessoryPartsId].m_Object = null;
                m_Data[AccessoryPartsId].m_Animator = null;
            }
        }

        // アクセサリーの生成処理
        for (int i = 0; i < workList.Count; ++i)
        {
            // Repeats the body-part placement steps but always writes to slot 3. If several
            // accessory ids were requested, the last one in the list stays.
            if ( 4000 <= workList[i].m_Id &&
                workList[i].m_Id <= 4999  )
            {
                int accessoryPartsId = 3;
                // 入れ物がなければ生成
                if (m_Data[accessoryPartsId] == null)
                {
                    m_Data[accessoryPartsId] = new LoadData();
                }

                // 既にあるなら削除
                if (m_Data[accessoryPartsId].m_Object != null)
                {
                    Destroy(m_Data[accessoryPartsId].m_Object);
                }

                // ロードしたデータをコピー
                m_Data[accessoryPartsId].m_FileName = workList[i].m_FileName;
                m_Data[accessoryPartsId].m_FileId = workList[i].m_Id;
                m_Data[accessoryPartsId].m_SorcePrefab = workList[i].m_FileWork.Prefab;

                // 生成
                m_Data[accessoryPartsId].m_Object = Instantiate(workList[i].m_FileWork.Prefab);

                #region レイヤ変更（ モード切替などの条件で切り替える場合は削除してください ）

                m_Data[accessoryPartsId].m_Object.transform.SetParent(this.gameObject.transform, false);
                int layerId = this.gameObject.layer;
                m_Data[accessoryPartsId].m_Object.ChangeLayer(layerId);

                #endregion

                m_Data[accessoryPartsId].m_Animator = m_Data[accessoryPartsId].m_Object.GetComponent<Animator>();
                m_Data[accessoryPartsId].m_Animator.runtimeAnimatorController = m_BaseAnimatorController;
                m_Data[accessoryPartsId].m_Animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
            }
        }

        // 非表示にするかどうか
        if( isHide )
        {
            // Hides every loaded part, including parts kept from earlier loads. AlwaysAnimate
            // culling stays on, so hidden parts keep animating.
            SetRendererEnabled( false , true );
        }

        List< GameObject > objectList = new List<GameObject>();

        // Every loaded part, not just the new ones, goes into the collider merge.
        for( int i = 0; i < m_Data.Length; ++i )
        {
            if( m_Data[ i ].m_Object == null ) continue;
            objectList.Add( m_Data[ i ].m_Object );
        }

        // 当たり判定をまとめる
        ChainUtility.MergeCollider(objectList);

        // Cleared only after placement and the collider merge. The final yield ends the coroutine
        // one frame later.
        m_LoadingFlag = false;
        yield return null;
    }

    #endregion

    #region 外部操作用

    /// <summary>
    /// Animator パラメータ Trigger 操作
    /// </summary>
    /// <param name="paramName"></param>
    public void SetTrigger( string paramName )
    {
        // Sends the trigger to each loaded part. A slot that has an object is assumed to have an
        // Animator, because CoLoad always sets the two together.
        for( int i = 0; i < m_Data.Length; ++i )
        {
            if( m_Data[ i ].m_Object == null ) continue;
            m_Data[ i ].m_Animator.SetTrigger( paramName );
        }
    }

    /// <summary>
    /// Animator パラメータ Bool 操作
    /// </summary>
    /// <param name="paramName"></param>
    public void SetBool( string paramName, bool flag )
    {
        // Sets the same bool on every loaded part so the parts stay in the same state. GetBool
        // reads the value back from the head alone.
        for( int i = 0; i < m_Data.Length; ++i )
        {
            if( m_Data[ i ].m_Object == null ) continue;
            m_Data[ i ].m_Animator.SetBool( paramName , flag );
        }
    }

    /// <summary>
    /// Animator パラメータ Float 操作
    /// </summary>
    /// <param name="paramName"></param>
    public void SetFloat( string paramName, float val )
    {
        // Sets the float on every part that has an object. Empty slots are skipped.
        for( int i = 0; i < m_Data.Length; ++i )
        {
            if( m_Data[ i ].m_Object == null ) continue;
            m_Data[ i ].m_Animator.SetFloat( paramName, val );
        }
    }

    /// <summary>
    /// Animator パラメータ Int 操作
    /// </summary>
    /// <param name="paramName"></param>
    public void SetInteger( string paramName, int val )
    {
        // Sets the integer on every part that has an object. Empty slots are skipped.
        for( int i = 0; i < m_Data.Length; ++i )
        {
            if( m_Data[ i ].m_Object == null ) continue;
            m_Data[ i ].m_Animator.SetInteger( paramName, val );
        }
    }

    /// <summary>
    /// Animator レイヤーウェイト操作
    /// </summary>
    /// <param name="layerName"></param>
    /// <param name="val"></param>
    public void SetLayerWeight( string layerName, float val )
    {
        for( int i = 0; i < m_Data.Length; ++i )
        {
            if( m_Data[ i ].m_Object == null ) continue;
            // Looks up the layer index by name for each Animator separately, because
            // SetAnimatorController can give the parts different controllers.
            int layerIndex = m_Data[ i ].m_Animator.GetLayerIndex( layerName );
            m_Data[ i ].m_Animator.SetLayerWeight( layerIndex, val );
        }
    }

    /// <summary>
    /// Animator 更新設定 操作
    /// </summary>
    /// <param name="mode"></param>
    public void SetUpdateMode( AnimatorUpdateMode mode )
    {
        for( int i = 0; i < m_Data.Length; ++i )
        {
            if( m_Data[ i ].m_Object == null ) continue;

            // アニメーターモード設定
            m_Data[ i ].m_Animator.updateMode = mode;

            // アニメーターモードに対応する ChainManagerのEnableを設定する
            ChainManager manager = m_Data[ i ].m_Object.GetComponent<ChainManager>();
            if( manager != null )
            {
                // UnscaledTime makes the part's ChainManager ignore the time scale, so its
                // secondary motion keeps pace with an animation that also ignores the time scale.
                // Any other mode ties it back to the time scale. Only a ChainManager on the part's
                // root object is updated.
                if( mode == AnimatorUpdateMode.UnscaledTime )
                {
                    manager.SetAffectedTimescale( false );
                }
                else
                {
                    manager.SetAffectedTimescale( true );
                }
            }
        }
    }

    /// <summary>
    /// Animator パラメータ Bool 受け取り
    /// </summary>
    /// <param name="paramName"></param>
    public bool GetBool( string paramName )
    {
        // Reads the head slot only, so a head must be loaded. It reflects all parts as long as
        // values are set through SetBool.
        return m_Data[ 0 ].m_Animator.GetBool( paramName );
    }

    /// <summary>
    /// レンダラーの表示・非表示サポート
    /// </summary>
    public void SetRendererEnabled( bool enable, bool alwaysAnime = true )
    {
        for( int i = 0; i < m_Data.Length; ++i )
        {
            if( m_Data[ i ].m_Object == null ) continue;

            // Toggles skinned and ordinary mesh renderers on the part and all its children.
            // Objects and Animators stay active, so hidden parts keep playing.
            SkinnedMeshRenderer[] renderer_list = m_Data[ i ].m_Object.GetComponentsInChildren<SkinnedMeshRenderer>();
            for( int j = 0; j < renderer_list.Length; ++j )
            {
                renderer_list[ j ].enabled = enable;
            }

            MeshRenderer[] renderer_list2 = m_Data[ i ].m_Object.GetComponentsInChildren<MeshRenderer>();
            for( int j = 0; j < renderer_list2.Length; ++j )
            {
                renderer_list2[ j ].enabled = enable;
            }

            Animator[] animator_list = m_Data[ i ].m_Object.GetComponentsInChildren<Animator>();
            for( int j = 0; j < animator_list.Length; ++j )
            {
                // True sets AlwaysAnimate, which matches what CoLoad assigns. False sets
                // CullUpdateTransforms, which lets Unity skip transform updates for parts that are
                // not visible.
                if( alwaysAnime )
                {
                    animator_list[ j ].cullingMode = AnimatorCullingMode.AlwaysAnimate;
                }
                else
                {
                    animator_list[ j ].cullingMode = AnimatorCullingMode.CullUpdateTransforms;
                }
            }
        }
    }

    /// <summary>
    /// アニメーションを現在再生中のアニメーションの頭から再生しなおす
    /// </summary>
    public void Restart()
    {
        // Acts on layer 0 only. Each part replays the state it is in now from normalized time 0,
        // so parts in different states each restart their own state.
        const int head_layer = 0;
        for( int i = 0; i < m_Data.Length; ++i )
        {
            if( m_Data[ i ].m_Object == null ) continue;

            m_Data[ i ].m_Animator.Play(
                m_Data[ i ].m_Animator.GetCurrentAnimatorStateInfo( head_layer ).shortNameHash,
                head_layer,
                0.0f
            );
        }
    }

    /// <summary>
    /// アニメーションを現在再生中のアニメーションの頭から再生しなおす
    /// </summary>
    public void RestartAll()
    {
        for( int i = 0; i < m_Data.Length; ++i )
        {
            if( m_Data[ i ].m_Object == null ) continue;

            int layer_max = m_Data[ i ].m_Animator.layerCount;
            // Restarts every layer of every loaded part, each from normalized time 0 in its
            // current state.
            for( int j = 0; j < layer_max; ++j )
            {
                m_Data[ i ].m_Animator.Play(
                    m_Data[ i ].m_Animator.GetCurrentAnimatorStateInfo( j ).shortNameHash,
                    j,
                    0.0f
                );
            }
        }
    }

    /// <summary>
    /// ヘッドのアニメーションに合わせる
    /// </summary>
    public void FitAnimatorHead()
    {
        // レイヤー数
        float layer_max = m_Data[ 0 ].m_Animator.layerCount;

        // 時間情報
        List< float > normalized_time_list = new List<float>();

        // Records the head's normalized time for each layer. A looping state can report more than
        // 1, and that value is copied as it is.
        for( int j = 0; j < layer_max; ++j )
        {
            normalized_time_list.Add( m_Data[ 0 ].m_Animator.GetCurrentAnimatorStateInfo( j ).normalizedTime );
        }

        // 各パーツにセット
        for( int i = 0; i < m_Data.Length; ++i )
        {
            if( m_Data[ i ].m_Object == null ) continue;

            // Replays each part's current state on each layer at the head's time for the same
            // layer index; the head is replayed at its own times. Example: if head layer 1 reads
            // 0.4, every part's layer 1 jumps to 40% of its current state. A part must not have
            // more layers than the head, since j indexes the head's list.
            int layer_max2 = m_Data[ i ].m_Animator.layerCount;
            for( int j = 0; j < layer_max2; ++j )
            {
                m_Data[ i ].m_Animator.Play(
                    m_Data[ i ].m_Animator.GetCurrentAnimatorStateInfo( j ).shortNameHash,
                    j,
                    normalized_time_list[ j ]
                );
            }
        }
    }

    /// <summary>
    /// 風の設定
    /// </summary>
    public void SetWind( Vector3 dir, float power )
    {
        for( int i = 0; i < m_Data.Length; ++i )
        {
            if( m_Data[ i ].m_Object == null ) continue;

            // Only a RandomWind component on the part's root object is updated. Parts without one
            // are skipped.
            var wind_mngr = m_Data[ i ].m_Object.GetComponent<RandomWind>();
            if( wind_mngr == null ) continue;

            wind_mngr.SetPower( power );
            wind_mngr.SetDirection( dir );
        }
    }

    /// <summary>
    /// 重力の設定
    /// </summary>
    public void SetGravity( float power )
    {
        for( int i = 0; i < m_Data.Length; ++i )
        {
            if( m_Data[ i ].m_Object == null ) continue;

            // Unlike SetUpdateMode and SetWind, this reaches every ChainManager anywhere under the
            // part, not just on its root.
            var chain_mngr = m_Data[ i ].m_Object.GetComponentsInChildren<ChainManager>();
            for( int j = 0; j < chain_mngr.Length; ++j )
            {
                if( chain_mngr[ j ] == null ) continue;
                chain_mngr[ j ].SetGravity( power );
            }
        }
    }

    /// <summary>
    /// AnimatorControllerの設定
    /// </summary>
    /// <param name="animatorController"></param>
    public void SetAnimatorController( RuntimeAnimatorController animatorController )
    {
        for( int i = 0; i < m_Data.Length; ++i )
        {
            if( m_Data[ i ].m_Object == null ) continue;

            // Changes only the current instances and leaves m_BaseAnimatorController as it is.
            // Parts loaded later get the base controller again.
            m_Data[ i ].m_Animator.runtimeAnimatorController = animatorController;
        }
    }

    #endregion
}
