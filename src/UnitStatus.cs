/*
 * Holds a unit's combat stats, its accumulated experience and gold, and its list of active
 * conditions (buffs and debuffs). AddCondition looks up condition data through the
 * DungeonConditionManager fetched in Start, so Start must run before any condition method is used.
 * FixedUpdate ticks timed conditions and then clears the per-step collision list. Boost queries go
 * through CalcBoostParam, which fills a shared scratch array with one slot per CreateType, and
 * GetBoostParam then reads that array. Experience and gold gains are scaled by the matching boosts
 * and then capped.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class UnitStatus : MonoBehaviour
{
    /// <summary>
    /// A condition id carries its BoostType as id / BoostTypeCategory using integer division, so
    /// ids 100 to 199 give AtkUp (1) and ids 4000 to 4099 give Poison (40).
    /// </summary>
    public const int BoostTypeCategory = 100;

    /// <summary>
    /// Each value equals a condition id divided by BoostTypeCategory; AddCondition and the boost
    /// queries compare categories this way.
    /// </summary>
    public enum BoostType
    {
        None = 0,
        AtkUp = 1,
        DefUp = 2,
        AtkDown = 3,
        DefDown = 4,
        EnemySpeedUp = 5,
        EnemySpeedDown = 6,
        PinBallSpeedUp = 7,
        PinBallSpeedDown = 8,
        HpUp = 9,
        MoveFrontAttackLine = 10,
        ScaleUpAttackLine = 11,
        HideViewAttackArea = 12,
        MoveFrontHomePos = 20,
        ScrollSpeedUp = 21,
        AllExpUp = 30,
        DanceExpUp = 31,
        SingerExpUp = 32,
        AppealExpUp = 33,
        ActingExpUp = 34,
        GoldUp = 35,
        EventPointUp = 36,
        Poison = 40,
        TimerHpRecorvery = 41,
        NoCollisionAttack = 50,
        NoCollisionAttack_EnemyOnly = 51,
        InvalidDamage = 60,
        CutDeadLineDamage = 61,
        Revival = 62,
        ItemDropRateUp_HpRecovery_01 = 70,
        ItemDropRateUp_HpRecovery_02 = 71,
        ItemDropRateUp_HpRecovery_03 = 72,
        ItemDropRateUp_AllExpUp_01 = 75,
        ItemDropRateUp_AllExpUp_02 = 76,
        ItemDropRateUp_AllExpUp_03 = 77,
        AddJumpCount = 80,
        JumpPowerUp = 81,
        JumpPowerDown = 82,
        AddActiveSkillPower0 = 90,
        AddActiveSkillPower1 = 91,
        AddActiveSkillPower2 = 92,
        AddActiveSkillPower3 = 93,
        AddActiveSkillPower4 = 94,
        AddActiveSkillPower5 = 95,
        AddActiveSkillPower6 = 96,
        AddActiveSkillPower7 = 97,
        AddActiveSkillPower8 = 98,
        AddActiveSkillPower9 = 99,
        SkillCostUp = 100,
        SkillCostDown = 101,
        AddActiveSkillTime0 = 110,
        AddActiveSkillTime1 = 111,
        AddActiveSkillTime2 = 112,
        AddActiveSkillTime3 = 113,
        AddActiveSkillTime4 = 114,
        AddActiveSkillTime5 = 115,
        AddActiveSkillTime6 = 116,
        AddActiveSkillTime7 = 117,
        AddActiveSkillTime8 = 118,
        AddActiveSkillTime9 = 119,
        DeadLineDeath = 120,
        ItemDropRateUp_DanceExpUp_01 = 130,
        ItemDropRateUp_DanceExpUp_02 = 131,
        ItemDropRateUp_DanceExpUp_03 = 132,
        ItemDropRateUp_SingerExpUp_01 = 135,
        ItemDropRateUp_SingerExpUp_02 = 136,
        ItemDropRateUp_SingerExpUp_03 = 137,
        ItemDropRateUp_AppealExpUp_01 = 140,
        ItemDropRateUp_AppealExpUp_02 = 141,
        ItemDropRateUp_AppealExpUp_03 = 142,
        ItemDropRateUp_ActingExpUp_01 = 145,
        ItemDropRateUp_ActingExpUp_02 = 146,
        ItemDropRateUp_ActingExpUp_03 = 147,
        ItemDropRateUp_Gold_01 = 150,
        ItemDropRateUp_Gold_02 = 151,
        ItemDropRateUp_Gold_03 = 152,
        ItemDropRateUp_Random_01 = 155,
        ItemDropRateUp_Random_02 = 156,
        ItemDropRateUp_Random_03 = 157,

        ItemBoxGenerate_01 = 160,
        DamageCut = 170,
        AutoAttack = 180,
        AddComboBonus = 190,
        DamageAtkUp = 200,
        BoundHeal = 210,
        InvalidAttackLineDamage = 220,
    };

    public enum UnitType
    {
        Player,
        Enemy,
        Bulllet,
        Item,
    };

    /// <summary>
    /// Values below Num index m_TmpBoostPowers and are summed by GetBoostParam when asked for None;
    /// Abnormal comes after Num, so it is outside that summed range.
    /// </summary>
    public enum CreateType
    {
        None,
        Active,
        Passive,
        CostumeSet,
        Etc,
        Num,
        Abnormal,
    };

    [SerializeField]
    public short m_UnitId;

    [SerializeField]
    public UnitType m_Type;
    [SerializeField]
    public int m_Lv;
    [SerializeField]
    public int m_Atk;
    [SerializeField]
    public int m_Def;
    /// <summary>
    /// Init replaces these limits and the count from enemy data; Toughness reads only the count.
    /// </summary>
    [SerializeField]
    private LimitCounter m_Toughness = new LimitCounter(0, 99, 0);

    /// <summary>
    /// While set, both the Hp setter and SetHp turn any value of zero or less into 1, so HP can't
    /// be driven to zero through those two paths.
    /// </summary>
    private bool m_GutsMode;
    [SerializeField]
    private LimitCounter m_Hp = new LimitCounter(1, 1, 0);

    public bool gutsMode
    {
        get { return m_GutsMode; }
        set { m_GutsMode = value; }
    }

    public int Hp
    {
        get { return m_Hp.Count; }
        set
        {
            if (m_GutsMode && value <= 0)
            {
                value = 1;
            }

            m_Hp.Set(value);
        }
    }

    public int MaxHp
    {
        get { return m_Hp.Max; }
    }

    /// <summary>
    /// Float division, for example Hp 30 with MaxHp 120 gives 0.25.
    /// </summary>
    public float HpRate
    {
        get { return (float)Hp / (float)MaxHp; }
    }

    public int Lv
    {
        get { return m_Lv; }
    }

    public int Atk
    {
        get { return m_Atk; }
    }

    public int Def
    {
        get { return m_Def; }
    }

    public int Toughness
    {
        get { return m_Toughness.Count; }
    }

    [SerializeField]
    public float m_DanceExp = 0;
    [SerializeField]
    public float m_SingerExp = 0;
    [SerializeField]
    public float m_AppealExp = 0;
    [SerializeField]
    public float m_ActingExp = 0;
    [SerializeField]
    public float m_Gold = 0;
    [SerializeField]
    public float m_EventPoint;

    public float DanceExp
    {
        get { return m_DanceExp; }
    }

    public float SingerExp
    {
        get { return m_SingerExp; }
    }

    public float AppealExp
    {
        get { return m_AppealExp; }
    }

    public float ActingExp
    {
        get { return m_ActingExp; }
    }

    public float Gold
    {
        get { return m_Gold; }
    }

    /// <summary>
    /// Returns the event points collected through AddExp with ExpType.EventPoint.
    /// </summary>
    public float ExpPoint
    {
        get { return m_EventPoint; }
    }

    public UnitType Type
    {
        get { return m_Type; }
    }

    public void SetToughness(int num)
    {
        m_Toughness.Set(num);
    }

    /// <summary>
    /// Applies the same guts-mode floor as the Hp setter before storing the value.
    /// </summary>
    public void SetHp(int hp)
    {
		if (m_GutsMode && hp <= 0)
        {
            hp = 1;
        }

        m_Hp.Set(hp);
    }

    // @Condition
    [SerializeField]
    private WeaponDatabase.Data m_Weapon;

    /// <summary>
    /// Assigned in Start; every condition lookup below goes through it.
    /// </summary>
    private DungeonConditionManager m_DungeonConditionManager;

    [SerializeField]
    private Enemy m_EnemyComponent;
    public Enemy EnemyComponet
    {
        get { return m_EnemyComponent; }
    }

    /// <summary>
    /// Removed from by expiry in UpdateCondition, overwrite in AddCondition, CancelDebuffCondition
    /// and CountDownCondition.
    /// </summary>
    [SerializeField]
    private List<UnitCondition> m_ConditionList = new List<UnitCondition>();
    /// <summary>
    /// Raises each popup created in the same physics step by a further 0.3 so they don't overlap;
    /// UpdateCondition resets it to 0.
    /// </summary>
    private float m_ConditionPopUpOffset;

    /// <summary>
    /// Objects recorded through AddCollisionList; FixedUpdate clears it, so an entry lasts only
    /// until the next physics step.
    /// </summary>
    [SerializeField]
    private List<GameObject> m_CollisionList = new List<GameObject>();

    private void Start()
    {
        m_DungeonConditionManager = DungeonConditionManager.GetInstance();
    }

    /// <summary>
    /// Sets current HP and toughness to the new limits, so the unit starts full. It also zeroes the
    /// collected exp, gold and event points. The Enemy component is cached only for enemy units;
    /// for other types the serialized reference is left as it was.
    /// </summary>
    public void Init(EnemyDatabase.Data data)
    {
        m_UnitId = data.m_Id;
        m_Hp.ChangeLimit(data.m_Hp, 0);
        m_Hp.Set(data.m_Hp);
        m_Atk = data.m_Atk;
        m_Def = data.m_Def;
        m_Toughness.ChangeLimit(data.m_Toughness, 0);
        m_Toughness.Set(data.m_Toughness);

        if (m_Type == UnitType.Enemy)
        {
            m_EnemyComponent = gameObject.GetComponent<Enemy>();
        }

        m_DanceExp = 0;
        m_SingerExp = 0;
        m_AppealExp = 0;
        m_ActingExp = 0;
        m_Gold = 0;
        m_EventPoint = 0;
    }

    /// <summary>
    /// Same as the data overload but without the id and toughness, which keep their previous
    /// values.
    /// </summary>
    public void Init(int atk, int def, int hp)
    {
        m_Hp.ChangeLimit(hp, 0);
        m_Hp.Set(hp);
        m_Atk = atk;
        m_Def = def;

        if (m_Type == UnitType.Enemy)
        {
            m_EnemyComponent = gameObject.GetComponent<Enemy>();
        }

        m_DanceExp = 0;
        m_SingerExp = 0;
        m_AppealExp = 0;
        m_ActingExp = 0;
        m_Gold = 0;
        m_EventPoint = 0;
    }

    public void SetWeapon(WeaponDatabase.Data weapon)
    {
        m_Weapon = weapon;
    }

    public WeaponDatabase.Data Weapon
    {
        get { return m_Weapon; }
    }

    /// <summary>
    /// Dead when the HP count is not above the counter's minimum; with Min 0, a count of 0 returns
    /// true and a count of 1 returns false.
    /// </summary>
    public bool IsDeath()
    {
        if (m_Hp.Min < m_Hp.Count)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Only a unit that has a Player component reporting IsUnitThrough returns true; every other
    /// unit returns false.
    /// </summary>
    public bool ContactThrough()
    {
        Player player = GetComponent<Player>();

        if (player != null && player.IsUnitThrough())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Entries are searched from the end so that Remove does not skip the next entry. An existing
    /// entry matches when it has the same category (id / 100) and the same CreateType. Where the
    /// existing entry allows overwriting, the new condition is dropped if its power or its time is
    /// lower; otherwise the old entry is removed. For example, an old entry with power 0.2 and time
    /// 10 blocks a new one with 0.3 and 5, but is replaced by one with 0.3 and 12. A NotOverWrite
    /// entry is left in place and the new one stacks beside it.
    /// </summary>
    public void AddCondition(int conditionId, float power, float time, CreateType type)
    {
        for (int i = m_ConditionList.Count - 1; i >= 0; i--)
        {
            if (m_ConditionList[i].m_ConditionId / BoostTypeCategory != conditionId / BoostTypeCategory)
            {
                continue;
            }

            if (type != m_ConditionList[i].m_CreateType)
            {
                continue;
            }

            if (m_ConditionList[i].m_OverWriteType != ConditionDatabase.OverWriteType.NotOverWrite)
            {
                if (power < m_ConditionList[i].m_Power)
                {
                    // An early return also skips the effect and the popup, so a rejected condition
                    // leaves no visible trace.
                    return;
                }

                if (time < m_ConditionList[i].m_Time)
                {
                    return;
                }

                m_ConditionList.Remove(m_ConditionList[i]);
            }
        }

        UnitCondition condition = new UnitCondition();
        ConditionDatabase.Data conditionData = m_DungeonConditionManager.GetCondition(conditionId).ParamData;

        condition.m_ConditionId = conditionId;
        condition.m_Power = power;
        condition.m_Time = time;
        // The timer countdown starts at the configured period; UpdateCondition decreases it and
        // UseTimerSkillCondition restores it.
        condition.m_MovementTime = conditionData.m_MovementTime;
        condition.m_TrigerOn = false;
        condition.m_CreateType = type;
        condition.m_OverWriteType = conditionData.m_OverWriteType;
        condition.m_BoostType = (BoostType)(conditionId / BoostTypeCategory);

        m_ConditionList.Add(condition);

        // For a player, max HP is recomputed as the user's HP parameter times (1 + the summed HpUp
        // boost), and that sum now includes the condition just added if its time is at least 1.
        // For example, 200 × 1.25 gives 250, and the cast to int truncates any fraction. Only the
        // limit changes, not the current HP.
        if (condition.m_BoostType == BoostType.HpUp)
        {
            if (m_Type == UnitType.Player)
            {
                UserData userData = UserData.GetInstance();
                int param = userData.HpExpBoostedParam();

                float rate = 1;
                rate += GetBoostParam(BoostType.HpUp, CreateType.None);
                param = (int)(param * rate);

                m_Hp.ChangeLimit(param, 0);
            }
        }

        m_DungeonConditionManager.StartEffect(gameObject, conditionData.m_EffectId, condition.m_BoostType, conditionData.m_EffectPlayType, conditionData.m_EffectPosY);

        // Numerical puts the power into the format text, Percent puts power × 100 (0.15 shows as
        // 15), and other types show the text unchanged.
        if (conditionData.m_PopUpText != null)
        {
            string popUpText = string.Empty;
            switch (conditionData.m_PopUpTextType)
            {
                case ConditionDatabase.PopUpTextType.Numerical:
                    {
                        popUpText = string.Format(conditionData.m_PopUpText, power);
                        break;
                    }
                case ConditionDatabase.PopUpTextType.Percent:
                    {
                        popUpText = string.Format(conditionData.m_PopUpText, power * 100);
                        break;
                    }
                default:
                    {
                        popUpText = conditionData.m_PopUpText;
                        break;
                    }
            }

            SetPopUpText(popUpText);
        }
    }

    /// <summary>
    /// Builds a temporary TextMesh one unit above the unit. It then tweens the text up to 2.8 plus
    /// the stacking offset over 2 seconds while fading alpha to 0, and destroys the object when the
    /// tween ends.
    /// </summary>
    public void SetPopUpText(string popupText)
    {
        GameObject popUp = new GameObject();
        TextMesh mesh = popUp.AddComponent<TextMesh>();
        mesh.text = popupText;
        mesh.font = DungeonSceneManger.GetInstance().FontData;
        MeshRenderer fontRenderer = popUp.GetComponent<MeshRenderer>();
		// A TextMesh draws its glyphs only when its renderer uses the font's material.
		fontRenderer.material = mesh.font.material;
		popUp.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        popUp.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 1.0f, gameObject.transform.position.z);
        mesh.anchor = TextAnchor.MiddleCenter;
        float time = 2;
        iTween.MoveTo(popUp, iTween.Hash(
                    "x", gameObject.transform.position.x,
                    "y", gameObject.transform.position.y + 2.8f + m_ConditionPopUpOffset,
                    "z", gameObject.transform.position.z,
                    "easeType", "easeOutExpo",
                    "time", time
                    ));
        iTween.FadeTo(popUp, iTween.Hash(
                    "a", 0,
                    "time", time
                    ));
        Destroy(popUp, time);
        m_ConditionPopUpOffset += 0.3f;
    }

    /// <summary>
    /// Passive conditions are kept; any other condition whose category CheckDebuffType lists is
    /// removed. The loop runs backwards so removals don't shift unvisited entries.
    /// </summary>
    public void CancelDebuffCondition()
    {
        for (int i = m_ConditionList.Count - 1; i >= 0; i--)
        {
            if (m_ConditionList[i].m_CreateType == CreateType.Passive)
            {
                continue;
            }

            if (CheckDebuffType(m_ConditionList[i].m_ConditionId))
            {
                m_ConditionList.Remove(m_ConditionList[i]);
            }
        }
    }

    /// <summary>
    /// Runs once per FixedUpdate, and only TimeType.Time conditions are ticked here; Count
    /// conditions are reduced by CountDownCondition. An entry is removed once its time drops below
    /// 0. At a timeScale of 0.5 and a fixedDeltaTime of 0.02, each step subtracts 0.01.
    /// </summary>
    private void UpdateCondition()
    {
        for (int i = m_ConditionList.Count - 1; i >= 0; i--)
        {
            ConditionDatabase.Data conditionData = m_DungeonConditionManager.GetCondition(m_ConditionList[i].m_ConditionId).ParamData;

            if (conditionData.m_TimeType == ConditionDatabase.TimeType.Time)
            {
                m_ConditionList[i].m_Time -= Time.fixedDeltaTime * Time.timeScale;

                if (m_ConditionList[i].m_Time < 0)
                {
                    m_ConditionList.Remove(m_ConditionList[i]);
                }
                else if (0 < m_ConditionList[i].m_Time)
                {
                    // Timer movements count down only while the condition lasts and only when a
                    // period is configured. Once the countdown reaches 0 it sets m_TrigerOn and
                    // keeps falling until UseTimerSkillCondition resets it.
                    if (conditionData.m_MovementType == ConditionDatabase.MovementType.Timer && 0 < conditionData.m_MovementTime)
                    {
                        m_ConditionList[i].m_MovementTime -= Time.fixedDeltaTime * Time.timeScale;

                        if (m_ConditionList[i].m_MovementTime <= 0)
                        {
                            m_ConditionList[i].m_TrigerOn = true;
                        }
                    }
                }
            }
        }

        // All popups from earlier steps have started their tweens, so the next popup can start at
        // the base height again.
        m_ConditionPopUpOffset = 0;
    }

    public int GetConditionNum()
    {
        return m_ConditionList.Count;
    }

    /// <summary>
    /// An index at or past the end returns null; a negative index still reaches the List indexer,
    /// which throws.
    /// </summary>
    public UnitCondition GetCondition(int index)
    {
        if (m_ConditionList.Count <= index)
        {
            return null;
        }

        return m_ConditionList[index];
    }

    /// <summary>
    /// Scratch results for one BoostType, one slot per CreateType. Every CalcBoostParam call
    /// overwrites them, so preCalculated reads are valid only right after a CalcBoostParam for the
    /// same type.
    /// </summary>
    float[] m_TmpBoostPowers = new float[8];
    /// <summary>
    /// A specific checkType returns only that slot. None returns the sum of the slots below Num,
    /// for example Active 0.2 plus Passive 0.1 gives 0.3, rather than the None slot alone.
    /// </summary>
    public float GetBoostParam(BoostType type, CreateType checkType = CreateType.None, bool preCalculated = false)
    {
        if (!preCalculated)
        {
            CalcBoostParam(type);
        }

        if (checkType != CreateType.None)
        {
            return m_TmpBoostPowers[(int)checkType];
        }
        else
        {
            float returnValue = 0;
            for (int i = 0; i < (int)CreateType.Num; ++i)
            {
                returnValue += m_TmpBoostPowers[i];
            }
            return returnValue;
        }
    }

    /// <summary>
    /// Returns the text of the first condition with at least 1 time left, the given category, and
    /// exactly the given CreateType, so None matches only conditions created with None. A match
    /// without popup text is passed over, and null is returned when nothing fits.
    /// </summary>
    public string GetBoostParamText(BoostType type, CreateType checkType)
    {
        int max = m_ConditionList.Count;
        for (int i = 0; i < max; ++i)
        {
            UnitCondition condition = m_ConditionList[i];
            if (condition.m_Time < 1)
            {
                continue;
            }

            ConditionDatabase.Data conditionData = m_DungeonConditionManager.GetCondition(condition.m_ConditionId).ParamData;
            if (conditionData.m_Id / BoostTypeCategory != (int)type)
            {
                continue;
            }

            if (condition.m_CreateType != checkType)
            {
                continue;
            }

            if (conditionData.m_PopUpText != null)
            {
                string popUpText = string.Empty;
                switch (conditionData.m_PopUpTextType)
                {
                    case ConditionDatabase.PopUpTextType.Numerical:
                        {
                            popUpText = string.Format(conditionData.m_PopUpText, condition.m_Power);
                            break;
                        }
                    case ConditionDatabase.PopUpTextType.Percent:
                        {
                            popUpText = string.Format(conditionData.m_PopUpText, (condition.m_Power * 100));
                            break;
                        }
                    default:
                        {
                            // Unlike AddCondition, the default type here appends the separator and
                            // the power to the text.
                            popUpText = conditionData.m_PopUpText + "：" + condition.m_Power;
                            break;
                        }
                }

                return popUpText;
            }
        }
        return null;
    }

    public void CalcBoostParam(BoostType type)
    {
        // Resets the summed slots so that values from an earlier type don't carry over.
        Array.Clear(m_TmpBoostPowers, 0, (int)CreateType.Num);

        int max = m_ConditionList.Count;
        for (int i = 0; i < max; ++i)
        {
            UnitCondition condition = m_ConditionList[i];
            // Conditions with under 1 left are ignored, so a timed condition with 0.5 s remaining
            // adds nothing.
            if (condition.m_Time < 1)
            {
                continue;
            }

            ConditionDatabase.Data conditionData = m_DungeonConditionManager.GetCondition(condition.m_ConditionId).ParamData;
            if (conditionData.m_Id / BoostTypeCategory != (int)type)
            {
                continue;
            }

            switch (type)
            {
                // A Passive_NotPinball condition counts only on an Enemy that is not in old
                // pinball mode, so it adds nothing on units without an Enemy component. Conditions
                // with other movement types always count.
                case BoostType.NoCollisionAttack:
                    {
                        bool calc = false;
                        if (conditionData.m_MovementType == ConditionDatabase.MovementType.Passive_NotPinball)
                        {
                            Enemy enemyComponent = gameObject.GetComponent<Enemy>();
                            if (enemyComponent != null && !enemyComponent.IsOldPinballMode)
                            {
                                calc = true;
                            }
                        }
                        else
                        {
                            calc = true;
                        }

                        if (calc)
                        {
                            m_TmpBoostPowers[(int)condition.m_CreateType] += condition.m_Power;
                        }
                        break;
                    }
                // The reverse of the case above: a Passive_Pinball condition counts only on an
                // Enemy that is in old pinball mode.
                case BoostType.HideViewAttackArea:
                    {
                        bool calc = false;
                        if (conditionData.m_MovementType == ConditionDatabase.MovementType.Passive_Pinball)
                        {
                            Enemy enemyComponent = gameObject.GetComponent<Enemy>();
                            if (enemyComponent != null && enemyComponent.IsOldPinballMode)
                            {
                                calc = true;
                            }
                        }
                        else
                        {
                            calc = true;
                        }

                        if (calc)
                        {
                            m_TmpBoostPowers[(int)condition.m_CreateType] += condition.m_Power;
                        }
                        break;
                    }
                default:
                    {
                        m_TmpBoostPowers[(int)condition.m_CreateType] += condition.m_Power;
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Treats any sum within ±0.00001 as no boost, so +0.2 and -0.2 together count as not boosted.
    /// </summary>
    public bool IsBoost(BoostType type, CreateType checkType = CreateType.None, bool preCalculated = false)
    {
        float a = GetBoostParam(type, checkType, preCalculated);

        if (-0.00001f < a && a < 0.00001f)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the longest remaining time among matching conditions, or 0 if none match. The type
    /// test uses the stored m_BoostType, and a condition created with None matches any checkType. A
    /// Count-based match sets the result to 999999.
    /// </summary>
    public float GetBoostTime(BoostType type, CreateType checkType)
    {
        float time = 0;

        for (int i = 0; i < m_ConditionList.Count; i++)
        {
            UnitCondition condition = m_ConditionList[i];

            if (condition.m_BoostType != type)
            {
                continue;
            }

            if (checkType != CreateType.None && condition.m_CreateType != CreateType.None && condition.m_CreateType != checkType)
            {
                continue;
            }

            ConditionDatabase.Data conditionData = m_DungeonConditionManager.GetCondition(condition.m_ConditionId).ParamData;

            if (conditionData.m_TimeType == ConditionDatabase.TimeType.Count)
            {
                time = 999999;
            }
            else if (time < condition.m_Time)
            {
                time = condition.m_Time;
            }
        }

        return time;
    }

    /// <summary>
    /// For each triggered Timer condition, this fires the active skill given by m_OptionParam at
    /// the condition's power with CreateType Etc, then restores the countdown and clears the flag.
    /// A trigger stays set until this is called.
    /// </summary>
    public void UseTimerSkillCondition()
    {
        for (int i = 0; i < m_ConditionList.Count; i++)
        {
            UnitCondition condition = m_ConditionList[i];

            if (!condition.m_TrigerOn)
            {
                continue;
            }

            ConditionDatabase.Data conditionData = m_DungeonConditionManager.GetCondition(condition.m_ConditionId).ParamData;

            if (conditionData.m_MovementType != ConditionDatabase.MovementType.Timer)
            {
                continue;
            }

            DungeonSkillManager.GetInstance().UseActiveSkill(conditionData.m_OptionParam, gameObject, null, CreateType.Etc, condition.m_Power, 0);

            condition.m_MovementTime = conditionData.m_MovementTime;
            condition.m_TrigerOn = false;
        }
    }

    /// <summary>
    /// Takes a full condition id, not a BoostType, and reduces it to its category before the
    /// switch.
    /// </summary>
    private bool CheckDebuffType(int type)
    {
        type /= BoostTypeCategory;

        switch ((BoostType)type)
        {
            case BoostType.AtkDown:
            case BoostType.DefDown:
            case BoostType.EnemySpeedUp:
            case BoostType.PinBallSpeedUp:
            case BoostType.HideViewAttackArea:
            case BoostType.Poison:
            case BoostType.JumpPowerDown:
            case BoostType.SkillCostUp:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Decrements only the first Count-type condition in the category and then stops, so each call
    /// uses one count. A condition with 3 is removed on the third call. The break also keeps the
    /// loop from indexing past a removed entry.
    /// </summary>
    public void CountDownCondition(BoostType type)
    {
        for (int i = 0; i < m_ConditionList.Count; i++)
        {
            UnitCondition condition = m_ConditionList[i];
            ConditionDatabase.Data conditionData = m_DungeonConditionManager.GetCondition(condition.m_ConditionId).ParamData;

            if (conditionData.m_Id / BoostTypeCategory != (int)type)
            {
                continue;
            }

            if (conditionData.m_TimeType != ConditionDatabase.TimeType.Count)
            {
                continue;
            }

            condition.m_Time--;
            if (condition.m_Time < 1)
            {
                m_ConditionList.Remove(condition);
            }
            break;
        }
    }

    /// <summary>
    /// The base rate is (1 + AllExpUp) times the factor from DebugManager.UseExpBoost, and the
    /// stat's own bonus is added after that factor. For example, AllExpUp 0.1, a factor of 1 and
    /// DanceExpUp 0.2 turn 50 dance points into 65. Unknown types add nothing.
    /// </summary>
    public void AddExp(Item.ExpType expId, float power)
    {
        float rate = 1;
        rate += GetBoostParam(BoostType.AllExpUp, CreateType.None);
        rate *= DebugManager.UseExpBoost();

        switch (expId)
        {
            case Item.ExpType.Dance:
                {
                    rate += GetBoostParam(BoostType.DanceExpUp, CreateType.None);
                    m_DanceExp += power * rate;
                    break;
                }
            case Item.ExpType.Singer:
                {
                    rate += GetBoostParam(BoostType.SingerExpUp, CreateType.None);
                    m_SingerExp += power * rate;
                    break;
                }
            case Item.ExpType.Appeal:
                {
                    rate += GetBoostParam(BoostType.AppealExpUp, CreateType.None);
                    m_AppealExp += power * rate;
                    break;
                }
            case Item.ExpType.Acting:
                {
                    rate += GetBoostParam(BoostType.ActingExpUp, CreateType.None);
                    m_ActingExp += power * rate;
                    break;
                }
            // Each of the four stats gets the shared rate plus its own bonus.
            case Item.ExpType.All:
                {
                    m_DanceExp += power * (rate + GetBoostParam(BoostType.DanceExpUp, CreateType.None));
                    m_SingerExp += power * (rate + GetBoostParam(BoostType.SingerExpUp, CreateType.None));
                    m_AppealExp += power * (rate + GetBoostParam(BoostType.AppealExpUp, CreateType.None));
                    m_ActingExp += power * (rate + GetBoostParam(BoostType.ActingExpUp, CreateType.None));
                    break;
                }
            case Item.ExpType.EventPoint:
                {
                    // Event points are not capped below.
                    m_EventPoint += power * (rate + GetBoostParam(BoostType.EventPointUp, CreateType.None));

                    UnityEngine.Debug.Log("Add Event Point");
                    break;
                }
            default:
                {
                    break;
                }
        }

        // Caps each of the four exp totals at the dungeon maximum, whichever type was added.
        if (GameId.Defines.m_DUNGEON_EXP_MAX < m_DanceExp)
        {
            m_DanceExp = GameId.Defines.m_DUNGEON_EXP_MAX;
        }

        if (GameId.Defines.m_DUNGEON_EXP_MAX < m_SingerExp)
        {
            m_SingerExp = GameId.Defines.m_DUNGEON_EXP_MAX;
        }

        if (GameId.Defines.m_DUNGEON_EXP_MAX < m_AppealExp)
        {
            m_AppealExp = GameId.Defines.m_DUNGEON_EXP_MAX;
        }

        if (GameId.Defines.m_DUNGEON_EXP_MAX < m_ActingExp)
        {
            m_ActingExp = GameId.Defines.m_DUNGEON_EXP_MAX;
        }
    }

    /// <summary>
    /// Gold is scaled by (1 + GoldUp) times the same debug factor, then capped at the dungeon gold
    /// maximum.
    /// </summary>
    public void AddGold(float gold)
    {
        float rate = 1;
        rate += GetBoostParam(BoostType.GoldUp, CreateType.None);
        rate *= DebugManager.UseExpBoost();

        m_Gold += gold * rate;

        if (GameId.Defines.m_DUNGEON_GOLD_MAX < m_Gold)
        {
            m_Gold = GameId.Defines.m_DUNGEON_GOLD_MAX;
        }
    }

    /// <summary>
    /// Null objects are ignored; duplicates are kept, which IsCollisionList doesn't care about.
    /// </summary>
    public void AddCollisionList(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        m_CollisionList.Add(obj);
    }
    /// <summary>
    /// A linear search with Unity's object equality, true when the object was recorded since the
    /// last FixedUpdate.
    /// </summary>
    public bool IsCollisionList(GameObject obj)
    {
        for (int i = 0; i < m_CollisionList.Count; i++)
        {
            if (obj == m_CollisionList[i])
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// False when no Enemy component was cached, for example on non-enemy units; otherwise true
    /// only for the NotAttack box attack type.
    /// </summary>
    public bool IsNotBoxAttack()
    {
        if (m_EnemyComponent == null)
        {
            return false;
        }

        if (m_EnemyComponent.BoxAttackType == EnemyDatabase.BoxAttackType.NotAttack)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Conditions are updated before the list is cleared, so the popup offset and the collision
    /// records are both reset on each physics step.
    /// </summary>
    private void FixedUpdate()
    {
        UpdateCondition();
        m_CollisionList.Clear();
    }
    // @Condition
}
