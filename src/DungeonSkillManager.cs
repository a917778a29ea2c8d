/*
 * Loads skill definitions and their effect prefabs into an in-memory list, then turns those
 * definitions into spawned bullet objects when skills are used. CoAddLoadSkillFile registers a
 * skill, waits for its effect prefabs and its JSON parameter file, asks DungeonConditionManager to
 * load any condition it applies, and follows the NextId chain through AddLoadSkillFile.
 * SetSkillData registers a skill from edit data instead of from files. GetSkill looks up
 * m_SkillList. UseActiveSkill, the collision handlers and the attack-area handler all go through
 * that lookup before they spawn, place and scale a bullet through BulletManager.
 */
using UnityEngine;
using Lib.Extension;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// PfDungeon　専用スキルマネージャー
/// </summary>
public class DungeonSkillManager : MonoBehaviour
{
	/// <summary>
	/// デバッグアクティブスキルリスト
	/// </summary>
	[SerializeField]
	List<DungeonSkillData> m_DebugActiveSkillList;
	/// <summary>
	/// スキルデータリスト
	/// </summary>
	[SerializeField]
	List<DungeonSkillData> m_SkillList;
	/// <summary>
	/// 初期化が完了しているか？
	/// </summary>
	[SerializeField]
	bool m_InitFlag;

	/// <summary>
	/// スキル再生用オブジェクト
	/// </summary>
	[SerializeField]
	GameObject m_SkillObject;


	//変数宣言--------------------------------------
	static DungeonSkillManager m_Instance = null;

	//初期化---------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(){
		// The first manager to call Init becomes the shared instance; a later call keeps that
		// instance but still starts its own load coroutine.
		if( m_Instance == null ){
			m_Instance = this;
		}
		StartCoroutine( CoInit() );
	}

	/// <summary>
	/// 初期化が完了しているか？
	/// </summary>
	/// <returns><c>true</c>, if init end was ised, <c>false</c> otherwise.</returns>
	public bool IsInitEnd(){
		// This stays false until CoInit has walked its whole id list and waited one more frame.
		return m_InitFlag;
	}

	/// <summary>
	/// インスタンスを取得（初回のみ）
	/// </summary>
	/// <returns>The instance.</returns>
	public static DungeonSkillManager GetInstance()
	{
		// The lookup only runs while no instance is set, so later calls return the cached object
		// without a scene search.
		if( m_Instance == null ){
			m_Instance = GameObject.FindObjectOfType<DungeonSkillManager>();
		}
		return m_Instance;
	}

	//初期化-----------
	/// <summary>
	/// 初期化
	/// </summary>
	/// <returns>The init.</returns>
	IEnumerator CoInit() {
		//スキル一覧を登録する
		List<int> idList;
		// CreateSkillIdList returns a new empty list, so this loop loads nothing and the flag is
		// set after one frame.
		idList = CreateSkillIdList();
		//ファイル読み込み
		int i;
		for( i = 0; i < idList.Count; ++i ) {
			// Each file load is awaited before the next one starts. Skills chained through NextId
			// are started by a separate StartCoroutine inside that load and are not awaited here.
			yield return StartCoroutine( CoAddLoadSkillFile( idList[ i ] ) );
		}
		yield return null;
		m_InitFlag = true;
	}

	//スキルIDリストを作成
	List<int> CreateSkillIdList() {
		List<int> retList = new List<int>();
		return retList;
	}

	//スキルファイルのダウンロード追加
	public void AddLoadSkillFile( int id ) {
		//ロード済みチェック
		int i;
		// Ids of zero or below end a NextId chain. An id that is already in the list is skipped,
		// so a chain that loops back also ends. For example, 10 → 11 → 10 stops at the second 10.
		if( id <= 0 ) {
			return;
		}
		for( i = 0; i < m_SkillList.Count; ++i ) {
			if( m_SkillList[ i ].SkillId == id ) {
				return;
			}
		}
		// This starts without waiting, so the caller continues while the file loads.
		StartCoroutine( CoAddLoadSkillFile( id ) );
	}
	//スキルファイルのダウンロード追加
	IEnumerator CoAddLoadSkillFile( int id ) {
		// The skill is added to m_SkillList before any yield, so a second request for the same id
		// made during loading is rejected by AddLoadSkillFile's duplicate check.
		DungeonSkillData skillData = new DungeonSkillData();
		SkillDatabase.Data param = new SkillDatabase.Data();
		EffectTimelineDataFormat effectData = new EffectTimelineDataFormat();
		param.m_Id = id;
		skillData.Setup( param, effectData );
		m_SkillList.Add( skillData );
		//エフェクトの読み込み
		EffectTimelineDataFormat timeLine = skillData.EffectData;
		int effectNum = timeLine.EffectDataNum;
		Lib.FileWork[] effectFileWork = new Lib.FileWork[ effectNum ];
		int i;
		// All effect prefab loads are started first so they can run together. The next loop then
		// waits on them in order and stores each finished prefab on its effect entry.
		for( i = 0; i < effectNum; ++i ) {
			EffectTimelineDataFormat.EffectData data = timeLine.GetEffect( i );
			string filePath = "Skill/active/Maid/" + data.m_FileName;
			effectFileWork[ i ] = Lib.FileManager.Load( filePath, Lib.AssetFileType.Prefab
				, Lib.AssetFileStrageType.Resources, Lib.LoadPriority.Default );
		}
		for( i = 0;  i < effectNum; ++i ) {
			while( effectFileWork[ i ].IsLoadEnd() == false ) { yield return null; }
			timeLine.GetEffect( i ).m_Prefab = effectFileWork[ i ].Prefab;
		}
		// The parameter file is named after the id held in ParamData, for example
		// "Skill/SkillData_12.json" for id 12.
		string fileName =  "Skill/SkillData_" + skillData.ParamData.m_Id.ToString() + ".json";
		Lib.FileWork work = Lib.FileManager.Load( fileName, Lib.AssetFileType.Text
			, Lib.AssetFileStrageType.Resources, Lib.LoadPriority.Default );

		while( work.IsLoadEnd() == false ) { yield return null; }

		// The text must parse as a JSON array. Any other result leaves the skill with only its id
		// and default values.
		IList skillJsonList = Json.Deserialize( work.Text ) as IList;
		//jsonデータを反映
		if( skillJsonList != null ) {
			// Every array entry writes into the same ParamData, so when a key appears in more than
			// one entry, the last entry wins. A key that is missing leaves the earlier value
			// unchanged, because the non-generic dictionary indexer returns null for a missing
			// key.
			for( i = 0; i < skillJsonList.Count; ++i ) {
				IDictionary skillJson = (IDictionary)skillJsonList[i];
				SkillDatabase.Data paramData = skillData.ParamData;
				// Values are expected as JSON strings. A non-string value fails the cast, and text
				// that is not numeric makes int.Parse or float.Parse throw.
				if( skillJson[ "#ID" ] != null ) {
					paramData.m_Id = int.Parse( (string)skillJson[ "#ID" ] );
				}

				if( skillJson[ "#Name" ] != null ) {
					paramData.m_Name = (string)skillJson[ "#Name" ];
				}

				if( skillJson[ "#EffectName" ] != null ) {
					paramData.m_EffectName = (string)skillJson[ "#EffectName" ];
				}

				if( skillJson[ "#MovementTypeID" ] != null ) {
					paramData.m_MovementType = (SkillDatabase.MovementType)int.Parse( ( string )skillJson[ "#MovementTypeID" ] );
				}

				if( skillJson[ "#PosTypeID" ] != null ) {
					paramData.m_PosType = (SkillDatabase.PosType)int.Parse( ( string )skillJson[ "#PosTypeID" ] );
				}

				if( skillJson[ "#PosOffsetX" ] != null ) {
					paramData.m_PosOffsetX = float.Parse( ( string )skillJson[ "#PosOffsetX" ] );
				}

				if( skillJson[ "#PosOffsetY" ] != null ) {
					paramData.m_PosOffsetY = float.Parse( ( string )skillJson[ "#PosOffsetY" ] );
				}

				if( skillJson[ "#ScaleX" ] != null ) {
					paramData.m_ScaleX = float.Parse( ( string )skillJson[ "#ScaleX" ] );
				}

				if( skillJson[ "#ScaleY" ] != null ) {
					paramData.m_ScaleY = float.Parse( ( string )skillJson[ "#ScaleY" ] );
				}

				if( skillJson[ "#ScaleZ" ] != null ) {
					paramData.m_ScaleZ = float.Parse( ( string )skillJson[ "#ScaleZ" ] );
				}

				if( skillJson[ "#TargetAreaTypeID" ] != null ) {
					paramData.m_TargetAreaType = (SkillDatabase.TargetAreaType)int.Parse( ( string )skillJson[ "#TargetAreaTypeID" ] );
				}

				if( skillJson[ "#TargetSideTypeID" ] != null ) {
					paramData.m_TargetSideType = (SkillDatabase.TargetSideType)int.Parse( ( string )skillJson[ "#TargetSideTypeID" ] );
				}

				if( skillJson[ "#DamageTypeID" ] != null ) {
					paramData.m_DamageType = (SkillDatabase.DamageType)int.Parse( ( string )skillJson[ "#DamageTypeID" ] );
				}

				if( skillJson[ "#DamagePower" ] != null ) {
					paramData.m_DamagePower = float.Parse( ( string )skillJson[ "#DamagePower" ] );
				}

				if( skillJson[ "#LifeTime" ] != null ) {
					paramData.m_LifeTime = float.Parse( ( string )skillJson[ "#LifeTime" ] );
				}

				if( skillJson[ "#OptionParam" ] != null ) {
					paramData.m_OptionParam = float.Parse( ( string )skillJson[ "#OptionParam" ] );
				}

				if( skillJson[ "#Cost" ] != null ) {
					paramData.m_Cost = int.Parse( ( string )skillJson[ "#Cost" ] );
				}

				if( skillJson[ "#HelpText" ] != null ) {
					paramData.m_HelpText = ( string )skillJson[ "#HelpText" ];
				}

				if( skillJson[ "#IconName" ] != null ) {
					paramData.m_IconName = ( string )skillJson[ "#IconName" ];
				}
				else {
					// When an entry has no icon key, the icon name is reset to "etc", even if an
					// earlier entry set one.
					paramData.m_IconName = "etc";
				}

				if( skillJson[ "#NextID" ] != null ) {
					paramData.m_NextId = int.Parse( ( string )skillJson[ "#NextID" ] );
				}
			}
		}
		//コンディションロード
		if( skillData.ParamData.m_DamageType == SkillDatabase.DamageType.SetCondition ) {
			// OptionParam is truncated to an int and used as the condition id. After this, NextId
			// is passed to AddLoadSkillFile, which loads the next skill in the chain unless the id
			// is zero or below or already loaded.
			DungeonConditionManager.GetInstance().AddLoadConditionFile( ( int )skillData.ParamData.m_OptionParam ); 
		}
		//再帰呼び出し
		AddLoadSkillFile( skillData.ParamData.m_NextId );
		yield return null;
	}

	/// <summary>
	/// 編集データから参照されるデータを再読み込み登録
	/// </summary>
	public void SetSkillData( SkillBaseData baseData ) {
		//リストに追加
		DungeonSkillData skillData = new DungeonSkillData();
		// Unlike file loading, this does not check for an existing entry. Registering the same id
		// twice adds a second entry, and GetSkill then returns the earlier one.
		SkillDatabase.Data param = new SkillDatabase.Data();
		EffectTimelineDataFormat effectData = new EffectTimelineDataFormat();
		param.m_Id = baseData.SkillID;
		skillData.Setup( param, effectData );
		m_SkillList.Add( skillData );
		//編集データを反映
		SkillDatabase.Data paramData = skillData.ParamData;
		paramData.m_Id = baseData.SkillID;
		paramData.m_Name = baseData.Name;
		paramData.m_EffectName = baseData.EffectName;
		paramData.m_MovementType = ( SkillDatabase.MovementType )baseData.MovementType;
		paramData.m_PosType = ( SkillDatabase.PosType )baseData.PosType;
		paramData.m_PosOffsetX = baseData.PosOffsetX;
		paramData.m_PosOffsetY = baseData.PosOffsetY;
		paramData.m_ScaleX = baseData.ScaleX;
		paramData.m_ScaleY = baseData.ScaleY;
		paramData.m_ScaleZ = baseData.ScaleZ;
		paramData.m_TargetAreaType = ( SkillDatabase.TargetAreaType )baseData.TargetAreaType;
		paramData.m_TargetSideType = ( SkillDatabase.TargetSideType )baseData.TargetSideType;
		paramData.m_DamageType = ( SkillDatabase.DamageType )baseData.DamegeType;
		paramData.m_DamagePower = baseData.DamagePower;
		paramData.m_LifeTime = baseData.LifeTime;
		paramData.m_OptionParam = baseData.OptionParam;
		paramData.m_Cost = baseData.Cost;
		paramData.m_HelpText = baseData.HelpText;
		paramData.m_IconName = baseData.IconName;
		paramData.m_NextId = baseData.NextID;
	}


	/// <summary>
	/// コンディションをロードリストに
	/// </summary>
	public void AddLoadCondition() {
		//読み込んでいる条件でロードしていないモノを読み込む
		int i;
		// Condition ids are taken from OptionParam and truncated, so 2.7 requests condition 2.
		// Values of zero or below are skipped.
		for( i = 0; i < m_SkillList.Count; ++i ) {
			if( m_SkillList[ i ].ParamData.m_DamageType != SkillDatabase.DamageType.SetCondition ) {
				continue;
			}
			if( m_SkillList[ i ].ParamData.m_OptionParam <= 0f ) {
				continue;
			}
			//コンディションロード登録
			DungeonConditionManager.GetInstance().AddLoadConditionFile( ( int )m_SkillList[ i ].ParamData.m_OptionParam );
		}
	}

	/// <summary>
	/// スキルを取得
	/// </summary>
	public DungeonSkillData GetSkill( int skillId, int costumeLv = 0 ) {
		int i;
		// This is a linear search that returns the first entry whose id matches. When no entry
		// matches, it returns null.
		for( i = 0; i < m_SkillList.Count; ++i ) {
			if( m_SkillList[ i ].SkillId == skillId ) {
				return m_SkillList[ i ];
			}
		}
		return null;
	}

	/// <summary>
	/// アクティブスキルを使用する
	/// </summary>
	public GameObject UseActiveSkill(
		int id
		, GameObject user
		, GameObject target
		, UnitStatus.CreateType type
		, float addPower = 0f
		, float addTime = 0f
	) {
		//使用するレベルのスキルを取得
		DungeonSkillData skillData = GetSkill( id, 0 );
		// Unknown ids spawn nothing and return null, and so do skills of the AddSkill movement
		// type.
		if( skillData == null ) {
			return null;
		}
		//スキル追加はここでは反応しない
		if( skillData.ParamData.m_MovementType == SkillDatabase.MovementType.AddSkill ) {
			return null;
		}
		//攻撃力を取得
		float atk = 0f;
		// Atk stays 0 when there is no user or the user has no UnitStatus. The value is copied
		// onto the bullet at the end.
		if( user != null ) {
			UnitStatus userStatus = user.GetComponent<UnitStatus>();
			if( userStatus != null ) {
				atk = userStatus.Atk;
			}
		}
		//弾管理クラスを取得
		BulletManager bMgr = BulletManager.GetInstance();
		MapGenerator mapGen = MapGenerator.GetInstance();
		DungeonSceneManger dSceneMgr = DungeonSceneManger.GetInstance();
		//バレット生成
		GameObject bullet = null;
		// For CreateObject skills, OptionParam selects the bullet to create and LifeTime plus
		// addTime sets how long it lives. Every other damage type gets a hit-area bullet that
		// carries the skill id and lives for 0.1 seconds.
		if( skillData.ParamData.m_DamageType == SkillDatabase.DamageType.CreateObject ) {
			//オブジェクト生成
			bullet = bMgr.CreateBullet( ( int )skillData.ParamData.m_OptionParam );
			UnitObjectData objData = bullet.GetComponent<UnitObjectData>();
			// Parent types other than Map and Player leave the bullet's parent unchanged.
			switch( objData.m_ParentType ) {
			case UnitObjectData.ParentType.Map:
				bullet.transform.parent = mapGen.transform;
				break;
			case UnitObjectData.ParentType.Player:
				bullet.transform.parent = dSceneMgr.PlayerData.transform;
				break;
			}
			//アニメーションフラグを付与
			if( objData.m_AddUnitAnimationFlag == true && user != null ) {
				UnitAnimation unitAnime = user.GetComponent<UnitAnimation>();
				bullet.GetComponent<Animator>().applyRootMotion = false;
				unitAnime.AddLinkObject( bullet );
			}
			// オブジェクト生存時間の設定
			bullet.GetComponent<Bullet>().SetLifeTime( skillData.ParamData.m_LifeTime + addTime );
			//プレイヤーなら前のスキル再生用オブジェクトを消す
			UnitStatus userStatus = user != null ? user.GetComponent<UnitStatus>() : null;
			// Only one object created by a player is kept. The previous one is flagged through
			// m_NotDestroyChangeAnimeFlag before it is destroyed, and then the new bullet takes
			// its place.
			if( userStatus != null && userStatus.Type == UnitStatus.UnitType.Player ) {
				if( m_SkillObject != null ) {
					UnitObjectData m_SkillObjectData = m_SkillObject.GetComponent<UnitObjectData>();
					if( m_SkillObjectData != null ) {
						m_SkillObjectData.m_NotDestroyChangeAnimeFlag = true;
					}
					Destroy( m_SkillObject );
					m_SkillObject = null;
				}
				m_SkillObject = bullet;
			}
		}
		else {
			//当たり判定を生成
			switch( skillData.ParamData.m_TargetAreaType ) {
			// All three area types create the same bullet index. The area shape only changes the
			// scaling below.
			case SkillDatabase.TargetAreaType.Rectangle:
				bullet = bMgr.CreateBullet( 3 );
				break;
			case SkillDatabase.TargetAreaType.Round:
				bullet = bMgr.CreateBullet( 3 );
				break;
			case SkillDatabase.TargetAreaType.All:
				bullet = bMgr.CreateBullet( 3 );
				break;
			}
			bullet.GetComponent<Bullet>().AddSkillId( id, addPower, addTime );
			bullet.GetComponent<Bullet>().SetLifeTime( 0.1f );
		}

		//座標を決定
		Vector3 pos = bullet.transform.position;
		Vector3 center;
		// The position is anchored on the user only when PosType is User and a user exists.
		// Otherwise it is anchored on the main camera. Example: user at (2, 3, 5) with offsets (1,
		// -0.5) gives (3, 2.5, 0). Z is always forced to 0.
		if( skillData.ParamData.m_PosType == SkillDatabase.PosType.User && user != null ) {
			center = user.GetComponent<Transform>().position;
		}
		else {
			center = dSceneMgr.MainCamera.GetComponent<Transform>().position;
		}
		pos.x = center.x + skillData.ParamData.m_PosOffsetX;
		pos.y = center.y + skillData.ParamData.m_PosOffsetY;
		pos.z = 0f;
		bullet.transform.position = pos;
		//サイズ
		Vector3 size = bullet.transform.localScale;
		// The All area type multiplies the prefab's x and y scale by 16. Other types multiply by
		// ScaleX/Y/Z, so (1, 1, 1) with scales (2, 0.5, 1) becomes (2, 0.5, 1), and a ScaleZ of 0
		// flattens the bullet to zero depth.
		if( skillData.ParamData.m_TargetAreaType == SkillDatabase.TargetAreaType.All ) {
			size.x = bullet.transform.localScale.x * 16f;
			size.y = bullet.transform.localScale.y * 16f;
			size.z = bullet.transform.localScale.z * 1f;
		}
		else {
			size.x = bullet.transform.localScale.x * skillData.ParamData.m_ScaleX;
			size.y = bullet.transform.localScale.y * skillData.ParamData.m_ScaleY;
			size.z = bullet.transform.localScale.z * skillData.ParamData.m_ScaleZ;
		}
		bullet.transform.localScale = size;
		//生成者、標的をセット
		Bullet bulletData = bullet.GetComponent<Bullet>();
		// User, Target, creation type and attack are copied onto the bullet component itself, and
		// NotDeleteBorder is set to true.
		bulletData.User = user;
		bulletData.Target = target;
		bulletData.SetCreateType( type );
		bulletData.Atk = atk;
		bulletData.NotDeleteBorder = true;
		return bullet;
	}

	/// <summary>
	/// 連携スキルを起動
	/// </summary>
	/// <param name="eventUnit">Event unit.</param>
	public void _UseCollisionSkill( GameObject eventUnit, GameObject colUnit ) {
		// Only Enemy-tagged event units have skills checked here. Each skill number on the enemy
		// is looked up, and numbers with no loaded skill are skipped.
		if( eventUnit.CompareTag( "Enemy" ) == true ) {
			Enemy enemyData = eventUnit.GetComponent<Enemy>();
			if( enemyData == null ) {
				return;
			}
			int i;
			for( i = 0; i < enemyData.GetSkillNoListNum(); ++i ) {
				DungeonSkillData skillData = GetSkill( enemyData.GetSkillNo( i ), 0 );
				if( skillData == null ) {
					continue;
				}
				//移動系ならスキルを使うチェック
				if( CheckType( ( int )skillData.ParamData.m_MovementType, 300 ) == true ) {
					bool endFlag = false; //使用するフラグ
					// The tags are tested in order: Player, then Enemy, then Land, Wall or Block,
					// then the PinballWall layer. An object that matches an earlier tag never
					// reaches the layer test.
					if( colUnit.CompareTag( "Player" ) == true ) {
						switch( skillData.ParamData.m_MovementType ) {
						case SkillDatabase.MovementType.Collision:
						case SkillDatabase.MovementType.Collision_PlayerOnly:
							endFlag = true;
							break;
						case SkillDatabase.MovementType.Collision_NotPinball:
							if( enemyData.IsPinballMode == false ) {
								endFlag = true;
							}
							break;
						case SkillDatabase.MovementType.Collision_Pinball:
						case SkillDatabase.MovementType.Collision_Pinball_PlayerOnly:
							if( enemyData.IsPinballMode == true ) {
								endFlag = true;
							}
							break;
						case SkillDatabase.MovementType.Collision_Bound:
							if( enemyData.IsPinballMode == true ) {
								endFlag = true;
							}
							break;
						}
					}
					else if( colUnit.CompareTag( "Enemy" ) == true ) {
						// The Enemy branch mirrors the Player branch, except that plain Collision
						// always fires and the EnemyOnly pinball variant replaces the PlayerOnly
						// ones.
						switch( skillData.ParamData.m_MovementType ) {
						case SkillDatabase.MovementType.Collision:
							endFlag = true;
							break;
						case SkillDatabase.MovementType.Collision_NotPinball:
							if( enemyData.IsPinballMode == false ) {
								endFlag = true;
							}
							break;
						case SkillDatabase.MovementType.Collision_Pinball:
						case SkillDatabase.MovementType.Collision_Pinball_EnemyOnly:
							if( enemyData.IsPinballMode == true ) {
								endFlag = true;
							}
							break;
						case SkillDatabase.MovementType.Collision_Bound:
							if( enemyData.IsPinballMode == true ) {
								endFlag = true;
							}
							break;
						}
					}
					else if( colUnit.CompareTag( "Land" ) == true ||
						colUnit.CompareTag( "Wall" ) == true ||
						colUnit.CompareTag( "Block" ) == true ) {
						// Terrain and pinball walls fire only Collision_Bound skills, and only
						// while the enemy is in pinball mode.
						switch( skillData.ParamData.m_MovementType ) {
						case SkillDatabase.MovementType.Collision_Bound:
							if( enemyData.IsPinballMode == true ) {
								endFlag = true;
							}
							break;
						}
					}
					//ピンボールウォール
					else if( colUnit.layer == LayerMask.NameToLayer( "PinballWall" ) ) {
						switch( skillData.ParamData.m_MovementType ) {
						case SkillDatabase.MovementType.Collision_Bound:
							if( enemyData.IsPinballMode == true ) {
								endFlag = true;
							}
							break;
						}
					}
					//スキル発動
					if( endFlag == true ) {
						// The enemy is the user and the unit it hit is the target. Each matching
						// skill fires independently, so one collision can spawn several bullets.
						UseActiveSkill( enemyData.GetSkillNo( i ), eventUnit, colUnit ,
							UnitStatus.CreateType.Etc, 0f, 0f );
					}
				}
			}
		}
	}
	/// <summary>
	/// 連携スキルを起動
	/// </summary>
	/// <param name="eventUnit">Event unit.</param>
	public void UseCollisionSkill( GameObject eventUnit, GameObject colUnit ) {
		// Both directions are checked, so when two enemies collide, each one's skills are
		// considered with the other as the collided unit.
		_UseCollisionSkill( eventUnit, colUnit );
		_UseCollisionSkill( colUnit, eventUnit );
	}

	/// <summary>
	/// 攻撃エリアが攻撃された連携スキルを起動
	/// </summary>
	/// <param name="eventUnit">Event unit.</param>
	public void UseAttackAreaAttackedSkill( GameObject eventUnit ) {
		if( eventUnit.CompareTag( "Enemy" ) == true ) {
			Enemy enemyData = eventUnit.GetComponent<Enemy>();
			if( enemyData == null ) {
				return;
			}
			int i;
			for( i = 0; i < enemyData.GetSkillNoListNum(); ++i ) {
				DungeonSkillData skillData = GetSkill( enemyData.GetSkillNo( i ), 0 );
				if( skillData == null ) {
					continue;
				}
				//スキル発動チェック
				bool endFlag = false; //使用するフラグ
				// Only Attacked_AttackArea skills fire here. No target is passed, so placement
				// relies on PosType User or the camera.
				switch( skillData.ParamData.m_MovementType ) {
				    case SkillDatabase.MovementType.Attacked_AttackArea:
					    endFlag = true;
					    break;
				}
				//スキル発動
				if( endFlag == true ) {
					UseActiveSkill( enemyData.GetSkillNo( i ), eventUnit, null ,
						UnitStatus.CreateType.Etc, 0f, 0f );
				}
			}
		}
	}

	/// <summary>
	/// Integer division truncates toward zero, so the result is true when the two values differ by
	/// less than 100. For example, (345 - 300) / 100 = 0 gives true, while (200 - 300) / 100 = -1
	/// gives false.
	/// </summary>
	bool CheckType( int type1, int type2 ) {
		int typeId = ( type1 - type2 ) / 100;
		if( typeId == 0 ) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Only skills already in m_SkillList can be added. Unknown ids are ignored, and the same skill
	/// can be added more than once.
	/// </summary>
	public void AddDebugActiveSkillList( int id ) {
		DungeonSkillData skill = GetSkill( id, 0 );
		if( skill == null ) {
			return;
		}
		m_DebugActiveSkillList.Add( skill );
	}
}
