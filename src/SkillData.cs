/*
 * Defines two serializable, read-only records filled by Unity serialization of their private
 * fields. SkillInfo holds a skill's ID, name, help text, icon name and movement type.
 * SkillCoditionData holds a skill's timing, condition, effect, pop-up and icon-range values.
 * Neither class computes anything; each property returns its backing field unchanged.
 */
using System;
using UnityEngine;

/// <summary>
/// The fields are private with [SerializeField], so values come only from serialized data, and
/// outside code can read them but never set them.
/// </summary>
[ Serializable ]
public class SkillInfo {
	[ SerializeField ]
	private int m_SkillID;
	[ SerializeField ]
	private string m_Name;
	[ SerializeField ]
	private string m_HelpText;
	[ SerializeField ]
	private string m_IconName;
	[ SerializeField ]
	private int m_MovementType;
	
	// 外から呼び出し
	public int SkillID {
		get { return m_SkillID; }
	}
	
	public string Name {
		get { return m_Name; }
	}
	
	public string HelpText {
		get { return m_HelpText; }
	}
	
	public string IconName {
		get { return m_IconName; }
	}

	public int MovementType {
		get { return m_MovementType; }
	}
}

[ Serializable ]
public class SkillCoditionData {
	[ SerializeField ]
	private int m_SkillID;				// 主キー
	[ SerializeField ]
	private string m_Name;
	[ SerializeField ]
	private int m_MovementTypeID;				// Skill効果内容
	[ SerializeField ]
	private int m_MovementTime;				// 効果時間
	[ SerializeField ]
	private int m_TimeTypeID;					// 回復間隔
	[ SerializeField ]
	private int m_OptionParamTypeID;			// 条件タイプ
	[ SerializeField ]
	private int m_OptionParam;				// 条件効果
	[ SerializeField ]
	private int m_EffectID;					// エフェクト
	[ SerializeField ]
	private int m_EffectPlayTypeID;			// エフェクト再生用条件
	[ SerializeField ]
	private int m_EffectPosY;					//設置位置Y軸
	[ SerializeField ]
	private int m_OverWriteTypeID;				// エフェクトの上書きありなし	
	[ SerializeField ]
	private int m_PopUpTextTypeID;				// ポップアップ文字タイプ
	[ SerializeField ]
	private string m_PopUpText;		// ポップアップテキスト
	[ SerializeField ]
	private string m_IconName;					// スピードメーターに表示するアイコン
	[ SerializeField ]
	private int m_IconRangeMin;				// 範囲が広い場合の最小値
	[ SerializeField ]
	private int m_IconRangeMax;				// 範囲が広い場合の最大値
	
	// 外から呼び出し
	public int ConditionID {
		// ConditionID returns m_SkillID, the field marked as the primary key; there is no separate
		// condition ID field.
		get { return m_SkillID; }
	}
	
	public string Name {
		get { return m_Name; }
	}
	
	public int MovementType {
		// Several getters drop the ID suffix of their field: MovementType returns
		// m_MovementTypeID, and TimeType, OptionParamType, EffectPlayType, OverWriteType and
		// PopUpTextType work the same way.
		get { return m_MovementTypeID; }
	}
	
	public int MovementTime {
		get { return m_MovementTime; }
	}
	
	public int TimeType {
		get { return m_TimeTypeID; }
	}
	
	public int OptionParamType {
		get { return m_OptionParamTypeID; }
	}
	
	public int OptionParam {
		get { return m_OptionParam; }
	}
	
	public int EffectID {
		get { return m_EffectID; }
	}
	
	public int EffectPlayType {
		get { return m_EffectPlayTypeID; }
	}
	
	public int EffectPosY {
		get { return m_EffectPosY; }
	}
	
	public int OverWriteType {
		get { return m_OverWriteTypeID; }
	}
	
	public int PopUpTextType {
		get { return m_PopUpTextTypeID; }
	}
	
	public string PopUpText {
		get { return m_PopUpText; }
	}
	
	public string IconName {
		get { return m_IconName; }
	}
	
	public int IconRangeMin {
		get { return m_IconRangeMin; }
	}
	
	public int IconRangeMax {
		get { return m_IconRangeMax; }
	}
}
