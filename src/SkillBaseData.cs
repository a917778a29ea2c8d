using System;
using UnityEngine;

/// <summary>
/// スキルの共通データ. Sent by the server with the dungeon and enemy data; DungeonSkillManager
/// copies it into a SkillDatabase.Data. The fields carry the same names as the columns of the
/// skill data files, and the enum-valued ones hold the raw numbers.
/// </summary>
[ Serializable ]
public class SkillBaseData {
	[ SerializeField ]
	private int m_SkillID;				// 主キー
	[ SerializeField ]
	private string m_Name;
	[ SerializeField ]
	private string m_EffectName;			// 発動演出名
	[ SerializeField ]
	private int m_MovementTypeID;			// SkillDatabase.MovementType
	[ SerializeField ]
	private int m_PosTypeID;				// SkillDatabase.PosType
	[ SerializeField ]
	private float m_PosOffsetX;
	[ SerializeField ]
	private float m_PosOffsetY;
	[ SerializeField ]
	private float m_ScaleX;
	[ SerializeField ]
	private float m_ScaleY;
	[ SerializeField ]
	private float m_ScaleZ;
	[ SerializeField ]
	private int m_TargetAreaTypeID;		// SkillDatabase.TargetAreaType
	[ SerializeField ]
	private int m_TargetSideTypeID;		// SkillDatabase.TargetSideType
	[ SerializeField ]
	private int m_DamageTypeID;			// SkillDatabase.DamageType
	[ SerializeField ]
	private float m_DamagePower;
	[ SerializeField ]
	private float m_LifeTime;
	[ SerializeField ]
	private float m_OptionParam;
	[ SerializeField ]
	private int m_Cost;
	[ SerializeField ]
	private string m_HelpText;
	[ SerializeField ]
	private string m_IconName;
	/// <summary>
	/// The next skill of a chain; 0 ends it.
	/// </summary>
	[ SerializeField ]
	private int m_NextID;

	// 外から呼び出し
	public int SkillID {
		get { return m_SkillID; }
	}

	public string Name {
		get { return m_Name; }
	}

	public string EffectName {
		get { return m_EffectName; }
	}

	public int MovementType {
		get { return m_MovementTypeID; }
	}

	public int PosType {
		get { return m_PosTypeID; }
	}

	public float PosOffsetX {
		get { return m_PosOffsetX; }
	}

	public float PosOffsetY {
		get { return m_PosOffsetY; }
	}

	public float ScaleX {
		get { return m_ScaleX; }
	}

	public float ScaleY {
		get { return m_ScaleY; }
	}

	public float ScaleZ {
		get { return m_ScaleZ; }
	}

	public int TargetAreaType {
		get { return m_TargetAreaTypeID; }
	}

	public int TargetSideType {
		get { return m_TargetSideTypeID; }
	}

	public int DamegeType {
		get { return m_DamageTypeID; }
	}

	public float DamagePower {
		get { return m_DamagePower; }
	}

	public float LifeTime {
		get { return m_LifeTime; }
	}

	public float OptionParam {
		get { return m_OptionParam; }
	}

	public int Cost {
		get { return m_Cost; }
	}

	public string HelpText {
		get { return m_HelpText; }
	}

	public string IconName {
		get { return m_IconName; }
	}

	public int NextID {
		get { return m_NextID; }
	}
}
