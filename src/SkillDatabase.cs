/*
 * Loads the skill table from Skill.json in Resources and serves lookups by ID. Init only starts
 * the file load. The first IsInitEnd call after every load has finished parses all loaded files
 * into m_List and sets m_InitEndFlag, so later calls return at once. GetSkill then scans m_List
 * through a lazily found scene instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

using Lib;

public class SkillDatabase : MonoBehaviour, ISetupSystemData
{
	public const int ChainSkillsNum = 10;	//!< チェインスキルの１ユニット内の最大数

	public const int MovementTypeCategory = 100;
	public const float ScreenScaleX = 16;
	public const float ScreenScaleY = 16;
	public const float ScreenScaleZ = 1;

	//! 効果範囲.
	public enum TargetAreaType
	{
		Round = 1,		//!< 円.
		Rectangle = 2,	//!< 矩形.
		All = 3,		//!< 全体.
	};

	//! 対象.
	public enum TargetSideType
	{
		Player = 100,	//!< プレイヤー.
		Enemy = 200,	//!< エネミー.
		All = 300,		//!< 敵味方.
		Self = 400,		//!< 自身.
		Target = 500,	//!< 指定のもの.
	};

	//! ダメージ効果のタイプ.
	public enum DamageType
	{
		None					= 0,
		HpDamage 				= 100,	//!< HPダメージ.
		HpSlipDamage 			= 101,	//!< HP(継続)ダメージ.
		HpDamage_HpRate			= 102,	//!< 現在HP割合ダメージ.
		HpSlipDamage_HpRate		= 103,	//!< 現在HP割合(継続)ダメージ.
		HpDamage_AtkCalc		= 104,	//!< 攻撃力100%攻撃.
		HpRecovery 				= 200,	//!< HP回復.
		HpRecovery_AtkCalc 		= 201,	//!< 攻撃力XX回復回復.
		HpRecovery_HpRate 		= 202,	//!< 現在HP割合回復.
		HpRecovery_HpRate_MaxDiff = 203,//!< 現在HPが最大HPの指定割合以下である時に最大HPから現在HPを引いた値を回復Power分に回復(要調整).
		SetCondition			= 300,	//!< 状態異常.
		CancelDebuffCondition	= 301,	//!< バッドステータス解除.
		NextFloor 				= 400,	//!< フロアを１つ進める.
		CreateObject 			= 500,	//!< オブジェクトを生成する.
		AddGold					= 600,	//!< ゴールド取得.
		AddGold_Comb			= 601,	//!< ゴールド取得(以前のコンボ考慮).
		ToughnessDamage			= 700,	//!< タフネスダメージ.
		KnockBack				= 800,	//!< ノックバック.
		AddComboBonus			= 900,	//!< コンボ数を減らさずにコンボ数分攻撃.
		RandomSkill  			= 1000,	//!< 指定IDの攻撃の中から抽選で決めた攻撃を行う.
	}

	//! 移動タイプ.
	public enum MovementType
	{
		Passive 				= 100,	//!< パッシブ
		Active 					= 200,	//!< アクティブ
		ActiveAuto 				= 201,	//!< アクティブ(オートでは発動しないタイプ).
		Collision 				= 300,	//!< 触れると発生.
		Collision_NotPinball 	= 301,	//!< 触れると発生(ピンボールは対象外).
		Collision_Pinball		= 302,	//!< 触れると発生(ピンボールとの衝突).
		Collision_Bound	 		= 303,	//!< フィールド端に触れた際に発動.
		Collision_Pinball_EnemyOnly	= 304,	//!< 敵にピンボールが触れた際に発動.
		Collision_PlayerOnly 	= 305,	//!< プレイヤーが触れると発生.
		Collision_Pinball_PlayerOnly = 306,	//!< プレイヤーがピンボールに触れた際に発動.

		Death					= 400,	//!< 死亡時
		Death_PinballAttack		= 401,	//!< ピンボール特殊攻撃で死亡時

		Attacked_AttackArea		= 500,	//!< 他の攻撃が触れた際に発生

		AddSkill				= 600,	//!< 常時.
	};

	//! 効果位置指定.
	public enum PosType
	{
		None 			= 0,	//!< 指定なし.
		User 			= 1,	//!< 使用者の足元.
	};

	//! 固定特殊効果番号.
	public enum ConstSkillNo
	{
		HpRecorvery = 10810,
		HpDamage = 40020,
	}



	//! スキルデータのテキストデータ.
	[Serializable]
	public class Data
	{
		public int m_Id;
		public string m_Name;
		public string m_EffectName;
		public MovementType m_MovementType;
		public PosType m_PosType;
		public float m_PosOffsetX;
		public float m_PosOffsetY;
		public TargetAreaType m_TargetAreaType;
		public TargetSideType m_TargetSideType;
		public DamageType m_DamageType;
		public float m_DamagePower;
		public float m_LifeTime;
		public float m_OptionParam;
		public int m_Cost;
		public string m_HelpText;
		public string m_IconName;
		public int m_NextId;
		/// <summary>
		/// Scale defaults to 1 on each axis, and the parser here never sets scale, so loaded skills
		/// keep these values.
		/// </summary>
		public float m_ScaleX = 1;
		public float m_ScaleY = 1;
		public float m_ScaleZ = 1;
	};

	// InitEnd制御用.
	private bool m_InitEndFlag;

	// テーブルデータ.
	[SerializeField]
	private List<Data> m_List = new List<Data>();

	// ロード制御用.
	[SerializeField]
	private List<FileWork> m_Work = new List<FileWork>();

	// シーングローバルでアクセスするため.
	private static SkillDatabase m_Instance = null;

	/**
		初期化開始.
	*/
	public void Init()
	{
		// Init only queues the load; parsing happens later inside IsInitEnd, so IsInitEnd must be
		// polled after Init.
		FileWork work = FileManager.Load("Skill.json", AssetFileType.Text, Lib.AssetFileStrageType.Resources, LoadPriority.Default);
		m_Work.Add(work);
	}

	/**
		初期化終了判定.
	*/
	public bool IsInitEnd()
	{
		if(m_InitEndFlag) {
			return true;
		}

		// Returns false while any file is still loading, so parsing waits until every entry in
		// m_Work is done.
		for(int i=0; i<m_Work.Count; ++i) {
			if(m_Work[i].IsLoadEnd() == false) {
				return false;
			}
		}

		for(int i=0; i<m_Work.Count; ++i)
		{
			// Each record is read as a dictionary of string values; fields the parser below
			// doesn't read keep their defaults.
			IList skillList = Json.Deserialize(m_Work[i].Text) as IList;
			foreach(IDictionary skill in skillList)
			{
				Data data = new Data();
				// A field holding an empty string is skipped and keeps its default. A key missing
				// from the record yields null, and calling Equals on it throws, so every key
				// listed here must be present.
				if(!skill["ID"].Equals(string.Empty))       {data.m_Id = int.Parse((string)skill["ID"]);}
				if(!skill["Name"].Equals(string.Empty))     {data.m_Name = (string)skill["Name"];}
				if(!skill["MovementTypeID"].Equals(string.Empty)) {data.m_MovementType = (MovementType)int.Parse((string)skill["MovementTypeID"]);}
				// Offsets are parsed as float, so a value with a decimal point such as "1.5" is accepted.
				if(!skill["PosOffsetX"].Equals(string.Empty))  {data.m_PosOffsetX = float.Parse((string)skill["PosOffsetX"]);}
				if(!skill["PosOffsetY"].Equals(string.Empty)) {data.m_PosOffsetY = float.Parse((string)skill["PosOffsetY"]);}
				if(!skill["TargetAreaTypeID"].Equals(string.Empty)) {data.m_TargetAreaType = (TargetAreaType)int.Parse((string)skill["TargetAreaTypeID"]);}
				if(!skill["DamageTypeID"].Equals(string.Empty))       {data.m_DamageType = (DamageType)int.Parse((string)skill["DamageTypeID"]);}
				if(!skill["DamagePower"].Equals(string.Empty)) {data.m_DamagePower = float.Parse((string)skill["DamagePower"]);}
				if(!skill["Cost"].Equals(string.Empty))        {data.m_Cost = int.Parse((string)skill["Cost"]);}

				m_List.Add(data);
			}
		}

		
		// Setting the flag makes the parse run only once; the FileWork entries stay in m_Work but
		// are not read again.
		m_InitEndFlag = true;
		return true;
	}

	/*!
		@brief		インスタンス取得.
	*/
	private static SkillDatabase GetInstance()
	{
		if(m_Instance == null)
		{
			m_Instance = FindObjectOfType<SkillDatabase>();
		}
		return m_Instance;
	}

	/*!
		@brief		IDからデータの取得.
	*/
	public static Data GetSkill(int id){
		// Throws if no SkillDatabase is in the scene; otherwise it returns the first entry with
		// the ID, or null.
		SkillDatabase instance = GetInstance();
		for(int i=0; i<instance.m_List.Count; ++i){
			if (instance.m_List[i].m_Id == id) {
				return instance.m_List[i];
			}
		}
		return null;
	}
}
