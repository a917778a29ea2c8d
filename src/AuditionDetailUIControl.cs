/*
 * Backs an audition detail panel: its serialized fields hold the panel's texts, images, rank icon
 * container and buttons, and read-only properties hand most of them to outside code, which fills
 * in titles, costs, rewards and judges. The component changes the view itself in only three ways.
 * SetAuditionRankIcon rebuilds the row of rank icons under m_AuditionRank, SetRewardLockIcon
 * toggles the reward lock marker, and UpdateUI reads the audition ID from the UserData singleton
 * to choose which action buttons show. None of these methods caches anything, so each can be
 * called again whenever the data changes.
 */
using UnityEngine; using UnityEngine.UI; public class AuditionDetailUIControl:MonoBehaviour{
[Header("構成情報")]
[SerializeField]
private Image m_AuditionFrame;
/// <summary>
/// This component never writes to these texts itself; callers set them through the read-only
/// properties with matching names.
/// </summary>
[Header("オーディションの情報")]
[SerializeField]
private Text m_Title;
[SerializeField]
private Text m_AuditionTitle;
[SerializeField]
private Text m_Cost;
[SerializeField]
private Text m_TimeLimit;
[SerializeField]
private Text m_EntryLimit;
/// <summary>
/// SetAuditionRankIcon calls DestroyChildren on this transform before adding new icons, so only
/// rank icons should be placed under it.
/// </summary>
[SerializeField]
private RectTransform m_AuditionRank;
/// <summary>
/// One copy is made for each filled slot. New icons are parented with worldPositionStays false, so
/// they follow the container's local layout instead of keeping a world position.
/// </summary>
[SerializeField]
private GameObject m_RankIconPrefabYellow;
/// <summary>
/// One copy is made for every slot from the filled count up to m_AUDITION_TIER_MAX. For example, a
/// rank of 5 fills one slot, so one yellow icon comes first and every later slot is gray.
/// </summary>
[SerializeField]
private GameObject m_RankIconPrefabGray;
[SerializeField]
private Text m_Tier;
[SerializeField]
private Image m_JudgeTypeIcon;
[SerializeField]
private Text m_JudgeTypeName;
[Header("報酬の情報")]
[SerializeField]
private Image m_Reward;
/// <summary>
/// Unlike the other references, this one has no public getter. Outside code shows or hides it only
/// through SetRewardLockIcon, which passes its flag straight to SetActive.
/// </summary>
[SerializeField]
private GameObject m_RewardLockIcon;
[SerializeField]
private Text m_RewardItemName;
[SerializeField]
private Text m_RewardType;
[SerializeField]
private Text m_RewardNum;
/// <summary>
/// The first, second and third reward groups each hold the same five references (text, type, name,
/// number and icon), exposed under matching property names.
/// </summary>
[SerializeField]
private Text m_FirstRewardItemText;
[SerializeField]
private Text m_FirstRewardItemType;
[SerializeField]
private Text m_FirstRewardItemName;
[SerializeField]
private Text m_FirstRewardItemNum;
[SerializeField]
private Image m_FirstRewardIcon;
[SerializeField]
private Text m_SecondRewardItemText;
[SerializeField]
private Text m_SecondRewardItemType;
[SerializeField]
private Text m_SecondRewardItemName;
[SerializeField]
private Text m_SecondRewardItemNum;
[SerializeField]
private Image m_SecondRewardIcon;
[SerializeField]
private Text m_ThirdRewardItemText;
[SerializeField]
private Text m_ThirdRewardItemType;
[SerializeField]
private Text m_ThirdRewardItemName;
[SerializeField]
private Text m_ThirdRewardItemNum;
[SerializeField]
private Image m_ThirdRewardIcon;
/// <summary>
/// There are three judges, each with an icon, a name and a comment, and each is exposed through a
/// property of the same name.
/// </summary>
[Header("審査員情報")]
[SerializeField]
private Image m_FirstJudgeIcon;
[SerializeField]
private Text m_FirstJudgeName;
[SerializeField]
private Text m_FirstJudgeComment;
[SerializeField]
private Image m_SecondJudgeIcon;
[SerializeField]
private Text m_SecondJudgeName;
[SerializeField]
private Text m_SecondJudgeComment;
[SerializeField]
private Image m_ThirdJudgeIcon;
[SerializeField]
private Text m_ThirdJudgeName;
[SerializeField]
private Text m_ThirdJudgeComment;
/// <summary>
/// After UpdateUI runs, Entry is active exactly when Retire and Change are inactive, so Entry never
/// shows together with either of them.
/// </summary>
[Header("ボタンの情報")]
[SerializeField]
private GameObject m_EntryButton;
[SerializeField]
private GameObject m_RetireButton;
/// <summary>
/// UpdateUI leaves this button's active state as it is. Only other code, through the ResultButton
/// property, changes it.
/// </summary>
[SerializeField]
private GameObject m_ResultButton;
[SerializeField]
private GameObject m_ChangeButton;
/// <summary>
/// Rank tiers: 0-9 gives 1 yellow icon, 10-19 gives 2, 20-39 gives 3, 40-59 gives 4, 60-99 gives 5;
/// any value outside 0-99 gives 0. The rest up to m_AUDITION_TIER_MAX are gray, so 25 with a max of
/// 5 shows 3 yellow and 2 gray. Old icons are destroyed first so repeated calls don't stack.
/// UpdateUI treats an AuditionID of -1 as not entered, showing only Entry; any other ID shows
/// Retire and Change instead.
/// </summary>
public Image AuditionFrame{get{return m_AuditionFrame;}}public Text Title{get{return m_Title;}}public Text AuditionTitle{get{return m_AuditionTitle;}}public Text Cost{get{return m_Cost;}}public Text TimeLimit{get{return m_TimeLimit;}}public Text EntryLimit{get{return m_EntryLimit;}}public RectTransform AuditionRank{get{return m_AuditionRank;}}public Image JudgeTypeIcon{get{return m_JudgeTypeIcon;}}public Text JudgeTypeName{get{return m_JudgeTypeName;}}public Image Reward{get{return m_Reward;}}public Text RewardItemName{get{return m_RewardItemName;}}public Text RewardType{get{return m_RewardType;}}public Text RewardNum{get{return m_RewardNum;}}public Text FirstRewardItemText{get{return m_FirstRewardItemText;}}public Text FirstRewardItemType{get{return m_FirstRewardItemType;}}public Text FirstRewardItemName{get{return m_FirstRewardItemName;}}public Text FirstRewardItemNum{get{return m_FirstRewardItemNum;}}public Image FirstRewardIcon{get{return m_FirstRewardIcon;}}public Text SecondRewardItemText{get{return m_SecondRewardItemText;}}public Text SecondRewardItemType{get{return m_SecondRewardItemType;}}public Text SecondRewardItemName{get{return m_SecondRewardItemName;}}public Text SecondRewardItemNum{get{return m_SecondRewardItemNum;}}public Image SecondRewardIcon{get{return m_SecondRewardIcon;}}public Text ThirdRewardItemText{get{return m_ThirdRewardItemText;}}public Text ThirdRewardItemType{get{return m_ThirdRewardItemType;}}public Text ThirdRewardItemName{get{return m_ThirdRewardItemName;}}public Text ThirdRewardItemNum{get{return m_ThirdRewardItemNum;}}public Image ThirdRewardIcon{get{return m_ThirdRewardIcon;}}public Text Tier{get{return m_Tier;}}public Image FirstJudgeIcon{get{return m_FirstJudgeIcon;}}public Text FirstJudgeName{get{return m_FirstJudgeName;}}public Text FirstJudgeComment{get{return m_FirstJudgeComment;}}public Image SecondJudgeIcon{get{return m_SecondJudgeIcon;}}public Text SecondJudgeName{get{return m_SecondJudgeName;}}public Text SecondJudgeComment{get{return m_SecondJudgeComment;}}public Image ThirdJudgeIcon{get{return m_ThirdJudgeIcon;}}public Text ThirdJudgeName{get{return m_ThirdJudgeName;}}public Text ThirdJudgeComment{get{return m_ThirdJudgeComment;}}public GameObject EntryButton{get{return m_EntryButton;}}public GameObject RetireButton{get{return m_RetireButton;}}public GameObject ResultButton{get{return m_ResultButton;}}public GameObject ChangeButton{get{return m_ChangeButton;}}public void SetRewardLockIcon(bool flag){m_RewardLockIcon.SetActive(flag);}public void SetAuditionRankIcon(int num){m_AuditionRank.DestroyChildren();int lv=0;if(0<=num&&num<=9){lv=1;}else if(10<=num&&num<=19){lv=2;}else if(20<=num&&num<=39){lv=3;}else if(40<=num&&num<=59){lv=4;}else if(60<=num&&num<=99){lv=5;}for(int index=0;index<GameId.Defines.m_AUDITION_TIER_MAX;index++){GameObject go=null;if(index<lv){go=Instantiate(m_RankIconPrefabYellow);}else{go=Instantiate(m_RankIconPrefabGray);}go.transform.SetParent(m_AuditionRank,false);}}public void UpdateUI(       ){UserData instance=UserData.GetInstance();if(instance.AuditionID != GameId.Defines.m_AUDITION_NONE){RetireButton.SetActive(true);ChangeButton.SetActive(true);EntryButton.SetActive(false);}else{RetireButton.SetActive(false);ChangeButton.SetActive(false);EntryButton.SetActive(true);}}}
