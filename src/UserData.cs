/*
 * Holds the player's account, currency, costume, audition and dungeon state as one Unity component
 * that other code finds through the static GetInstance. GetInstance finds the component in the
 * scene on first call and caches it, and the static dungeon helpers reach the same fields through
 * it. Most members pass values straight through. The combat stat setters cap at
 * Defines.m_STATUSPARAM_MAX, and the boost methods turn audition stats into dungeon bonuses:
 * Acting feeds Atk, Singer feeds Def, Dance feeds Hp and Appeal feeds drops. The ISetupSystemData
 * members do no work, and IsInitEnd reports completion at once.
 */
using UnityEngine;

using static GameId;


public class UserData : MonoBehaviour, ISetupSystemData
{
    /// <summary>
    /// Fields marked SerializeField appear in the Unity Inspector and are saved with the scene or
    /// prefab, so values entered there become the starting state.
    /// </summary>
    [Header("ユーザー情報")]
    [SerializeField] private string m_UserID;
    [SerializeField] private string m_Password;
    [SerializeField] private string m_Token;
    [SerializeField] private string m_Nickname;
    [SerializeField] private string m_SocialID;
    [SerializeField] private string m_InheritCode;
    [SerializeField] private int m_Stamina;
    [SerializeField] private int m_StaminaMax;
    [SerializeField] private int m_FreePoint;
    [SerializeField] private int m_PaidPoint;
    [SerializeField] private int m_InGameMoney;
    [SerializeField] private int m_TotalFriendCapacity;
    [SerializeField] private int m_AddFriendCapacity;
    [SerializeField] private string m_LastUseStamina;

    [SerializeField] private int m_IdolRank;
    [SerializeField] private int m_EXP = 0;

    [SerializeField] private int m_VipRank = 0;
    [SerializeField] private int m_NextVipExp = 0;

    [SerializeField]
    private int m_PresentNum = 0;

    [SerializeField]
    private string m_NicknameNextUpdate;

    [SerializeField]
    private bool m_GetShareReward;

    [Header("衣装情報")]
    [SerializeField] private CostumeData m_Head = new CostumeData();
    [SerializeField] private CostumeData m_UpperBody = new CostumeData();
    [SerializeField] private CostumeData m_UnderBody = new CostumeData();
    [SerializeField] private CostumeData m_Accessory = new CostumeData();

    [Header("オーディション情報")]
    [SerializeField] private int m_AuditionID;
    [SerializeField] private int m_Appeal;
    [SerializeField] private int m_Dance;
    [SerializeField] private int m_Acting;
    [SerializeField] private int m_Singer;

    [Header("チケット情報")]
    [SerializeField] private int m_RecoverStaminaTicketNum = 0;
    [SerializeField] private int m_ReviveTicketNum = 0;

    [Header("ダンジョン用")]
    [SerializeField] private int m_Atk;
    [SerializeField] private int m_Def;
    [SerializeField] private int m_Hp;
    [SerializeField] private int m_HpMax;
    /// <summary>
    /// Starts at 1, the same value ResetDungeon restores.
    /// </summary>
    [SerializeField] private int m_Floor = 1;
    [SerializeField] private int m_ActiveSkill = 0;
    [SerializeField] private int m_PassiveSkill = 0;
    [SerializeField] private int m_AttackLine = 0;
    [SerializeField] private int m_CostumeSetSkill = 0;
    /// <summary>
    /// Private and without SerializeField, so Unity does not save it: it is null until
    /// SetDungeonScenarioName runs and is lost when the component is recreated.
    /// </summary>
    string m_DungeonScenarioName = null;

    [SerializeField] bool m_GoToHomeViaDungeon = false;
    
    [SerializeField] bool m_NormalGachaSale = false;

    /// <summary>
    /// These three story flags are also runtime only and start false.
    /// </summary>
    private bool m_IsLiveAdv;

    private bool m_IsToLiveAdv;

    private bool m_LiveDreamEndingAdv;

    //----------------------------------------------------------------------
    #region 
    static UserData m_Instance = null;

    public string UserID
    {
        get { return m_UserID; }
        set { m_UserID = value; }
    }

    public string Password
    {
        get { return m_Password; }
        set { m_Password = value; }
    }

    public string Token
    {
        get { return m_Token; }
        set { m_Token = value; }
    }

    public string NickName
    {
        get { return m_Nickname; }
        set { m_Nickname = value; }
    }

    public string SocialID
    {
        get { return m_SocialID; }
        set { m_SocialID = value; }
    }

    public string InheritCode
    {
        get { return m_InheritCode; }
        set { m_InheritCode = value; }
    }

    public int Stamina
    {
        get { return m_Stamina; }
        set { m_Stamina = value; }
    }

    public int StaminaMax
    {
        get { return m_StaminaMax; }
        set { m_StaminaMax = value; }
    }

    public int FreePoint
    {
        get { return m_FreePoint; }
        set { m_FreePoint = value; }
    }

    public int PaidPoint
    {
        get { return m_PaidPoint; }
        set { m_PaidPoint = value; }
    }

    public int InGameMoney
    {
        get { return m_InGameMoney; }
        set { m_InGameMoney = value; }
    }

    public int TotalFriendCapacity
    {
        get { return m_TotalFriendCapacity; }
        set { m_TotalFriendCapacity = value; }
    }

    public int AddFriendCapacity
    {
        get { return m_AddFriendCapacity; }
        set { m_AddFriendCapacity = value; }
    }

    public int IdolRank
	{
		get{ return m_IdolRank; }
        set { m_IdolRank = value; }
	}

	public int EXP
	{
		get{ return m_EXP; }
        set { m_EXP = value; }
	}

	public int VipRank
	{
		get{ return m_VipRank; }
		set { m_VipRank = value; }
	}

	public int NextVipExp
	{
		get{ return m_NextVipExp; }
		set { m_NextVipExp = value; }
	}

    public int PresentNum
    {
        get { return m_PresentNum; }
        set { m_PresentNum = value; }
    }

    public string NicknameNextUpdate
	{
		get{ return m_NicknameNextUpdate; }
		set { m_NicknameNextUpdate = value; }
	}

	public bool GetShareReward
	{
		get{ return m_GetShareReward; }
		set { m_GetShareReward = value; }
	}

    public bool NormalGachaSale
    {
        get { return m_NormalGachaSale; }
        set { m_NormalGachaSale = value; }
    }

    public CostumeData Head
    {
        get { return m_Head; }
        set { m_Head = value; }
    }

    public CostumeData UpperBody
    {
        get { return m_UpperBody; }
        set { m_UpperBody = value; }
    }

    public CostumeData UnderBody
    {
        get { return m_UnderBody; }
        set { m_UnderBody = value; }
    }

    public CostumeData Accessory
    {
        get { return m_Accessory; }
        set { m_Accessory = value; }
    }

    public int AuditionID
    {
        get { return m_AuditionID; }
    }

    public int Appeal
    {
        get{ return m_Appeal; }
    }

    public int Dance
    {
        get{ return m_Dance; }
    }

    public int Acting
    {
        get{ return m_Acting; }
    }

    public int Singer
    {
        get{ return m_Singer; }
    }

    public void SetAuditionID(int id)
    {
        m_AuditionID = id;
    }

    public void SetAppeal(int value)
    {
        m_Appeal = value;
    }

    public void SetDance(int value)
    {
        m_Dance = value;
    }

    public void SetActing(int value)
    {
        m_Acting = value;
    }

    public void SetSinger(int value)
    {
        m_Singer = value;
    }

    public int RecoverStaminaTicketNum
    {
        get { return m_RecoverStaminaTicketNum; }
    }

    public int ReviveTicketNum
    {
        get { return m_ReviveTicketNum; }
    }

    public void SetRecoverStaminaTiketNum(int value)
    {
        m_RecoverStaminaTicketNum = value;
    }

    public void SetReviveTiketNum(int value)
    {
        m_ReviveTicketNum = value;
    }

    public int Atk
    {
        get{return m_Atk;}
    }

    public int AtkExpBoostedParam()
    {
        // The boost is truncated to int before it is added, then the sum is capped: base 100 with
        // Acting 52 adds (int)10.4 = 10, giving 110 unless that passes m_STATUSPARAM_MAX.
        int value = m_Atk + (int)AtkExpBoostedParamValue(Acting);
        return Mathf.Min(value, Defines.m_STATUSPARAM_MAX);
    }

    public float AtkExpBoostedParamValue(float value)
    {
        // Dividing by 1f only turns the value into a float, so the boost is Acting / 5 before the
        // cap: 50 gives 10.
        float param = value / 1f;
        param /= 5f;
        return Mathf.Min(param , Defines.m_BOOSTPARAM_MAX);
    }

    public int Def
    {
        get{return m_Def;}
    }

    public int DefExpBoostedParam()
    {
        int value = m_Def + (int)DefExpBoostedParamValue(Singer);
        return Mathf.Min(value, Defines.m_STATUSPARAM_MAX);
    }

    public float DefExpBoostedParamValue(float value)
    {
        // Singer is divided by 10 in total: 50 gives 5, and 12 gives 1.2, which DefExpBoostedParam
        // truncates to 1.
        float param = value / 2f;
        param /= 5f;
        return Mathf.Min(param, Defines.m_BOOSTPARAM_MAX);
    }

    public int Hp
    {
        get{return m_Hp;}
    }

    public int HpExpBoostedParam()
    {
        int value = m_Hp + (int)HpExpBoostedParamValue(Dance);
        return Mathf.Min(value, Defines.m_STATUSPARAM_MAX);
    }

    public float HpExpBoostedParamValue(float value)
    {
        // Dividing by 0.5 doubles the value, so the boost is Dance * 2 / 5: 50 gives 20 before the
        // cap.
        float param = value / 0.5f;
        param /= 5f;
        return Mathf.Min(param, Defines.m_BOOSTPARAM_MAX);
    }

    public int HpMax
    {
        get{return m_HpMax;}
    }

    public float DropExpBoostParam()
    {
        return DropExpBoostParamValue(Appeal);
    }

    public float DropExpBoostParamValue(float value)
    {
        // Appeal / 20 stays fractional because the result is returned as float: 50 gives 2.5,
        // capped at m_BOOSTDROP_MAX.
        float param = value / 20f;
        if (Defines.m_BOOSTDROP_MAX < param)
        {
            param = Defines.m_BOOSTDROP_MAX;
        }
        return param;
    }

    public int Floor
    {
        get{return m_Floor;}
        // Neither this setter nor SetFloor checks the value, so a floor of zero or below is stored
        // as given.
        set{m_Floor = value;}
    }

    public int ActiveSkill
    {
        get{return m_ActiveSkill;}
    }

    public int PassiveSkill
    {
        get{return m_PassiveSkill;}
    }

    public int AttackLine
    {
        get{return m_AttackLine;}
    }

    public int CostumeSetSkill
    {
        get{return m_CostumeSetSkill;}
    }

    public bool GoToHomeViaDungeon
    {
        get{ return m_GoToHomeViaDungeon; }
    }

    public void SetAtk(int value)
    {
        // Only an upper cap is applied, so negative values are stored as they are; SetDef, SetHp
        // and SetHpMax follow the same rule.
        m_Atk = Mathf.Min(value, Defines.m_STATUSPARAM_MAX);
    }

    public void SetDef(int value)
    {
        m_Def = Mathf.Min(value, Defines.m_STATUSPARAM_MAX);
    }

    public void SetHp(int value)
    {
        m_Hp = Mathf.Min(value, Defines.m_STATUSPARAM_MAX);
    }
    
    public void SetHpMax(int value)
    {
        m_HpMax = Mathf.Min(value, Defines.m_STATUSPARAM_MAX);
    }

    public void SetFloor(int value)
    {
        m_Floor = value;
    }

    public void SetActiveSkill(int value)
    {
        m_ActiveSkill = value;
    }

    public void SetPassiveSkill(int value)
    {
        m_PassiveSkill = value;
    }

    public void SetAttackLine(int value)
    {
        m_AttackLine = value;
    }

    public void SetCostumeSetSkill(int value)
    {
        m_CostumeSetSkill = value;
    }

    public void SetViaDungeon(bool value)
    {
        m_GoToHomeViaDungeon = value;
    }
#endregion
    //------------------------------------------------------------------------------
    //  ダンジョン用
    //------------------------------------------------------------------------------

    public string DungeonScenarioName { get { return m_DungeonScenarioName; } }

    public void SetDungeonScenarioName(string scenarioName) { m_DungeonScenarioName = scenarioName; }

    /// <summary>Live掲示板のストーリー再生中フラグを取得</summary>
    public bool GetLiveAdv() { return m_IsLiveAdv; }

    /// <summary>Live掲示板のストーリー再生中フラグを設定</summary>
    public void SetLiveAdv( bool isLiveAdv ) { m_IsLiveAdv = isLiveAdv; }
	/// <summary>Live掲示板へ移動中フラグを取得</summary>
    public bool GetToLiveAdv() { return m_IsToLiveAdv; }

    /// <summary>Live掲示板ヘ移動中フラグを設定</summary>
    public void SetToLiveAdv(bool isToLiveAdv) { m_IsToLiveAdv = isToLiveAdv; }
    
    /// <summary>Live掲示板の再生後ストーリーフラグを取得</summary>
    public bool GetLiveDreamEndingAdv() { return m_LiveDreamEndingAdv; }

    /// <summary>Live掲示板の再生後ストーリーフラグを設定</summary>
    public void SetLiveDreamEndingAdv( bool isLiveDreamEndingAdv ) { m_LiveDreamEndingAdv = isLiveDreamEndingAdv; }

    //------------------------------------------------------------------------------
    //  ISetupSystemData実装
    //------------------------------------------------------------------------------
    public void Init()
    {
    }

    public void UpdateDungeonParam(UnitStatus status)
    {
    }

    /// <summary>
    /// Always reports setup as complete, so a caller waiting on it continues at once.
    /// </summary>
    public bool IsInitEnd()
    {
        return true;
    }

    public void SetupDammy()
    {
    }


    /// <summary>
    /// 次の階に進む
    /// </summary>
    public static void DungeonNextFloor()
    {
        // Changes the cached instance, so if no UserData exists in the scene GetInstance returns
        // null and this throws NullReferenceException; the other static helpers share this.
        GetInstance().m_Floor++;
    }

    /// <summary>
    /// ダンジョンプレイ初期化
    /// </summary>
    public static void ResetDungeon()
    {
        // Resets only the floor; stats, skills and the scenario name keep their values.
        GetInstance().m_Floor = 1;
    }

    public static int GetActiveSkillId()
    {
        return GetInstance().m_ActiveSkill;
    }

    public static int GetPassiveSkillId()
    {
        return GetInstance().m_PassiveSkill;
    }

    public static int GetCostumeSetSkillId()
    {
        return GetInstance().m_CostumeSetSkill;
    }

    public bool CheckJoinAuditionState()
    {
        // Any audition ID other than the m_AUDITION_NONE sentinel counts as joined, so
        // SetAuditionID(m_AUDITION_NONE) leaves the audition.
        return (AuditionID != GameId.Defines.m_AUDITION_NONE);
    }

    public static UserData GetInstance()
    {
        // Unity's overloaded null check also treats a destroyed component as null, so a cached
        // instance that has been destroyed is looked up again.
        if (m_Instance == null)
        {
            // Finds an active UserData among the loaded objects; if there is none, the cache stays
            // null and the next call searches again.
            m_Instance = FindObjectOfType<UserData>();
        }
        return m_Instance;
    }
}
