/*
 * Loads conditional-skill definitions into m_ConditionList and uses them to queue dependent
 * assets, load status icons and show effects. Entries come either from a JSON file per id
 * (CoAddLoadConditionFile) or from SkillCoditionData passed to SetConditionData. Later calls walk
 * the list to queue effects, skills and enemies with other managers and to load icons into
 * m_IconList. Icons are grouped by a boost type derived from the condition id, and each group
 * holds sprites picked by a power range. StartEffect plays effects over a target and keeps looping
 * ones in m_EffectList, which Update hides or prunes every frame as boosts end or targets vanish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using App;
using Lib;


/// <summary>
/// 条件付きスキル管理クラス.
/// </summary>
public class DungeonConditionManager : MonoBehaviour
{
    /// <summary>
    /// Holds at most one lookup target per boost type for the loaders: IsIconData checks it so a
    /// type that already has IconData is not loaded again.
    /// </summary>
    [SerializeField]
    public List<IconData> m_IconList = new List<IconData>();
    /// <summary>
    /// StartEffect reuses an entry when type, target and effect id all match, and Update removes an
    /// entry once its target is destroyed.
    /// </summary>
    [SerializeField]
    public List<EffectData> m_EffectList = new List<EffectData>();  // エフェクトオブジェクト（ループ再生を想定しているため）
    /// <summary>
    /// Set by the first Init call or lazily by GetInstance; later instances calling Init leave it
    /// pointing at the first.
    /// </summary>
    private static DungeonConditionManager m_Instance = null;

    /// <summary>
    /// Grows on each CoAddLoadConditionFile or SetConditionData call and is not cleared in this
    /// class; GetCondition returns the first entry with a matching id.
    /// </summary>
    [SerializeField]
    private List<DungeonConditionData> m_ConditionList; // 条件付きスキルデータリスト.

    [SerializeField]
    private GameObject m_BuffEffect;

    /// <summary>
    /// Set true by CoInit once every listed file has loaded; IsInitEnd reports it.
    /// </summary>
    [SerializeField]
    private bool                    m_InitFlag;

    // 初期化.
    public void Init()
    {
        if (m_Instance == null)
        {
            m_Instance = this;
        }
        StartCoroutine(CoInit());
    }

    // 初期化するか判定.
    public bool IsInitEnd()
    {
        return m_InitFlag;
    }

    // 初期化コルーチン.
    private IEnumerator CoInit()
    {
        var idList = CreateConditionIdList();
        // Files load one after another, each coroutine awaited before the next starts, and the
        // flag is raised one frame after the last one.
        for (int i = 0; i < idList.Count; i++)
        {
            yield return StartCoroutine(CoAddLoadConditionFile(idList[i]));
        }
        yield return null;
        m_InitFlag = true;
    }

    // 読み込むIDリストを取得.
    private List<int> CreateConditionIdList()
    {
        var result = new List<int>();
        return result;
    }

    // 条件付きスキルファイル追加予約.
    public void AddLoadConditionFile(int id)
    {
        // Ids of zero or below are ignored, so no file load or list entry is created for them.
        if (id <= 0)
        {
            return;
        }
        // Runs unawaited, so callers get no signal from here when the file has finished loading.
        StartCoroutine(CoAddLoadConditionFile(id));
    }

    // 条件付きスキルファイル追加予約.
    private IEnumerator CoAddLoadConditionFile(int id)
    {
        // The entry is added to the list before its file loads, so loops over m_ConditionList can
        // meet it before the fields below are filled in.
        var conditionData = new DungeonConditionData();
        var param = new ConditionDatabase.Data();
        param.m_Id = id;
        conditionData.Setup(param);
        m_ConditionList.Add(conditionData);

        // The id is zero-padded to five digits, e.g. id 42 gives
        // Condition/ConditionData_00042.json.
        var filePath = "Condition/ConditionData_" + conditionData.ParamData.m_Id.ToString("d5") + ".json";
        var work = FileManager.Load(filePath, AssetFileType.Text, AssetFileStrageType.Resources, LoadPriority.Default);
        // Polls the load once per frame until it reports completion.
        while (!work.IsLoadEnd())
        {
            yield return null;
        }
        // The file must hold a JSON array of objects whose values are JSON strings, parsed field
        // by field below.
        var conditionJsonList = MiniJSON.Json.Deserialize(work.Text) as IList;

        // Every object writes into the same ParamData, so when a key appears in several objects
        // the last one wins. An absent key reads as null and leaves that field unchanged. A value
        // that is not a string, or text that does not parse, throws and ends the coroutine.
        foreach (IDictionary conditionJson in conditionJsonList)
        {
            var data = conditionData.ParamData;
            if (conditionJson["#ID"] != null)
            {
                data.m_Id = int.Parse((string)conditionJson["#ID"]);
            }
            if (conditionJson["#Name"] != null)
            {
                data.m_Name = (string)conditionJson["#Name"];
            }
            if (conditionJson["#MovementTypeID"] != null)
            {
                data.m_MovementType = (ConditionDatabase.MovementType)int.Parse((string)conditionJson["#MovementTypeID"]);
            }
            if (conditionJson["#MovementTime"] != null)
            {
                data.m_MovementTime = int.Parse((string)conditionJson["#MovementTime"]);
            }
            if (conditionJson["#TimeTypeID"] != null)
            {
                data.m_TimeType = (ConditionDatabase.TimeType)int.Parse((string)conditionJson["#TimeTypeID"]);
            }
            if (conditionJson["#OptionParamTypeID"] != null)
            {
                data.m_OptionParamType = (ConditionDatabase.OptionParamType)int.Parse((string)conditionJson["#OptionParamTypeID"]);
            }
            if (conditionJson["#OptionParam"] != null)
            {
                data.m_OptionParam = int.Parse((string)conditionJson["#OptionParam"]);
            }
            if (conditionJson["#EffectID"] != null)
            {
                data.m_EffectId = int.Parse((string)conditionJson["#EffectID"]);
            }
            if (conditionJson["#EffectPlayTypeID"] != null)
            {
                data.m_EffectPlayType = (ConditionDatabase.EffectPlayType)int.Parse((string)conditionJson["#EffectPlayTypeID"]);
            }
            if (conditionJson["#EffectPosY"] != null)
            {
                data.m_EffectPosY = float.Parse((string)conditionJson["#EffectPosY"]);

            }
            if (conditionJson["#OverWriteTypeID"] != null)
            {
                data.m_OverWriteType = (ConditionDatabase.OverWriteType)int.Parse((string)conditionJson["#OverWriteTypeID"]);
            }
            if (conditionJson["#PopUpText"] != null)
            {
                data.m_PopUpText = (string)conditionJson["#PopUpText"];
            }
            if (conditionJson["#PopUpTextTypeID"] != null)
            {
                data.m_PopUpTextType = (ConditionDatabase.PopUpTextType)int.Parse((string)conditionJson["#PopUpTextTypeID"]);
            }

            // The boost type is the id divided by 100 with integer division, e.g. id 1203 gives
            // type 12. It uses m_Id after any #ID override above.
            var type = (UnitStatus.BoostType)(data.m_Id / 100);
            // Icons load only for a boost type with no IconData yet. The first slot that loads
            // creates the IconData, and later slots append their sprites to it through
            // GetIconData.
            if (false == IsIconData(type))
            {
                if (conditionJson["#IconName1"] != null)
                {
                    // A missing bound stays 0, so with both bounds missing the range [0, 0)
                    // matches no power in GetSpriteData.
                    float iconRangeMin = 0.0f;
                    float iconRangeMax = 0.0f;
                    if (conditionJson["#IconRangeMin1"] != null)
                    {
                        iconRangeMin = float.Parse((string)conditionJson["#IconRangeMin1"]);
                    }
                    if (conditionJson["#IconRangeMax1"] != null)
                    {
                        iconRangeMax = float.Parse((string)conditionJson["#IconRangeMax1"]);
                    }
                    // Awaited so the sprites are added to the list in slot order.
                    yield return StartCoroutine(CoLoadIcon(type, (string)conditionJson["#IconName1"], iconRangeMin, iconRangeMax));
                }

                // Slots 2 and 3 are read from keys with the same "#" prefix that slot 1 uses.
                if (conditionJson["#IconName2"] != null)
                {
                    float iconRangeMin = 0.0f;
                    float iconRangeMax = 0.0f;
                    if (conditionJson["#IconRangeMin2"] != null)
                    {
                        iconRangeMin = float.Parse((string)conditionJson["#IconRangeMin2"]);
                    }
                    if (conditionJson["#IconRangeMax2"] != null)
                    {
                        iconRangeMax = float.Parse((string)conditionJson["#IconRangeMax2"]);
                    }
                    yield return StartCoroutine(CoLoadIcon(type, (string)conditionJson["#IconName2"], iconRangeMin, iconRangeMax));
                }

                if (conditionJson["#IconName3"] != null)
                {
                    float iconRangeMin = 0.0f;
                    float iconRangeMax = 0.0f;
                    if (conditionJson["#IconRangeMin3"] != null)
                    {
                        iconRangeMin = float.Parse((string)conditionJson["#IconRangeMin3"]);
                    }
                    if (conditionJson["#IconRangeMax3"] != null)
                    {
                        iconRangeMax = float.Parse((string)conditionJson["#IconRangeMax3"]);
                    }
                    yield return StartCoroutine(CoLoadIcon(type, (string)conditionJson["#IconName3"], iconRangeMin, iconRangeMax));
                }

            }

        }

        // After all objects are applied, a Skill-type option queues the skill file whose id is in
        // m_OptionParam.
        if (conditionData.ParamData.m_OptionParamType == ConditionDatabase.OptionParamType.Skill)
        {
            DungeonSkillManager.GetInstance().AddLoadSkillFile(conditionData.ParamData.m_OptionParam);
        }
        yield return null;
    }

    // 条件付きスキルファイル追加.
    public void SetConditionData(SkillCoditionData baseData)
    {
        // Builds an entry from already-loaded data without reading a file. Unlike the JSON path,
        // it also stores m_IconName, which CoLoadConditionIcon reads later.
        var conditionData = new DungeonConditionData();
        var param = new ConditionDatabase.Data();
        param.m_Id = baseData.ConditionID;
        conditionData.Setup(param);
        m_ConditionList.Add(conditionData);
        var data = conditionData.ParamData;
        data.m_Id = baseData.ConditionID;
        data.m_Name = baseData.Name;
        data.m_MovementType = (ConditionDatabase.MovementType)baseData.MovementType;
        data.m_MovementTime = baseData.MovementTime;
        data.m_TimeType = (ConditionDatabase.TimeType)baseData.TimeType;
        data.m_OptionParamType = (ConditionDatabase.OptionParamType)baseData.OptionParamType;
        data.m_OptionParam = baseData.OptionParam;
        data.m_EffectId = baseData.EffectID;
        data.m_EffectPlayType = (ConditionDatabase.EffectPlayType)baseData.EffectPlayType;
        data.m_EffectPosY = baseData.EffectPosY;
        data.m_OverWriteType = (ConditionDatabase.OverWriteType)baseData.OverWriteType;
        data.m_PopUpText = baseData.PopUpText;
        data.m_PopUpTextType = (ConditionDatabase.PopUpTextType)baseData.PopUpTextType;
        data.m_IconName = baseData.IconName;
    }

    // 条件付きスキルファイル読み込み開始.
    public IEnumerator CoLoadConditionIcon()
    {
        // Walks every entry and skips any type that already has IconData, so each boost type gains
        // at most one new icon entry from this walk.
        for (int i = 0; i < m_ConditionList.Count; i++)
        {
            var type = (UnitStatus.BoostType)(m_ConditionList[i].ParamData.m_Id / 100);
            if (false == IsIconData(type))
            {
                // This wide range makes the single sprite match any power from -999999.9 up to,
                // but not including, 999999.9.
                float iconRangeMin = -999999.9f;
                float iconRangeMax = 999999.9f;
                yield return StartCoroutine(CoLoadIcon(type, m_ConditionList[i].ParamData.m_IconName, iconRangeMin, iconRangeMax));
            }
        }

        yield return null;
    }

    // エフェクト追加.
    public void AddLoadEffect()
    {
        // Queues each positive effect id with DungeonEffectManager; an id shared by several
        // entries is passed on once per entry.
        int jMax = m_ConditionList.Count;
        for (int j = 0; j < jMax; ++j)
        {
            if (m_ConditionList[j].ParamData.m_EffectId <= 0)
            {
                continue;
            }
            var dungeonEffectInstance = DungeonEffectManager.GetInstance();
            dungeonEffectInstance.AddLoadEffect(m_ConditionList[j].ParamData.m_EffectId);
        }
    }

    // スキル読込予約.
    public void AddLoadSkill()
    {
        int jMax = m_ConditionList.Count;
        for (int j = 0; j < jMax; ++j)
        {
            // Only Skill-type options with a positive id are queued.
            if (m_ConditionList[j].ParamData.m_OptionParamType != ConditionDatabase.OptionParamType.Skill)
            {
                continue;
            }
            if (m_ConditionList[j].ParamData.m_OptionParam <= 0)
            {
                continue;
            }
            var instance = DungeonSkillManager.GetInstance();
            instance.AddLoadSkillFile(m_ConditionList[j].ParamData.m_OptionParam);
        }
    }

    // 敵読込予約.
    public void AddLoadEnemyList(HashSet<short> list)
    {
        int jMax = m_ConditionList.Count;
        for (int j = 0; j < jMax; ++j)
        {
            // Only Enemy-type options with a positive id are added, cast to short; the HashSet
            // keeps each id once.
            if (m_ConditionList[j].ParamData.m_OptionParamType != ConditionDatabase.OptionParamType.Enemy)
            {
                continue;
            }
            if (m_ConditionList[j].ParamData.m_OptionParam <= 0)
            {
                continue;
            }
            list.Add((short)m_ConditionList[j].ParamData.m_OptionParam);
        }
    }

    // 条件付きスキルを取得.
    public DungeonConditionData GetCondition(int conditionId)
    {
        // Linear search returning the first match, or null when no entry has the id.
        int iMax = m_ConditionList.Count;
        for (int i = 0; i < iMax; i++)
        {
            var cond = m_ConditionList[i];
            if (cond.ConditionId == conditionId)
            {
                return cond;
            }
        }
        return null;
    }

    //-----
    //エフェクト再生

    public void StartEffect(GameObject target, int effectId, UnitStatus.BoostType type, ConditionDatabase.EffectPlayType playType, float posOffsetY)
    {
        // Non-positive ids play nothing.
        if (effectId <= 0)
        {
            return;
        }

        int loopCount = 0;

        // For loop play, an already tracked effect with the same type, target and id is shown
        // again instead of creating a second one. Otherwise the new effect gets loopCount -1,
        // while one-shot play passes 0.
        if (playType == ConditionDatabase.EffectPlayType.Loop)
        {
            //----
            //無限ループ
            int mMax = m_EffectList.Count;
            for (int m = 0; m < mMax; ++m)
            {
                if(m_EffectList[m].m_Type != type)
                {
                    continue;
                }
                if (m_EffectList[m].m_TargetObject != target)
                {
                    continue;
                }
                if(m_EffectList[m].m_EffectId != effectId)
                {
                    continue;
                }
                m_EffectList[m].m_EffectObject.SetActive(true);
                return;
            }
            loopCount = -1;
        }

        // Spawns at the target's current position. UITraceObject then follows the target through
        // the main camera and the world camera of the canvas named Canvas-ObjectEffect_Ball,
        // raised by posOffsetY. That canvas object must exist, or GetComponent is called on null
        // and throws.
        Vector3 effectPos = target.transform.position;
        GameObject effect = DungeonEffectManager.GetInstance().PlayGui2DEffect((GameId.EffectId)effectId, effectPos, SSEffect.UpdateMode.Normal, loopCount);

        var canvasObj = GameObject.Find("Canvas-ObjectEffect_Ball");
        var trace = effect.AddComponent<UITraceObject>();
        trace.Init(DungeonSceneManger.GetInstance().MainCamera, target, canvasObj.GetComponent<Canvas>().worldCamera);
        trace.SetTraceOffset(new Vector3(0.0f, posOffsetY, 0.0f));
        var play = effect.GetComponent<SSEffect>();

        // Looping effects keep their object and are recorded so a later call can reactivate them;
        // one-shot effects are flagged for auto-destroy.
        if (playType == ConditionDatabase.EffectPlayType.Loop)
        {
            play.SetAutoDestroyFlag(false);
            var data = new EffectData();
            data.m_EffectId = effectId;
            data.m_TargetObject = target;
            data.m_EffectObject = effect;
            data.m_Type = type;
            m_EffectList.Add(data);
        }
        else
        {
            play.SetAutoDestroyFlag(true);
        }
    }

    // インスタンス返却.
    public static DungeonConditionManager GetInstance()
    {
        // Falls back to a scene search when Init has not run; stays null if no instance exists.
        if (m_Instance == null)
        {
            m_Instance = FindObjectOfType<DungeonConditionManager>();
        }
        return m_Instance;
    }

    /// <summary>
	/// アイコンデータ取得の有無を調べる.
	/// </summary>
	private bool IsIconData(UnitStatus.BoostType type)
    {
        var iMax = m_IconList.Count;
        for (int i = 0; i < iMax; i++)
        {
            if (m_IconList[i].m_Type == type)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// アイコンデータ取得.
    /// </summary>
    /// <param name="type">アイコンタイプ</param>
    public IconData GetIconData(UnitStatus.BoostType type)
    {
        int iMax = m_IconList.Count;
        for (int i = 0; i < iMax; i++)
        {
            if (m_IconList[i].m_Type == type)
            {
                return m_IconList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// アイコン画像読み込み.
    /// </summary>
    private IEnumerator CoLoadIcon(UnitStatus.BoostType type, string iconName, float min, float max)
    {
        // Empty or null names add nothing, so the type stays without IconData and a later entry of
        // that type can still load one.
        if (string.IsNullOrEmpty(iconName))
        {
            //イベントスキルでアイコン名指定ないものがある...
            yield break;
        }

        FileWork work = null;
        // Reuses the type's existing IconData when present so its sprite list grows; otherwise a
        // new one is made.
        var data = GetIconData(type);
        if (data == null)
        {
            data = new IconData();
        }

        // Polls the sprite load each frame before recording it with its range.
        work = Utility.GetLoadStatusIconInfo(iconName);

        while (!work.IsLoadEnd())
        {
            yield return null;
        }

        data.m_Type = type;
        var spriteData = new SpriteData();
        spriteData.m_Sprite = work.Sprite;
        spriteData.m_RangeMin = min;
        spriteData.m_RangeMax = max;
        data.m_SpriteDataList.Add(spriteData);
        m_IconList.Add(data);
    }

    private void Update()
    {
        int iMax = m_EffectList.Count;

        // Iterates backwards so removing an entry does not shift entries that are still to be
        // visited.
        for (int i = iMax - 1; i >= 0; i--)
        {
            // Unity's null comparison is also true for a destroyed object, so entries whose unit
            // was destroyed are dropped here.
            if (m_EffectList[i].m_TargetObject == null)
            {
                m_EffectList.Remove(m_EffectList[i]);
                continue;
            }
            // Hides the effect once the target's UnitStatus no longer reports the boost. The entry
            // stays, so StartEffect can reactivate the same object. The target must carry a
            // UnitStatus.
            var status = m_EffectList[i].m_TargetObject.GetComponent<UnitStatus>();
            if (status.IsBoost(m_EffectList[i].m_Type, UnitStatus.CreateType.None, false) == false)
            {
                m_EffectList[i].m_EffectObject.SetActive(false);
            }
        }
    }

    [System.Serializable]
    public class SpriteData
    {
        public Sprite m_Sprite;
        public float m_RangeMin;
        public float m_RangeMax;
    }

    [System.Serializable]
    public class IconData
    {
        public UnitStatus.BoostType m_Type;
        public List<SpriteData> m_SpriteDataList = new List<SpriteData>();

        public Sprite GetSpriteData(float power)
        {
            var iMax = m_SpriteDataList.Count;
            for (int i = 0; i < iMax; i++)
            {
                // Ranges are half-open: with [0, 50) and [50, 100), power 50 picks the second
                // sprite. The first matching sprite in list order wins, and null means no range
                // fits.
                if (m_SpriteDataList[i].m_RangeMin <= power && power < m_SpriteDataList[i].m_RangeMax)
                {
                    return m_SpriteDataList[i].m_Sprite;
                }
            }
            return null;
        }
    }

    //エフェクト追跡用のデータ
    [System.Serializable]
    public class EffectData
    {
        public int m_EffectId;
        public GameObject m_TargetObject;
        public GameObject m_EffectObject;
        public UnitStatus.BoostType m_Type;
    }
}
