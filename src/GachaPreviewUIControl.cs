/*
 * Holds the references for the costume preview screen: the wallet texts, the accessory, upper-body
 * and lower-body stat rows with their lock icons, the skill texts and the rarity image. Callers
 * read these through get-only properties and write to the components directly. The three
 * Set...Param methods copy a CostumeData's name, HP, ATK and DEF into one row. No method here
 * changes the lock icons, the skill texts or the rarity image, and the class keeps no state beyond
 * these references.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each [SerializeField] and [Header] group applies to the first field after it, in spite of the
/// blank lines and comments in between. That field, such as m_EvolutaNum, is therefore serialized
/// and heads its Inspector section, and m_AccessoryItemName carries two headers.
/// </summary>
public class GachaPreviewUIControl : MonoBehaviour
{
	/// <summary>
	/// 所持金の表示
	/// </summary>
	[SerializeField]
	[Header("所持金の表示")]

	//進化の実
	Text m_EvolutaNum;
	//マンガン果実
	[SerializeField]
	Text m_ManganNum;
	//ゲーム内通貨
	[SerializeField]
	Text m_InGameMoneyNum;

	/// <summary>
	/// プレビューされている服のパラメータ表示
	/// </summary>
	[SerializeField]
	[Header("プレビューされている服のパラメータ表示")]
	[Header("アクセサリ")]

	//アクセサリー名
	Text m_AccessoryItemName;
	//HP
	[SerializeField]
	Text m_AccessoryHp;
	//攻撃力
	[SerializeField]
	Text m_AccessoryAtk;
	//防御力
	[SerializeField]
	Text m_AccessoryDef;

	//鍵アイコン
	[SerializeField]
	GameObject m_LockAccessory;

	/// <summary>
	/// 上半身
	/// </summary>
	[SerializeField]
	[Header("上半身")]
	//上半身の名前
	Text m_UpperbodyItemName;
	//上半身のHP
	[SerializeField]
	Text m_UpperbodyHp;
	//上半身の攻撃力
	[SerializeField]
	Text m_UpperbodyAtk;
	//上半身の防御力
	[SerializeField]
	Text m_UpperbodyDef;
	//鍵アイコン
	[SerializeField]
	GameObject m_LockUpperbody;

	/// <summary>
	/// 下半身
	/// </summary>
	[SerializeField]
	[Header("下半身")]
	//下半身の名前
	Text m_UnderbodyItemName;
	//下半身のHP
	[SerializeField]
	Text m_UnderbodyHp;
	//下半身の攻撃力
	[SerializeField]
	Text m_UnderbodyAtk;
	//下半身の防御力
	[SerializeField]
	Text m_UnderbodyDef;
	//鍵アイコン
	[SerializeField]
	GameObject m_LockUnderbody;


	/// <summary>
	/// スキル情報
	/// </summary>
	[SerializeField]
	[Header("スキル情報")]
	//アクティブスキル名
	Text m_ActiveSkillName;
	//アクティブスキル詳細
	[SerializeField]
	Text m_ActiveSkillInfo;

	//パッシブスキル名
	[SerializeField]
	Text m_PassiveSkillName;
	//パッシブスキル詳細
	[SerializeField]
	Text m_PassiveSkillInfo;

	//ラインスキル名
	[SerializeField]
	Text m_AttackLineName;
	//ラインスキルの詳細
	[SerializeField]
	Text m_AttackLineInfo;
    //ラインスキルのアイコン
    [SerializeField]
    Image m_AttackLineIcon;

    //レアリティ
    [SerializeField]
    Image m_Rarity;


	/// <summary>
	/// These properties return the same objects assigned in the Inspector. With no setters, callers
	/// can change the components' contents but not which components are referenced.
	/// </summary>
	public Text EvolutaNum
	{
		get{return m_EvolutaNum;}
	}

	public Text ManganNum
	{
		get{return m_ManganNum;}
	}

	public Text InGameMoneyNum
	{
		get{return m_InGameMoneyNum;}
	}

	public Text AccessoryItemName
	{
		get{return m_AccessoryItemName;}
	}

	public Text AccessoryHp
	{
		get{return m_AccessoryHp;}
	}

	public Text AccessoryAtk
	{
		get{return m_AccessoryAtk;}
	}

	public Text AccessoryDef
	{
		get{return m_AccessoryDef;}
	}

	public GameObject LockAccessory
	{
		get{return m_LockAccessory;}
	}

	public Text UpperbodyItemName
	{
		get{return m_UpperbodyItemName;}
	}

	public Text UpperbodyHp
	{
		get{return m_UpperbodyHp;}
	}

	public Text UpperbodyAtk
	{
		get{return m_UpperbodyAtk;}
	}

	public Text UpperbodyDef
	{
		get{return m_UpperbodyDef;}
	}

	public GameObject LockUpperbody
	{
		get{return m_LockUpperbody;}
	}

	public Text UnderbodyItemName
	{
		get{return m_UnderbodyItemName;}
	}

	public Text UnderbodyHp
	{
		get{return m_UnderbodyHp;}
	}

	public Text UnderbodyAtk
	{
		get{return m_UnderbodyAtk;}
	}

	public Text UnderbodyDef
	{
		get{return m_UnderbodyDef;}
	}

	public GameObject LockUnderbody
	{
		get{return m_LockUnderbody;}
	}

	public Text ActiveSkillName
	{
		get{return m_ActiveSkillName;}
	}

	public Text ActiveSkillInfo
	{
		get{return m_ActiveSkillInfo;}
	}

	public Text PassiveSkillName
	{
		get{return m_PassiveSkillName;}
	}

	public Text PassiveSkillInfo
	{
		get{return m_PassiveSkillInfo;}
	}

	public Text AttackLineName
	{
		get{return m_AttackLineName;}
	}

	public Text AttackLineInfo
	{
		get{return m_AttackLineInfo;}
	}
    public Image AttackLineIcon
    {
        get { return m_AttackLineIcon; }
    }
    public Image Rarity
    {
        get { return m_Rarity; }
    }

    /// <summary>
    /// アクセサリのパラメータを流し込む
    /// </summary>
    /// <param name="data"></param>
    public void SetAccessoryParam(CostumeData data)
	{
		// Stats are written as " : " followed by the number, so an m_HP of 120 gives " : 120".
		// Passing null data throws at the first line.
		AccessoryItemName.text = data.m_ItemName;
		AccessoryHp.text = " : " + data.m_HP;
		AccessoryAtk.text = " : " + data.m_ATK;
		AccessoryDef.text = " : " + data.m_DEF;
	}

	/// <summary>
	/// 上半身のパラメータを流し込む
	/// </summary>
	/// <param name="data"></param>
	public void SetUpperbodyParam(CostumeData data)
	{
		// Uses the same format as SetAccessoryParam, written to the upper-body row.
		UpperbodyItemName.text = data.m_ItemName;
		UpperbodyHp.text = " : " + data.m_HP;
		UpperbodyAtk.text = " : " + data.m_ATK;
		UpperbodyDef.text = " : " + data.m_DEF;
	}
	/// <summary>
	/// 下半身のパラメータを流し込む
	/// </summary>
	/// <param name="data"></param>
	public void SetUnderbodyParam(CostumeData data)
	{
		// Uses the same format again, written to the lower-body row.
		UnderbodyItemName.text = data.m_ItemName;
		UnderbodyHp.text = " : " + data.m_HP;
		UnderbodyAtk.text = " : " + data.m_ATK;
		UnderbodyDef.text = " : " + data.m_DEF;

	}
}
