/*
 * Builds a costume model out of separately loaded parts and tracks whether loading is still
 * running. The object keeps a map from costume ID to file name. CoLoad turns each map entry into a
 * LoadWork request and waits until every request has finished. It then instantiates the prefabs
 * under one root object and puts each into a four-slot array chosen by ID range: 1000s, 2000s and
 * 3000s first, and 4000s accessories last. CreateObject makes the root if needed, sets the loading
 * flag and starts CoLoad on the data manager. IsLoading and IsLoadEnd report that flag until the
 * final step of CoLoad clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lib;
using static GameId;

/// <summary>
/// Advグラフィックオブジェクトの情報クラス.
/// </summary>
public class AdvGraphicObjectInfoMonochrome
{
	/// <summary>
	/// Created lazily by CreateObject and reused on later calls; CoLoad reads its transform
	/// straight away, so CoLoad must run after CreateObject has set it.
	/// </summary>
	private GameObject m_root;

	[Serializable]
	private class CostumeData
	{
		/// <summary>
		/// -1 marks an empty slot; CoLoad resets the accessory slot to -1 when it removes that
		/// part.
		/// </summary>
		public int m_id = -1;
		public string m_fileName = null;
		public GameObject m_object = null;
		public Animator m_animator = null;
	}

	/// <summary>
	/// One pending prefab request: the costume ID and file name go in, LoadFile builds the path,
	/// and the FileWork it stores is polled by CoLoad until IsLoadEnd is true.
	/// </summary>
	private class LoadWork
	{
		public int m_id;
		public string m_fileName;
		public FileWork m_fileWork;

		/// <summary>
		/// パーツのファイルを読み込む.
		/// </summary>
		public void LoadFile(bool useAssetBundle)
		{
			string partsName;
			// The thousands range of the ID picks the part name, e.g. 2005 gives "upperbody"; any
			// ID outside 1000–4999 logs an error and carries on with an empty part name.
			if (1000 <= m_id && m_id <= 1999)
			{
				partsName = "head";
			}
			else if (2000 <= m_id && m_id <= 2999)
			{
				partsName = "upperbody";
			}
			else if (3000 <= m_id && m_id <= 3999)
			{
				partsName = "underbody";
			}
			else if (4000 <= m_id && m_id <= 4999)
			{
				partsName = "accessory";
			}
			else
			{
				Debug.LogError("Invalid Type : " + m_id);
				partsName = string.Empty;
			}

			// Example: ID 2001 with file "default" gives directory "costume/default/", bundle
			// "upperbody_default" and asset "prefab_upperbody_default".
			string directory = "costume/" + m_fileName + "/";
			string bundleName = partsName + "_" + m_fileName;
			string assetName = "prefab_" + bundleName;

			// Asset-bundle loads pass the bundle path and the asset name separately through WWW
			// storage; the other path appends the asset name to the directory and loads it from
			// Resources.
			if (useAssetBundle)
			{
				m_fileWork = FileManager.Load(directory + bundleName, assetName, AssetFileType.Prefab, AssetFileStrageType.WWW, LoadPriority.Default);
			}
			else
			{
				m_fileWork = FileManager.Load(directory + assetName, AssetFileType.Prefab, AssetFileStrageType.Resources, LoadPriority.Default);
			}
		}
	}

	[SerializeField]
	private RuntimeAnimatorController m_baseAnimatorController = null;

	/// <summary>
	/// Set true by CreateObject and again at the start of CoLoad; cleared only at the very end of
	/// CoLoad.
	/// </summary>
	private bool m_isLoading = false;

	/// <summary>
	/// An ID-to-file pair; the table is consulted only when local data and offline mode are both
	/// on.
	/// </summary>
	private class DummyCostumeData
	{
		public int m_Id;
		public string m_FileName;
		public DummyCostumeData(int id, string fileName)
		{
			m_Id = id;
			m_FileName = fileName;
		}
	}
	/// <summary>
	/// Filled on the first local-data CoLoad only, because of the Count == 0 guard, and kept for
	/// later loads.
	/// </summary>
	private List<DummyCostumeData> m_DummyCostumeData = new List<DummyCostumeData>();

	/// <summary>
	/// Slot 0 holds the 1000s part, slot 1 the 2000s, slot 2 the 3000s and slot 3 the 4000s
	/// accessory.
	/// </summary>
	[SerializeField]
	private CostumeData[] m_costumeData = new CostumeData[4];

	private Vector3 m_scale = Vector3.one;

	/// <summary>
	/// Default layer indices, which the row constructor replaces from Arg1, Arg2 and Arg3.
	/// </summary>
	private int m_MouthLayer = 3;
	private int m_FacialLayerLayer = 1;
	private int m_BlinkLayer = 2;


	/// <summary>
	/// Costume ID to file name; CoLoad skips the -1 key and queues one load for every other entry.
	/// </summary>
	private Dictionary<int, string> m_CostumeIdDictionary = new Dictionary<int, string>();


	/// <summary>
	/// Seeds the three default costume IDs with file name "default", plus the -1 placeholder.
	/// </summary>
	public AdvGraphicObjectInfoMonochrome()
	{
		m_CostumeIdDictionary.Add(Defines.m_DEFAULT_COSTUME_ID, "default");
		m_CostumeIdDictionary.Add(Defines.m_DEFAULT_COSTUME_UPPERBODY_ID, "default");
		m_CostumeIdDictionary.Add(Defines.m_DEFAULT_COSTUME_UNDERBODY_ID, "default");

		//未設定の場合は、nullを見る為のダミー。
		m_CostumeIdDictionary.Add(-1, string.Empty);
	}

	/// <summary>
	/// This map starts empty, so it holds only what the caller's dictionary provides, and the -1
	/// placeholder only if the caller included it.
	/// </summary>
	public AdvGraphicObjectInfoMonochrome(AdvGridRow row, Dictionary<int, string> costumeIdDictionary)
	{
		//表示設定.
		m_scale = AdvUtility.ParseScale3D(row.ParseCell<string>("Scale", string.Empty), m_scale);

		//表示レイヤー.
		m_MouthLayer = row.ParseCell<int>("Arg1", m_MouthLayer);
		m_FacialLayerLayer = row.ParseCell<int>("Arg2", m_FacialLayerLayer);
		m_BlinkLayer = row.ParseCell<int>("Arg3", m_BlinkLayer);

		foreach( var temp in costumeIdDictionary )
		{
			m_CostumeIdDictionary.Add(temp.Key, temp.Value);
		}

		// The same controller is assigned to every part CoLoad instantiates; the log only reports
		// a non-null result.
		m_baseAnimatorController = AdvSingleton<AdvSystemManager>.GetInstance().DataManager.SettingDataManager.MissMonochromeSetting.AnimatorController;

		if(m_baseAnimatorController != null)
		{ 
			Debug.Log("Adv : Animator読み込み成功");
		}
	}

	/// <summary>ミスモノクロオブジェクト</summary>
	public GameObject MissMonochromeObj
	{
		get { return m_root; }
	}

	/// <summary>スケール</summary>
	public Vector3 Scale
	{
		set { m_scale = value; }
		get { return m_scale; }
	}

	/// <summary>ロードフラグ(未ロード / ロード済み)</summary>
	public bool IsLoading
	{
		get { return m_isLoading; }
	}

	/// <summary>ロードが終了しているか</summary>
	public bool IsLoadEnd
	{
		// The exact negation of IsLoading.
		get { return !m_isLoading; }
	}

	/// <summary>口パクアニメレイヤー</summary>
	public int MouthLayer
	{
		get { return m_MouthLayer; }
	}

	/// <summary>表情アニメレイヤー</summary>
	public int FacialLayerLayer
	{
		get { return m_FacialLayerLayer; }
	}

	/// <summary>瞬きアニメレイヤー</summary>
	public int BlinkLayer
	{
		get { return m_BlinkLayer; }
	}


	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
	}

	/// <summary>
	/// ローディング
	/// </summary>
	public void CreateObject()
	{
		//オブジェクト作成.
		if(m_root == null)
		{
			// Kept across calls, so a second CreateObject reloads parts into the same root,
			// replacing the slots' previous instances.
			m_root = new GameObject("MissMonochrome");
		}

		//ロード中ステート.
		m_isLoading = true;

		//ダウンロードコースタート.
		AdvDataManager dataManager = AdvSingleton<AdvSystemManager>.GetInstance().DataManager;
		// The coroutine is hosted by the data manager's StartCoroutine, so it runs independently
		// of this plain object.
		dataManager.StartCoroutine(CoLoad());
	}

	/// <summary>
	/// 読み込み終了するまで待つコルーチン.
	/// </summary>
	public IEnumerator CoLoad()
	{
		//ロード中ステート.
		m_isLoading = true;

		//localScale指定.
		m_root.transform.localScale = m_scale;


		// Decides both the load source, because LoadFile receives !useLocalData, and whether the
		// dummy table is built.
		bool useLocalData = DebugManager.UseLocalData();

		/// ファイルロード開始.
		List<LoadWork> workList = new List<LoadWork>();
		// Set when any 1000s ID is requested; it triggers removal of the current accessory before
		// accessories are placed again.
		bool deleteAccessory = false;


		if (useLocalData && m_DummyCostumeData.Count == 0)
		{
			m_DummyCostumeData.Add(new DummyCostumeData(1001, "default"));
			m_DummyCostumeData.Add(new DummyCostumeData(1001, "default"));
			m_DummyCostumeData.Add(new DummyCostumeData(1002, "miko"));
			m_DummyCostumeData.Add(new DummyCostumeData(1003, "maid"));
			m_DummyCostumeData.Add(new DummyCostumeData(1004, "evoluta"));
			m_DummyCostumeData.Add(new DummyCostumeData(1005, "china"));
			m_DummyCostumeData.Add(new DummyCostumeData(1006, "mana"));
			m_DummyCostumeData.Add(new DummyCostumeData(2001, "default"));
			m_DummyCostumeData.Add(new DummyCostumeData(2002, "concert"));
			m_DummyCostumeData.Add(new DummyCostumeData(2003, "mizugi_black"));
			m_DummyCostumeData.Add(new DummyCostumeData(2004, "mizugi_flower"));
			m_DummyCostumeData.Add(new DummyCostumeData(2005, "mizugi_orange"));
			m_DummyCostumeData.Add(new DummyCostumeData(2006, "mizugi_white"));
			m_DummyCostumeData.Add(new DummyCostumeData(2007, "race"));
			m_DummyCostumeData.Add(new DummyCostumeData(2008, "miko"));
			m_DummyCostumeData.Add(new DummyCostumeData(2009, "maid"));
			m_DummyCostumeData.Add(new DummyCostumeData(2010, "evoluta"));
			m_DummyCostumeData.Add(new DummyCostumeData(2011, "conveni"));
			m_DummyCostumeData.Add(new DummyCostumeData(2012, "black"));
			m_DummyCostumeData.Add(new DummyCostumeData(2013, "china"));
			m_DummyCostumeData.Add(new DummyCostumeData(2014, "mana"));
			m_DummyCostumeData.Add(new DummyCostumeData(3001, "default"));
			m_DummyCostumeData.Add(new DummyCostumeData(3002, "concert"));
			m_DummyCostumeData.Add(new DummyCostumeData(3003, "mizugi_black"));
			m_DummyCostumeData.Add(new DummyCostumeData(3004, "mizugi_flower"));
			m_DummyCostumeData.Add(new DummyCostumeData(3005, "mizugi_orange"));
			m_DummyCostumeData.Add(new DummyCostumeData(3006, "mizugi_white"));
			m_DummyCostumeData.Add(new DummyCostumeData(3007, "race"));
			m_DummyCostumeData.Add(new DummyCostumeData(3008, "miko"));
			m_DummyCostumeData.Add(new DummyCostumeData(3009, "maid"));
			m_DummyCostumeData.Add(new DummyCostumeData(3010, "evoluta"));
			m_DummyCostumeData.Add(new DummyCostumeData(3011, "conveni"));
			m_DummyCostumeData.Add(new DummyCostumeData(3012, "black"));
			m_DummyCostumeData.Add(new DummyCostumeData(3013, "china"));
			m_DummyCostumeData.Add(new DummyCostumeData(3014, "mana"));
			m_DummyCostumeData.Add(new DummyCostumeData(4001, "race"));
			m_DummyCostumeData.Add(new DummyCostumeData(4002, "conveni"));
		}

		// Each entry except -1 produces one LoadWork; a 4000s entry produces two, with a
		// default-costume request queued first.
		foreach(var pair in m_CostumeIdDictionary)
		{
			int id = pair.Key;
			string fileName = pair.Value;

			//無い場合.
			if (id == -1)
			{
				continue;
			}

			//ボディーのパーツで腕の服を含まない時は、
			//アクセサリを消す必要がある.
			if (1000 <= id && id <= 1999)
			{
				deleteAccessory = true;
			}

			//モデル済みの場合はとばす.
			int j = 0;
			for (j = 0; j < m_costumeData.Length; ++j)
			{
				if (m_costumeData[j] != null && m_costumeData[j].m_id == id)
				{
					break;
				}
			}

			LoadWork work = new LoadWork();

			//アクセサリの時だけ、フェイス、ボディー、レッグの
			//皆の服をロードする.
			if (4000 <= id && id <= 4999)
			{
				// The extra request uses the default costume ID, which falls in the 1000s range,
				// so after loading it fills slot 0 alongside the accessory.
				LoadWork subWork = new LoadWork();
				subWork.m_id = Defines.m_DEFAULT_COSTUME_ID;
				subWork.m_fileName = Defines.m_DEFAULT_COSTUME_NAME;
				subWork.LoadFile(!useLocalData);
				workList.Add(subWork);
			}

			work.m_id = id;

			// In offline local mode the file name comes from the dummy table; the last matching
			// entry wins, and with no match m_fileName stays null.
			if (useLocalData && DebugManager.OfflineMode())
			{
				foreach (DummyCostumeData costumeData in m_DummyCostumeData)
				{
					if (costumeData.m_Id == id)
					{
						work.m_fileName = costumeData.m_FileName;
					}
				}
			}
			else
			{
				work.m_fileName = fileName;
			}
			
			work.LoadFile(!useLocalData);
			workList.Add(work);
		}
		// Polls each request in list order, yielding one frame per check, so the coroutine resumes
		// only after every request reports IsLoadEnd.
		foreach (LoadWork work in workList)
		{
			while (work.m_fileWork.IsLoadEnd() == false)
			{
				yield return null;
			}
		}
		// The first pass places only the 1000–3999 parts; accessory IDs fall through with useIndex
		// -1 and are handled after the accessory removal below.
		foreach (LoadWork work in workList)
		{
			//どの配列にいれればいいのか.
			int useIndex = -1;
			if (1000 <= work.m_id && work.m_id <= 1999)
			{
				useIndex = 0;// FACE.
			}
			if (2000 <= work.m_id && work.m_id <= 2999)
			{
				useIndex = 1;// BODY.
			}
			if (3000 <= work.m_id && work.m_id <= 3999)
			{
				useIndex = 2;// LEG.
			}
			if (useIndex == -1)
			{
				continue;
			}

			//CostumeData.
			if (m_costumeData[useIndex] == null)
			{
				m_costumeData[useIndex] = new CostumeData();
			}
			// The previous instance in the slot is destroyed before it is replaced, so switching
			// costumes does not leave old parts under the root.
			if (m_costumeData[useIndex].m_object != null)
			{
				UnityEngine.Object.Destroy(m_costumeData[useIndex].m_object);
			}
			m_costumeData[useIndex].m_fileName = work.m_fileName;
			m_costumeData[useIndex].m_id = work.m_id;
			m_costumeData[useIndex].m_object = UnityEngine.Object.Instantiate(work.m_fileWork.Prefab) as GameObject;
			// The prefab must carry an Animator on its root object, because the next lines use it
			// directly.
			m_costumeData[useIndex].m_animator = m_costumeData[useIndex].m_object.GetComponent<Animator>();

			//アニメーターコントローラをセットする
			m_costumeData[useIndex].m_animator.runtimeAnimatorController = m_baseAnimatorController;

			//カリング変更.
			m_costumeData[useIndex].m_animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;

			// Passing false keeps the prefab's local transform, so the part takes the root's
			// position and scale.
			m_costumeData[useIndex].m_object.transform.SetParent(m_root.transform, false);
			int layerId = m_root.layer;

			//レイヤーを入れるに変更.
			m_costumeData[useIndex].m_object.ChangeLayer(layerId);
		}

		//アクセサリを削除する。.
		if (deleteAccessory)
		{
			// Slot 3 is the accessory slot; clearing its fields as well as destroying the object
			// lets the placement loop below treat it as empty.
			int accessoryPartsId = 3;

			//スカートなどを取っても他のアクセサリを表示してしまうので
			//消す.
			if (m_costumeData[accessoryPartsId] != null &&
				m_costumeData[accessoryPartsId].m_object != null)
			{
				UnityEngine.Object.Destroy(m_costumeData[accessoryPartsId].m_object);
				m_costumeData[accessoryPartsId].m_fileName = string.Empty;
				m_costumeData[accessoryPartsId].m_id = -1;
				m_costumeData[accessoryPartsId].m_object = null;
				m_costumeData[accessoryPartsId].m_animator = null;
			}
		}
		
		//アクセサリは最後に行う.
		//そうしないと別のパーツと位置がずれる可能性がある.
		foreach (LoadWork work in workList)
		{
			if (4000 <= work.m_id && work.m_id <= 4999)
			{
				int useIndex = 3;
				if (m_costumeData[useIndex] == null)
				{
					m_costumeData[useIndex] = new CostumeData();
				}
				if (m_costumeData[useIndex].m_object != null)
				{
					UnityEngine.Object.Destroy(m_costumeData[useIndex].m_object);
				}
				m_costumeData[useIndex].m_fileName = work.m_fileName;
				m_costumeData[useIndex].m_id = work.m_id;
				m_costumeData[useIndex].m_object = UnityEngine.Object.Instantiate(work.m_fileWork.Prefab) as UnityEngine.GameObject;
				m_costumeData[useIndex].m_animator = m_costumeData[useIndex].m_object.GetComponent<Animator>();

				//アニメーターコントローラをセットする
				m_costumeData[useIndex].m_animator.runtimeAnimatorController = m_baseAnimatorController;

				//カリング変更.
				m_costumeData[useIndex].m_animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;

				m_costumeData[useIndex].m_object.transform.SetParent(m_root.transform, false);
				int layerId = m_root.layer;

				//レイヤーを入れるに変更.
				m_costumeData[useIndex].m_object.ChangeLayer(layerId);
			}
		}

		//いったん、表示しないと、scaleが異常になる.
		List<GameObject> objectList = new List<GameObject>();
		// Collects every instantiated part, skipping empty slots, so that MergeCollider receives
		// only live objects.
		for (int i = 0; i < m_costumeData.Length; ++i)
		{
			if (m_costumeData[i] == null)
			{
				continue;
			}
			if (m_costumeData[i].m_object == null)
			{
				continue;
			}
			objectList.Add(m_costumeData[i].m_object);
		}
		ChainUtility.MergeCollider(objectList);

		// Waits one frame before moving the root and hiding its renderers.
		yield return null;

		//位置を遠くにおいておく.
		m_root.transform.position = new Vector3(0, 100, 0);

		//レンダラーを非表示にしておく.
		Renderer[] rendererList = m_root.GetComponentsInChildren<Renderer>();
		// Every renderer under the root is switched off here; nothing in this class switches them
		// back on.
		for (int i = 0; i < rendererList.Length; ++i)
		{
			rendererList[i].enabled = false;
		}

		

		RandomWind[] randomWinds = m_root.GetComponentsInChildren<RandomWind>();
		// Every RandomWind under the root gets power 0.01.
		for (int i = 0; i < randomWinds.Length; ++i)
		{
			randomWinds[i].SetPower(0.01f);
		}

		// After a second frame wait, the flag is cleared, so IsLoadEnd becomes true only after
		// both waits.
		yield return null;

		//ロード終了ステート.
		m_isLoading = false;
	}
}
