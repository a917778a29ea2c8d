/*
 * Fills a costume detail window. SetCostume moves the window left of the given position, then
 * copies the name, HP, ATK, DEF, skill help text and skill icon from CostumeDetailData into its
 * fields.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コスチューム詳細ダイアログクラス
/// </summary>
public class CostumeDetailWindw : MonoBehaviour
{

    #region インスペクタ設定
    [SerializeField]
    private Image m_Icon = null;

    [SerializeField]
    private Text m_ItemName = null;

    [SerializeField]
    private Text m_Hp = null;

    [SerializeField]
    private Text m_Atk = null;

    [SerializeField]
    private Text m_Def = null;

    [SerializeField]
    private Text m_SkillText = null;

    [SerializeField]
    private Text m_SkillTitle = null;

    #endregion
    #region パブリック関数

    /// <summary>
    /// コスチューム情報の設定
    /// </summary>
    /// <param name="pos">ポジション</param>
    /// <param name="costumeData">コスチューム情報</param>
    public void SetCostume(Vector3 pos, CostumeDetailData costumeData)
    {
        // The offset applies to RectTransform.position, which is in world units: a pos.x of 1.0
        // becomes -1.5.
        float width = -2.5f;
        pos.x += width;
        GetComponent<RectTransform>().position = pos;

        //コスチューム情報を設定
        m_ItemName.text = costumeData.m_ItemName.ToString();

        m_Hp.text = costumeData.m_HP.ToString();
        m_Atk.text = costumeData.m_ATK.ToString();
        m_Def.text = costumeData.m_DEF.ToString();

        m_SkillText.text = costumeData.m_SkillInfo.HelpText;

        // Only a MovementType of exactly 201 gets the longer title; every other value gets plain
        // "SKILL".
        if(costumeData.m_SkillInfo.MovementType == 201)
        {
            m_SkillTitle.text = "SKILL（ AUTO発動タイプ ）";
        }else{
            m_SkillTitle.text = "SKILL";
        }
            

        // The image shows the skill icon from the data, not an icon of the costume item itself.
        m_Icon.sprite = costumeData.m_SkillIcon;
    }
    #endregion
}
