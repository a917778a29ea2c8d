/*
 * Loads condition definitions from a JSON text resource and looks them up by numeric ID. Init
 * queues the load, and IsInitEnd is polled until every queued load has finished; it then turns
 * each JSON row into a Data entry in m_List. GetCondition finds this component in the scene
 * through a cached static reference and searches that list. Only ID, Name, MovementTypeID and
 * TimeTypeID are read, so the other Data fields keep their defaults.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConditionDatabase : MonoBehaviour,ISetupSystemData
{
    /// <summary>
    /// The numeric values matter because MovementTypeID is cast straight to this enum: "101"
    /// becomes Passive_NotPinball, since it follows Passive = 100.
    /// </summary>
    public enum MovementType
    {
        Passive = 100,          //バトル中/画面外に行くと解除
        Passive_NotPinball,     //停止状態でも時間経過で効果が切れるように
        Passive_Pinball,        //運動中/画面外に行くと解除

        Timer = 200,
        Death = 300
    }
    public enum TimeType
    {
        Time = 1,
        Count = 2,
    }
    public enum OptionParamType
    {
        None = 0,
        Skill = 100,
        Condition = 200,
        Item = 300,
        Enemy = 400,
    }
    //====================================================
    public enum EffectPlayType
    {
        OneShot = 100,    //経過時間＝1サイクル
        Loop = 200,       //止まるまで
    }
    public enum OverWriteType
    {
        OverWrite = 100,            //重複時上書き
        NotOverWrite = 200,         //重複時上書きしない、同じ名前でのみ上書き
    }
    public enum PopUpTextType
    {
        None = 0,
        Percent = 100,              //100%
        Numerical = 200,            //1000
    }
    //------------------------------------------------------
    [System.Serializable]
	public class Data
	{
		public int		m_Id;
		public string	m_Name;
        public MovementType m_MovementType;
        public int m_MovementTime;
        public TimeType m_TimeType;
        public OptionParamType m_OptionParamType;
        public int m_OptionParam;
        public int m_EffectId;
        public EffectPlayType m_EffectPlayType;
        public float m_EffectPosY;
        public OverWriteType m_OverWriteType;
        public string m_PopUpText;
        public PopUpTextType m_PopUpTextType;
        public string m_IconName;

        public Data() { }
	}
    //====================================================
    [SerializeField]
    private List<Data>          m_List      = new List<Data>();
    private bool                m_InitEndFlag;
    [SerializeField]
    private List<Lib.FileWork>  m_Work = new List<Lib.FileWork>();
    private static ConditionDatabase m_Instance = null;
    /// <summary>
    /// Each call adds one more entry to m_Work, and IsInitEnd parses every entry. A second call
    /// would therefore add each row to the list again.
    /// </summary>
    public void Init()
    {
        var work = Lib.FileManager.Load("Condition.json",
            Lib.AssetFileType.Text, Lib.AssetFileStrageType.Resources, Lib.LoadPriority.Default);
        m_Work.Add(work);
    }
    public bool IsInitEnd()
    {
        // The flag makes parsing happen only once. Later calls return true without touching the
        // list.
        if (m_InitEndFlag)
        {
            return true;
        }
        // This returns false while any load is still pending, before anything is parsed, so the
        // list never holds rows from only some of the files.
        for (int i = 0; i < m_Work.Count; i++)
        {
            if (!m_Work[i].IsLoadEnd())
                return false;
        }
        for (int i = 0; i < m_Work.Count; i++)
        {
            string strJson = m_Work[i].Text;

            var rootJson = MiniJSON.Json.Deserialize(strJson) as IList;

            foreach (IDictionary rowJson in rootJson)
            {
                var data = new Data();
                // Empty fields are skipped and keep their defaults. The other values are cast to
                // string before parsing, so the JSON must give them as quoted strings.
                if (!rowJson["ID"].Equals(string.Empty))
                    data.m_Id = System.Int32.Parse((string)rowJson["ID"]);

                if (!rowJson["Name"].Equals(string.Empty))
                    data.m_Name = (string)rowJson["Name"];

                if (!rowJson["MovementTypeID"].Equals(string.Empty))
                    data.m_MovementType = (MovementType)System.Int32.Parse((string)rowJson["MovementTypeID"]);

                if (!rowJson["TimeTypeID"].Equals(string.Empty))
                    data.m_TimeType = (TimeType)System.Int32.Parse((string)rowJson["TimeTypeID"]);

                m_List.Add(data);
            }
        }

        m_InitEndFlag = true;
        return true;
    }
    //-------------------------------------------------
    static private ConditionDatabase GetInstance()
    {
        //キャッシュ
        if (m_Instance == null)
        {
            // FindObjectOfType runs only while the cache is null, and later calls reuse its
            // result.
            m_Instance = FindObjectOfType<ConditionDatabase>();
        }
        return m_Instance;
    }
    /// <summary>
    /// IDからデータを取得する
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    static public ConditionDatabase.Data GetCondition(int id)
    {
        var self = ConditionDatabase.GetInstance();
        // This is a linear search, and the first entry with a matching ID wins. It returns null if
        // the ID is absent or parsing has not finished yet.
        for (int i = 0; i < self.m_List.Count; ++i)
        {
            if (self.m_List[i].m_Id == id)
            {
                return self.m_List[i];
            }
        }
        return null;
    }
}
