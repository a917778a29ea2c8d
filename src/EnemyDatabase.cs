/*
 * Holds the enemy table for the current scene and fills it from one of two sources.
 * CoInitEnemyList either posts the requested enemy IDs to the server or, in local-database or
 * offline mode, loads Enemy.json through FileManager. The server path packs the IDs with
 * MessagePack and converts the reply into Data entries. It also hands the reply's skill and
 * condition records to DungeonSkillManager and DungeonConditionManager. Both paths take each
 * enemy's prefab from m_BasePrefabList, so that list must be set before loading, and lookups go
 * through the static Get on a lazily found instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using MsgPack;

using Lib;

public class EnemyDatabase : MonoBehaviour, ISetupSystemData
{
	//! ID定数.
	public const int ID_TresureBox_01 = 4001;

	//! 敵のベースタイプ定義.
	public enum BaseType
	{
		Run 					= 100,		//!< 地上.
		Fly						= 200,		//!< 飛行.
		Box						= 300,		//!< 宝箱.
	};
	//! ドロップアイテムルール.
	public enum DropRule
	{
		One 					= 100,		//!< どれか一つ.
		Front 					= 200,		//!< 前からチェックして１つ.
		All 					= 300,		//!< すべて.
	}
	//! 敵被撃破演出タイプ.
	public enum DamageActionType
	{
		None 					= 0,		//!< 演出なし.
		Gum 					= 100,		//!< GUM演出.
		PinBall 				= 200,		//!< ピンボール専用死亡演出.
	}
	//! 行動パターンタイプ.
	public enum ActionType
	{
		None 					= 0,		//!< 演出なし.
		FrontMove				= 1,		//!< 前移動.
		ShotAttack				= 3,		//!< 遠距離発射.
		Charge					= 6,		//!< 突進攻撃.
		ShotAttackAndMove 		= 7,		//!< 遠距離発射してから移動.
		Jump					= 8,		//!< ジャイプ移動.
		StopAndGo				= 9,		//!< 停止して前進.
		Earthquake				= 10,		//!< 地震発生.
		NearAttack				= 14,		//!< 近距離攻撃.
		Hide					= 16,		//!< 姿隠す.
		Summon					= 20,		//!< 召喚.
		BeachBall				= 23,		//!< ビーチボール.
	}
	//! 対宝箱攻撃タイプ
	public enum BoxAttackType
	{
		None 					= 0,		//!< なし.
		NotAttack 				= 100,		//!< 攻撃しない.
	}

	//! 敵データ.
	[Serializable]
	public class Data
	{
		public short m_Id;										//!< ID.
		public string m_Name;									//!< 名前.
		public int m_Hp;										//!< HP.
		public int m_Toughness;									//!< タフネス.
		public int m_Atk;										//!< 攻撃力.
		public int m_Def;										//!< 防御力.
		public BaseType m_BaseType;								//!< 基本形
		public GameObject m_BasePrefab;							//!< 基本形のプレハブ
		public int m_ModelNo;
		public int m_MoveSpeed;
		public float m_Scale;
		public DropRule m_DropRule;								//!< ドロップルール.
		public List<DropData> m_DropData = new List<DropData>();//!< ドロップデータ.
		public DamageActionType m_DamageActionType;				//!< 被撃破演出のタイプ.
		public float m_KnockBackRate = 1.0f;					//!< ノックバック係数.
		public ActionType m_ActionType;							//!< 行動パターンタイプ.
		public List<int> m_SkillNoList = new List<int>();		//!< スキルリスト.
		public BoxAttackType m_BoxAttackType;					//!< 対宝箱攻撃タイプ.
		public List<short> m_LinkEnemyId = new List<short>();	//!< 紐付ける敵の情報
	};

	//! ドロップデータ.
	[Serializable]
	public class DropData
	{
		public short m_ItemId;		//!< アイテムID
		public short m_Rate;		//!< 確率
	};

	//! ベースタイプとそのプレハブデータ
	[Serializable]
	public class BasePrefabData
	{
		public BaseType m_BaseType;		//!< ベースタイプ
		public GameObject m_Prefab;		//!< プレハブ
	};

	// InitEnd制御用.
	private bool m_InitStartFlag;
	private bool m_InitEndFlag;

	/// <summary>
	/// Cleared at the start of CoInitEnemyList and set only when a load path runs to its end. On
	/// connection, decode or status errors the coroutine exits early and this stays false.
	/// </summary>
	private bool m_LoadEndFlag;
	public bool LoadEndFlag {
		get{
			return m_LoadEndFlag;
		}
	}

	// テーブルデータ.
	[SerializeField]
	private List<Data> m_List = new List<Data>();
	// ベースタイプ毎のプレハブ.
	[SerializeField]
	private List<BasePrefabData> m_BasePrefabList = new List<BasePrefabData>();

	// ロード制御用.
	[SerializeField]
	private List<FileWork> m_Work = new List<FileWork>();

	// シーングローバルでアクセスするため.
	private static EnemyDatabase m_Instance = null;

	/**
		初期化開始.
	*/
	public void Init()
	{
		// Init marks initialization finished at once; the table itself is filled only by
		// CoInitEnemyList, which callers run separately and watch through LoadEndFlag.
		m_InitEndFlag = true;
	}

	/**
		初期化終了判定.
	*/
	public bool IsInitEnd()
	{
		if(m_InitEndFlag) {
			return true;
		}

		return false;
	}

	/*!
		@brief		登場する敵のリストを渡してデータを取得・保存する
	*/
	public IEnumerator CoInitEnemyList(List<short> loadEnemyList){
		m_LoadEndFlag = false;
		// The server is used only when neither the local database nor offline mode is enabled;
		// either setting switches to the bundled Enemy.json.
		if (DebugManager.UseLocalDatabase() == false && !DebugManager.OfflineMode()) {
			ConnectionManager connectionManager = FindObjectOfType<ConnectionManager> ();
			WWWForm postData = new WWWForm ();
			MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker ();
			// The request body is the MessagePack encoding of the ID list, so the reply holds only
			// the enemies asked for.
			byte[] requestData = packer.Pack (loadEnemyList);

			// Yielding on the nested coroutine suspends this one until the request has completed.
			yield return StartCoroutine (connectionManager.Request(DataPath.APIServerAddress + "dungeon/getEnemyData.php", requestData, true));

			// On connection failure an error is only logged; no message is shown to the player.
			if(connectionManager.IsConnectionFailed){
				Debug.LogError ("Connection_Failed");
				yield break;
			}			

			//! 日本固有文字があるとString型にしても化ける
			ConnectionResult<EnemyDataInfo> result = null;

			// A FormatException while unpacking logs the raw reply as text and shows error E133.
			try{
				result = packer.Unpack<ConnectionResult<EnemyDataInfo>>(connectionManager.GetResult().bytes);
			}catch(FormatException){
				Debug.LogError(connectionManager.GetResult().text);
				StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE,ErrorCodeList.Message + ErrorCodeList.Code.E133, false));
				yield break;
			}

			// A null result shows the same E133 code with a trailing "U", so the two cases can be
			// told apart on screen.
			if(result == null){
				StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E133 + "U", false));
				yield break;
			}
			
			// Any status other than 200 is shown as an error code built from "E" plus that status,
			// e.g. 500 gives "E500".
			if(result.m_Status.m_Code != 200){
				StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" +result.m_Status.m_Code, false));
				yield break;
			}

			//! 敵データデータ変換			
			for(int iLoop = 0; iLoop < result.m_Data.m_EnemyData.Length; iLoop++){
				Data setData = new Data();
				setData.m_Atk = result.m_Data.m_EnemyData[iLoop].m_ATK;
				setData.m_Def = result.m_Data.m_EnemyData[iLoop].m_DEF;
				// Integer type IDs are cast straight to the enums, so a value with no named member
				// is stored as an unnamed enum value rather than rejected.
				setData.m_ActionType = (EnemyDatabase.ActionType)result.m_Data.m_EnemyData[iLoop].m_ActionType;
				setData.m_DamageActionType = (EnemyDatabase.DamageActionType)result.m_Data.m_EnemyData[iLoop].m_DamageTypeActionTypeId;
				setData.m_Hp = result.m_Data.m_EnemyData[iLoop].m_HP;
				setData.m_Toughness = result.m_Data.m_EnemyData[iLoop].m_Toughness;
				// The ID is narrowed to short with an unchecked cast, so a value above 32767 wraps
				// to a negative number.
				setData.m_Id = (short)result.m_Data.m_EnemyData[iLoop].m_Id;
				setData.m_ModelNo = result.m_Data.m_EnemyData[iLoop].m_ModelNo;
				setData.m_MoveSpeed = result.m_Data.m_EnemyData[iLoop].m_MoveSpeed;
				setData.m_Scale = result.m_Data.m_EnemyData[iLoop].m_Scale;
				setData.m_Name = result.m_Data.m_EnemyData[iLoop].m_Name;
				setData.m_BaseType = (EnemyDatabase.BaseType)result.m_Data.m_EnemyData[iLoop].m_BaseTypeId;
				// GetBasePrefab returns null when no entry matches, so every BaseType the data
				// uses needs an entry in m_BasePrefabList before this line runs.
				setData.m_BasePrefab = GetBasePrefab(setData.m_BaseType).m_Prefab;
				setData.m_DropRule = (EnemyDatabase.DropRule)result.m_Data.m_EnemyData[iLoop].m_ItemDropRuleId;
				// All nine drop slots are passed in order. AddDropItem skips empty strings, so the
				// list holds only filled slots, in slot order.
				AddDropItem(setData, result.m_Data.m_EnemyData[iLoop].m_DropItem1);
				AddDropItem(setData, result.m_Data.m_EnemyData[iLoop].m_DropItem2);
				AddDropItem(setData, result.m_Data.m_EnemyData[iLoop].m_DropItem3);
				AddDropItem(setData, result.m_Data.m_EnemyData[iLoop].m_DropItem4);
				AddDropItem(setData, result.m_Data.m_EnemyData[iLoop].m_DropItem5);
				AddDropItem(setData, result.m_Data.m_EnemyData[iLoop].m_DropItem6);
				AddDropItem(setData, result.m_Data.m_EnemyData[iLoop].m_DropItem7);
				AddDropItem(setData, result.m_Data.m_EnemyData[iLoop].m_DropItem8);
				AddDropItem(setData, result.m_Data.m_EnemyData[iLoop].m_DropItem9);
				setData.m_KnockBackRate = result.m_Data.m_EnemyData[iLoop].m_Knockback;
				setData.m_BoxAttackType = (EnemyDatabase.BoxAttackType)result.m_Data.m_EnemyData[iLoop].m_BoxAttackType;
				//! 所持スキルのリスト化
				if(0 < result.m_Data.m_EnemyData[iLoop].m_Skill_1){
					setData.m_SkillNoList.Add(result.m_Data.m_EnemyData[iLoop].m_Skill_1);
				}
				if(0 < result.m_Data.m_EnemyData[iLoop].m_Skill_2){
					setData.m_SkillNoList.Add(result.m_Data.m_EnemyData[iLoop].m_Skill_2);
				}
				if(0 < result.m_Data.m_EnemyData[iLoop].m_Skill_3){
					setData.m_SkillNoList.Add(result.m_Data.m_EnemyData[iLoop].m_Skill_3);
				}
				// The server record carries a single linked enemy, while the local JSON may list
				// several.
				if(0 < result.m_Data.m_EnemyData[iLoop].m_LinkEnemy){
					setData.m_LinkEnemyId.Add((short)result.m_Data.m_EnemyData[iLoop].m_LinkEnemy);
				}

				m_List.Add(setData);
			}

			//! スキルデータ保存
			DungeonSkillManager skillManager = DungeonSkillManager.GetInstance();
			// The reply's skill and condition records are stored with their managers here, so
			// loading enemies fills those managers as a side effect.
			for(int iLoop = 0; iLoop < result.m_Data.m_SkillData.Length; ++iLoop){
				skillManager.SetSkillData(result.m_Data.m_SkillData[iLoop]);
			}

			//! 状態異常データ保存
			DungeonConditionManager conditionManager = DungeonConditionManager.GetInstance();
			for(int iLoop = 0; iLoop < result.m_Data.m_ConditionData.Length; ++iLoop){
				conditionManager.SetConditionData(result.m_Data.m_ConditionData[iLoop]);
			}

			//! 状態異常スキルアイコンのテクスチャロード
			StartCoroutine(conditionManager.CoLoadConditionIcon());
		}else{
			// On the local path, Enemy.json is read from Resources and its FileWork is kept in
			// m_Work for polling and parsing.
			FileWork fileWork = FileManager.Load("Enemy.json", AssetFileType.Text, Lib.AssetFileStrageType.Resources, LoadPriority.Default);
			m_Work.Add(fileWork);

			while (true)
			{
				// Polls each pending load once per frame until all of m_Work has finished; the
				// outer while loop runs exactly once because of the break.
				for (int i=0; i<m_Work.Count; ++i) {
					while(m_Work[i].IsLoadEnd() == false) {
						yield return null;
					}
				}
				break;
			}

	        // m_Work is never cleared in this class, so a repeated call parses files added by
	        // earlier calls again and appends their enemies once more.
	        for (int i = 0; i < m_Work.Count; ++i)
	        {
				// ダウンロードしたデータを処理する.
	            IList enemyList = Json.Deserialize(m_Work[i].Text) as IList;
	            foreach (IDictionary enemy in enemyList)
	            {
	                Data data = new Data();
					// Required fields such as #Atk, #Def, #HP, #ID, #ModelNo and #MoveSpeed throw
					// if missing or non-numeric. Optional ones are checked for null first and
					// otherwise keep their defaults.
					data.m_Atk = int.Parse((string)enemy["#Atk"]);
					data.m_Def = int.Parse((string)enemy["#Def"]);
					data.m_ActionType = EnemyDatabase.ActionType.None;
					if(enemy["#ActionType"] != null) {
						data.m_ActionType = (EnemyDatabase.ActionType)int.Parse((string)enemy["#ActionType"]);
					}
					string dmgActionType = (string)enemy["DamageActionType"];
					// Unknown or missing damage action text falls to the default branch and leaves
					// None.
					switch(dmgActionType){
					case "ピンボール":
						data.m_DamageActionType = DamageActionType.PinBall;
						break;
					case "ガム":
						data.m_DamageActionType = DamageActionType.Gum;
						break;
					default:
						break;
					}
					data.m_Hp = int.Parse((string)enemy["#HP"]);
					if (enemy["#Toughness"] != null) {
						data.m_Toughness = int.Parse((string)enemy["#Toughness"]);
					}
					data.m_Id = short.Parse((string)enemy["#ID"]);
					data.m_ModelNo = int.Parse((string)enemy["#ModelNo"]);
					data.m_MoveSpeed = int.Parse((string)enemy["#MoveSpeed"]);
					if (enemy["#Scale"] != null) {
						data.m_Scale = float.Parse((string)enemy["#Scale"]);
					}
					data.m_Name = (string)enemy["#Name"];
					string baseType = (string)enemy["baseType"];
					// An unknown base type calls Debug.Break, which pauses the editor, and leaves
					// m_BaseType at zero, which matches no named member.
					switch(baseType){
					case "歩行":
						data.m_BaseType = BaseType.Run;
						break;
					case "飛行":
						data.m_BaseType = BaseType.Fly;
						break;
					case "宝箱":
						data.m_BaseType = BaseType.Box;
						break;
					default:
						Debug.Break();
						break;
					}
					data.m_BasePrefab = GetBasePrefab(data.m_BaseType).m_Prefab;
					// When ItemDropRule is absent, m_DropRule stays zero, which is none of the
					// named rules.
					if (enemy["ItemDropRule"] != null) {
						string itemDropRule = (string)enemy["ItemDropRule"];
						switch(itemDropRule){
						case "どれか１つ":
							data.m_DropRule = DropRule.One;
							break;
						case "すべてチェック":
							data.m_DropRule = DropRule.All;
							break;
						case "前からチェックして１つ":
							data.m_DropRule = DropRule.Front;
							break;
						default:
							Debug.Break();
							break;
						}
					}
					// Keys #DropItem1 to #DropItem9 are read, and each present value has the form
					// "itemId/rate". For example, "12/50" adds item 12 with rate 50.
					for (int j=1; j<=9; ++j) {
						string keyName = "#DropItem" + j;
						string dropItem = (string)enemy[keyName];
						if (dropItem != null) {
							char[] split = new char[]{'/'};
							string[] dropItemParam = ((string)enemy[keyName]).Split(split);
							DropData dropData = new DropData();
							dropData.m_ItemId = short.Parse(dropItemParam[0]);
							dropData.m_Rate = short.Parse(dropItemParam[1]);
							data.m_DropData.Add(dropData);
						}
					}
					if (enemy["#KnockBack"] != null) {
						data.m_KnockBackRate = float.Parse((string)enemy["#KnockBack"]);
					}
					if (enemy["#BoxAttackType"] != null) {
						data.m_BoxAttackType = (BoxAttackType)int.Parse((string)enemy["#BoxAttackType"]);
					}
					//! 所持スキルのリスト化
					if(enemy["#Skill1"] != null){
						data.m_SkillNoList.Add(int.Parse((string)enemy["#Skill1"]));
					}
					if(enemy["#Skill2"] != null){
						data.m_SkillNoList.Add(int.Parse((string)enemy["#Skill2"]));
					}
					if(enemy["#Skill3"] != null){
						data.m_SkillNoList.Add(int.Parse((string)enemy["#Skill3"]));
					}
					//! 紐付く敵の情報
					string linkEnemyText = "#LinkEnemy";
					// #LinkEnemy may hold several IDs separated by '/', e.g. "5/7" adds 5 and then
					// 7.
					string linkEnemy = (string)enemy[linkEnemyText];
					if(linkEnemy != null)
					{
						char[] split = new char[]{'/'};
						string[] linkId = linkEnemy.Split(split);
						for(int j=0;j < linkId.Length;++j)
						{
							data.m_LinkEnemyId.Add(short.Parse(linkId[j]));
						}
					}
					m_List.Add(data);
	            }
	        }
			yield return null;
		}
		
		// Both flags are set when either path finishes; m_InitEndFlag is already true if Init has
		// run.
		m_InitEndFlag = true;
		m_LoadEndFlag = true;
		yield return null;
	}

	//! ドロップアイテムデータの追加処理.
	private void AddDropItem(Data data, string drop)
	{
		// An empty string marks an unused slot. A null string throws on Length, and otherwise the
		// text must split into at least two numeric parts.
		if(drop.Length <= 0){
			return;
		}
		char[] split = new char[]{'/'};
		string[] dropItemParam = drop.Split(split);
		DropData dropData = new DropData();
		dropData.m_ItemId = short.Parse(dropItemParam[0]);
		dropData.m_Rate = short.Parse(dropItemParam[1]);
		data.m_DropData.Add(dropData);
	}

	//! 敵キャラクター共通のプレハブを返す
	private BasePrefabData GetBasePrefab(BaseType baseType)
	{
		// Linear scan: the first entry with a matching base type wins, and null is returned when
		// none matches.
		for(int i = 0; i < m_BasePrefabList.Count; ++i){
			if(m_BasePrefabList[i].m_BaseType == baseType){
				return m_BasePrefabList[i];
			}
		}

		return null;
	}

	/*!
		@brief		インスタンス取得.
	*/
	public static EnemyDatabase GetInstance()
	{
		// The instance is found once with FindObjectOfType and cached. While no EnemyDatabase
		// exists, each call searches again and returns null.
		if(m_Instance == null)
		{
			m_Instance = FindObjectOfType<EnemyDatabase>();
		}
		return m_Instance;
	}

	/*!
		@brief		IDからデータの取得.
	*/
	public static Data Get(int id){
		// Linear search by ID that returns the first match or null; it throws if no instance
		// exists in the scene.
		EnemyDatabase instance = GetInstance();
		for(int i=0; i<instance.m_List.Count; ++i){
			if (instance.m_List[i].m_Id == id) {
				return instance.m_List[i];
			}
		}
		return null;
	}

	/*!
		@brief	リストのクリア.
	 */
	public static void ClearList(){
		EnemyDatabase instance = GetInstance();
		// Empties only the enemy table; the prefab list and the FileWork entries in m_Work are
		// kept.
		instance.m_List.Clear ();
	}
}
