/*
 * Builds and streams a side-scrolling tile dungeon. A first pass loads the floor's map table, chip
 * prefabs, goal and battery-box prefabs, background and a binary file of map patterns. It then
 * composes a ten-row code grid, m_CreateMapData, from a 12-column lead-in, random or resumed
 * patterns up to the goal line, the bonus pattern and 50 filler columns. Generate runs that load
 * and instantiates the first 40 columns; AddGenerate instantiates further columns from
 * m_PickupArrayNo and m_EndPos, yielding a frame per placed object. Map chips draw models and
 * merged collider planes from pooled Land, Box and Plane objects, and BoolRect flags in the grid
 * keep faces from being built twice. Update culls objects under the enemy and land roots once they
 * pass fixed x borders, and ResetMap and GetResetMapHeight reuse the grid to lay a return path and
 * find a standing height.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using System.IO;
using Lib;

/// <summary>
/// マップ生成クラス.
/// </summary>
public class MapGenerator : MonoBehaviour
{
	#region 定数定義

	/// <summary>
	/// マップ配列地面数.
	/// </summary>
	private const int MAPARRAY_LANDCOUNT = 200;

	/// <summary>
	/// マップ配列箱数.
	/// </summary>
	private const int MAPARRAY_BOXCOUNT = 50;

	/// <summary>
	/// マップ配列平面数.
	/// </summary>
	private const int MAPARRAY_PLANECOUNT = 128;

	/// <summary>
	/// ゴールボーナスID.
	/// </summary>
	private const int GOAL_BONUS_ID = 99;

	/// <summary>
	/// ボーナスライン制限.
	/// </summary>
	private const int BONUS_LINE_LIMIT = 5;

	/// <summary>
	/// マップ配列の最大高さ.
	/// </summary>
	private const int MAPARRAY_MAXHEIGHT = 10;

	#endregion

	#region 変数宣言

	#region private SerializeField

	/// <summary>
	/// 生成用プレハブ情報.
	/// </summary>
	[Header("生成用プレハブ情報")]
	[SerializeField]
	private GameObject m_LandPrefab;

	/// <summary>
	/// 生成用プレハブ情報.
	/// </summary>
	[SerializeField]
	private GameObject m_PlanePrefab;

	/// <summary>
	/// 生成用プレハブ情報.
	/// </summary>
	[SerializeField]
	private GameObject m_BoxPrefab;

	/// <summary>
	/// ブロックベースプレハブ.
	/// </summary>
	[SerializeField]
	private GameObject m_BlockBasePrefab;

	/// <summary>
	/// アイテムベースプレハブ.
	/// </summary>
	[SerializeField]
	private GameObject m_ItemBasePrefab;

	/// <summary>
	/// マテリアル情報.
	/// </summary>
	[SerializeField]
	private Material m_ItemBaseMaterial;

	/// <summary>
	/// 生成用プレハブ配列.
	/// </summary>
	[Disable]
	[SerializeField]
	private List<GameObject> m_LandPatternPrefab;

	/// <summary>
	/// 一時敵情報リスト.
	/// </summary>
	[SerializeField]
	[Disable]
	private List<EnemyData> m_EnemyList;

	/// <summary>
	/// アイテム情報リスト.
	/// </summary>
	[SerializeField]
	private List<ItemData> m_ItemList;

	#endregion

	/// <summary>
	/// 読み込みフラグ.
	/// </summary>
	private bool m_LoadFlag;

	/// <summary>
	/// 読み込み中フラグ.
	/// </summary>
	private bool m_LoadingFlag;

	/// <summary>
	/// ダンジョン開始判定フラグ.
	/// </summary>
	private bool m_FirstGenerate;

	/// <summary>
	/// 作成データのアクティブテーブル.
	/// </summary>
	[SerializeField]
	private MapTableData m_ActiveTable;

	/// <summary>
	/// 何階か.
	/// </summary>
	private int m_Floor;

	/// <summary>
	/// マップの区切り場所.
	/// </summary>
	private int m_PickupArrayNo;

	/// <summary>
	/// 次の生成用座標.
	/// </summary>
	private Vector3 m_EndPos;

	/// <summary>
	/// 背景画像.
	/// </summary>
	[SerializeField]
	private RawImage m_BGImage;

	/// <summary>
	/// サブ背景画像.
	/// </summary>
	[SerializeField]
	private RawImage m_BGSubImage;

	/// <summary>
	/// 背景ＩＤ.
	/// </summary>
	private int m_bgId;

	/// <summary>
	/// プロパティ：背景ＩＤ.
	/// </summary>
	public int bgId
	{
		get { return m_bgId; }
		// Setting this only stores the number; the background texture changes only in CoLoadBG,
		// which also overwrites this value.
		set { m_bgId = value; }
	}

	/// <summary>
	/// HPキャンバス.
	/// </summary>
	[SerializeField]
	private Canvas m_HpCanvas;

	/// <summary>
	/// メインカメラ.
	/// </summary>
	[SerializeField]
	private Camera m_MainCamera;

	/// <summary>
	/// 敵オブジェクトルート.
	/// </summary>
	[Disable]
	[SerializeField]
	private GameObject m_Enemies;

	/// <summary>
	/// プレイヤーの状態にかかわらない敵オブジェクトルート.
	/// </summary>
	[Disable]
	[SerializeField]
	private GameObject m_PinballEnemies;

	/// <summary>
	/// 床オブジェクトルート.
	/// </summary>
	[SerializeField]
	[Disable]
	private GameObject m_Land;

	/// <summary>
	/// アイテムオブジェクトルート.
	/// </summary>
	[Disable]
	[SerializeField]
	private GameObject m_Items;

	/// <summary>
	/// 左右の壁オブジェクトルート.
	/// </summary>
	[SerializeField]
	private GameObject m_LandRigidBody;

	/// <summary>
	/// シーンマネージャー.
	/// </summary>
	private DungeonSceneManger m_SceneManager;

	/// <summary>
	/// 生成中フラグ.
	/// </summary>
	private bool m_GeneratingFlag;

	/// <summary>
	/// ゴールプレハブ生成フラグ.
	/// </summary>
	private bool m_CreateGoalFlag;

	/// <summary>
	/// ローカルダンジョンデータフラグ.
	/// </summary>
	private bool m_UseLocalData;

	#region private

	/// <summary>
	/// 壁用マテリアル.
	/// </summary>
	[SerializeField]
	private PhysicMaterial m_WallMaterial;

	/// <summary>
	/// 敵生成デバッグID.
	/// </summary>
	private short DebugGenerateEnemyID;

	/// <summary>
	/// システムオブジェクトリスト.
	/// </summary>
	private SystemObjectData[] m_SystemObjectList = new SystemObjectData[] {
		new SystemObjectData ("dungeon/object/goal", "prefab_goal"),
		new SystemObjectData ("dungeon/object/batterybox", "prefab_batterybox")
	};

	/// <summary>
	/// 最初に判定する早生成マップの箇所.
	/// </summary>
	private int m_FirstLandNum = 12;

	/// <summary>
	/// 追加天井位置.
	/// </summary>
	[SerializeField]
	private float m_AddRoofPosY = 10f;

	#endregion

	/// <summary>
	/// マップテーブル情報.
	/// </summary>
	[SerializeField]
	private List<MapTableData> m_MapTable = new List<MapTableData>();

	/// <summary>
	/// ダンジョン名.
	/// </summary>
	private string m_DungeonName = string.Empty;

	/// <summary>
	/// 作成マップ配列情報.
	/// </summary>
	private MapArrayData[] m_CreateMapData = new MapArrayData[MAPARRAY_MAXHEIGHT];

	/// <summary>
	/// マップオブジェクト情報.
	/// </summary>
	private MapObjectData m_MapObjData = new MapObjectData();

	/// <summary>
	/// ロード中マップ情報.
	/// </summary>
	[SerializeField]
	private List<MapData> m_MapData = new List<MapData>();

	/// <summary>
	/// マップデータインデックステーブル.
	/// </summary>
	[SerializeField]
	[Disable]
	private List<ushort> m_MapDataIndexTable = new List<ushort>();

	/// <summary>
	/// マップごとの使用数.
	/// </summary>
	private List<short> m_MapUseNum = new List<short>();

	#region Debug

	/// <summary>
	/// 基本になるﾏｯﾌﾟ番号
	/// </summary>
	private int m_GlobalMapId = 1;

	#endregion

	/// <summary>
	/// 地面伸ばし範囲.
	/// </summary>
	private float m_BorderLandX = -10f;

	/// <summary>
	/// 削除範囲.
	/// </summary>
	private float m_BorderX = -5f;

	#endregion

	#region AccessorMethod

	/// <summary>
	/// Cached by GetInstance on its first call through a scene search, and cleared in OnDestroy so
	/// a later call searches again.
	/// </summary>
	private static MapGenerator m_Instance = null;

	#endregion

	#region PublicMethod

	/// <summary>
	/// 生成中か
	/// </summary>
	/// <returns><c>true</c> 生成中 <c>false</c> 生成中でない.</returns>
	public bool IsGenerating()
	{
		// True from Generate or AddGenerate until CoGenerate reaches its end, including the frames
		// an AddGenerate pass spends yielding per cell, so callers can poll it.
		return m_GeneratingFlag;
	}

	/// <summary>
	/// 初期化処理.
	/// </summary>
	public void Init(DungeonSceneManger sceneManager)
	{
		// Init must run before Generate: CoGenerate, CreateMapTip and ResetMap index all ten rows
		// of m_CreateMapData without null checks.
		for (int i = 0; i < MAPARRAY_MAXHEIGHT; i++)
		{
			m_CreateMapData [i] = new MapArrayData ();
		}

		m_SceneManager = sceneManager;
		m_CreateGoalFlag = false;

		m_UseLocalData = DebugManager.UseLocalData ();
	}

	/// <summary>
	/// 更新処理.
	/// </summary>
	void Update()
	{
		// Only these four roots are culled; m_Items and objects parented straight under this
		// transform, such as the goal and the battery box, are not scanned.
		GameObject[] checkObjectList = new GameObject[]
		{
			m_Enemies,
			m_PinballEnemies,
			m_Land,
			m_LandRigidBody
		};

		DungeonEffectManager effectManagerInstance = DungeonEffectManager.GetInstance ();
		List<Transform> detachEnemyList = null;

		for (int targetObjNum = 0; targetObjNum < checkObjectList.Length; targetObjNum++)
		{
			// The enemy and land roots stay null until the first CoGenerate creates them.
			if (checkObjectList [targetObjNum] == null)
			{
				continue;
			}

			int targetObjectChildCount = checkObjectList [targetObjNum].transform.childCount;

			for (int i = 0; i < targetObjectChildCount; i++)
			{
				// 親オブジェクト下のオブジェクトを1つずつ見ていく.
				Transform checkObject = checkObjectList [targetObjNum].transform.GetChild (i);

				// Inactive children are pooled land, box or plane objects waiting in GetMapObject,
				// so they are not culled a second time.
				if (checkObject.gameObject.activeSelf == false)
				{
					continue;
				}

				// m_BorderX is -5, so anything whose pivot passes x = -5 is handled here; land and
				// walls get a further test against -10 below.
				if (checkObject.transform.position.x < m_BorderX)
				{
					// プレイヤーから見て、地面生成範囲より後ろに来てしまった地面を削除.
					switch (checkObject.gameObject.tag)
					{
						case "Enemy":
						{
							// An enemy still at or above y = 0 takes deadline damage and is moved
							// out of the roots; one that has fallen below zero goes down the
							// unit-removal path instead.
							if (0f <= checkObject.transform.position.y)
							{
								m_SceneManager.DeadlineDamage (checkObject.gameObject.GetComponent<UnitStatus>());
								if (detachEnemyList == null)
								{
									detachEnemyList = new List<Transform>();
								}
								// Unparenting waits until after the loops, because SetParent here
								// would shift the child indices of the root being walked and skip
								// the next child.
								detachEnemyList.Add(checkObject);
							}
							else
							{
								DestroyObject(checkObject.gameObject, false);
							}
						}
						break;

						case "Land":
						case "Wall":
						{
							Vector3 checkPosition = checkObject.transform.position;
							// Planes with x rotation 90 or 270 are the top and bottom faces from
							// CreateMapTip; they lie along x with length localScale.y, so adding
							// half of it tests their right end. Example: a floor strip of length 4
							// centred at x = -9 ends at -7 and stays until its centre passes -12.
							if (checkObject.transform.eulerAngles.x == 90f || checkObject.transform.eulerAngles.x == 270f)
							{
								checkPosition.x += checkObject.transform.localScale.y * 0.5f;
							}

							if (checkPosition.x < m_BorderLandX)
							{
								// 地面生成範囲より後ろにある地面.
								DestroyObject(checkObject.gameObject, true);
							}
						}
						break;

						// Any other tag behind the border goes down the unit path of
						// DestroyObject.
						default:
						{
							DestroyObject(checkObject.gameObject, false);
						}
						break;
					}
				}
			}
		}

		if (detachEnemyList != null)
		{
			// Detached enemies are no longer scanned here and no longer appear in
			// GetEnemiesObjectList.
			for (int i = 0; i < detachEnemyList.Count; i++)
			{
				detachEnemyList[i].SetParent (null);
			}
		}
	}

	/// <summary>
	/// オブジェクトが範囲外の処理.
	/// </summary>
	/// <param name="ob">ゲームオブジェクト.</param>
	/// <param name="tagLandWall">地面タグフラグ.</param>
	private void DestroyObject(GameObject ob, bool tagLandWall)
	{
		// Land and wall objects are pool entries from GetMapObject, so only their spawned model
		// children are destroyed and the holder is deactivated to be handed out again.
		if (tagLandWall)
		{
			// 地面壁の削除.
			// マップでランダムに生成する火花を止める処理.
			for (int i = 0; i < ob.transform.childCount; i++)
			{
				// Destroy takes effect at the end of the frame, so childCount and the indices stay
				// stable while this loop runs.
				Transform obj = ob.transform.transform.GetChild (i);
				// Only the model child that CreateMapTip names "pattern" is reported to the scene
				// manager and destroyed.
				if (obj.transform.name == "pattern")
				{
					m_SceneManager.CallDeathLandCallback (obj.gameObject);
					Destroy (obj.gameObject);
				}
			}

			// 親オブジェクトは削除しないで非可視状態にして再利用する.
			if (ob.activeSelf)
			{
				ob.gameObject.SetActive (false);
			}
		}
		else
		{
			// ユニット削除.
			// HPを強制的に減らしてダミー戦闘に通知.
			m_SceneManager.CallDeathUnitCallback (ob);
            // The unit path needs a UnitStatus on the object; HP is forced to zero after the death
            // callback and before the object is destroyed.
            ob.GetComponent<UnitStatus>().SetHp(0);
            Destroy (ob);
		}
	}

	/// <summary>
	/// マップ生成.
	/// </summary>
	public void Generate(string dungeonName, int floor, int startX)
	{
		// The flag is cleared only when CoGenerate reaches its end.
		m_GeneratingFlag = true;

		// The pattern list is emptied so CoSubReadMapFile fills it from index 0; index 0 after
		// loading is the first pattern in the file, which CoGenerate uses as the start pattern.
		m_MapData.Clear ();

		m_DungeonName = dungeonName;
		m_Floor = floor;

		// 子オブジェクト全削除.
		ObjectExtension.DestroyChildren(this.transform);

		// m_LoadFlag makes CoGenerate load the tables, chips and patterns first; m_FirstGenerate
		// makes it build the roots, pools and grid.
		m_LoadFlag = true;
		m_FirstGenerate = true;

		m_CreateGoalFlag = false;

		// basePos is the origin. A startX of 0 means a fresh run; any other value replays saved
		// pattern ids and starts instantiating five columns before startX.
		StartCoroutine (CoGenerate (new Vector3 (), false, startX));
	}

	/// <summary>
	/// マップ追加生成.
	/// </summary>
	public void AddGenerate()
	{
		m_GeneratingFlag = true;

		// No reload and no grid rebuild: the pass continues from the column and world x left by
		// the previous pass, and addFlag makes it yield once per non-empty cell to spread
		// instantiation over frames.
		m_LoadFlag = false;
		StartCoroutine (CoGenerate (m_EndPos, true));
	}

	/// <summary>
	/// アイテム生成.
	/// </summary>
	public GameObject ItemGenerate(int itemId, Vector3 pos, bool parentFlag)
	{
		// Linear search by id. Tile codes in the 3000 range are passed in unchanged, so an item
		// appears only if an ItemData id equals that code; with no match the result is null.
		for (int i = 0; i < m_ItemList.Count; i++)
		{
			ItemData data = m_ItemList [i];

			// 同じIDを探す.
			if (data.m_Id != itemId)
			{
				continue;
			}

			GameObject obj = Instantiate (m_ItemBasePrefab);
			obj.transform.position = pos;
			// parentFlag is SetParent's worldPositionStays: true keeps pos as a world position
			// under m_Items, false reuses it as the local position.
			obj.transform.SetParent (m_Items.transform, parentFlag);

			Item item = obj.GetComponent<Item>();
			item.Init (m_SceneManager);
			// m_Material is created per ItemData in CoSubReadMapFile, from a copy of
			// m_ItemBaseMaterial with the item's icon texture.
			item.m_ItemRenderer.material = data.m_Material;
			item.m_ItemData = data;

			return obj;
		}

		return null;
	}

	/// <summary>
	/// 敵生成.
	/// </summary>
	public GameObject EnemyGenerate(short enemyId, Vector3 pos, bool parentCorrect = false)
	{
		// Entries and their prefabs are filled by CreateEnemyData and the load wait in
		// CoSubReadMapFile; an id not loaded there, or whose prefabs are not yet set, gives null
		// instead of an object.
		EnemyData data = GetEnemyData (enemyId);
		if (data == null ||
			data.m_BasePrefab == null ||
			data.m_ViewPrefab == null)
		{
			return null;
		}

		// プレハブを生成.
		GameObject createObj = Instantiate (data.m_BasePrefab);

		// ビュープレハブを生成.
		GameObject viewPrefab = GameObject.Instantiate (data.m_ViewPrefab);

		// オフセット用の親オブジェクト生成.
		GameObject offsetObject = new GameObject ();
		// The view model sits under an extra holder so ModelOffset can move it vertically without
		// changing the base object's own position.
		viewPrefab.transform.SetParent (offsetObject.transform);
		offsetObject.transform.SetParent (createObj.transform);

		// オフセット.
		ModelOffset offsetVal = viewPrefab.GetComponent<ModelOffset> ();
		if (offsetVal != null)
		{
			offsetObject.transform.localPosition = new Vector3 (0, offsetVal.OffsetY, 0);
		}

		// データ設定.
		createObj.transform.position = pos;

		// A database scale of zero or less leaves the prefab scale alone; a scale of 2 turns (1,
		// 1, 1) into (2, 2, 2).
		if (0f < data.m_Database.m_Scale)
		{
			createObj.transform.localScale = new Vector3 (
				createObj.transform.localScale.x * data.m_Database.m_Scale,
				createObj.transform.localScale.y * data.m_Database.m_Scale,
				createObj.transform.localScale.z * data.m_Database.m_Scale);
		}

		// parentCorrect is SetParent's worldPositionStays; with the default false, the position
		// set above becomes the local position under m_Enemies.
		createObj.transform.SetParent (m_Enemies.transform, parentCorrect);

		// マップデータとビューデータのコリジョン調整.
		CapsuleCollider mapCollider = createObj.GetComponent<CapsuleCollider>();
		CapsuleCollider viewCollider = viewPrefab.GetComponent<CapsuleCollider> ();
		// The base object's capsule takes the view model's shape, and the view's capsule is
		// destroyed so the shape is not present twice.
		if (mapCollider != null && viewCollider != null)
		{
			mapCollider.direction = viewCollider.direction;
			mapCollider.radius = viewCollider.radius;
			mapCollider.center = viewCollider.center;
			mapCollider.height = viewCollider.height;

			Destroy (viewCollider);
		}

		// 初期化.
		Enemy enemy = createObj.GetComponent<Enemy>();
		// Enemy.Init gets the pinball root, which CoGenerate parents to this generator's parent
		// rather than to this generator.
		enemy.Init (data.m_Database, m_MainCamera, m_HpCanvas, m_PinballEnemies);
		return createObj;
	}

	#endregion

	#region PrivateMethod

	/// <summary>
	/// マップ配列判定.
	/// </summary>
	/// <param name="id">ID.</param>
	/// <param name="resetMapHeight">リセットフラグ.</param>
	/// <returns><c>true</c>, if block id was checked, <c>false</c> otherwise.</returns>
	private bool checkBlockId(int id, bool resetMapHeight = false)
	{
		// Only nonzero codes below 999 count as solid map chips; with resetMapHeight set, the
		// return-path marker 10000 counts too. Enemy codes, non-collider chips in the 2000s, items
		// and everything else return false, so such cells are open space for CreateMapTip and
		// GetResetMapHeight.
		if (id == 0)
		{
			return false;
		}
		else if (id < 999)
		{
			// マップチップ.
			return true;
		}
		else if (resetMapHeight && id == 10000)
		{
			// ダンジョン復路.
			return true;
		}
		else if (id < 1999)
		{
			// 空のところはいかない.
			return false;
		}
		else if (id < 2999)
		{
			return false;
		}
		else if (id < 3999)
		{
			return false;
		}
		else if (id < 4999)
		{
			return false;
		}

		return false;
	}

	/// <summary>
	/// 地面の生成コルーチン.
	/// </summary>
	/// <returns>The generate.</returns>
	/// <param name="basePos">元になる座標.</param>
	private IEnumerator CoGenerate(Vector3 basePos, bool addFlag, int startX = 0)
	{
		// Loading happens only for Generate, and in this order because the map table must exist
		// before the floor is matched, and m_ActiveTable must be set before the background and map
		// file are chosen.
		if (m_LoadFlag == true)
		{
			#region Load

			// データのロード.
			yield return StartCoroutine (CoLoadMapTable (m_DungeonName));
			yield return StartCoroutine (CoLoadLandPattern ());
			yield return StartCoroutine (CoLoadSystemObject ());

			// 何階かでダンジョン選択.
			int num = 0;
			// Picks the first entry whose EndFloor is at least the floor, so entries must be
			// ordered by EndFloor; if none matches, entry 0 is used. Example: EndFloor 5, 10, 20
			// with floor 7 selects entry 1.
			for (int i = 0; i < m_MapTable.Count; i++)
			{
				if (m_Floor <= m_MapTable [i].m_EndFloor)
				{
					num = i;
					break;
				}
			}
				
			m_ActiveTable = m_MapTable [num];

			// ダンジョン背景ロード.
			yield return StartCoroutine (CoLoadBG (m_ActiveTable.m_BgNo));

			// マップファイルロード開始.
			m_LoadingFlag = true;
			// Started without yield return; m_LoadingFlag, cleared at the end of CoSubReadMapFile,
			// is the completion signal.
			StartCoroutine (CoSubReadMapFile (m_DungeonName));

			// ロード終了待ち.
			while(m_LoadingFlag == true)
			{
				yield return null;
			}

			#endregion
		}

		// GoalLine is set at the end of CoSubReadMapFile, so it is read only after the wait above.
		// Example: GoalLine 120 gives goalLineX 106; patterns are appended until a row holds more
		// than 106 codes.
		int goalLineX = m_SceneManager.GoalLine - 14;
		int setIndex = 0;
		int setX = (int)basePos.x;

		if (m_FirstGenerate == true)
		{
			#region 初回生成処理

			// 親フォルダー作成.
			m_Enemies = new GameObject ();
			// The roots are created before the pools below because AddMapObject parents land
			// holders under m_Land; the pools start with 200 land holders, 50 boxes and 128
			// planes, all inactive, and GetMapObject grows them one at a time.
			m_Enemies.transform.SetParent (this.transform, false);
			m_Enemies.name = "Enemies";

			// The pinball root is parented to this generator's parent, outside this transform.
			m_PinballEnemies = new GameObject ();
			m_PinballEnemies.transform.SetParent (this.transform.parent);
			m_PinballEnemies.name = "PinballEnemies";

			m_Land = new GameObject ();
			m_Land.transform.SetParent (this.transform, false);
			m_Land.name = "Land";

			m_Items = new GameObject ();
			m_Items.transform.SetParent (this.transform,false);
			m_Items.name = "Items";

			// 地面オブジェ.
			AddMapObject (MapObjectType.Land, MAPARRAY_LANDCOUNT);
			AddMapObject(MapObjectType.Box, MAPARRAY_BOXCOUNT);
			AddMapObject(MapObjectType.Plane, MAPARRAY_PLANECOUNT);

			// 男の始点から1ブロック手前.
			Vector3 setPos = new Vector3 (basePos.x - 1, basePos.y, basePos.z);

			// The battery box goes one unit left of basePos, and setX moves with it, so grid
			// column c lands at world x = basePos.x + c - 1.
			setX--;
			setIndex = 0;

			// 最初でマップID10000を起点とする.
			MapData map = m_MapData [setIndex];
			// The first pattern in the file counts as used once. The leftmost solid chip of its
			// lowest row that has one supplies gid, the ground code for every filler column, and
			// m_GlobalMapId (gid - 1), the prefab index for the roof, the return path and
			// ResetMap's ground.
			map.m_NowUseNum++;

			bool searchMapIdFlag = false;
			short gid = 0;
			for (int i = map.m_List.Count - 1; i >= 0; i--)
			{
				if (searchMapIdFlag == true)
				{
					break;
				}

				List<short> line = map.m_List [i];
				for (int j = 0; j < line.Count; j++)
				{
					short id = line [j];
					if (checkBlockId (id) == true)
					{
						m_GlobalMapId = id - 1;
						gid = id;
						searchMapIdFlag = true;

						break;
					}
				}
			}

			// マップリストを空にして作成し直す.
			for (int i = 0; i < MAPARRAY_MAXHEIGHT; i++)
			{
				// The grid is rebuilt from empty on every first pass; m_Line and m_BoolRect are
				// always appended together, so each row's two lists stay the same length.
				if (m_CreateMapData [i].m_Line.Count > 0)
				{
					m_CreateMapData [i].m_Line.Clear ();
				}

				if (m_CreateMapData [i].m_BoolRect.Count > 0)
				{
					m_CreateMapData [i].m_BoolRect.Clear ();
				}
			}

			// Twelve lead-in columns: row 9, the bottom row at world y = 0, is ground and every
			// other row is empty.
			m_PickupArrayNo = 0;
			for (int yy = 0; yy < MAPARRAY_MAXHEIGHT; yy++)
			{
				for (int xx = 0; xx < m_FirstLandNum; xx++)
				{
					// 最初はブロック入らない.
					if (yy == 9)
					{
						m_CreateMapData [yy].m_Line.Add (gid);
					}
					else
					{
						m_CreateMapData [yy].m_Line.Add (0);
					}
					m_CreateMapData [yy].m_BoolRect.Add (new BoolRect ());
				}
			}

			bool isGole = false;
			// startX 0 draws patterns at random; otherwise the saved pattern id list is replayed
			// in order.
			if (0 == startX)
			{
				// 自分のゴールラインを越えたら終了.
				while (false == isGole)
				{
					// ゴール判定がとられていない状態.
					// マップ番号判定で使用済みになっていない番号が出るまで抽選する.
					bool setFlag = false;
					// Each draw starts a fresh list of tried indices, and repeated picks are
					// rerolled. A pattern is accepted when its MaxUseNum is 0 (no limit) or its
					// use count is still below the limit; example: MaxUseNum 2 is accepted in two
					// draws and rejected after that.
					List<short> m_UseIndexTable = new List<short> ();
					while(false == setFlag)
					{
						setIndex = m_MapDataIndexTable[UnityEngine.Random.Range (0, m_MapDataIndexTable.Count)];
						// When every index has been tried and none accepted, the draw ends: the
						// last tried pattern is appended anyway and its index is still reported.
						if (m_UseIndexTable.Count == m_MapDataIndexTable.Count)
						{
							// 安全のため仕様変更
							Debug.Log ("マップパターンの使用制限回数が不正です");
							m_SceneManager.AddDungeonId(m_UseIndexTable[m_UseIndexTable.Count - 1]);
							break;
						}

						// 使用済みインデックスをチェックする.
						bool useFlag = false;
						for (int i = 0; i < m_UseIndexTable.Count; i++)
						{
							short idx = m_UseIndexTable [i];
							if (setIndex == idx)
							{
								useFlag = true;
								break;
							}
						}

						if (useFlag == true)
						{
							continue;
						}
						else
						{
							// 使用済みフラグ.
							m_UseIndexTable.Add ((short)setIndex);

							map = m_MapData [setIndex];
							if (map.m_MaxUseNum == 0)
							{
								setFlag = true;
							}
							else if (map.m_MaxUseNum > map.m_NowUseNum)
							{
								// 使用済みというか使用可能.
								setFlag = true;
								map.m_NowUseNum++;
							}

							if (setFlag == true)
							{
								// Each accepted index is reported to the scene manager.
								m_SceneManager.AddDungeonId(setIndex);
							}
						}
					}

					// 地面生成処理.
					int loopend = Mathf.Min (MAPARRAY_MAXHEIGHT, map.m_List.Count);
					// Rows past ten are ignored. The goal test is on row length: once a row holds
					// more than goalLineX codes, isGole ends the outer loop after this pattern.
					for (int yy = 0; yy < loopend; yy++)
					{
						List<short> line = map.m_List [yy];
						for (int xx = 0; xx < line.Count; xx++)
						{
							m_CreateMapData [yy].m_Line.Add (line [xx]);
							m_CreateMapData [yy].m_BoolRect.Add (new BoolRect ());

							// 先生成のレーン数を越えたとき.
							if (m_CreateMapData [yy].m_Line.Count > goalLineX)
							{
								isGole = true;
								break;
							}
						}
					}
				}
			}
			else
			{
				// Saved indices are replayed in order, skipping any beyond the loaded pattern
				// count, until a row passes goalLineX.
				for (int i = 0; i < m_SceneManager.m_ResumeSaveData.m_ListCount; i++)
				{
					setIndex = m_SceneManager.m_ResumeSaveData.m_DungeonIdList[i];
					if (setIndex >= m_MapData.Count)
					{
						continue;
					}

					map = m_MapData[setIndex];

					// 地面生成処理.
					int loopend = Mathf.Min (MAPARRAY_MAXHEIGHT, map.m_List.Count);
					for (int yy = 0; yy < loopend; yy++)
					{
						List<short> line = map.m_List [yy];
						for (int xx = 0; xx < line.Count; xx++)
						{
							m_CreateMapData [yy].m_Line.Add (line [xx]);
							m_CreateMapData [yy].m_BoolRect.Add (new BoolRect ());

							// ゴールを越えたら.
							if (m_CreateMapData [yy].m_Line.Count > goalLineX)
							{
								isGole = true;
								break;
							}
						}
					}

					if (isGole)
					{
						break;
					}
				}
			}

			// ボーナスマップ.
			int bonusLineCount = 0;
			// The pattern with id 99 is appended after the goal section, each of its first ten
			// rows up to its first -10 code, so it needs at least ten rows; bonusLineCount counts
			// the columns taken from its top row.
			for (int i = 0; i < m_MapData.Count; i++)
			{
				if (m_MapData [i].m_Id == GOAL_BONUS_ID)
				{
					for (int yy = 0; yy < MAPARRAY_MAXHEIGHT; yy++)
					{
						List<short> line = m_MapData [i].m_List [yy];

						for (int xx = 0; xx < line.Count; xx++)
						{
							// 地面なし.
							if (line [xx] == -10)
							{
								break;
							}

							m_CreateMapData [yy].m_Line.Add (line [xx]);
							m_CreateMapData [yy].m_BoolRect.Add (new BoolRect ());

							if (yy == 0)
							{
								bonusLineCount++;
							}
						}
					}

					break;
				}
			}

			// ボーナスタイルの地面制限ライン数よりマップデータのほうが少ない場合、足りない分のマップを配置する.
			if (bonusLineCount < BONUS_LINE_LIMIT)
			{
				// A bonus section narrower than five columns is padded with ground-only columns: 3
				// bonus columns get 2 padding columns.
				for (int yy = 0; yy < MAPARRAY_MAXHEIGHT; yy++)
				{

					for (int xx = bonusLineCount; xx < BONUS_LINE_LIMIT; xx++)
					{
						if (yy == 9)
						{
							m_CreateMapData [yy].m_Line.Add(gid);
						}
						else
						{
							m_CreateMapData [yy].m_Line.Add (0);
						}

						m_CreateMapData [yy].m_BoolRect.Add (new BoolRect ());
					}
				}
			}

			// 奥の障害物マップ.
			for (int yy = 0; yy < MAPARRAY_MAXHEIGHT; yy++)
			{
				// Fifty ground-only columns are appended after the bonus section.
				for (int xx = 0; xx < MAPARRAY_BOXCOUNT; xx++)
				{
					if (yy == 9)
					{
						m_CreateMapData [yy].m_Line.Add (gid);
					}
					else
					{
						m_CreateMapData [yy].m_Line.Add (0);
					}
					m_CreateMapData [yy].m_BoolRect.Add (new BoolRect ());
				}
			}


			// A fresh run places the battery box and instantiates from column 0. A resume starts
			// five columns before startX, with setX chosen so that column c still lands at world x
			// = c - 1.
			if (0 == startX)
			{
				// 最初のバッテリー箱を出す.
				GameObject batteryBox = Instantiate (m_SystemObjectList [(int)SystemObject.Box].m_Prefab);
				// The box sits half a unit above the start position at 0.02 scale; with
				// worldPositionStays false these values become local under this transform.
				batteryBox.transform.position = new Vector3 (setPos.x, setPos.y + 0.5f, setPos.z);
				batteryBox.transform.localScale = new Vector3 (0.02f, 0.02f, 0.02f);
				batteryBox.transform.SetParent (this.transform, false);

				m_PickupArrayNo = startX;
			}
			else
			{
				m_PickupArrayNo = startX - 5;
				setX = m_PickupArrayNo - 1;
			}

			#endregion
		}

		// ゲームオブジェクトを出現させる.
		int generateCount = m_FirstGenerate == true ? 40 : (int)m_SceneManager.GetGenerateBorderDistance ();
		// The first pass instantiates 40 columns, later passes use the scene manager's width,
		// capped at row 0's length. Example: start column 30, width 20 and 95 columns instantiate
		// columns 30 to 49.
		int nextArrayNo = Mathf.Min (m_PickupArrayNo + generateCount, m_CreateMapData [0].m_Line.Count);
		int offsetX = setX;
		for (int xx = m_PickupArrayNo; xx < nextArrayNo; xx++)
		{
			// The goal is placed at offsetX + 15; with column c at world x c - 1 and goalLineX =
			// GoalLine - 14, it lands at world x GoalLine, for example 120. m_CreateGoalFlag then
			// stops rare spawns.
			if (xx == goalLineX)
			{
				GameObject goalObject = Instantiate (m_SystemObjectList [(int)SystemObject.Goal].m_Prefab);
				goalObject.transform.position = new Vector3 (offsetX + 15, 0, 0);
				goalObject.transform.SetParent (this.transform, false);
				m_CreateGoalFlag = true;
			}

			// 天井判定を挟む.
			CreateMapTip (m_GlobalMapId, new Vector3 (offsetX, m_AddRoofPosY, 0), false, -1, -1);

			int offsetY = 0;
			// Each column has already received a roof chip at height m_AddRoofPosY with no
			// collider. Rows are walked bottom-up: row 9 is placed at y = 0 and row 0 at y = 9, so
			// row yy sits at world y = 9 - yy; cells past a shorter row's end read as empty.
			for (int yy = MAPARRAY_MAXHEIGHT - 1; yy >= 0; yy--)
			{
				Vector3 nowPos = new Vector3 ((float)offsetX, (float)offsetY, 0);

				offsetY++;
				short id = 0;

				if (m_CreateMapData [yy].m_Line.Count > xx)
				{
					id = m_CreateMapData [yy].m_Line [xx];
				}
				if (id == 0)
				{
					continue;
				}

				// Code ranges: below 999 a collider chip with prefab id - 1, below 1999 an enemy,
				// below 2999 a chip without collider with prefab id - 2001, below 3999 an item,
				// below 4999 an enemy. Example: 2005 draws prefab 4 with no collider. Visible
				// chips get a random z within ±0.3; CreateMapTip zeroes z for colliders.
				if (id < 999)
				{
					// マップチップ生成.
					float z = UnityEngine.Random.Range (-0.3f, 0.3f);
					nowPos.z = z;

					CreateMapTip (id - 1, nowPos, true, xx, yy);
				}
				else if (id < 1999)
				{
					// 敵生成.
					EnemyGenerate (id, nowPos, false);
				}
				else if (id < 2999)
				{
					// マップチップ生成.
					CreateMapTip (id - 1 - 2000, nowPos, false, xx, yy);
				}
				else if (id < 3999)
				{
					// アイテム生成.
					ItemGenerate(id, nowPos, false);
				}
				else if (id < 4999)
				{
					// 敵生成.
					EnemyGenerate (id, nowPos, false);
				}

				// Yields only after non-empty cells, so an AddGenerate pass takes about one frame
				// per placed object.
				if (addFlag == true)
				{
					yield return null;
				}
			}

			offsetX++;
		}

		// レアモブ生成.
		if (!m_FirstGenerate && !m_CreateGoalFlag)
		{
			// Rare spawns happen only on added passes before the goal has been placed.
			if (m_SceneManager.PlayerUnitStatus != null)
			{
				// rate is a percentage tested against Random.Range(0, 100), so a boost of 25
				// spawns in about a quarter of passes.
				int rate = (int)m_SceneManager.PlayerUnitStatus.GetBoostParam(UnitStatus.BoostType.ItemBoxGenerate_01, UnitStatus.CreateType.None, false);
				if (UnityEngine.Random.Range(0, 100) < rate)
				{
					// x is drawn from the world columns this pass covered and y from 1 to 8. The
					// grid cell is found by reversing both mappings, row 9 - y and column
					// m_PickupArrayNo + x - setX, which still hold the pass's start values here.
					// Example: setX 40, start column 30, x 45, y 3 checks row 6, column 35.
					Vector3 generatePos = new Vector3(UnityEngine.Random.Range(setX, offsetX), UnityEngine.Random.Range(1, 9), 0);
					if (m_CreateMapData[MAPARRAY_MAXHEIGHT - 1 - (int)generatePos.y].m_Line[m_PickupArrayNo + (int)generatePos.x - setX] == 0)
					{
						EnemyGenerate(4001, generatePos, false);
					}
				}
			}
		}

		// 基準座標の更新.
		m_PickupArrayNo = nextArrayNo;
		// The next start column and world x advance by the same width; m_EndPos is where
		// AddGenerate continues.
		setX += generateCount;

		m_EndPos = new Vector3 (setX, 0, 0);

		if (0 != startX)
		{
            m_SceneManager.DestroyObjectsAll(true, false, true);
		}

		// With these flags cleared, later passes skip loading and grid building.
		m_GeneratingFlag = false;
		m_LoadFlag = false;
		m_FirstGenerate = false;

		yield return null;
	}

	/// <summary>
	/// ダンジョン復路生成
	/// </summary>
	/// <param name="length">Length.</param>
	/// <param name="pos">Position.</param>
	/// <param name="baseY">Base y.</param>
	/// <param name="borderX">Border x.</param>
	/// <param name="addX">Add x.</param>
	public void ResetMap(int length, Vector3 pos, int baseY, float borderX = 4f , int addX = 0)
	{
		// 背景オブジェ以外を削除する.
		m_SceneManager.DestroyObjectsAll (true, true, false);

		// ダンジョン復路エンティティの迎撃Ｙ座標.
		if( baseY >= MAPARRAY_MAXHEIGHT
			|| baseY < 0 )
		{
			//それでも問題があった場合は底辺配置.
			baseY = 9;
		}

		// 地面生成処理.
		int goalLineX = (int)m_SceneManager.GetMoveDistance () + 2 + addX;

		// プレイヤーの直前に配置
		Vector3 setPosition = new Vector3 (Mathf.Floor (goalLineX - 1), MAPARRAY_MAXHEIGHT - 1 - baseY, 0);

		// 全要素より後なら生成がされない 

		List<short> list = m_CreateMapData [baseY].m_Line;

		// 返すドア分.
		for (int x = goalLineX; x < Mathf.Min (goalLineX + length, list.Count); x++, setPosition.x++)
		{
			// Columns run from two past the player's move distance, plus addX, for length columns,
			// capped at row baseY's length; column c is placed at world x c - 1 as in CoGenerate.
			// Example: move distance 30.7 and addX 0 start at column 32, world x 31. An
			// out-of-range baseY falls back to the bottom row 9.
			bool pathFlag = false;
			// 迎撃Y座標エンティティをENDまで配置.
			for (int y = 0; y < MAPARRAY_MAXHEIGHT; y++)
			{
				// A 10000 marker in the column takes priority: the topmost one gets a base chip
				// and its cell is overwritten with m_GlobalMapId.
				if (m_CreateMapData [y].m_Line [x] == 10000)
				{
					// 裏道を作成する.
					setPosition.y = MAPARRAY_MAXHEIGHT - 1 - y;
					// Grid coordinates of -1 send CreateMapTip down its out-of-grid branch, so
					// each return-path chip gets a single box collider and no BoolRect flags
					// change.
					CreateMapTip (m_GlobalMapId, setPosition, true, -1, -1);
					pathFlag = true;

					// ダンジョン復路生成エリアの情報更新.
					m_CreateMapData[y].m_Line[x] = (short)m_GlobalMapId;

					break;
				}
			}

			// 次へ.
			if( pathFlag == true )
			{
				continue;
			}

			// それでも配置されていなかった場合.
			bool isPasspermit = true;

			// １Ｙ分の判定.
			for (int y = 0; y < MAPARRAY_MAXHEIGHT; y++)
			{
				// 適正のＹ座標を調べる.
				if (checkBlockId (m_CreateMapData [y].m_Line [x]) == true)
				{
					isPasspermit = false;
					break;
				}
			}

			// Without a marker, ground is added at baseY only when no row of the column holds a
			// solid chip; columns with floor anywhere are left alone.
			if (isPasspermit == true)
			{
				// 基準地面に配置する.
				setPosition.y = MAPARRAY_MAXHEIGHT - 1 - baseY;
				CreateMapTip (m_GlobalMapId, setPosition, true, -1, -1);
				m_CreateMapData[baseY].m_Line[x] = (short)m_GlobalMapId;
			}
		}
	}

	/// <summary>
	/// ダンジョン復路生成座標更新
	/// </summary>
	/// <returns>The reset map height.</returns>
	/// <param name="pos">Position.</param>
	/// <param name="selectY">Select y.</param>
	/// <param name="groundY">If set to <c>true</c> ground y.</param>
	public Vector3 GetResetMapHeight(Vector3 pos, ref int selectY, bool groundY = false)
	{
		// Returns a place to put a unit over the column just ahead of the player, and in selectY
		// the grid row below the chosen free cell, or 9 when nothing is found.
		Vector3 returnP = pos;

		// 生成地面が発見できない場合.
		// 生成保留.
		returnP.y = 0;

		// 追加の高さ
		selectY = MAPARRAY_MAXHEIGHT - 1;

		bool createFlag = false;
		bool doorFlag = false;
		bool upFlag = false;

		// World y becomes a grid row as 9 - ceil(y), clamped to 0–9; y 2.3 gives row 6. checkNextX
		// is the column after checkX.
		int checkCreateY = Mathf.Clamp (MAPARRAY_MAXHEIGHT - (int)Mathf.Ceil (pos.y) - 1, 0, MAPARRAY_MAXHEIGHT - 1);
		int checkX   = Mathf.Max ((int)m_SceneManager.GetMoveDistance () + 2, 0);
		int checkNextX = Mathf.Min (checkX + 1, m_CreateMapData [checkCreateY].m_Line.Count);

		bool reverseFlag = false;
		int checkPointX = checkNextX;
		int checkPointY = checkCreateY;
		// Search order: in checkNextX, from the unit's row down to row 9, then from the row above
		// the start upward, wrapping from 0 to 9, for ten steps; then the same in checkX.
		// Return-path markers count as footholds.
		int loopCount = 0;

		// 生成場所の調査 
		while (loopCount < MAPARRAY_MAXHEIGHT)
		{
			// 足場になるブロックがあるか.
			if (checkBlockId (m_CreateMapData [checkPointY].m_Line [checkPointX], true))
			{
				// 足場の上に空きがあるか調べる.
				for (int y = checkPointY - 1; y >= 0; y--)
				{
					// A candidate row y above the foothold needs rows y and y - 1 empty in both
					// columns, a two-cell gap; row 0 is never chosen.
					bool spaceFlag = true;
					if (y < 1)
					{
						spaceFlag = false;
					}
					else
					{
						for (int checkY = y; checkY >= Mathf.Max (y - 1, 0); checkY--)
						{
							if (checkBlockId (m_CreateMapData [checkY].m_Line [checkX], true) ||
								checkBlockId (m_CreateMapData [checkY].m_Line [checkNextX], true))
							{
								spaceFlag = false;
								break;
							}
						}

						if (spaceFlag)
						{
							// doorFlag marks a gap with a solid row y - 2 or no row above; upFlag,
							// which matters only when doorFlag is false, marks a gap whose row y -
							// 3 is solid or off the grid. They choose the lift below.
							doorFlag = true;
							upFlag = false;

							int upperY = y - 2;
							if (upperY >= 0)
							{
								if (!checkBlockId (m_CreateMapData [upperY].m_Line [checkX], true) &&
									!checkBlockId (m_CreateMapData [upperY].m_Line [checkNextX], true))
								{
									doorFlag = false;
								}

								upperY = y - 3;
								if (upperY >= 0)
								{
									if (checkBlockId (m_CreateMapData [upperY].m_Line [checkX], true) ||
										checkBlockId (m_CreateMapData [upperY].m_Line [checkNextX], true))
									{
										upFlag = true;
									}
								}
								else
								{
									upFlag = true;
								}
							}
						}
					}

					if (spaceFlag)
					{
						// 生成位置確定.
						selectY = y + 1;
						// The returned y is the free row's world height: free row 6 gives selectY
						// 7 and y 3.
						returnP.y = MAPARRAY_MAXHEIGHT - 1 - y;
						createFlag = true;
						break;
					}
				}
			}

			if (createFlag)
			{
				break;
			}

			// 次へ.
			// 下に向かって調べ終わったら上に向かって調べる.
			if (!reverseFlag)
			{
				checkPointY++;
				if (checkPointY >= MAPARRAY_MAXHEIGHT)
				{
					checkPointY = Mathf.Max (checkCreateY - 1, 0);
					reverseFlag = true;
				}
			}
			else
			{
				checkPointY--;
				if (checkPointY < 0)
				{
					checkPointY = MAPARRAY_MAXHEIGHT - 1;
				}
			}

			loopCount++;

			// 遠い壁を調べ終わったら手前を調べる.
			if (checkPointX == checkNextX && loopCount >= MAPARRAY_MAXHEIGHT)
			{
				// After ten steps in checkNextX the search restarts in checkX; after ten more the
				// while condition ends it.
				checkPointX = checkX;
				checkPointY = checkCreateY;
				loopCount = 0;
			}
		}

		// With nothing found, the original y is kept and later gets the largest lift, 3.
		if (!createFlag)
		{
			// 初期位置.
			returnP.y = pos.y;
		}

		// Lifts: doorFlag 0.1, upFlag 1, any found space 2, nothing found 3; groundY instead adds
		// 0.5. Example: free row 6 under a solid row 4 returns y 3.1.
		if (groundY == false)
		{
			if (doorFlag)
			{
				returnP.y += 0.1f;
			}
			else if (upFlag)
			{
				returnP.y ++;
			}
			else if (createFlag)
			{
				returnP.y += 2;
			}
			else
			{
				returnP.y += 3;
			}
		}
		else
		{
			returnP.y += 0.5f;
		}

		return returnP;
	}

	#region GetObject

	/// <summary>
	/// ゲームオブジェクトの取得.
	/// </summary>
	/// <param name="mode">オブジェクトのタグ.</param>
	/// <returns>ゲームオブジェクト.</returns>
	private GameObject GetMapObject(MapObjectType mode)
	{
		List<GameObject> objList;
		int seekNum = 0;

		// objList is the pool list itself, so AddMapObject's additions show up here; seekNum is a
		// copy written back only when an object is handed out.
		switch (mode)
		{
		case MapObjectType.Land:
			{
				objList = m_MapObjData.m_Land;
				seekNum = m_MapObjData.m_LandSeek;
			}
			break;

		case MapObjectType.Box:
			{
				objList = m_MapObjData.m_Box;
				seekNum = m_MapObjData.m_BoxSeek;
			}
			break;


		case MapObjectType.Plane:
			{
				objList = m_MapObjData.m_Plane;
				seekNum = m_MapObjData.m_PlaneSeek;
			}
			break;

		default:
			{
				return null;
			}
		}

		// 削除されたオブジェクトを再利用する.

		// リストから読み込んでいく.
		for (int i = 0; i < objList.Count; i++)
		{
			// Scans up to Count entries from the saved seek position, wrapping at the end, and
			// returns the first inactive object; the seek stored is the entry after it, so the
			// next call starts there.
			GameObject obj = objList [seekNum];
			if (!obj)
			{
				continue;
			}

			seekNum = seekNum + 1 >= objList.Count ? 0 : seekNum + 1;

			// Inactive means free: DestroyObject deactivates land holders, and AddMapObject
			// creates every entry inactive.
			if (obj.activeSelf == false)
			{
				switch (mode)
				{
				case MapObjectType.Land:
					{
						m_MapObjData.m_LandSeek = seekNum;
					}
					break;

				case MapObjectType.Box:
					{
						m_MapObjData.m_BoxSeek = seekNum;
					}
					break;

				case MapObjectType.Plane:
					{
						m_MapObjData.m_PlaneSeek = seekNum;
					}
					break;
				}

				// 非アクティブだった場合再利用する.
				return obj;
			}
		}

		// 新しく生成する.
		// リストにない場合、再利用できずに追加分が必要.
		AddMapObject(mode, 1);

		// When every entry is active the pool grows by one, the seek restarts at 0 and the new
		// last entry is returned. Handed-out objects are still inactive; callers activate them,
		// which marks them taken.
		switch (mode)
		{
		case MapObjectType.Land:
			{
				m_MapObjData.m_LandSeek = 0;
			}
			break;

		case MapObjectType.Box:
			{
				m_MapObjData.m_BoxSeek = 0;
			}
			break;

		case MapObjectType.Plane:
			{
				m_MapObjData.m_PlaneSeek = 0;
			}
			break;
		}

		// 追加したオブジェクトを返す.
		return objList [objList.Count - 1];
	}

	/// <summary>
	/// オブジェクトの追加.
	/// </summary>
	/// <param name="mode">モード.</param>
	/// <param name="addcount">追加数.</param>
	private void AddMapObject(MapObjectType mode, int addcount)
	{
		List<GameObject> objList;
		switch (mode)
		{
		case MapObjectType.Land:
			{
				objList = m_MapObjData.m_Land;
			}
			break;

		case MapObjectType.Box:
			{
				objList = m_MapObjData.m_Box;
			}
			break;


		case MapObjectType.Plane:
			{
				objList = m_MapObjData.m_Plane;
			}
			break;

		default:
			{
				return;
			}
		}

		// Land holders go under m_Land, boxes and planes under m_LandRigidBody, so both roots must
		// exist before this runs.
		for (int i = 0; i < addcount; i++)
		{
			// Each new object is left inactive, which is what lets GetMapObject treat it as free.
			objList.Add (null);
			switch (mode)
			{
			case MapObjectType.Land:
				{
					objList [objList.Count - 1] = Instantiate (m_LandPrefab);
					objList [objList.Count - 1].transform.SetParent (m_Land.transform, false);
				}
				break;

			case MapObjectType.Box:
				{
					objList [objList.Count - 1] = Instantiate (m_BoxPrefab);
					objList [objList.Count - 1].transform.SetParent (m_LandRigidBody.transform, false);
				}
				break;


			case MapObjectType.Plane:
				{
					objList [objList.Count - 1] = Instantiate (m_PlanePrefab);
					objList [objList.Count - 1].transform.SetParent (m_LandRigidBody.transform, false);
				}
				break;
			}

			// 更新イベントが通らないように止めとく.
			objList [objList.Count - 1].SetActive (false);
		}
	}

	#endregion

	/// <summary>
	/// マップチップ生成.
	/// </summary>
	/// <param name="id">ID.</param>
	/// <param name="pos">座標.</param>
	private void CreateMapTip(int id, Vector3 pos, bool colliderFlag = true, int xx = -1, int yy = -1)
	{
		// Column GoalLine + 1 gets no visible model; its collider handling still runs.
		bool creteModel = true;
		if (xx != -1 && xx == m_SceneManager.GoalLine + 1)
		{
			creteModel = false;
		}

		// 雛形マップチップ生成：オブジェクト管理に登録.
		if (creteModel == true)
		{
			// The pooled holder carries the chip model as a child named "pattern", which
			// DestroyObject looks for when culling. id indexes m_LandPatternPrefab, which keeps
			// the mapchip list order.
			GameObject land = GetMapObject (MapObjectType.Land);
			land.SetActive (true);

			GameObject createObj = GameObject.Instantiate (m_LandPatternPrefab [id]);
			createObj.transform.SetParent (land.transform, false);

			MeshRenderer renderer = createObj.GetComponent<MeshRenderer> ();
			renderer.receiveShadows = true;
			renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			createObj.transform.name = "pattern";
			Destroy (createObj.GetComponent<Animator> ());

			land.transform.SetParent (m_Land.transform, false);
			land.transform.localPosition = pos;
			land.transform.name = "land";
		}

		if (colliderFlag)
		{
			// 2Dはzは0.
			pos.z = 0;

			// 壁判定から作成する.
			bool createCollider = true;
			// Colliders come from the grid rather than per chip: each exposed face of a solid cell
			// becomes one plane stretched along a run of neighbouring cells, and BoolRect flags
			// record faces already covered.
			bool boxFlag = false;
			int[] planeCountTable = new int[4];

			// 座標が更新ができなかった位置.
			if (xx < 0 || yy < 0 || yy >= MAPARRAY_MAXHEIGHT || 
				xx >= m_CreateMapData[yy].m_Line.Count)
			{
				// Coordinates outside the grid, as ResetMap passes, skip the face logic and get a
				// single box.
				boxFlag = true;
			}
			else
			{
				// A cell whose four faces are already covered by earlier runs needs nothing more.
				if (m_CreateMapData [yy].m_BoolRect[xx].CheckAll ())
				{
					// すでに判定ずみの四角.
					// 生成しない.
					return;
				}

				// Neighbours in the order left, top (row above), right, bottom (row below); index
				// i is shared with planeCountTable and the BoolRect flags.
				Vector2Int[] lineHeight = new Vector2Int[]
				{
					new Vector2Int(xx - 1, yy),
					new Vector2Int(xx, yy - 1),
					new Vector2Int(xx + 1, yy),
					new Vector2Int(xx, yy + 1)
				};

				// Counts unhandled faces that need no plane, where the neighbour is off the grid
				// or a solid chip.
				int nullLenght = 0;
				for (int i = 0; i < planeCountTable.Length; i++)
				{
					// 方向がまだ判定ずみじゃない場合.
					if ((i == 0 && m_CreateMapData [yy].m_BoolRect [xx].m_Left == true) ||
						(i == 1 && m_CreateMapData [yy].m_BoolRect [xx].m_Top == true) ||
						(i == 2 && m_CreateMapData [yy].m_BoolRect [xx].m_Right == true) ||
						(i == 3 && m_CreateMapData [yy].m_BoolRect [xx].m_Bottom == true))
					{
						continue;
					}

					// カウント値更新.
					if (lineHeight[i].x < 0 || lineHeight[i].y < 0 || lineHeight[i].y >= MAPARRAY_MAXHEIGHT ||
						lineHeight[i].x >= m_CreateMapData[lineHeight[i].y].m_Line.Count)
					{
						nullLenght++;
					}
					else
					{
						int id2 = m_CreateMapData [lineHeight[i].y].m_Line [lineHeight[i].x];
						if (checkBlockId (id2) == true)
						{
							nullLenght++;
						}
						else
						{
							// 配置している方向のカウントを入れる.
							planeCountTable [i]++;

							// 同じ夜状態の配列がないか調べる.
							int lineIndx = 0;

							// 左上右下なので２が真っ直ぐを示す.
							if (i == 0)
							{
								// Line.

								for (int yyy = yy - 1; yyy > 0; yyy--)
								{
									// 次は０行目大丈夫だと思いたい.
									lineIndx = m_CreateMapData [yyy].m_Line [xx];

									// 外周が並んでいる横のコライダーは発生させなくする.
									// ０行目は外の処理をする.
									m_CreateMapData [yyy].m_BoolRect[xx].m_Left = true;

									// The left run walks up the column from the row above,
									// stopping before row 0, flagging each cell's left face and
									// lengthening while cells stay solid. Example: from row 7,
									// solid rows 6, 5, 4 and empty row 3 give a count of 4.
									if (checkBlockId (lineIndx) == false)
									{
										// 隣に配置物がなかったので終わり.
										break;
									}
									else
									{
										planeCountTable [i] += 1;
									}
								}
							}
							else if (i == 1)
							{
								// Top.
								int lineIndxInterval = Mathf.Max(yy - 1, 0);
								// The top run walks right along the row, flagging top faces; it
								// lengthens while the cell is solid and the cell above is open,
								// and also flags that upper cell's bottom face. In row 0 only
								// solidity is checked.
								for (int xxx = xx + 1; xxx < m_CreateMapData [yy].m_Line.Count; xxx++)
								{
									// 横に伸びていく.
									// 次は０列目大丈夫だと思いたい.
									lineIndx = m_CreateMapData [yy].m_Line [xxx];

									// 外周が並んでいる横のコライダーは発生させなくする.
									m_CreateMapData [yy].m_BoolRect[xxx].m_Top = true;

									if (checkBlockId (lineIndx) == false)
									{
										break;
									}

									if (lineIndxInterval != yy)
									{
										// 次は底辺大丈夫だと思いたい.
										lineIndx = m_CreateMapData [lineIndxInterval].m_Line [xxx];

										// 外周が並んでいる横のコライダーは発生させなくする.
										m_CreateMapData [lineIndxInterval].m_BoolRect[xxx].m_Bottom = true;

										if (checkBlockId (lineIndx) == true)
										{
											break;
										}
										else
										{
											planeCountTable [i] += 1;
										}
									}
									else
									{
										planeCountTable [i] += 1;
									}
								}
							}
							else if (i == 2)
							{
								// Line.

								for (int yyy = yy - 1; yyy > 0; yyy--)
								{
									// 次は０行目大丈夫だと思いたい.
									lineIndx = m_CreateMapData [yyy].m_Line [xx];

									// 外周が並んでいる横のコライダーは発生させなくする.
									m_CreateMapData [yyy].m_BoolRect[xx].m_Right = true;

									// The right run mirrors the left run, walking up the column
									// and flagging right faces.
									if (checkBlockId (lineIndx) == false)
									{
										// 隣に配置物がなかったので終わり.
										break;
									}
									else
									{
										planeCountTable [i] += 1;
									}
								}
							}
							else if (i == 3)
							{
								// Under.
								int lineIndxInterval = Mathf.Min(yy + 1, MAPARRAY_MAXHEIGHT - 1);
								// The bottom run mirrors the top run with the row below, flagging
								// bottom faces here and top faces there; in row 9 only solidity is
								// checked.
								for (int xxx = xx + 1; xxx < m_CreateMapData [yy].m_Line.Count; xxx++)
								{
									// 横に伸びていく.
									// 次は０列目大丈夫だと思いたい.

									// 外周が並んでいる横のコライダーは発生させなくする.
									lineIndx = m_CreateMapData [yy].m_Line [xxx];
									m_CreateMapData [yy].m_BoolRect[xxx].m_Bottom = true;

									if (checkBlockId (lineIndx) == false)
									{
										break;
									}

									if (lineIndxInterval != yy)
									{
										// 次は底辺大丈夫だと思いたい.
										lineIndx = m_CreateMapData [lineIndxInterval].m_Line [xxx];

										// 外周が並んでいる横のコライダーは発生させなくする.
										m_CreateMapData [lineIndxInterval].m_BoolRect[xxx].m_Top = true;

										if (checkBlockId (lineIndx) == true)
										{
											break;
										}
										else
										{
											planeCountTable [i] += 1;
										}
									}
									else
									{
										planeCountTable [i] += 1;
									}
								}
							}
						}
					}
				}

				// 4方向にすべて箱を配置するので.
				boxFlag = true;
				// boxFlag stays true only when no face got a plane.
				for (int i = 0; i < planeCountTable.Length; i++)
				{
					// 1辺でも配置を行ったことがあるなら.
					if (planeCountTable [i] != 0)
					{
						boxFlag = false;
						break;
					}
				}

				// Four closed faces need no collider, and a box is skipped when any face was
				// covered earlier. Afterwards the cell is marked fully covered, so a repeat call
				// returns early.
				if (nullLenght == 4)
				{
					// すべて配置しない方向ならコライダーは作らない.
					createCollider = false;
				}
				else if (boxFlag == true)
				{
					// 箱は全方位生成なので、各方向から判定済みかチェックする.
					if (m_CreateMapData [yy].m_BoolRect [xx].CheckSingle () == true)
					{
						// すでに判定ずみの箱.
						// 生成しない.
						createCollider = false;
					}
				}

				// CollisionFlagチェック完了.
				m_CreateMapData [yy].m_BoolRect [xx].SetAll ();
			}

			if (createCollider == false)
			{
				// コライダー生成しない.
				return;
			}

			if (boxFlag)
			{
				// 箱生成.
				GameObject box = GetMapObject (MapObjectType.Box);
				box.SetActive (true);

				box.transform.SetParent (m_LandRigidBody.transform, false);
				box.transform.localPosition = pos;

				box.transform.name = "box";

			}
			else
			{
				// コライダー生成する方向により位置を変化させる.
				Vector3 areaPos = new Vector3 ();
				Vector3 focusAngle = new Vector3 ();
				for (int i = 0; i < 4; i++)
				{
					if (planeCountTable [i] == 0)
					{
						continue;
					}

					// A run of n cells gives one plane of length n centred on the run: offset 0.5
					// to that side and (n - 1) * 0.5 along it. Example: a top run of 3 at (5, 2)
					// is a plane at (6, 2.5) with y scale 3.
					int id1 = planeCountTable [i];

					areaPos = pos;
					focusAngle = new Vector3 (0.0f, 0.0f, 0.0f);

					// 配置方向確定した.
					// 左上右下.
					bool wallFlag = false;
					float wallPos = (id1 - 1) * 0.5f;
					if (i == 0)
					{
						areaPos.x -= 0.5f;
						areaPos.y += wallPos;

						focusAngle.x = -90.0f;

						wallFlag = true;
					}
					else if (i == 1)
					{
						areaPos.x += wallPos;
						areaPos.y += 0.5f;
					}
					else if (i == 2)
					{
						areaPos.x += 0.5f;
						areaPos.y += wallPos;

						focusAngle.x = 90.0f;

						wallFlag = true;
					}
					else if (i == 3)
					{
						areaPos.x += wallPos;
						areaPos.y -= 0.5f;

						focusAngle.x = 180.0f;
					}

					// 地面生成.
					GameObject plane = GetMapObject (MapObjectType.Plane);
					plane.SetActive (true);

					plane.transform.SetParent (m_LandRigidBody.transform, false);

					plane.transform.localPosition = areaPos;
					// The x rotation is 90 plus -90, 0, 90 or 180 for left, top, right and bottom;
					// top and bottom get 90 and 270, the values Update tests to measure them along
					// x.
					plane.transform.localRotation = Quaternion.Euler (90.0f + focusAngle.x, 90.0f + focusAngle.y, focusAngle.z);
					plane.transform.localScale = new Vector3 (1f, planeCountTable [i], 1f);

					plane.transform.name = "plane" + i + "xx" + xx + "yy" + yy;

					// 地面と壁でタグを変える.
					if (wallFlag == false)
					{
						// Floors and ceilings are tagged Land on the Land layer with no physic
						// material; side faces are Wall planes with m_WallMaterial, built twice,
						// on LandUnit and on LandPinball, both from the Plane pool.
						plane.transform.tag = "Land";
						plane.layer = LayerMask.NameToLayer ("Land");

						Collider[] arrayList = plane.GetComponents<Collider> ();

						for (int j = 0; j < arrayList.Length; j++)
						{
							arrayList [j].material = null;
						}
					}
					else
					{
						plane.transform.tag = "Wall";
						plane.layer = LayerMask.NameToLayer ("LandUnit");

						Collider[] arrayList = plane.GetComponents<Collider> ();

						for (int j = 0; j < arrayList.Length; j++)
						{
							arrayList [j].material = m_WallMaterial;
						}

						// 1つめをユニット、2つめをピンボールに割り振る.
						GameObject planeP = GetMapObject (MapObjectType.Plane);
						planeP.SetActive (true);

						planeP.transform.tag = "Wall";
						planeP.layer = LayerMask.NameToLayer ("LandPinball");

						planeP.transform.SetParent (m_LandRigidBody.transform, false);

						planeP.transform.localPosition = areaPos;
						planeP.transform.localRotation = Quaternion.Euler (90.0f + focusAngle.x, 90.0f + focusAngle.y, focusAngle.z);
						planeP.transform.localScale = new Vector3 (1f, planeCountTable [i], 1f);

						planeP.transform.name = "planeP" + i + "xx" + xx + "yy" + yy;
					}
				}
			}
		}
	}

	/// <summary>
	/// 敵情報の取得.
	/// </summary>
	/// <returns>敵情報.</returns>
	/// <param name="id">ID.</param>
	private EnemyData GetEnemyData(short id)
	{
		// Linear search; returns the first entry with the id, or null.
		for (int i = 0; i < m_EnemyList.Count; i++)
		{
			EnemyData data = m_EnemyList [i];
			if (data.m_Id == id)
			{
				return data;
			}
		}

		// 見つからなかった.
		return null;
	}

	/// <summary>
	/// 敵情報の生成.
	/// </summary>
	/// <param name="id">ID.</param>
	private void CreateEnemyData(short id)
	{
		// The entry is added to m_EnemyList before its linked ids are walked, so a link back to an
		// id already created is skipped instead of recursed into.
		EnemyData temp = new EnemyData ();
		temp.m_Id = id;
		temp.m_Database = EnemyDatabase.Get (id);
		if (temp.m_Database == null)
		{
			Debug.Log ("未定義の敵ＩＤ:" + id);
			Debug.Break ();
		}
			
		// The database model number fills both the bundle name and the file path formats.
		string abName = string.Format (DataPath.EnemyPrefabAssetBundleName, temp.m_Database.m_ModelNo);
		temp.m_FilePath = string.Format (DataPath.EnemyPrefabPathFormat, temp.m_Database.m_ModelNo, temp.m_Database.m_ModelNo);

		// Asset bundle loads take only the file name part of the path; Resources loads take the
		// full path.
		if (m_UseLocalData == false)
		{
			string fileName = Path.GetFileName (temp.m_FilePath);
			temp.m_ViewPrefabWork = FileManager.Load (abName, fileName, AssetFileType.Prefab, AssetFileStrageType.WWW);
		}
		else
		{
			temp.m_ViewPrefabWork = FileManager.Load (temp.m_FilePath, AssetFileType.Prefab, AssetFileStrageType.Resources);
		}

		// Debug.Break pauses the editor on a missing id or prefab; outside the editor play
		// continues.
		if (temp.m_ViewPrefabWork == null)
		{
			Debug.Log (temp.m_FilePath);
			Debug.Break ();
		}

		m_EnemyList.Add (temp);

		// 関連敵の生成.
		for (int i = 0; i < temp.m_Database.m_LinkEnemyId.Count; i++)
		{
			short linkId = temp.m_Database.m_LinkEnemyId [i];
			if (GetEnemyData (linkId) != null)
			{
				// 生成済みのデータはスキップする.
				continue;
			}

			CreateEnemyData (linkId);
		}
	}


	#region LOAD_FUC

	/// <summary>
	/// マップテーブルの読み込み.
	/// </summary>
	/// <returns>The map table.</returns>
	/// <param name="dungeonName">Dungeon name.</param>
	private IEnumerator CoLoadMapTable(string dungeonName)
	{
		// Reads "<dungeon>_maptable" from bundle "dungeon/<dungeon>", or from the same path under
		// Resources.
		string assetBundleName = "dungeon/" + dungeonName;
		string fileName = dungeonName + "_maptable";

		m_MapTable.Clear ();
		FileWork work = null;
		if (m_UseLocalData == false)
		{
			work = FileManager.Load (assetBundleName, fileName, AssetFileType.Text, AssetFileStrageType.WWW);
		}
		else
		{
			string filePath = assetBundleName + "/" + fileName;
			work = FileManager.Load (filePath, AssetFileType.Text, AssetFileStrageType.Resources);
		}

		while (work.IsLoadEnd () == false)
		{
			yield return null;
		}

		// Expects a JSON array of objects whose EndFloor, FileNo, GoalLine and BgNo are JSON
		// strings, since each is cast to string before int.Parse; non-numeric text throws.
		IList table = MiniJSON.Json.Deserialize (work.Text) as IList;
		for (int i = 0; i < table.Count; i++)
		{
			IDictionary tableData = (IDictionary)table [i];

			MapTableData data = new MapTableData ();
			data.m_EndFloor = int.Parse ((string)tableData ["EndFloor"]);
			data.m_FileNo = int.Parse ((string)tableData ["FileNo"]);
			data.m_GoalLine = int.Parse ((string)tableData ["GoalLine"]);
			data.m_BgNo = int.Parse ((string)tableData ["BgNo"]);
			m_MapTable.Add (data);
		}

		yield return null;
	}

	/// <summary>
	/// 地面パターンの読み込み.
	/// </summary>
	/// <returns>The land pattern.</returns>
	private IEnumerator CoLoadLandPattern()
	{
		// Cleared first so a reload does not append to the old chips.
		m_LandPatternPrefab.Clear ();

		string assetBundleName = "dungeon/object/map";
		string fileName = "mapchip";
		FileWork work = null;

		if (m_UseLocalData == false)
		{
			work = FileManager.Load (assetBundleName, fileName, AssetFileType.Text, AssetFileStrageType.WWW);
		}
		else
		{
			string filePath = assetBundleName + "/" + fileName;
			work = FileManager.Load (filePath, AssetFileType.Text, AssetFileStrageType.Resources);
		}

		while (work.IsLoadEnd () == false)
		{
			yield return null;
		}

		// 小チップデータ.
		List<FileWork> landWorkList = new List<FileWork>();
		// Every chip load starts before any is awaited, so they run together; waiting in list
		// order keeps m_LandPatternPrefab in mapchip file order, the index CreateMapTip uses (chip
		// code - 1).
		IList table = MiniJSON.Json.Deserialize (work.Text) as IList;
		for (int i = 0; i < table.Count; i++)
		{
			// fileName.
			IDictionary tableData = (IDictionary)table[i];

			// initialize.
			FileWork landFileWork = null;

			// SerchPath.
			string chipFileName = (string)tableData ["FileName"];

			if (m_UseLocalData == false)
			{
				landFileWork = FileManager.Load (assetBundleName, chipFileName, AssetFileType.Prefab, AssetFileStrageType.WWW);
			}
			else
			{
				string filePath = assetBundleName + "/" + chipFileName;
				landFileWork = FileManager.Load (filePath, AssetFileType.Prefab, AssetFileStrageType.Resources);
			}

			// list pushing.
			landWorkList.Add(landFileWork);
		}

		// 終わるの待つ.
		for (int i = 0; i < landWorkList.Count; i++)
		{
			while (landWorkList [i].IsLoadEnd () == false)
			{
				yield return null;
			}

			// add prefab - data.
			m_LandPatternPrefab.Add (landWorkList [i].Prefab);
		}
	}
		
	/// <summary>
	/// システムオブジェクトの読み込み.
	/// </summary>
	/// <returns>The system object.</returns>
	private IEnumerator CoLoadSystemObject()
	{
		// Same start-all-then-wait pattern; entries keep the order of m_SystemObjectList, which
		// the SystemObject enum indexes.
		int num = m_SystemObjectList.Length;
		for (int i = 0; i < num; i++)
		{
			if (m_UseLocalData == false)
			{
				m_SystemObjectList [i].m_Work = FileManager.Load (m_SystemObjectList [i].m_AssetBundleName,
					m_SystemObjectList [i].m_FileName, AssetFileType.Prefab, AssetFileStrageType.WWW);
			}
			else
			{
				string filePath = m_SystemObjectList [i].m_AssetBundleName + "/" + m_SystemObjectList [i].m_FileName;
				m_SystemObjectList [i].m_Work = FileManager.Load (filePath, AssetFileType.Prefab, AssetFileStrageType.Resources);
			}
		}
			
		for (int i = 0; i < num; i++)
		{
			while (m_SystemObjectList [i].m_Work.IsLoadEnd () == false)
			{
				yield return null;
			}

			m_SystemObjectList [i].m_Prefab = m_SystemObjectList [i].m_Work.Prefab;
			// The work handle is dropped once its prefab is kept.
			m_SystemObjectList [i].m_Work = null;
		}

		yield return null;
	}

	/// <summary>
	/// 背景読み込み.
	/// </summary>
	/// <returns>The bg.</returns>
	private IEnumerator CoLoadBG(int bgId)
	{
		m_bgId = bgId;

		// bgId is padded to three digits: 7 gives "dan_007" inside bundle "dungeon/bg/dan_007".
		string fileName = string.Format ("dan_{0:000}", bgId);
		string assetBundleName = "dungeon/bg/" + fileName;

		FileWork work = null;
		if (m_UseLocalData == false)
		{
			work = FileManager.Load (assetBundleName, fileName, AssetFileType.Texture, AssetFileStrageType.WWW);
		}
		else
		{
			string filePath = assetBundleName;
			work = FileManager.Load (filePath, AssetFileType.Texture, AssetFileStrageType.Resources);
		}

		// End Wait.
		while (work.IsLoadEnd () == false)
		{
			yield return null;
		}

		m_BGImage.texture = work.Texture;
	}

	/// <summary>
	/// マップファイルの読み込み.
	/// </summary>
	/// <returns>The read map file.</returns>
	/// <param name="dungeonName">Dungeon name.</param>
	private IEnumerator CoSubReadMapFile(string dungeonName)
	{
		HashSet<short> enemyList = new HashSet<short>();

		// initialize.
		FileWork work = null;
		string assetBundleName = "dungeon/" + dungeonName;
		// The file name is "<dungeon>_mapdata_" plus FileNo padded to four digits, so 12 gives
		// 0012.
		string fileName = string.Format (dungeonName + "_mapdata_{0:0000}", m_ActiveTable.m_FileNo);

		if (m_UseLocalData == false)
		{
			work = FileManager.Load (assetBundleName, fileName, AssetFileType.Bytes, AssetFileStrageType.WWW);
		}
		else
		{
			string filePath = assetBundleName + "/" + fileName;
			work = FileManager.Load (filePath, AssetFileType.Bytes, AssetFileStrageType.Resources);
		}

		Debug.Log ("LoadMapFile : " + fileName);

		// End Wait.
		while (work.IsLoadEnd () == false)
		{
			yield return null;
		}

		// マップデータの解析.
		byte[] bytes = work.Bytes;
		// 16-bit values in the platform's byte order: per pattern an id, a max use count, then
		// cell codes where -2 closes a row and -1 closes the pattern. Codes after a pattern's last
		// -2 are not kept, and a file that ends inside a record makes BitConverter throw.
		int byteIndex = 0;
		while (byteIndex < bytes.Length)
		{
			MapData mapData = new MapData ();
			mapData.m_Id = BitConverter.ToInt16 (bytes, byteIndex);
			byteIndex += 2;

			mapData.m_NowUseNum = 0;
			mapData.m_MaxUseNum = BitConverter.ToInt16 (bytes, byteIndex);
			byteIndex += 2;

			List<short> lineData = new List<short> ();
			while (true)
			{
				short code = BitConverter.ToInt16 (bytes, byteIndex);
				byteIndex += 2;

				// マップの終わり.
				if (code == -1)
				{
					break;
				}

				// 行の終わり.
				if (code == -2)
				{
					mapData.m_List.Add (lineData);
					lineData = new List<short> ();
					continue;
				}

				lineData.Add (code);

				// Enemy codes in 1000–1999 and 4000–4999 are collected once each for loading.
				if (1000 <= code && code <= 1999)
				{
					enemyList.Add (code);
				}

				if (4000 <= code && code <= 4999)
				{
					enemyList.Add (code);
				}
			}

			// ボーナスマップ以外を抽選対象にする.
			if (mapData.m_Id != GOAL_BONUS_ID)
			{
				// Every non-bonus pattern enters the draw table once per load, so each is equally
				// likely in CoGenerate's random pick.
				int wait = 1;
				ushort index = (ushort)m_MapData.Count;
				for (int i = 0; i < wait; i++)
				{
					m_MapDataIndexTable.Add (index);
				}
			}

			m_MapData.Add (mapData);
		}

		// リソース破棄.
		EnemyDatabase.ClearList ();

		// loadEnemy.
		DungeonConditionManager.GetInstance ().AddLoadEnemyList (enemyList);

		// enemyデータ読み込み開始.
		List<short> loadEnemyList = enemyList.ToList ();

		// インスタンスを取得する.
		EnemyDatabase enemyDatabaseInstance = EnemyDatabase.GetInstance ();

		// 中身のデータの読み込み開始しとく.
		StartCoroutine (enemyDatabaseInstance.CoInitEnemyList (loadEnemyList));
		// The database coroutine is started, then polled through LoadEndFlag, because
		// CreateEnemyData below reads its entries.
		while (enemyDatabaseInstance.LoadEndFlag == false)
		{
			yield return null;
		}

		// Creates entries only for codes not already listed; linked enemies come from the
		// recursion in CreateEnemyData.
		foreach (short enemyId in enemyList)
		{
			if (GetEnemyData (enemyId) == null)
			{
				CreateEnemyData (enemyId);
			}
		}

		// ロード終了待ち.
		while (true)
		{
			// Polls each frame until every view prefab has loaded, then copies both prefabs into
			// the entries; EnemyGenerate gives null for an entry until this has run.
			bool error = false;
			for (int i = 0; i < m_EnemyList.Count; i++)
			{
				EnemyData data = m_EnemyList [i];
				if (data.m_ViewPrefabWork.IsLoadEnd () == false)
				{
					error = true;
					break;
				}

				// ロードできているので、プレハブに格納.
				data.m_ViewPrefab = data.m_ViewPrefabWork.Prefab;
				data.m_BasePrefab = data.m_Database.m_BasePrefab;
			}

			if (error == true)
			{
				yield return null;
			}
			else
			{
				break;
			}
		}

		// アイテムアイコンのロード.
		for (int i = 0; i < m_ItemList.Count; i++)
		{
			// Each icon is loaded in turn and becomes the texture of a new material copied from
			// m_ItemBaseMaterial; without a sprite, whatever icon texture the entry already holds
			// is used.
			FileWork loadIconWork = null;
			loadIconWork = Utility.GetLoadStatusIconInfo (m_ItemList [i].m_IconName);
			while (loadIconWork.IsLoadEnd () == false)
			{
				yield return null;
			}

			if (loadIconWork.Sprite != null)
			{
				m_ItemList [i].m_IconTexture = loadIconWork.Sprite.texture;
			}

			m_ItemList [i].m_Material = new Material (m_ItemBaseMaterial);
			m_ItemList [i].m_Material.mainTexture = m_ItemList [i].m_IconTexture;
		}

		// 読み込み終了.
		m_LoadingFlag = false;

		// ダンジョンのゴールライン設定.
		m_SceneManager.GoalLine = m_ActiveTable.m_GoalLine;

		// m_LoadingFlag is cleared and GoalLine set above with no yield between them, so
		// CoGenerate, resuming on a later frame, reads the new goal line.
		yield return null;
	}

	#endregion
	#endregion

	/// <summary>
	/// 敵一覧の取得.
	/// </summary>
	/// <returns>敵一覧.</returns>
	public List<GameObject> GetEnemiesObjectList()
	{
		// Lists the direct children of both enemy roots; GetComponentInChildren<Transform> returns
		// the root's own transform first, so childList is the root itself.
		List<GameObject> enemyList = new List<GameObject> ();

		// まずPinball以外.

		Transform childList = m_Enemies.GetComponentInChildren<Transform> ();
		if (0 < childList.childCount)
		{
			for (int i = 0; i < childList.childCount; i++)
			{
				Transform noObj = childList.GetChild (i);
				enemyList.Add (noObj.gameObject);
			}
		}

		// 次にPinball.

		childList = m_PinballEnemies.GetComponentInChildren<Transform> ();
		if (0 < childList.childCount)
		{
			for (int i = 0; i < childList.childCount; i++)
			{
				Transform noObj = childList.GetChild (i);
				enemyList.Add (noObj.gameObject);
			}
		}

		return enemyList;
	}

	public List<GameObject> GetItemObjectList()
	{
		// Direct children of m_Items, which ItemGenerate creates.
		List<GameObject> itemList = new List<GameObject>();

		Transform childList = m_Items.GetComponentInChildren<Transform> ();
		if (0 < childList.childCount)
		{
			for (int i = 0; i < childList.childCount; i++)
			{
				Transform noObj = childList.GetChild (i);
				itemList.Add (noObj.gameObject);
			}
		}

		return itemList;
	}

	/// <summary>
	/// マップ生成を行うインスタンスを取得する
	/// </summary>
	/// <returns>
	/// インスタンス
	/// </returns>
	public static MapGenerator GetInstance()
	{
		// Searches the scene only while nothing is cached, and returns null when no MapGenerator
		// exists.
		if( m_Instance == null )
		{
			m_Instance = GameObject.FindObjectOfType<MapGenerator>();
		}
		return m_Instance;
	}

	private void OnDestroy()
	{
		// Clears the cache so GetInstance searches again after this object is gone.
		m_Instance = null;
	}

	#region Table


	/// <summary>
	///  マップ情報.
	/// </summary>
	[System.Serializable]
	public class MapData
	{
		/// <summary>
		/// ｉｄ.
		/// </summary>
		public short m_Id;

		/// <summary>
		/// 通過ﾊﾟﾀｰﾝ使用者数.
		/// </summary>
		public short m_NowUseNum;

		/// <summary>
		/// ﾊﾟﾀｰﾝ通過数.
		/// </summary>
		public short m_MaxUseNum;

		/// <summary>
		/// 出現待ち.
		/// </summary>
		public short m_RateWait;

		/// <summary>
		/// リスト.
		/// </summary>
		public List<List<short>> m_List = new List<List<short>> ();
	}

	/// <summary>
	/// マップテーブルデータ.
	/// </summary>
	[System.Serializable]
	public class MapTableData
	{
		/// <summary>
		/// マップ読み込み用テーブルの終了位置情報.
		/// </summary>
		public int m_EndFloor;

		/// <summary>
		/// ファイル番号.
		/// </summary>
		public int m_FileNo;

		/// <summary>
		/// ゴールラインマップ情報.
		/// </summary>
		public int m_GoalLine;

		/// <summary>
		/// 背景番号.
		/// </summary>
		public int m_BgNo;
	}

	/// <summary>
	/// 敵情報.
	/// </summary>
	[System.Serializable]
	public class EnemyData
	{
		/// <summary>
		/// エネミーＩＤ.
		/// </summary>
		public short m_Id;

		/// <summary>
		/// 基本プレハブ.
		/// </summary>
		public GameObject m_BasePrefab;

		/// <summary>
		/// 見た目プレハブ.
		/// </summary>
		public GameObject m_ViewPrefab;

		/// <summary>
		/// 敵データベース.
		/// </summary>
		public EnemyDatabase.Data m_Database;

		/// <summary>
		/// 読み込みワーク.
		/// </summary>
		public FileWork m_ViewPrefabWork;

		/// <summary>
		/// ファイル名.
		/// </summary>
		public string m_FilePath;
	}

	/// <summary>
	/// ブロック情報.
	/// </summary>
	[System.Serializable]
	public class BlockData
	{
		/// <summary>
		/// ブロックＩＤ.
		/// </summary>
		public short m_Id;

		/// <summary>
		/// プレハブ情報.
		/// </summary>
		public GameObject m_Prefab;
	}

	/// <summary>
	/// アイテム情報.
	/// </summary>
	[System.Serializable]
	public class ItemData
	{
		/// <summary>
		/// ID.
		/// </summary>
		public short m_Id;

		/// <summary>
		/// 名前.
		/// </summary>
		public string m_Name;

		/// <summary>
		/// アイコン名.
		/// </summary>
		public string m_IconName;

		/// <summary>
		/// アイコンテクスチャ.
		/// </summary>
		public Texture m_IconTexture;

		/// <summary>
		/// マテリアル.
		/// </summary>
		public Material m_Material;

		/// <summary>
		/// 付与状態.
		/// </summary>
		public int m_AddCondition;

		/// <summary>
		/// 状態付与強度.
		/// </summary>
		public float m_AddConditionPower;

		/// <summary>
		/// 状態付与時間.
		/// </summary>
		public float m_AddConditionTime;

		/// <summary>
		/// 付与REXP.
		/// </summary>
		public Item.ExpType m_AddExp;

		/// <summary>
		/// 付与REXP強度.
		/// </summary>
		public float m_AddExpPower;

		/// <summary>
		/// 付与GOLD.
		/// </summary>
		public float m_AddGold;

		/// <summary>
		/// 付与MANA.
		/// </summary>
		public float m_AddMana;

		/// <summary>
		/// 回復HP.
		/// </summary>
		public float m_RecoveryHp;

		/// <summary>
		/// プレハブ情報.
		/// </summary>
		public GameObject m_Prefab;
	}

	/// <summary>
	/// システムオブジェクト情報.
	/// </summary>
	[System.Serializable]
	public class SystemObjectData
	{
		/// <summary>
		/// アセットバンドル名.
		/// </summary>
		public string m_AssetBundleName;

		/// <summary>
		/// ファイル名.
		/// </summary>
		public string m_FileName;

		/// <summary>
		/// ワーク.
		/// </summary>
		public FileWork m_Work;

		/// <summary>
		/// プレハブ.
		/// </summary>
		public GameObject m_Prefab;

		/// <summary>
		/// Keeps the bundle and file names; m_Work and m_Prefab are filled by CoLoadSystemObject.
		/// </summary>
		public SystemObjectData(string bundleName, string fileName)
		{
			m_AssetBundleName = bundleName;
			m_FileName = fileName;
		}
	}

	/// <summary>
	/// 地面生成判定箇所.
	/// </summary>
	[System.Serializable]
	public class BoolRect
	{
		/// <summary>
		/// 左.
		/// </summary>
		public bool m_Left;

		/// <summary>
		/// 上.
		/// </summary>
		public bool m_Top;

		/// <summary>
		/// 右.
		/// </summary>
		public bool m_Right;

		/// <summary>
		/// 下.
		/// </summary>
		public bool m_Bottom;

		/// <summary>
		/// 4方向すべて生成してたら.
		/// </summary>
		/// <returns><c>true</c>, if all was checked, <c>false</c> otherwise.</returns>
		public bool CheckAll()
		{
			// True when all four faces are covered; CreateMapTip then skips the cell entirely.
			if(m_Left == true &&
				m_Top == true &&
				m_Right == true &&
				m_Bottom == true)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// 1方向でも生成してたら.
		/// </summary>
		/// <returns><c>true</c>, if any was checked, <c>false</c> otherwise.</returns>
		public bool CheckSingle()
		{
			// True when any face is covered; CreateMapTip then skips a box for the cell.
			if(m_Left == true ||
				m_Top == true ||
				m_Right == true ||
				m_Bottom == true)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// すべてを判定済みにする.
		/// </summary>
		public void SetAll()
		{
			// Marks a cell done once CreateMapTip has finished its face pass.
			m_Left = true;
			m_Top = true;
			m_Right = true;
			m_Bottom = true;
		}
	}

	/// <summary>
	/// マップ配列情報.
	/// </summary>
	[System.Serializable]
	public class MapArrayData
	{
		/// <summary>
		/// 行１つ分のデータ[横数].
		/// </summary>
		public List<short> m_Line = new List<short>();

		/// <summary>
		/// １つのマップごとの前後左右の配置されているかの情報.
		/// </summary>
		public List<BoolRect> m_BoolRect = new List<BoolRect>();
	}

	/// <summary>
	/// マップオブジェクト情報.
	/// </summary>
	[System.Serializable]
	public class MapObjectData
	{
		/// <summary>
		/// 地面オブジェクト情報リスト.
		/// </summary>
		public List<GameObject> m_Land = new List<GameObject>();

		/// <summary>
		/// 箱オブジェクト情報リスト.
		/// </summary>
		public List<GameObject> m_Box = new List<GameObject>();

		/// <summary>
		/// 飛ばし物オブジェクト情報リスト.
		/// </summary>
		public List<GameObject> m_Plane = new List<GameObject>();

		/// <summary>
		/// 地面オブジェ次に見るシーク値.
		/// </summary>
		public int m_LandSeek;

		/// <summary>
		/// 箱オブジェ次に見るシーク値.
		/// </summary>
		public int m_BoxSeek;

		/// <summary>
		/// 飛ばし物次に見るシーク値.
		/// </summary>
		public int m_PlaneSeek;
	}

	/// <summary>
	/// Selects which pool list and seek field GetMapObject and AddMapObject use.
	/// </summary>
	enum MapObjectType
	{
		/// <summary>
		/// 地面.
		/// </summary>
		Land = 0,

		/// <summary>
		/// 箱.
		/// </summary>
		Box,

		/// <summary>
		/// 飛ばし物.
		/// </summary>
		Plane,
	};

	/// <summary>
	/// Indexes m_SystemObjectList, so the order must match that array: goal first, battery box
	/// second, with Num as the count.
	/// </summary>
	enum SystemObject
	{
		/// <summary>
		/// ゴール.
		/// </summary>
		Goal = 0,

		/// <summary>
		/// バッテリー箱.
		/// </summary>
		Box,

		/// <summary>
		/// システムオブジェクトの数.
		/// </summary>
		Num
	};

	#endregion
}
