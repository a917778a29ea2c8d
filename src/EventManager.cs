/*
 * Queues scripted scenes (events, auditions, gacha, skill effects, dungeon events and live scenes)
 * and plays them one at a time from JSON command scripts. AddEvent builds a Work for each scene
 * and appends it to a first-in first-out list, and the option setters can adjust a Work while it
 * is still queued. ManualUpdate, driven from outside, moves the head of the queue into
 * m_ActiveEvent, starts CoEvent, and handles skips. CoEvent loads the script and dispatches each
 * entry by its Command name to a Command_ handler. The handlers read string parameters P1 and up,
 * fill the active Work's 64-slot arrays of loads and spawned objects, and set wait, touch, repeat
 * and next-frame flags that CoEvent applies between commands. When the script ends, its load fails
 * or the player skips, Work.Destroy releases what the scene loaded and spawned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Lib;

public class EventManager : MonoBehaviour
{
	/// <summary>
	/// The type chooses the folder layout for script and asset paths, whether waits and effects
	/// follow the time scale (only Live does), and which scene manager the result, fade and system
	/// commands reach. None has no case in any path builder, so its paths fall back to the bare key
	/// or file name.
	/// </summary>
	public enum EventType
	{
		None,
		Event,
		Audition,
		Gacha,
		SkillEffect_Active,
		SkillEffect_Passive,
		Dungeon_Event,
        Live,
	}

	/// <summary>
	/// One inspector entry for CreateTextObject. GetFont compares m_KeyName with the script's P3 by
	/// exact string match, and the first matching entry in the list wins.
	/// </summary>
	[System.Serializable]
	public class FontData
	{
		public string m_KeyName = null;
		public Font m_FontData = null;
	}

	/// <summary>
	/// All state owned by one queued scene. AddEvent creates it, ManualUpdate promotes it to
	/// m_ActiveEvent, every command reads and writes it through that field, and Destroy tears it
	/// down. A new Work is made per AddEvent, so a destroyed one is never reused.
	/// </summary>
	[System.Serializable]
	public class Work
	{
		/// <summary>
		/// Length of every slot array below. Script slot indices must be 0 to 63; several commands
		/// give negative values a special meaning instead of indexing.
		/// </summary>
		const int ObjectWorkMax = 64;

        /// <summary>
        /// Set to true by ManualUpdate when the Work is dequeued, and back to false by Destroy.
        /// While it is true, no other queued Work can start.
        /// </summary>
        public bool ActiveFlag { get; set; }
        /// <summary>
        /// m_UseSkipFlag only records the SetSkipFlag command and drives the skip button.
        /// ManualUpdate acts on m_SkipFlag alone, which OnClick_TouchSkip sets.
        /// </summary>
        public bool m_UseSkipFlag = false;
        public bool m_SkipFlag = false;
        /// <summary>
        /// Reset to false when the Work is dequeued. It is set to true only when Command_CreateMono
        /// finishes building a model.
        /// </summary>
        public bool IsCreatedMono { get; set; }

        /// <summary>
        /// The scene model passed to AddEvent. CreateMono binds new effect models to its
        /// PlayerModelManager, and index -2 in SetLayerWeight, SetParent and SetLookAtTarget
        /// addresses it. Work.Destroy does not destroy it.
        /// </summary>
        public GameObject m_Monochrome = null;
        /// <summary>
        /// SetMainCamera registers this camera as a protected slot, CreateFakeMainCamera clones and
        /// then disables it, and OpenResult disables it.
        /// </summary>
        public Camera m_MainCamera = null;

        /// <summary>
        /// These are fixed by AddEvent, and m_ScriptFileName is rebuilt by SetGachaOption.
        /// m_ScriptCommand is filled by CoEvent from the parsed script: a list whose entries are
        /// dictionaries.
        /// </summary>
        public EventType m_EventType = EventType.None;
        public string m_KeyName = string.Empty;
        public IList m_ScriptCommand = null;
        public string m_ScriptFileName = string.Empty;

        /// <summary>
        /// The three slot arrays are indexed by script parameters. Load commands fill the first two
        /// with pending requests, the LoadWait commands copy the finished asset in and set
        /// m_InitFlag, and create commands read only the copied asset.
        /// </summary>
        public AnimeData[] m_LoadAnimatorControllerList = new AnimeData[ObjectWorkMax];
        public PrefabData[] m_LoadPrefabList = new PrefabData[ObjectWorkMax];
        public ObjectData[] m_ObjectWork = new ObjectData[ObjectWorkMax];

		/// <summary>
		/// Per-command pause requests. A handler sets them, and CoEvent consumes and clears each
		/// one after the handler returns: m_WaitTime is in seconds, and the three flags mean repeat
		/// this command, wait for a touch, and yield one frame.
		/// </summary>
		public float m_WaitTime = 0;
		public bool  m_RepeatCommand = false;
		public bool  m_TouchWaitFlag = false;
		public bool  m_NextUpdateFlag = false;

		/// <summary>
		/// Read only by PlayEffect. When it is true, effects are parented under the event camera's
		/// renderer children; when it is false, they go through DungeonEffectManager.
		/// </summary>
		public bool m_EventCameraMode = false;
		public Vector3 m_StartCameraPos = new Vector3();
		public GameObject m_EventOnlyCamera = null;
		/// <summary>
		/// Five renderer slots, filled by CreateCamera in the order of its child-name list.
		/// GetSpriteStudioParent indexes the array with a DrawType value.
		/// </summary>
		public EventSpriteStudioRenderer[] m_EventSpriteStudioRenderer = new EventSpriteStudioRenderer[5];

        /// <summary>
        /// Filled by SetAuditionOption before the scene starts. LoadAuditionCostume adds a costume
        /// holder to each filled entry, and Destroy removes those holders.
        /// </summary>
        public AuditionData[] m_AuditionDataList = new AuditionData[ObjectWorkMax];

        /// <summary>
        /// Kept on the Work so that ManualUpdate can stop both coroutines when the player skips.
        /// The wait coroutine is non-null only while a timed wait is running.
        /// </summary>
        public IEnumerator m_MainCoroutine = null;
        public IEnumerator m_WaitCoroutine = null;

        /// <summary>
        /// Optional light used by every command that accepts index -5, and by ResetMainLight and
        /// SwitchCamera. If it is unset, those commands log and return.
        /// </summary>
        public GameObject m_MainLight = null;

        public float m_gravity = 0f;

        [HideInInspector]
        public GachaData m_GachaData = null;

        /// <summary>
        /// Releases in this order: animator files through AnimeData.Destroy, prefab references,
        /// spawned slot objects (except ones flagged as borrowed), the event camera, and audition
        /// costume holders. Last, it clears the flags that keep this Work active. The slot arrays
        /// are set to null, so any command that runs on this Work afterwards would fail on them.
        /// </summary>
        public void Destroy()
		{
            for (int i = 0; i < m_LoadAnimatorControllerList.Length; ++i)
            {
                if (m_LoadAnimatorControllerList[i] != null)
                {
                    m_LoadAnimatorControllerList[i].Destroy();
                }
            }
            for (int i = 0; i < m_LoadPrefabList.Length; ++i)
            {
                if (m_LoadPrefabList[i] != null)
                {
                    m_LoadPrefabList[i].Destroy();
                }
            }
            for (int i = 0; i < m_ObjectWork.Length; ++i)
            {
                if (m_ObjectWork[i] != null)
                {
                    m_ObjectWork[i].Destroy();
                }
            }
			m_LoadAnimatorControllerList = null;
            m_LoadPrefabList = null;
            m_ObjectWork = null;
			// The event camera is removed here as well, so a scene that is skipped or ends without
			// DestroyCamera still loses it.
			if (m_EventOnlyCamera != null)
			{
				Object.Destroy(m_EventOnlyCamera);
				m_EventOnlyCamera = null;
			}
			m_EventSpriteStudioRenderer = null;
            for (int i = 0; i < m_AuditionDataList.Length; ++i)
            {
                if (m_AuditionDataList[i] != null)
                {
                    m_AuditionDataList[i].Destroy();
                    m_AuditionDataList[i] = null;
                }
            }
            // Clearing ActiveFlag is what lets the next ManualUpdate dequeue the following Work.
            m_EventCameraMode = false;
			ActiveFlag = false;
			m_MainCoroutine = null;
			m_WaitCoroutine = null;
            m_MainLight = null;
            m_GachaData = null;
        }
	}


	/// <summary>
	/// One animator slot. m_Work holds the pending load from LoadAnimatorController, and m_Anime is
	/// filled only when a LoadWait finds the load ended, at which point m_InitFlag turns true.
	/// </summary>
	[System.Serializable]
	public class AnimeData
	{
		public RuntimeAnimatorController m_Anime = null;
		public FileWork m_Work = null;
		public bool m_InitFlag = false;

		/// <summary>
		/// Unloads by the file name and storage type recorded on the load request, so m_Work must
		/// be set. Both load branches assign it right after creating the AnimeData.
		/// </summary>
		public void Destroy()
		{
			FileManager.UnLoad(m_Work.FileName, m_Work.StrageType);
			m_Anime = null;
			m_Work = null;
			m_InitFlag = false;
		}
	}


	/// <summary>
	/// One prefab slot, with the same two steps as AnimeData: a load request, then m_Object and
	/// m_InitFlag once LoadWait_Prefab sees the load end.
	/// </summary>
	[System.Serializable]
	public class PrefabData
	{
		public GameObject m_Object = null;
		public FileWork m_Work = null;
		public bool m_InitFlag = false;

		/// <summary>
		/// Only clears the references and the init flag. Objects instantiated from the prefab
		/// belong to ObjectData slots and are destroyed there.
		/// </summary>
		public void Destroy()
		{
			m_Object = null;
			m_Work = null;
			m_InitFlag = false;
		}
	}

	
	/// <summary>
	/// One spawned-object slot. m_AutoDestroyFlag marks objects that WaitEffect may wait on and
	/// remove. m_DungeonDataFlag marks objects borrowed from the scene, such as the main camera,
	/// that must outlive the event.
	/// </summary>
	[System.Serializable]
	public class ObjectData
	{
		public GameObject m_Object = null;
		public bool m_AutoDestroyFlag = false;
        public bool m_DungeonDataFlag = false;

		/// <summary>
		/// For borrowed objects it returns without touching m_Object. Callers still null the slot
		/// afterwards, so the scene object is only unregistered.
		/// </summary>
		public void Destroy()
		{
            if (m_DungeonDataFlag)
            {
                return;
            }

            Object.Destroy(m_Object);
			m_Object = null;
		}
	}

    /// <summary>
    /// Per-entry costume input from SetAuditionOption. m_CostumeObject is the hidden holder built
    /// by LoadAuditionCostume, whose PlayerModelManager feeds CreateAuditionMono. CreateTextObject
    /// reads the manager name from entry 0.
    /// </summary>
    [System.Serializable]
    public class AuditionData
    {
        public Dictionary<int, string> m_CostumeData;
        public string m_ManagerName = null;

        public GameObject m_CostumeObject = null;

        public void Destroy()
        {
            if (m_CostumeObject != null)
            {
                Object.Destroy(m_CostumeObject);
                m_CostumeObject = null;
            }
        }
    }

    /// <summary>
    /// Set by SetGachaOption. GetScriptFilePath turns the rarity into the script's suffix.
    /// </summary>
    [System.Serializable]
    public class GachaData
    {
        public GameId.Rarity m_HighestRarity = GameId.Rarity.Normal;
    }

	/// <summary>
	/// Pending scenes in arrival order. ManualUpdate always takes index 0.
	/// </summary>
	[SerializeField]
	private List<Work> m_StackEvent = new List<Work>();

    [SerializeField]
    private List<FontData> m_FontList = new List<FontData>();

    /// <summary>
    /// Maps script Command strings to handlers. SetCommand fills it on the first CoEvent run, and
    /// it is shared by every later event.
    /// </summary>
    private Dictionary<string, CommandFunc> m_CommandList = new Dictionary<string, CommandFunc>();
    [SerializeField]
    private delegate void CommandFunc(IDictionary info);

	/// <summary>
	/// The Work being played, or the last one played. After Destroy it stays referenced with
	/// ActiveFlag false until the next dequeue. Every command and public System method reads it
	/// without a null check.
	/// </summary>
	[SerializeField]
	private Work m_ActiveEvent = null;
	public Work ActiveEvent 
	{ 
		get { return m_ActiveEvent; } 
	}

    [SerializeField]
    private GameObject m_PlayerEffectModelPrefab = null;
    [SerializeField]
    private GameObject m_EventCameraPrefab = null;
    [SerializeField]
    private GameObject m_EventVRCameraPrefab = null;
    [SerializeField]
    private GameObject m_EventTextPrefab = null;
    /// <summary>
    /// The touch prompt is shown by CoEvent during a touch wait. The skip button is shown by
    /// SetSkipFlag. DestroyActiveEvent hides both.
    /// </summary>
    [SerializeField]
    private GameObject m_TouchObject = null;
    [SerializeField]
    private GameObject m_SkipObject = null;

	/// <summary>
	/// Cache for GetInstance, cleared in OnDestroy.
	/// </summary>
	private static EventManager m_Instance = null;

    /// <summary>
    /// Chooses between Resources loads by full path (true) and asset-bundle loads over WWW by
    /// bundle and file name (false). CoEvent and every load command read it.
    /// </summary>
    private bool m_UseLocalDataFlag = false;

    private int m_BgId = 0;
    public int BgId
    {
        get { return m_BgId; }
        set { m_BgId = value; }
    }

	/// <summary>
	/// Only queues the scene; nothing loads or plays until ManualUpdate dequeues it. The script
	/// path is computed now. For example, SkillEffect_Active with key "s01" gives
	/// "skill/active/s01/effect_script_s01".
	/// </summary>
	public int AddEvent(EventType type, string keyName, GameObject monochrome, Camera mainCamera, GameObject mainLight = null , float gravity = -999)
	{
		// The returned index is the position in the pending queue at the time of the call.
		// SetAuditionOption and SetGachaOption take it, so they must be called before ManualUpdate
		// dequeues anything, or the index will point at a different event.
		int workIndex = m_StackEvent.Count;

		Work work = new Work();
        work.m_EventType = type;
        work.m_KeyName = keyName;
		work.m_Monochrome = monochrome;
		work.m_MainCamera = mainCamera;
        work.m_MainLight = mainLight;
        // -999 is passed through unchanged when no gravity is given.
        work.m_gravity = gravity;
        work.m_ScriptFileName = GetScriptFilePath(type, keyName);

        m_StackEvent.Add(work);

		return workIndex;
	}

    /// <summary>
    /// An eventIndex outside the queue returns silently. string.Copy throws on a null managerName,
    /// so a name must be given. A second call with the same workIndex replaces the earlier entry.
    /// </summary>
    public void SetAuditionOption(
        int eventIndex,
        int workIndex,
        Dictionary<int, string> costumeData,
        string managerName)
    {
        if (eventIndex < 0)
        {
            return;
        }
        if (m_StackEvent.Count <= eventIndex)
        {
            return;
        }
        var work = m_StackEvent[eventIndex];

        AuditionData auditionData = new AuditionData();
        auditionData.m_CostumeData = costumeData;
        auditionData.m_ManagerName = string.Copy(managerName);

        // workIndex is not range-checked; it must be below 64, the length of m_AuditionDataList.
        work.m_AuditionDataList[workIndex] = auditionData;
    }

    /// <summary>
    /// Uses the same bounds rule as SetAuditionOption: an out-of-range index is ignored. A second
    /// call replaces both the rarity and the script path.
    /// </summary>
    public void SetGachaOption(
        int eventIndex,
        GameId.Rarity rarity)
    {
        if (eventIndex < 0)
        {
            return;
        }
        if (m_StackEvent.Count <= eventIndex)
        {
            return;
        }
        var work = m_StackEvent[eventIndex];

        work.m_GachaData = new GachaData();
        work.m_GachaData.m_HighestRarity = rarity;
        // The script path is rebuilt because the gacha path depends on rarity. AddEvent built it
        // with the Normal default, which gives the "_n" suffix.
        work.m_ScriptFileName = GetScriptFilePath(work.m_EventType, work.m_KeyName, work.m_GachaData);
    }

    /// <summary>
    /// Builds the script path inside the scene's folder. For example, Audition with key "a1" gives
    /// "audition/effect/a1/audition_script_a1". Gacha adds a rarity suffix, such as
    /// "gacha/g1/gacha_script_g1_sr" for SuperRare.
    /// </summary>
    string GetScriptFilePath(EventType type, string keyName, GachaData gachaData = null)
    {
        switch (type)
        {
            // For plain events, the key is already the full script path.
            case EventType.Event:
                return keyName;
            case EventType.Audition:
                return string.Format("audition/effect/{0}/audition_script_{0}"
                    , keyName
                    );
            case EventType.Gacha:
                GameId.Rarity rarity = GameId.Rarity.Normal;
                if (gachaData != null)
                {
                    rarity = gachaData.m_HighestRarity;
                }
                switch (rarity)
                {
                    case GameId.Rarity.Rare:
                        return string.Format("gacha/{0}/gacha_script_{0}_{1}"
                                                , keyName
                                                , "r"
                                                );
                    case GameId.Rarity.SuperRare:
                        return string.Format("gacha/{0}/gacha_script_{0}_{1}"
                                                , keyName
                                                , "sr"
                                                );
                    case GameId.Rarity.Legend:
                        return string.Format("gacha/{0}/gacha_script_{0}_{1}"
                                                , keyName
                                                , "legend"
                                                );
                    // Normal and any rarity without its own case both fall back to the "n" script.
                    default:
                        return string.Format("gacha/{0}/gacha_script_{0}_{1}"
                                                , keyName
                                                , "n"
                                                );
                }
            case EventType.SkillEffect_Active:
                return string.Format("skill/active/{0}/effect_script_{0}"
                    , keyName
                    );
            case EventType.SkillEffect_Passive:
                return string.Format("skill/passive/{0}/effect_script_{0}"
                    , keyName
                    );
            case EventType.Dungeon_Event:
                return string.Format("dungeon/event/{0}/dungeon_script_{0}"
                    , keyName
                    );
            case EventType.Live:
                return string.Format("live/{0}/live_script_{0}"
                    , keyName
                    );
        }
        // None, and any type without a case, uses the key unchanged as the path.
        return keyName;
    }

    /// <summary>
    /// Same folder layout as the script path, but for an asset named inside the script. For Event
    /// the file name is used as given.
    /// </summary>
    string GetDataFilePath(EventType type, string keyName, string fileName)
    {
        // An example: Gacha with key "g1" and file "anim01" gives "gacha/g1/anim01". Resources
        // loads use this whole path; bundle loads keep only "anim01" and pair it with
        // GetAssetBundleName_DataFile.
        switch (type)
        {
            case EventType.Event:
                return fileName;
            case EventType.Audition:
                return string.Format("audition/effect/{0}/{1}"
                        , keyName
						, fileName
                        );
            case EventType.Gacha:
                return string.Format("gacha/{0}/{1}"
						, keyName
						, fileName
						);
            case EventType.SkillEffect_Active:
                return string.Format("skill/active/{0}/{1}"
                        , keyName
                        , fileName
                        );
            case EventType.SkillEffect_Passive:
                return string.Format("skill/passive/{0}/{1}"
                        , keyName
                        , fileName
                        );
            case EventType.Dungeon_Event:
                return string.Format("dungeon/event/{0}/{1}"
                        , keyName
                        , fileName
                        );
            case EventType.Live:
                return string.Format("live/{0}/{1}"
                        , keyName
                        , fileName
                        );
        }
        return fileName;
    }

    /// <summary>
    /// The bundle name is the scene folder without a file name. Asset-bundle loads then take only
    /// the file name part of the paths above.
    /// </summary>
    public static string GetAssetBundleName_DataFile(EventType type, string keyName)
    {
        switch (type)
        {
            case EventType.Event:
                return keyName;
            case EventType.Audition:
                return string.Format("audition/effect/{0}", keyName);
            case EventType.Gacha:
                return string.Format("gacha/{0}", keyName);
            case EventType.SkillEffect_Active:
                return string.Format("skill/active/{0}", keyName);
            case EventType.SkillEffect_Passive:
                return string.Format("skill/passive/{0}", keyName);
            case EventType.Dungeon_Event:
                return string.Format("dungeon/event/{0}", keyName);
			case EventType.Live:
				return string.Format("live/{0}", keyName);
        }
        return keyName;
    }

    /// <summary>
    /// Only the two skill types prefix "skill/common/". For example, "hit01" becomes
    /// "skill/common/hit01". Every other type uses the name unchanged. Bundle loads take just the
    /// file name part of the result.
    /// </summary>
    string GetDataCommonFilePath(EventType type, string fileName)
    {
        switch (type)
        {
            case EventType.Event:
            case EventType.Audition:
            case EventType.Gacha:
                return fileName;
            case EventType.SkillEffect_Active:
            case EventType.SkillEffect_Passive:
                return string.Format("skill/common/{0}"
                        , fileName
                        );
            case EventType.Dungeon_Event:
                return fileName;
			case EventType.Live:
				return fileName;
        }
        return fileName;
    }

    /// <summary>
    /// For Dungeon and Live, the last path segment is stripped from the given name. For example,
    /// "fx/common/hit" gives "fx/common". Every other type uses the shared "skill/common" bundle.
    /// </summary>
    public static string GetAssetBundleName_CommonFile(EventType type, string fileName)
    {
        switch (type)
        {
            case EventType.Event:
            case EventType.Audition:
            case EventType.Gacha:
                return "skill/common";
            case EventType.SkillEffect_Active:
            case EventType.SkillEffect_Passive:
                return "skill/common";
            case EventType.Dungeon_Event:
                // Replace removes every occurrence of "/name", not only the trailing one.
                return fileName.Replace("/" + System.IO.Path.GetFileName(fileName), string.Empty);
            case EventType.Live:
				return fileName.Replace("/" + System.IO.Path.GetFileName(fileName), string.Empty);
        }
        // None and unknown types share the skill/common bundle, like the first five cases.
        return "skill/common";
    }

    /// <summary>
    /// Each call does at most one dequeue and one skip check. How quickly the queue advances and a
    /// skip takes effect depends on how often the owner calls this.
    /// </summary>
    public void ManualUpdate()
	{
		// Only one event runs at a time. The next queued one starts only once the active Work has
		// cleared ActiveFlag, either through Destroy at the end of CoEvent or through a skip.
		if (!m_ActiveEvent.ActiveFlag)
		{
			if (0 < m_StackEvent.Count)
			{
                // The local-data choice is read once per event, so every load command inside one
                // scene uses the same source even if the debug setting changes midway.
                m_UseLocalDataFlag = DebugManager.UseLocalData();

				m_ActiveEvent = m_StackEvent[0];
				m_ActiveEvent.ActiveFlag = true;
				// Queued events are taken first-in first-out. Indices returned by AddEvent are
				// positions in this list, so removing the head shifts the positions of the rest.
				m_StackEvent.RemoveAt(0);
                m_ActiveEvent.m_MainCoroutine = CoEvent();
                // A fresh Work starts with IsCreatedMono false anyway; the reset keeps the flag
                // tied to the scene that is now starting.
                m_ActiveEvent.IsCreatedMono = false;
				StartCoroutine(m_ActiveEvent.m_MainCoroutine);
			}
		}

		// Skip is checked every frame, even on the frame an event was just dequeued. Both the wait
		// and the main coroutine are stopped before Destroy, so neither can touch the Work after
		// its arrays are nulled.
		if(m_ActiveEvent.ActiveFlag)
		{
            if (m_ActiveEvent.m_SkipFlag)
			{
				if (m_ActiveEvent.m_WaitCoroutine != null)
				{
                    StopCoroutine(m_ActiveEvent.m_WaitCoroutine);
                    m_ActiveEvent.m_WaitCoroutine = null;
				}
				// While ActiveFlag is true, m_MainCoroutine is set, because both are set together
				// on dequeue and cleared together by Destroy.
				StopCoroutine(m_ActiveEvent.m_MainCoroutine);
				m_ActiveEvent.m_MainCoroutine = null;

				DestroyActiveEvent();

				return;
			}
		}
	}

	/// <summary>
	/// The single end path for a normal finish, a failed script load and a skip. Besides freeing
	/// the Work, it hides both prompt objects so none stays on screen into the next scene.
	/// </summary>
	void DestroyActiveEvent()
	{
		m_ActiveEvent.Destroy();
		m_TouchObject.SetActive(false);
		m_SkipObject.SetActive(false);
	}

	/// <summary>
	/// Loads the script text, parses it as a JSON array of command objects, and runs them in order,
	/// then frees the event. If the load fails, it frees the event and breaks out.
	/// </summary>
	IEnumerator CoEvent()
	{
		Debug.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name + " : ScriptName " + m_ActiveEvent.m_ScriptFileName);

        string scriptFile = string.Empty;

        // Stays true unless the device-storage read succeeds, which selects the normal FileManager
        // load below.
        bool nomalLoad = true;

        // The debug path reads the script from device storage. If that read fails, the code falls
        // through to the normal load.
        if (DebugManager.UseSkillLoadStandAlone())
        {
            string url = "file:///sdcard/mono/" + m_ActiveEvent.m_ScriptFileName + ".json";
            Debug.Log("UseSkillLoadStandAlone " + url);
            using (var www = new WWW(url))
            {
                yield return www;
                if (www.error == null)
                {
                    scriptFile = www.text;
                    nomalLoad = false;
                    Debug.Log("WaitForRequest success: " + www.text);
                }
                else Debug.Log("WaitForRequest error: " + www.error);
            }
        }

        if (nomalLoad)
        {
            FileWork work = null;
            if (!m_UseLocalDataFlag)
            {
                // Bundle loads split the script path. For example,
                // "audition/effect/a1/audition_script_a1" loads asset "audition_script_a1" from
                // bundle "audition/effect/a1".
                string fileName = System.IO.Path.GetFileName(m_ActiveEvent.m_ScriptFileName);
                string assetBundleName = GetAssetBundleName_DataFile(m_ActiveEvent.m_EventType, m_ActiveEvent.m_KeyName);
                work = FileManager.Load(assetBundleName, fileName, AssetFileType.Text, AssetFileStrageType.WWW, LoadPriority.Default);
            }
            else
            {
                // Local data loads the whole script path from Resources.
                work = FileManager.Load(m_ActiveEvent.m_ScriptFileName, AssetFileType.Text, AssetFileStrageType.Resources, LoadPriority.Default);
            }
            // The load is polled once per frame. A failed load also ends, so the error is checked
            // after it; the event is freed so the next queued one can start.
            while (!work.IsLoadEnd())
            {
                yield return null;
            }
            if (work.IsLoadError())
            {
                Debug.LogError("スクリプトファイルが見つかりません : " + work.FileName);
                DestroyActiveEvent();
                yield break;
            }
            scriptFile = work.Text;
        }

		// The dispatch table is built only once; later calls return early.
		SetCommand();

        // The script must be a top-level JSON array; the as-cast gives null for anything else.
        m_ActiveEvent.m_ScriptCommand = MiniJSON.Json.Deserialize(scriptFile) as IList;
		// The count is read once. Commands cannot add to the script while it runs.
		int maxCommandNum = m_ActiveEvent.m_ScriptCommand.Count;
		int commandIndex = 0;
		// Each pass runs one command, then applies whatever pause it asked for: a timed wait, a
		// touch wait, a repeat or a one-frame yield. The index only advances after all of those,
		// so a command that sets m_RepeatCommand is run again next frame.
		while(commandIndex < maxCommandNum)
		{
			// The as-cast gives null for an entry that is not a JSON object.
			IDictionary commandData = m_ActiveEvent.m_ScriptCommand[commandIndex] as IDictionary;

			// Every entry must be an object holding a string "Command". Names not in the table are
			// logged and skipped rather than stopping the scene.
			string command = (string)commandData["Command"];

			CommandFunc func = null;
			if (!m_CommandList.TryGetValue(command, out func))
			{
				Debug.LogError("Command Not Found : " + command);
				++commandIndex;
				continue;
			}

			// Handlers run to completion within this frame. They can pause the scene only through
			// the Work's flags, which the checks below apply in a fixed order: timed wait, touch
			// wait, repeat, then next-frame yield.
			func(commandData);

			//============================================================
			// コマンド間処理後に外部から必要な場合だけ止める
			//============================================================

			if (0 < m_ActiveEvent.m_WaitTime)
			{
				// Live scenes wait in scaled time, so Time.timeScale affects them. Every other
				// type waits in unscaled time, so a SetTimeScale command cannot stretch or freeze
				// their waits.
				if (m_ActiveEvent.m_EventType == EventType.Live)
				{
					m_ActiveEvent.m_WaitCoroutine = EventManagerWaitForSeconds(m_ActiveEvent.m_WaitTime);
				}
				else
				{
					m_ActiveEvent.m_WaitCoroutine = WaitForSecondsUnscaleTime.Wait(m_ActiveEvent.m_WaitTime);
				}
				// The wait coroutine is stored before it starts so that ManualUpdate can stop it
				// if the player skips mid-wait.
				yield return StartCoroutine(m_ActiveEvent.m_WaitCoroutine);
				// Cleared after the wait so the next command starts with no pending delay;
				// commands only ever set it, never add to it.
				m_ActiveEvent.m_WaitTime = 0;
			}
			if (m_ActiveEvent.m_TouchWaitFlag)
			{
				// The prompt stays visible until OnClick_TouchWait clears the flag. The loop
				// re-checks the flag once per frame.
				m_TouchObject.SetActive(true);
				while (m_ActiveEvent.m_TouchWaitFlag)
				{
					yield return null;
				}
				m_TouchObject.SetActive(false);
			}
			if (m_ActiveEvent.m_RepeatCommand)
			{
				// The decrement cancels the ++commandIndex below, so the same command runs again
				// after a one-frame yield. The load-wait and result-wait commands poll this way
				// until their condition holds.
				--commandIndex;
				m_ActiveEvent.m_RepeatCommand = false;
				yield return null;
			}
			// Set by NextUpdate. It adds exactly one frame between this command and the next.
			if (m_ActiveEvent.m_NextUpdateFlag)
			{
				m_ActiveEvent.m_NextUpdateFlag = false;
				yield return null;
			}

			// Commands that neither wait nor repeat advance in the same frame. A run of such
			// commands therefore executes within a single frame.
			++commandIndex;
		}

		// Reached only when every command has run. Skips and load failures free the Work
		// elsewhere.
		DestroyActiveEvent();
	}

    /// <summary>
    /// Counts scaled frame time down to zero, so the wait can run past the delay by up to one
    /// frame. If Time.timeScale is 0, it never ends.
    /// </summary>
    private IEnumerator EventManagerWaitForSeconds(float delay)
    {
        while (delay > 0)
        {
            delay -= Time.deltaTime;
            yield return null;
        }
        delay = 0f;
    }

	/// <summary>
	/// True only when nothing is playing and nothing is queued.
	/// </summary>
	public bool IsEmpty()
	{
		if (m_ActiveEvent.ActiveFlag)
		{
			return false;
		}
		if (0 < m_StackEvent.Count)
		{
			return false;
		}
		return true;
	}

	#region Command
	/// <summary>
	/// The table is filled once and shared by all events. Adding a key twice would throw, which is
	/// why the early return on a non-empty table matters.
	/// </summary>
	void SetCommand()
	{
		if (0 < m_CommandList.Count)
		{
			return;
		}

		// Keys are compared exactly and case-sensitively with each entry's Command string, so
		// scripts must use these spellings as written.
		m_CommandList.Add("SetPosition", Command_SetPosition);
        m_CommandList.Add("SetRoation", Command_SetRoation);
        m_CommandList.Add("SetScale", Command_SetScale);
        m_CommandList.Add("PlayEffect", Command_PlayEffect);
        m_CommandList.Add("AddMove", Command_AddMove);
		m_CommandList.Add("ChangeAnime", Command_ChangeAnime);
		m_CommandList.Add("SetAnimeBoolFlag", Command_SetAnimeBoolFlag);
		m_CommandList.Add("SetLayerWeight", Command_SetLayerWeight);
		m_CommandList.Add("SetAnimeRootMotion", Command_SetAnimeRootMotion);
        m_CommandList.Add("SetAutoDestroyFlag", Command_SetAutoDestroyFlag);
        m_CommandList.Add("WaitEffect", Command_WaitEffect);
        m_CommandList.Add("PlaySE", Command_PlaySE);
        m_CommandList.Add("StopSE", Command_StopSE);
        m_CommandList.Add("FadeSE", Command_FadeSE);
        m_CommandList.Add("PlayBGM", Command_PlayBGM);
        m_CommandList.Add("FadeBGM", Command_FadeBGM);
        m_CommandList.Add("PlayVoice", Command_PlayVoice);
        m_CommandList.Add("StopVoice", Command_StopVoice);
        m_CommandList.Add("FadeVoice", Command_FadeVoice);
        m_CommandList.Add("SetWind", Command_SetWind);
        m_CommandList.Add("SetChainGravity", Command_SetChainGravity);
        m_CommandList.Add("SetParent", Command_SetParent);
        m_CommandList.Add("MoveTo", Command_MoveTo);
        m_CommandList.Add("SetActive", Command_SetActive);
        m_CommandList.Add("iTweenMoveTo", Command_iTweenMoveTo);
		m_CommandList.Add("iTweenRotateTo", Command_iTweenRotateTo);
        m_CommandList.Add("DetachAccessory", Command_DetachAccessory);
		m_CommandList.Add("LoadAnimatorController", Command_LoadAnimatorController);
		m_CommandList.Add("LoadWait_AnimatorController", Command_LoadWait_AnimatorController);
		m_CommandList.Add("LoadPrefab", Command_LoadPrefab);
        m_CommandList.Add("LoadCommonPrefab", Command_LoadCommonPrefab);
        m_CommandList.Add("LoadWait_Prefab", Command_LoadWait_Prefab);
        m_CommandList.Add("LoadAuditionCostume", Command_LoadAuditionCostume);
        m_CommandList.Add("LoadWait_AuditionCostume", Command_LoadWait_AuditionCostume);
        m_CommandList.Add("CreateMono", Command_CreateMono);
        m_CommandList.Add("CreateAuditionMono", Command_CreateAuditionMono);
        m_CommandList.Add("DestroyMono", Command_DestroyMono);
		m_CommandList.Add("CreateObject", Command_CreateObject);
        m_CommandList.Add("DestroyObject", Command_DestroyObject);
        m_CommandList.Add("CreateTextObject", Command_CreateTextObject);
		m_CommandList.Add("SetMainCamera", Command_SetMainCamera);
        m_CommandList.Add("CreateFakeMainCamera", Command_CreateFakeMainCamera);
        m_CommandList.Add("CreateCamera", Command_CreateCamera);
        m_CommandList.Add("DestroyCamera", Command_DestroyCamera);
        m_CommandList.Add("SwitchCamera", Command_SwitchCamera);
        m_CommandList.Add("SetEffectOnlyObjectFlag", Command_SetEffectOnlyObjectFlag);
        m_CommandList.Add("SetLookAtTarget", Command_SetLookAtTarget);
        m_CommandList.Add("ResetMainLight", Command_ResetMainLight);
        m_CommandList.Add("SetLightColor", Command_SetLightColor);
        m_CommandList.Add("LightColorTo", Command_LightColorTo);
        m_CommandList.Add("Wait", Command_Wait);
        m_CommandList.Add("TouchWait", Command_TouchWait);
        m_CommandList.Add("ChangeEventCameraMode", Command_ChangeEventCameraMode);
		m_CommandList.Add("SetSkipFlag", Command_SetSkipFlag);
        m_CommandList.Add("NextUpdate", Command_NextUpdate);
		m_CommandList.Add("SetTimeScale", Command_SetTimeScale);
        m_CommandList.Add("OpenResult", Command_OpenResult);
        m_CommandList.Add("WaitResult", Command_WaitResult);
        m_CommandList.Add("WaitResultConnection", Command_WaitResultConnection);
        m_CommandList.Add("CrossFadeAlpha", Command_CrossFadeAlpha);
        m_CommandList.Add("SystemCommand", Command_SystemCommand);
        // 未実装
        m_CommandList.Add(string.Empty, Command_);
	}

	/// <summary>
	/// Script parameters arrive as strings P1 and up, and are parsed with the invariant culture. P1
	/// is the object slot index, 0 to 63.
	/// </summary>
	void Command_SetPosition(IDictionary info)
    {
        int workIndex = int.Parse((string)info["P1"]);
        ObjectData objectData = m_ActiveEvent.m_ObjectWork[workIndex];
        if (objectData == null) { return; }
        if (objectData.m_Object == null) { return; }
        float x = float.Parse((string)info["P2"], CultureInfo.InvariantCulture);
        float y = float.Parse((string)info["P3"], CultureInfo.InvariantCulture);
        float z = float.Parse((string)info["P4"], CultureInfo.InvariantCulture);
        // The value is local, so it is relative to the current parent, which SetParent and
        // SwitchCamera can change. Empty slots are ignored.
        objectData.m_Object.transform.localPosition = new Vector3(x, y, z);
	}

    /// <summary>
    /// P2 to P4 are local Euler angles in degrees. An empty slot or a slot without an object is
    /// ignored.
    /// </summary>
    void Command_SetRoation(IDictionary info)
	{
        int workIndex = int.Parse((string)info["P1"]);
        ObjectData objectData = m_ActiveEvent.m_ObjectWork[workIndex];
        if (objectData == null) { return; }
        if (objectData.m_Object == null) { return; }
        float x = float.Parse((string)info["P2"], CultureInfo.InvariantCulture);
        float y = float.Parse((string)info["P3"], CultureInfo.InvariantCulture);
        float z = float.Parse((string)info["P4"], CultureInfo.InvariantCulture);
        objectData.m_Object.transform.localEulerAngles = new Vector3(x, y, z);
	}

    /// <summary>
    /// P2 to P4 are local scale factors. A camera parented to this slot by SwitchCamera later gets
    /// the inverse of these values.
    /// </summary>
    void Command_SetScale(IDictionary info)
	{
        int workIndex = int.Parse((string)info["P1"]);
        ObjectData objectData = m_ActiveEvent.m_ObjectWork[workIndex];
        if (objectData == null) { return; }
        if (objectData.m_Object == null) { return; }
        float x = float.Parse((string)info["P2"], CultureInfo.InvariantCulture);
        float y = float.Parse((string)info["P3"], CultureInfo.InvariantCulture);
        float z = float.Parse((string)info["P4"], CultureInfo.InvariantCulture);
        objectData.m_Object.transform.localScale = new Vector3(x, y, z);
	}

    /// <summary>
    /// P1 is the target slot, which must be empty. P2 is a loaded prefab slot. P3 is the position
    /// type, P4 the draw layer, P5 the delay in frames, and the optional P6 a shader switch.
    /// </summary>
    void Command_PlayEffect(IDictionary info)
    {
        EffectTimelineDataFormat.EffectData itemData = new EffectTimelineDataFormat.EffectData();

        int workIndex = int.Parse((string)info["P1"]);
        ObjectData objectData = m_ActiveEvent.m_ObjectWork[workIndex];
        // The slot must be free. A second PlayEffect on the same slot is ignored until WaitEffect,
        // DestroyObject or DestroyMono clears it.
        if (objectData != null)
        {
            Debug.Log("既にワークが使用されています" + workIndex);
            return;
        }

        // The new ObjectData is stored only when an effect is actually spawned, so any early
        // return leaves the slot empty.
        objectData = new ObjectData();

        int prefabIndex = int.Parse((string)info["P2"]);
        PrefabData prefabData = m_ActiveEvent.m_LoadPrefabList[prefabIndex];
        if (prefabData == null)
        {
            Debug.Log("参照先のワークが空です" + prefabIndex);
            return;
        }
        if (prefabData.m_Object == null)
        {
            Debug.Log("参照先のワークが読み込めていません" + prefabIndex);
            return;
        }

        int shaderIndex = 0;
        // Any non-zero P6 selects shader index -1; if P6 is missing or 0, index 0 is used.
        if (info["P6"] != null && int.Parse((string)info["P6"]) != 0)
        {
            shaderIndex = -1;
        }

        string posType = (string)info["P3"];
        string drawType = (string)info["P4"];
        int frame = int.Parse((string)info["P5"]);

        //============================================================
        // 座標タイプ変換
        //============================================================
        switch (posType)
        {
            case "画面中心":
                itemData.m_PosType = EffectTimelineDataFormat.PosType.ScreenCenter;
                break;
        }

        //============================================================
        // 描画タイプ変換
        //============================================================
        switch (drawType)
        {
            case "キャラの最前":
                itemData.m_DrawType = EffectTimelineDataFormat.DrawType.SystemFront;
                break;

            case "キャラの前":
                itemData.m_DrawType = EffectTimelineDataFormat.DrawType.Front;
                break;

            case "キャラ":
                itemData.m_DrawType = EffectTimelineDataFormat.DrawType.Chara;
                break;

            case "キャラの奥":
                itemData.m_DrawType = EffectTimelineDataFormat.DrawType.Back;
                break;

            case "キャラの最奥":
                itemData.m_DrawType = EffectTimelineDataFormat.DrawType.SystemBack;
                break;

        }

        // The delay is converted to seconds at 60 frames per second. For example, P5 "30" gives a
        // 0.5 s delay.
        itemData.m_DelayFrame += frame;
        itemData.m_Prefab = prefabData.m_Object;

        // Camera mode puts the effect under the chosen renderer child of the event camera, so
        // CreateCamera must have run earlier in the script.
        if (m_ActiveEvent.m_EventCameraMode)
        {
            Vector3 scriptPos = new Vector3(0f, 0f, 0f);

            //エフェクト再生
            float delayTime = itemData.m_DelayFrame / 60f;
            // This mode relies on CreateCamera having filled the renderer array, and on DrawType
            // values being 0 to 4 in the same order as its child names.
            GameObject parentDraw = GetSpriteStudioParent(itemData.m_DrawType);
            // Live effects advance with scaled time, and every other type with unscaled time,
            // matching how CoEvent waits for each type.
            SSEffect.UpdateMode mode = SSEffect.UpdateMode.UnscaledTime;
            if (m_ActiveEvent.m_EventType == EventType.Live)
            {
                mode = SSEffect.UpdateMode.Normal;
            }
            GameObject effectObject = (GameObject)Instantiate(itemData.m_Prefab);
            effectObject.transform.SetParent(parentDraw.transform, false);
            effectObject.transform.localPosition = scriptPos;
            effectObject.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw = parentDraw.GetComponent<Script_SpriteStudio_ManagerDraw>();
            SSEffect effect = effectObject.GetComponent<SSEffect>();
            effect.Play(shaderIndex, mode, delayTime);
            // Auto-destroy on the effect itself is turned off, so the slot keeps a valid object
            // until WaitEffect or Destroy removes it.
            effect.SetAutoDestroyFlag(false);
            effectObject.ChangeLayer(LayerMask.NameToLayer("EventOnlyObject"));

            objectData.m_Object = effectObject;

            // Marks the effect for WaitEffect, which removes it only once it has stopped playing.
            objectData.m_AutoDestroyFlag = true;

            m_ActiveEvent.m_ObjectWork[workIndex] = objectData;
        }
        else
        {
            //エフェクト再生
            float delayTime = itemData.m_DelayFrame / 60f;
            Vector3 drawTypeZ = new Vector3(0f, 0f, 0f);

            // The z offsets order the layers front to back. Chara and Back share -0.1.
            switch (itemData.m_DrawType)
            {
                case EffectTimelineDataFormat.DrawType.SystemFront:
                    drawTypeZ.z = -7.5f;
                    break;

                case EffectTimelineDataFormat.DrawType.Front:
                    drawTypeZ.z = -7.4f;
                    break;

                case EffectTimelineDataFormat.DrawType.Chara:
                    drawTypeZ.z = -0.1f;
                    break;

                case EffectTimelineDataFormat.DrawType.Back:
                    drawTypeZ.z = -0.1f;
                    break;

                case EffectTimelineDataFormat.DrawType.SystemBack:
                    drawTypeZ.z = 0f;
                    break;

            }
            // If no DungeonEffectManager exists, nothing is spawned and the slot stays empty, so
            // later commands on it do nothing.
            DungeonEffectManager DEffectManager = DungeonEffectManager.GetInstance();
            if (DEffectManager != null)
            {
                SSEffect.UpdateMode mode = SSEffect.UpdateMode.UnscaledTime;
                if (m_ActiveEvent.m_EventType == EventType.Live)
                {
                    mode = SSEffect.UpdateMode.Normal;
                }
                GameObject item = DEffectManager.Play2DEffect(itemData.m_Prefab, DungeonEffectManager.ZType.UIFront, drawTypeZ, mode, shaderIndex, delayTime);

                item.GetComponent<SSEffect>().SetAutoDestroyFlag(false);
                objectData.m_Object = item;

                objectData.m_AutoDestroyFlag = true;

                m_ActiveEvent.m_ObjectWork[workIndex] = objectData;
            }
            else
            {
                Debug.LogError("DungeonEffectManager が存在しない");
            }
        }
    }

    /// <summary>
    /// A relative move: the target is the current local position plus P2 to P4, reached over P5
    /// frames. For example, from (1,0,0) with offset (0,2,0) the target is (1,2,0). Unlike MoveTo,
    /// it needs an existing UnitMove and does nothing without one.
    /// </summary>
    void Command_AddMove(IDictionary info)
    {
        int workIndex = int.Parse((string)info["P1"]);
        ObjectData objectData = m_ActiveEvent.m_ObjectWork[workIndex];
        if (objectData == null) { return; }
        if (objectData.m_Object == null) { return; }
        UnitMove move = objectData.m_Object.GetComponent<UnitMove>();
        if (move == null) { return; }

        float px = float.Parse((string)info["P2"], CultureInfo.InvariantCulture);
        float py = float.Parse((string)info["P3"], CultureInfo.InvariantCulture);
        float pz = float.Parse((string)info["P4"], CultureInfo.InvariantCulture);

        int frame = int.Parse((string)info["P5"]);

        move.SetMove(objectData.m_Object.transform.localPosition + new Vector3(px, py, pz), frame);
	}

    /// <summary>
    /// P1 names a slot holding a model with PlayerEffectModelManager. P2 is a loaded animator slot
    /// that must already have finished through LoadWait_AnimatorController.
    /// </summary>
    void Command_ChangeAnime(IDictionary info)
    {
        int monochromeIndex = int.Parse((string)info["P1"]);
        ObjectData objectData = m_ActiveEvent.m_ObjectWork[monochromeIndex];
        if (objectData == null) { return; }
        if (objectData.m_Object == null) { return; }

        int animeIndex = int.Parse((string)info["P2"]);
        if (m_ActiveEvent.m_LoadAnimatorControllerList[animeIndex] == null
            || m_ActiveEvent.m_LoadAnimatorControllerList[animeIndex].m_Anime == null)
        {
            Debug.LogError(System.Reflection.MethodInfo.GetCurrentMethod().Name + " : AnimeFile Not Found");
            return;
        }

        // The slot object must carry PlayerEffectModelManager. CreateMono and CreateAuditionMono
        // build such objects from m_PlayerEffectModelPrefab.
        objectData.m_Object.GetComponent<PlayerEffectModelManager>().SetAnimatorController(
         m_ActiveEvent.m_LoadAnimatorControllerList[animeIndex].m_Anime
         );
	}

	/// <summary>
	/// P2 is the parameter name, and any non-zero P3 sets it to true. For example, "2" gives true
	/// and "0" gives false. Slots without PlayerEffectModelManager are ignored.
	/// </summary>
	void Command_SetAnimeBoolFlag(IDictionary info)
	{
		int monochromeIndex = int.Parse((string)info["P1"]);
		ObjectData objectData = m_ActiveEvent.m_ObjectWork[monochromeIndex];
		if (objectData == null) { return; }
		if (objectData.m_Object == null) { return; }
		PlayerEffectModelManager modelManager = objectData.m_Object.GetComponent<PlayerEffectModelManager>();
		if (modelManager == null) { return; }

		bool flag = false;
		if (int.Parse((string)info["P3"]) != 0)
		{
			flag = true;
		}

		modelManager.SetBool(((string)info["P2"]), flag);
	}

	/// <summary>
	/// P2 is the layer name and P3 the weight. The scene model is driven through
	/// PlayerModelManager, while slot models use PlayerEffectModelManager.
	/// </summary>
	void Command_SetLayerWeight(IDictionary info)
	{
		int workIndex = int.Parse((string)info["P1"]);
		string name = (string)info["P2"];
		float weight = float.Parse((string)info["P3"], CultureInfo.InvariantCulture);

        // -2 addresses the scene's own model, m_Monochrome, instead of a slot.
        if (workIndex == -2)
        {
            m_ActiveEvent.m_Monochrome.GetComponent<PlayerModelManager>().SetLayerWeight(name, weight);
        }
        else
        {
            ObjectData objectData = m_ActiveEvent.m_ObjectWork[workIndex];
            if (objectData == null) { return; }
            if (objectData.m_Object == null) { return; }
            PlayerEffectModelManager modelManager = objectData.m_Object.GetComponent<PlayerEffectModelManager>();
            if (modelManager == null) { return; }

            modelManager.SetLayerWeight(name, weight);
        }
	}

    void Command_SetAnimeRootMotion(IDictionary info)
	{
    }

    /// <summary>
    /// Decides whether WaitEffect will wait on and remove this slot. PlayEffect already sets it to
    /// true; any non-zero P2 keeps or restores that, and 0 releases the slot from WaitEffect.
    /// </summary>
    void Command_SetAutoDestroyFlag(IDictionary info)
    {
        int workIndex = int.Parse((string)info["P1"]);
        ObjectData objectData = m_ActiveEvent.m_ObjectWork[workIndex];
        if (objectData == null) { return; }
        if (objectData.m_Object == null) { return; }

        bool flag = false;
        if (int.Parse((string)info["P2"]) != 0)
        {
            flag = true;
        }

        objectData.m_AutoDestroyFlag = flag;
	}

    /// <summary>
    /// A negative P1 checks every slot in order. The first non-looping auto-destroy effect still
    /// playing makes the command repeat next frame. Finished effects found before it are destroyed
    /// and their slots freed.
    /// </summary>
    void Command_WaitEffect(IDictionary info)
    {
        int workIndex = int.Parse((string)info["P1"]);

        if (workIndex < 0)
        {
            for (int i = 0; i < m_ActiveEvent.m_ObjectWork.Length; ++i)
            {
                ObjectData objectData = m_ActiveEvent.m_ObjectWork[i];
                if (objectData == null) { continue; }
                if (objectData.m_Object == null) { continue; }
                if (!objectData.m_AutoDestroyFlag) { continue; }
                SSEffect effect = objectData.m_Object.GetComponent<SSEffect>();
                if (effect == null) { continue; }
                // Looping effects are skipped so they never block the script. They stay in their
                // slots until the event ends or they are destroyed explicitly.
                if (effect.IsLoop()) { continue; }

                if (effect.CheckPlay())
                {
                    m_ActiveEvent.m_RepeatCommand = true;
                    return;
                }
                else
                {
                    // Finished effects are removed as the scan passes them, so a repeated pass
                    // only meets effects that were still playing.
                    objectData.Destroy();
                    m_ActiveEvent.m_ObjectWork[i] = null;
                }
            }
        }
        else
        {
            ObjectData objectData = m_ActiveEvent.m_ObjectWork[workIndex];
            if (objectData == null) { return; }
            if (objectData.m_Object == null) { return; }
            if (!objectData.m_AutoDestroyFlag) { return; }
            SSEffect effect = objectData.m_Object.GetComponent<SSEffect>();
            if (effect == null) { return; }
            if (effect.IsLoop()) { return; }

            if (effect.CheckPlay())
            {
                m_ActiveEvent.m_RepeatCommand = true;
                return;
            }
            else
            {
                objectData.Destroy();
                m_ActiveEvent.m_ObjectWork[workIndex] = null;
            }
        }
    }

    /// <summary>
    /// P1 is the player index, P2 and P3 the path and asset. A missing P4 keeps volume 1.
    /// </summary>
    void Command_PlaySE(IDictionary info)
    {
        int playerIndex = int.Parse((string)info["P1"]);
        string path = (string)info["P2"];
        string asset = (string)info["P3"];
        float volume = 1f;
        if (info["P4"] != null)
        {
            volume = float.Parse((string)info["P4"], CultureInfo.InvariantCulture);
        }

        AudioManager.PlaySE(path, asset, playerIndex, volume, false);
    }

    /// <summary>
    /// Stops whatever the player given in P1 is playing.
    /// </summary>
    void Command_StopSE(IDictionary info)
    {
		int playerIndex = int.Parse((string)info["P1"]);
		AudioManager.StopSE(playerIndex);
	}

    /// <summary>
    /// P2 is the fade length, passed straight to AudioManager for the player in P1.
    /// </summary>
    void Command_FadeSE(IDictionary info)
    {
		int playerIndex = int.Parse((string)info["P1"]);
        float time = float.Parse((string)info["P2"], CultureInfo.InvariantCulture);
		AudioManager.FadeOutSE(playerIndex, time);
    }

    /// <summary>
    /// P1 and P2 are the path and asset of the track.
    /// </summary>
    void Command_PlayBGM(IDictionary info)
    {
        string path = (string)info["P1"];
        string asset = (string)info["P2"];
		AudioManager.PlayBGM(path, asset, false);
	}

    /// <summary>
    /// Fades out every BGM track over the time in P1.
    /// </summary>
    void Command_FadeBGM(IDictionary info)
    {
		float time = float.Parse((string)info["P1"], CultureInfo.InvariantCulture);
        AudioManager.FadeOutBGM_All(time);
    }

    /// <summary>
    /// Same parameters as PlaySE, but AudioManager takes the volume before the player index here.
    /// </summary>
    void Command_PlayVoice(IDictionary info)
    {
        int playerIndex = int.Parse((string)info["P1"]);
        string path = (string)info["P2"];
        string asset = (string)info["P3"];
        float volume = 1f;
        if (info["P4"] != null)
        {
            volume = float.Parse((string)info["P4"], CultureInfo.InvariantCulture);
        }

        AudioManager.PlayVoice(path, asset, volume, playerIndex);
    }

    void Command_StopVoice(IDictionary info)
    {
        int playerIndex = int.Parse((string)info["P1"]);
        AudioManager.StopVoice(playerIndex);
    }

    void Command_FadeVoice(IDictionary info)
    {
        int playerIndex = int.Parse((string)info["P1"]);
        float time = float.Parse((string)info["P2"], CultureInfo.InvariantCulture);
        AudioManager.FadeOutVoice(playerIndex, time);
    }

    /// <summary>
    /// P2 to P4 form the wind direction and P5 the power. Both are applied to every RandomWind on
    /// the slot object and its children.
    /// </summary>
    void Command_SetWind(IDictionary info)
    {
        int playerIndex = int.Parse((string)info["P1"]);

        float w1 = float.Parse((string)info["P2"], CultureInfo.InvariantCulture);
        float w2 = float.Parse((string)info["P3"], CultureInfo.InvariantCulture);
        float w3 = float.Parse((string)info["P4"], CultureInfo.InvariantCulture);
        float power = float.Parse((string)info["P5"], CultureInfo.InvariantCulture);

        // The slot must hold an object; there is no null check here.
        RandomWind[] scripts = m_ActiveEvent.m_ObjectWork[playerIndex].m_Object.GetComponentsInChildren<RandomWind>();
        for (int i = 0; i < scripts.Length; i++)
        {
            scripts[i].SetPower(power);
            scripts[i].SetDirection(new Vector3(w1, w2, w3));
        }
    }

    /// <summary>
    /// P3 is optional; a missing group name passes null to each chain manager.
    /// </summary>
    void Command_SetChainGravity(IDictionary info)
    {
        int playerIndex = int.Parse((string)info["P1"]);

        float gravity = float.Parse((string)info["P2"], CultureInfo.InvariantCulture);
        string groupName = null;
        if (info["P3"] != null)
        {
            groupName = (string)info["P3"];
        }

        ChainManager[] scripts = m_ActiveEvent.m_ObjectWork[playerIndex].m_Object.GetComponentsInChildren<ChainManager>();
        for (int i = 0; i < scripts.Length; i++)
        {
            // The loop stops at the first chain manager that accepts the group.
            if (scripts[i].SetGravity_Name(gravity, groupName))
            {
                break;
            }
        }
    }

    void Command_SetParent(IDictionary info)
    {
        int playerIndex = int.Parse((string)info["P1"]);
        int targetParentIndex = int.Parse((string)info["P2"]);
        // Only P3 "1" keeps the world transform while reparenting. Any other value keeps the local
        // values, so the object moves with its new parent.
        bool stayFlag = int.Parse((string)info["P3"]) == 1 ? true : false;

        Transform parent = null;
        // -1 detaches, -2 uses the scene model, -3 uses this manager, and any other value is a
        // slot index.
        switch (targetParentIndex)
        {
            default: parent = m_ActiveEvent.m_ObjectWork[targetParentIndex].m_Object.transform; break;
            case -1: break;
            case -2: parent = m_ActiveEvent.m_Monochrome.transform; break;
            case -3: parent = this.transform; break;
        }

        m_ActiveEvent.m_ObjectWork[playerIndex].m_Object.transform.SetParent(parent, stayFlag);
    }

    /// <summary>
    /// P2 to P4 are the target, P5 the length in frames, and the optional P6 the easing: 0 Normal,
    /// 1 EaseIn, 2 EaseOut, 3 EaseInOut. Other values keep Normal.
    /// </summary>
    void Command_MoveTo(IDictionary info)
    {
        int playerIndex = int.Parse((string)info["P1"]);
        ObjectData objectData = m_ActiveEvent.m_ObjectWork[playerIndex];
        if (objectData == null) { return; }
        if (objectData.m_Object == null) { return; }

        float x = float.Parse((string)info["P2"], CultureInfo.InvariantCulture);
        float y = float.Parse((string)info["P3"], CultureInfo.InvariantCulture);
        float z = float.Parse((string)info["P4"], CultureInfo.InvariantCulture);
        int frame = int.Parse((string)info["P5"]);

        UnitMove.MoveType movetype = UnitMove.MoveType.Normal;

        if (info["P6"] != null)
        {
            int movetypeIndex = int.Parse((string)info["P6"]);
            if (movetypeIndex == 0)
            {
                movetype = UnitMove.MoveType.Normal;
            }
            else if (movetypeIndex == 1)
            {
                movetype = UnitMove.MoveType.EaseIn;
            }
            else if (movetypeIndex == 2)
            {
                movetype = UnitMove.MoveType.EaseOut;
            }
            else if (movetypeIndex == 3)
            {
                movetype = UnitMove.MoveType.EaseInOut;
            }
        }


        UnitMove controlObject = objectData.m_Object.GetComponent<UnitMove>();
        if (controlObject == null)
        {
            // A UnitMove added here is told not to follow the time scale. A UnitMove that already
            // exists keeps its own setting.
            controlObject = objectData.m_Object.AddComponent<UnitMove>();
            controlObject.SetAffectedTimescale(false);
        }

        Vector3 targetPos = new Vector3(x, y, z);

        controlObject.SetMove(targetPos, frame, movetype);
    }

    /// <summary>
    /// Only P2 "1" activates. Any other value deactivates.
    /// </summary>
    void Command_SetActive(IDictionary info)
    {
        int targetIndex = int.Parse((string)info["P1"]);
        bool flag = false;
        if (int.Parse((string)info["P2"]) == 1)
        {
            flag = true;
        }

        // Index -5 addresses the main light passed to AddEvent instead of a slot.
        if (targetIndex == -5)
        {
            if (!m_ActiveEvent.m_MainLight)
            {
                Debug.Log("Command_LightActive メインライトが未設定です。");
                return;
            }
            m_ActiveEvent.m_MainLight.SetActive(flag);
        }
        else
        {
            GameObject targetObject = m_ActiveEvent.m_ObjectWork[targetIndex].m_Object;
            targetObject.SetActive(flag);
        }
    }

    /// <summary>
    /// Index -5 moves the main light; any other index moves a slot object. P5 must be a whole
    /// number, because it goes through int.Parse. For example, "2" gives a 2 s linear tween.
    /// </summary>
    void Command_iTweenMoveTo(IDictionary info)
    {
        int targetIndex = int.Parse((string)info["P1"]);
        GameObject targetObject = null;

        if (targetIndex == -5)
        {
            if (!m_ActiveEvent.m_MainLight)
            {
                Debug.Log("Command_LightActive メインライトが未設定です。");
                return;
            }
            targetObject = m_ActiveEvent.m_MainLight;
        }
        else
        {
            targetObject = m_ActiveEvent.m_ObjectWork[targetIndex].m_Object;
        }

        if (targetObject == null) { return; }

        float x = float.Parse((string)info["P2"], CultureInfo.InvariantCulture);
        float y = float.Parse((string)info["P3"], CultureInfo.InvariantCulture);
        float z = float.Parse((string)info["P4"], CultureInfo.InvariantCulture);
        // P5 is parsed as an integer and used directly as seconds for iTween, unlike the
        // frame-based timings elsewhere. The tween ignores the time scale.
        float t = int.Parse((string)info["P5"]);

        iTween.MoveTo(targetObject, iTween.Hash("position", new Vector3(x, y, z), "time", t, "easeType", iTween.EaseType.linear, "ignoretimescale", true));
    }

    /// <summary>
    /// Same targeting and timing rules as iTweenMoveTo, tweening to the Euler angles in P2 to P4.
    /// </summary>
    void Command_iTweenRotateTo(IDictionary info)
    {
        int targetIndex = int.Parse((string)info["P1"]);
        GameObject targetObject = null;

		if (targetIndex == -5)
		{
            if (!m_ActiveEvent.m_MainLight)
            {
                Debug.Log("Command_LightActive メインライトが未設定です。");
                return;
            }
			targetObject = m_ActiveEvent.m_MainLight;
		}
		else
		{
			targetObject = m_ActiveEvent.m_ObjectWork[targetIndex].m_Object;
		}

        if (targetObject == null) { return; }

        float x = float.Parse((string)info["P2"], CultureInfo.InvariantCulture);
        float y = float.Parse((string)info["P3"], CultureInfo.InvariantCulture);
        float z = float.Parse((string)info["P4"], CultureInfo.InvariantCulture);
        float t = int.Parse((string)info["P5"]);

        iTween.RotateTo(targetObject, iTween.Hash("rotation", new Vector3(x, y, z), "time", t, "easeType", iTween.EaseType.linear, "ignoretimescale", true));
    }

    /// <summary>
    /// Hides the equipped accessory on the slot model by finding its instantiated child. For
    /// example, an accessory file "acc01" is looked up as "prefab_accessory_acc01(Clone)". A
    /// missing child is ignored.
    /// </summary>
    void Command_DetachAccessory(IDictionary info)
    {
        int monochromeIndex = int.Parse((string)info["P1"]);
        int costumeIndex = int.Parse((string)info["P2"]);

        int itemCostumeIndex = UserData.GetInstance().Accessory.m_CostumeID;
        // -1 means no accessory is equipped. A costume index of -1 in the script matches any
        // costume.
        if (itemCostumeIndex != -1)
        {
            if (costumeIndex == itemCostumeIndex || costumeIndex == -1)
            {
                Transform item = m_ActiveEvent.m_ObjectWork[monochromeIndex].m_Object.transform.FindChild("prefab_accessory_" + UserData.GetInstance().Accessory.m_FileName + "(Clone)");
                if (item)
                {
                    item.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Starts the load only. Its controller cannot be used by CreateMono, CreateObject or
    /// ChangeAnime until LoadWait_AnimatorController has run for this slot. For example, in
    /// SkillEffect_Active with key "s01", P2 "anim" loads asset "anim" from bundle
    /// "skill/active/s01".
    /// </summary>
    void Command_LoadAnimatorController(IDictionary info)
    {
		string keyName = (string)info["P2"];
		// In VR mode inside the Live scene, the "_vr" variant of the controller is loaded instead.
		if (DebugManager.GetLiveVRMode() && Application.loadedLevelName == "Live")
		{
			keyName = ((string)info["P2"]) + "_vr";
		}
        int index = int.Parse((string)info["P1"]);
        string filePath = GetDataFilePath(m_ActiveEvent.m_EventType, m_ActiveEvent.m_KeyName, keyName);

		// Replacing the slot drops the previous AnimeData without unloading its file.
		m_ActiveEvent.m_LoadAnimatorControllerList[index] = new AnimeData();

		if (!m_UseLocalDataFlag)
		{
            filePath = System.IO.Path.GetFileName(filePath);
            string assetBundleName = GetAssetBundleName_DataFile(m_ActiveEvent.m_EventType, m_ActiveEvent.m_KeyName);
            m_ActiveEvent.m_LoadAnimatorControllerList[index].m_Work
                = FileManager.Load(assetBundleName, filePath, AssetFileType.AnimatorController, AssetFileStrageType.WWW, LoadPriority.Default);
        }
        else
        {
			m_ActiveEvent.m_LoadAnimatorControllerList[index].m_Work
				= FileManager.Load(filePath, AssetFileType.AnimatorController, AssetFileStrageType.Resources, LoadPriority.Default);
        }
    }

    /// <summary>
    /// Moves finished loads into their slots. A negative P1 waits for every pending slot and stops
    /// at the first unfinished one. After everything is done, a one-frame wait is added before the
    /// next command.
    /// </summary>
    void Command_LoadWait_AnimatorController(IDictionary info)
    {
        int index = int.Parse((string)info["P1"]);

        if (index < 0)
        {
            for (int i = 0; i < m_ActiveEvent.m_LoadAnimatorControllerList.Length; ++i)
            {
				if (m_ActiveEvent.m_LoadAnimatorControllerList[i] == null) { continue; }
				if (m_ActiveEvent.m_LoadAnimatorControllerList[i].m_Work == null) { continue; }
				if (m_ActiveEvent.m_LoadAnimatorControllerList[i].m_InitFlag) { continue; }

                // Slots already copied (m_InitFlag) are skipped, so each repeat pass only
                // re-checks loads that are still unfinished.
                if (!m_ActiveEvent.m_LoadAnimatorControllerList[i].m_Work.IsLoadEnd())
                {
                    m_ActiveEvent.m_RepeatCommand = true;
                    break;
                }
                else
                {
					m_ActiveEvent.m_LoadAnimatorControllerList[i].m_Anime 
						= m_ActiveEvent.m_LoadAnimatorControllerList[i].m_Work.AnimatorController;

					m_ActiveEvent.m_LoadAnimatorControllerList[i].m_InitFlag = true;
                }
            }
        }
        else
        {
			AnimeData animeData = m_ActiveEvent.m_LoadAnimatorControllerList[index];
			if (animeData == null) { return; }
			if (animeData.m_Work == null) { return; }
			if (animeData.m_InitFlag) { return; }

            if (!animeData.m_Work.IsLoadEnd())
            {
                m_ActiveEvent.m_RepeatCommand = true;
            }
            else
            {
				animeData.m_Anime = animeData.m_Work.AnimatorController;
				animeData.m_InitFlag = true;
            }
        }

        // m_RepeatCommand is false on entry, because CoEvent clears it before each rerun, so this
        // reads only what this call decided.
        if (!m_ActiveEvent.m_RepeatCommand)
        {
            // 1/60 s is about one frame at 60 fps.
            m_ActiveEvent.m_WaitTime = 1f / 60f;
        }
    }

	/// <summary>
	/// Same two steps as LoadAnimatorController: P1 is the prefab slot, and P2 is resolved inside
	/// the scene folder. Nothing can be spawned from the slot until LoadWait_Prefab copies the
	/// prefab in.
	/// </summary>
	void Command_LoadPrefab(IDictionary info)
	{
		int index = int.Parse((string)info["P1"]);
		string filePath = (string)info["P2"];
		filePath = GetDataFilePath(m_ActiveEvent.m_EventType, m_ActiveEvent.m_KeyName, filePath);

		if (!m_UseLocalDataFlag)
		{
            m_ActiveEvent.m_LoadPrefabList[index] = new PrefabData();
			filePath = System.IO.Path.GetFileName(filePath);
            string assetBundleName = GetAssetBundleName_DataFile(m_ActiveEvent.m_EventType, m_ActiveEvent.m_KeyName);
			m_ActiveEvent.m_LoadPrefabList[index].m_Work
				= FileManager.Load(assetBundleName, filePath, AssetFileType.Prefab, AssetFileStrageType.WWW, LoadPriority.Default);
		}
		else
		{
            m_ActiveEvent.m_LoadPrefabList[index] = new PrefabData();
            m_ActiveEvent.m_LoadPrefabList[index].m_Work
				= FileManager.Load(filePath, AssetFileType.Prefab, AssetFileStrageType.Resources, LoadPriority.Default);
		}
	}


    /// <summary>
    /// For example, in a Dungeon_Event with P2 "fx/common/hit", the bundle load uses bundle
    /// "fx/common" and asset "hit". In a skill effect with P2 "hit01", it uses bundle
    /// "skill/common" and asset "hit01", and a local load uses "skill/common/hit01".
    /// </summary>
    void Command_LoadCommonPrefab(IDictionary info)
    {
		int index = int.Parse((string)info["P1"]);
        string path = (string)info["P2"];
		path = GetDataCommonFilePath(m_ActiveEvent.m_EventType, path);

        if (!m_UseLocalDataFlag)
        {
            m_ActiveEvent.m_LoadPrefabList[index] = new PrefabData();
            string fileName = System.IO.Path.GetFileName(path);
            // The bundle name uses the raw P2, not the skill/common-prefixed path.
            string assetBundleName = GetAssetBundleName_CommonFile(m_ActiveEvent.m_EventType, (string)info["P2"]);
            m_ActiveEvent.m_LoadPrefabList[index].m_Work 
                = FileManager.Load(assetBundleName, fileName, AssetFileType.Prefab, AssetFileStrageType.WWW, LoadPriority.Default);
        }
        else
        {
			m_ActiveEvent.m_LoadPrefabList[index] = new PrefabData();
            m_ActiveEvent.m_LoadPrefabList[index].m_Work
				= FileManager.Load(path, AssetFileType.Prefab, AssetFileStrageType.Resources, LoadPriority.Default);
        }
    }

    /// <summary>
    /// Mirrors LoadWait_AnimatorController. It also logs a load that ended without a prefab and
    /// calls Debug.Break, which pauses play in the editor.
    /// </summary>
    void Command_LoadWait_Prefab(IDictionary info)
	{
        int index = int.Parse((string)info["P1"]);

        if (index < 0)
        {
            for (int i = 0; i < m_ActiveEvent.m_LoadPrefabList.Length; ++i)
            {
				if (m_ActiveEvent.m_LoadPrefabList[i] == null) { continue; }
				if (m_ActiveEvent.m_LoadPrefabList[i].m_Work == null) { continue; }
				if (m_ActiveEvent.m_LoadPrefabList[i].m_InitFlag) { continue; }

                if (!m_ActiveEvent.m_LoadPrefabList[i].m_Work.IsLoadEnd())
                {
                    m_ActiveEvent.m_RepeatCommand = true;
                    break;
                }
                else
                {
					m_ActiveEvent.m_LoadPrefabList[i].m_Object
						= m_ActiveEvent.m_LoadPrefabList[i].m_Work.Prefab;

                    // A load that ended with no prefab still counts as initialised, so later
                    // commands see a null m_Object and skip or log.
                    if (m_ActiveEvent.m_LoadPrefabList[i].m_Object == null)
                    {
						Debug.LogError("読み込み失敗 : " + m_ActiveEvent.m_LoadPrefabList[i].m_Work.FileName);
						Debug.Break();
                    }

					m_ActiveEvent.m_LoadPrefabList[i].m_InitFlag = true;
                }
            }
        }
        else
        {
			PrefabData prefabData = m_ActiveEvent.m_LoadPrefabList[index];
			if (prefabData == null) { return; }
			if (prefabData.m_Work == null) { return; }
			if (prefabData.m_InitFlag) { return; }

            if (!prefabData.m_Work.IsLoadEnd())
            {
                m_ActiveEvent.m_RepeatCommand = true;
            }
            else
            {
				prefabData.m_Object = prefabData.m_Work.Prefab;

				if (prefabData.m_Object == null)
				{
					Debug.LogError("読み込み失敗 : " + prefabData.m_Work.FileName);
					Debug.Break();
				}

				prefabData.m_InitFlag = true;
            }
        }

        if (!m_ActiveEvent.m_RepeatCommand)
        {
			m_ActiveEvent.m_WaitTime = 1f / 60f;
        }
	}

    /// <summary>
    /// Handles every filled audition entry at once and ignores P parameters. Entries that already
    /// have a holder are skipped, so running it twice does not build duplicates.
    /// </summary>
    void Command_LoadAuditionCostume(IDictionary info)
    {
        for (int i = 0; i < m_ActiveEvent.m_AuditionDataList.Length; ++i)
        {
            if (m_ActiveEvent.m_AuditionDataList[i] == null)
            {
                continue;
            }
            if (m_ActiveEvent.m_AuditionDataList[i].m_CostumeObject != null)
            {
                continue;
            }

            // The holder is scaled to zero so the costume model stays invisible while it only
            // serves as a source for the effect model.
            m_ActiveEvent.m_AuditionDataList[i].m_CostumeObject = new GameObject();
            m_ActiveEvent.m_AuditionDataList[i].m_CostumeObject.transform.localScale = new Vector3(0f, 0f, 0f);

            PlayerModelManager work = m_ActiveEvent.m_AuditionDataList[i].m_CostumeObject.AddComponent<PlayerModelManager>();
            work.Init(m_ActiveEvent.m_AuditionDataList[i].m_CostumeData);
        }
    }

    /// <summary>
    /// Repeats while any holder's PlayerModelManager still reports Loading, and stops scanning at
    /// the first one. When none is loading, it adds the same one-frame wait as the other LoadWait
    /// commands.
    /// </summary>
    void Command_LoadWait_AuditionCostume(IDictionary info)
    {
        for (int i = 0; i < m_ActiveEvent.m_AuditionDataList.Length; ++i)
        {
            if (m_ActiveEvent.m_AuditionDataList[i] == null)
            {
                continue;
            }
            // This assumes LoadAuditionCostume already ran for every filled entry; otherwise
            // m_CostumeObject is null.
            if (m_ActiveEvent.m_AuditionDataList[i].m_CostumeObject.GetComponent<PlayerModelManager>().Loading)
            {
                m_ActiveEvent.m_RepeatCommand = true;
                break;
            }
        }

        if (!m_ActiveEvent.m_RepeatCommand)
        {
            m_ActiveEvent.m_WaitTime = 1f / 60f;
        }
    }

    /// <summary>
    /// P1 is the target slot and P2 a loaded animator slot. The model is built from
    /// m_PlayerEffectModelPrefab and bound to the scene model's PlayerModelManager.
    /// </summary>
    void Command_CreateMono(IDictionary info)
	{
		int workIndex = int.Parse((string)info["P1"]);
		int index = int.Parse((string)info["P2"]);

		if (m_ActiveEvent.m_LoadAnimatorControllerList[index] == null
			|| m_ActiveEvent.m_LoadAnimatorControllerList[index].m_Anime == null)
		{
			Debug.LogError(System.Reflection.MethodInfo.GetCurrentMethod().Name + " : AnimeFile Not Found");
			return;
		}

		GameObject item = (GameObject)Instantiate(m_PlayerEffectModelPrefab);
		item.GetComponent<PlayerEffectModelManager>().Init(m_ActiveEvent.m_LoadAnimatorControllerList[index].m_Anime, m_ActiveEvent.m_Monochrome.GetComponent<PlayerModelManager>());

        m_ActiveEvent.m_ObjectWork[workIndex] = new ObjectData();
        m_ActiveEvent.m_ObjectWork[workIndex].m_Object = item;

        SkinnedMeshRenderer[] scripts = m_ActiveEvent.m_ObjectWork[workIndex].m_Object.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < scripts.Length; i++)
        {
            // Skinned meshes keep updating while out of view, so camera moves do not freeze parts
            // of the model.
            scripts[i].updateWhenOffscreen = true;
        }

        ChainManager[] scripts2 = m_ActiveEvent.m_ObjectWork[workIndex].m_Object.GetComponentsInChildren<ChainManager>();
        for (int i = 0; i < scripts2.Length; i++)
        {
            // Newly spawned models start with a fixed chain gravity of -0.01, regardless of the
            // gravity passed to AddEvent.
            scripts2[i].SetGravity(-0.01f);
        }

		PlayerEffectModelManager modelManager = item.GetComponent<PlayerEffectModelManager>();
		if (modelManager != null)
		{
			// Root motion is turned off through the manager when present, otherwise on every
			// Animator directly, so animations do not move the object away from where the script
			// puts it.
			modelManager.SetRootMotionFlag(false);
		}
		else
        {
			Animator[] animators = item.GetComponentsInChildren<Animator>();
			foreach (Animator animator in animators)
			{
				animator.applyRootMotion = false;
			}
		}

		if (m_ActiveEvent.m_EventType == EventType.Live)
		{
			// Normal update mode follows Time.timeScale, matching the scaled waits and effects
			// that Live scenes use.
			item.GetComponent<PlayerEffectModelManager>().SetAnimatorUpdateMode(AnimatorUpdateMode.Normal);
		}

        // The flag is set only when the model was actually created; every failed check above
        // returns first.
        m_ActiveEvent.IsCreatedMono = true;
    }

    /// <summary>
    /// P1 is the target slot, P2 the audition entry, and P3 a loaded animator slot. The entry must
    /// already have a holder from LoadAuditionCostume. Unlike CreateMono, this sets no chain
    /// gravity or root motion and leaves IsCreatedMono unchanged.
    /// </summary>
    void Command_CreateAuditionMono(IDictionary info)
    {
        int workIndex = int.Parse((string)info["P1"]);
        int costumeDataIndex = int.Parse((string)info["P2"]);
        int index = int.Parse((string)info["P3"]);

        if (m_ActiveEvent.m_AuditionDataList[costumeDataIndex] == null)
        {
            return;
        }

        if (m_ActiveEvent.m_LoadAnimatorControllerList[index] == null
            || m_ActiveEvent.m_LoadAnimatorControllerList[index].m_Anime == null)
        {
            Debug.LogError(System.Reflection.MethodInfo.GetCurrentMethod().Name + " : AnimeFile Not Found");
            return;
        }

        GameObject item = (GameObject)Instantiate(m_PlayerEffectModelPrefab);
        item.GetComponent<PlayerEffectModelManager>().Init(m_ActiveEvent.m_LoadAnimatorControllerList[index].m_Anime, m_ActiveEvent.m_AuditionDataList[costumeDataIndex].m_CostumeObject.GetComponent<PlayerModelManager>());

        m_ActiveEvent.m_ObjectWork[workIndex] = new ObjectData();
        m_ActiveEvent.m_ObjectWork[workIndex].m_Object = item;

        SkinnedMeshRenderer[] scripts = m_ActiveEvent.m_ObjectWork[workIndex].m_Object.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < scripts.Length; i++)
        {
            scripts[i].updateWhenOffscreen = true;
        }
    }

    /// <summary>
    /// An empty slot is a no-op. For a borrowed object, such as the registered main camera, the
    /// slot is only cleared.
    /// </summary>
    void Command_DestroyMono(IDictionary info)
    {
        int index = int.Parse((string)info["P1"]);
        ObjectData objectData = m_ActiveEvent.m_ObjectWork[index];
        if (objectData != null)
        {
            objectData.Destroy();
            m_ActiveEvent.m_ObjectWork[index] = null;
        }
    }

    /// <summary>
    /// P1 is the target slot, P2 a loaded prefab slot, and P3 a loaded animator slot or a negative
    /// value for none. When an animator is used, the prefab root must carry an Animator, which is
    /// set to always animate and to run on unscaled time.
    /// </summary>
    void Command_CreateObject(IDictionary info)
    {
        int workIndex = int.Parse((string)info["P1"]);

        int prefabIndex = int.Parse((string)info["P2"]);
        if (m_ActiveEvent.m_LoadPrefabList[prefabIndex] == null
            || m_ActiveEvent.m_LoadPrefabList[prefabIndex].m_Object == null)
        {
            Debug.LogError(System.Reflection.MethodInfo.GetCurrentMethod().Name + " : PrefabFile Not Found : index = " + prefabIndex);
            return;
        }

		int animeIndex = int.Parse((string)info["P3"]);
		// A negative P3 creates the object without assigning an animator.
		bool animeControllerFlag = (0 <= animeIndex);
		if (animeControllerFlag)
		{
            if (m_ActiveEvent.m_LoadAnimatorControllerList[animeIndex] == null
                || m_ActiveEvent.m_LoadAnimatorControllerList[animeIndex].m_Anime == null)
            {
                Debug.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name + " : AnimeFile Not Found : index = " + animeIndex);
                return;
            }
		}

        GameObject item = (GameObject)Instantiate(m_ActiveEvent.m_LoadPrefabList[prefabIndex].m_Object);
        if (animeControllerFlag)
        {
			item.GetComponent<Animator>().runtimeAnimatorController
				= m_ActiveEvent.m_LoadAnimatorControllerList[animeIndex].m_Anime;

            item.GetComponent<Animator>().cullingMode = AnimatorCullingMode.AlwaysAnimate;
		}

        if (animeControllerFlag)
        {
            item.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
        }

        m_ActiveEvent.m_ObjectWork[workIndex] = new ObjectData();
        m_ActiveEvent.m_ObjectWork[workIndex].m_Object = item;

		PlayerEffectModelManager modelManager = item.GetComponent<PlayerEffectModelManager>();
        if (modelManager != null)
        {
            modelManager.SetRootMotionFlag(false);
        }
        else if (animeControllerFlag)
        {
            Animator[] animators = item.GetComponentsInChildren<Animator>();
            foreach (Animator animator in animators)
            {
                animator.applyRootMotion = false;
            }
        }
    }

    /// <summary>
    /// Same behaviour as DestroyMono; the two names share one rule for freeing a slot.
    /// </summary>
    void Command_DestroyObject(IDictionary info)
    {
        int index = int.Parse((string)info["P1"]);
		ObjectData objectData = m_ActiveEvent.m_ObjectWork[index];
		if (objectData != null)
		{
            objectData.Destroy();
			m_ActiveEvent.m_ObjectWork[index] = null;
        }
    }

    /// <summary>
    /// P2 is the text, P3 a font key, P4 the size, and P5 to P7 colour channels from 0 to 255. An
    /// unknown font returns before anything is created. The text object is parented under the event
    /// camera, so CreateCamera must have run first.
    /// </summary>
    void Command_CreateTextObject(IDictionary info)
    {
        int workIndex = int.Parse((string)info["P1"]);
        string text = (string)info["P2"];

        Font font = GetFont((string)info["P3"]);
        if (font == null) { return; }
        int size = int.Parse((string)info["P4"]);
        int r = int.Parse((string)info["P5"]);
        int g = int.Parse((string)info["P6"]);
        int b = int.Parse((string)info["P7"]);

		GameObject item = (GameObject)Instantiate(m_EventTextPrefab);

        TextMesh mesh = item.GetComponent<TextMesh>();
        if (mesh == null) { return; }

        // This assumes slot 0 of the audition list is filled and a camera exists; both are read
        // without checks.
        string managerName = m_ActiveEvent.m_AuditionDataList[0].m_ManagerName;
        text = text.Replace("<AuditionManagerName>", managerName);
        mesh.text = text;
        mesh.font = font;
        mesh.fontSize = size;
		// The colour channels come as 0 to 255. For example, 128 becomes about 0.502.
		mesh.color = new Color((float)r / 255f, (float)g / 255f, (float)b / 255f);

        item.GetComponent<EventSpriteStudioRenderer>().Init(m_ActiveEvent.m_EventOnlyCamera.GetComponent<Camera>());
        item.transform.SetParent(m_ActiveEvent.m_EventOnlyCamera.transform, false);

        m_ActiveEvent.m_ObjectWork[workIndex] = new ObjectData();
        m_ActiveEvent.m_ObjectWork[workIndex].m_Object = item;
    }

    /// <summary>
    /// Registers the scene camera in a slot, so slot-based commands such as SetPosition,
    /// SetLookAtTarget and SwitchCamera can address it.
    /// </summary>
    void Command_SetMainCamera(IDictionary info)
    {
       int workIndex = int.Parse((string)info["P1"]);
        m_ActiveEvent.m_ObjectWork[workIndex] = new ObjectData();
        m_ActiveEvent.m_ObjectWork[workIndex].m_Object = m_ActiveEvent.m_MainCamera.gameObject;
        // The flag makes ObjectData.Destroy leave the scene's real camera alive when the event
        // ends.
        m_ActiveEvent.m_ObjectWork[workIndex].m_DungeonDataFlag = true;
	}

    /// <summary>
    /// The copy is an ordinary slot object, so it is destroyed with the event like any spawned
    /// object.
    /// </summary>
    void Command_CreateFakeMainCamera(IDictionary info)
    {
        int workIndex = int.Parse((string)info["P1"]);
        GameObject item = (GameObject)Instantiate(m_ActiveEvent.m_MainCamera.gameObject);
        m_ActiveEvent.m_ObjectWork[workIndex] = new ObjectData();
        m_ActiveEvent.m_ObjectWork[workIndex].m_Object = item;
        // The real camera is disabled and the copy takes over. Nothing in this class re-enables
        // it.
        m_ActiveEvent.m_MainCamera.enabled = false;
    }

    /// <summary>
    /// One event camera per Work; a second call logs and keeps the first. In VR mode the VR prefab
    /// is used when one is assigned; otherwise the normal prefab is used. The five named renderer
    /// children are then cached in DrawType order for PlayEffect.
    /// </summary>
    void Command_CreateCamera(IDictionary info)
	{
        if (m_ActiveEvent.m_EventOnlyCamera != null)
        {
            Debug.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name + " : 既にカメラが存在しています");
            return;
        }


		if(!DebugManager.GetLiveVRMode())
		{
			m_ActiveEvent.m_EventOnlyCamera = (GameObject)Instantiate(m_EventCameraPrefab);
		}
		else if (m_EventVRCameraPrefab != null)
		{
			m_ActiveEvent.m_EventOnlyCamera = (GameObject)Instantiate(m_EventVRCameraPrefab);
		}
		else
		{
			m_ActiveEvent.m_EventOnlyCamera = (GameObject)Instantiate(m_EventCameraPrefab);
		}
		Camera orgCamera = m_ActiveEvent.m_EventOnlyCamera.GetComponent<Camera>();

        string[] renderName =
			{ 
				"SpriteStudioRenderer_SystemFront"
				, "SpriteStudioRenderer_Front"
				, "SpriteStudioRenderer_Chara"
				, "SpriteStudioRenderer_Back"
				, "SpriteStudioRenderer_SystemBack"
			};
        for (int i = 0, max = renderName.Length; i < max; ++i)
        {
            m_ActiveEvent.m_EventSpriteStudioRenderer[i]
                = m_ActiveEvent.m_EventOnlyCamera.transform.FindChild(renderName[i]).GetComponent<EventSpriteStudioRenderer>();
            m_ActiveEvent.m_EventSpriteStudioRenderer[i].Init(orgCamera);
        }
	}

    /// <summary>
    /// Clears the cached renderers and destroys the camera. A later CreateCamera in the same script
    /// can build a fresh one.
    /// </summary>
    void Command_DestroyCamera(IDictionary info)
    {
		if (m_ActiveEvent.m_EventOnlyCamera == null) { return; }

        for (int i = 0, max = m_ActiveEvent.m_EventSpriteStudioRenderer.Length; i < max; ++i)
		{
            m_ActiveEvent.m_EventSpriteStudioRenderer[i] = null;
        }

		Destroy(m_ActiveEvent.m_EventOnlyCamera);
		m_ActiveEvent.m_EventOnlyCamera = null;
    }

    /// <summary>
    /// A P1 of 0 or more parents the event camera to that slot, keeping its local values. A
    /// negative P1 detaches it, resets its scale to 1, and restores the main light through
    /// ResetMainLight.
    /// </summary>
    void Command_SwitchCamera(IDictionary info)
    {
        if (m_ActiveEvent.m_EventOnlyCamera == null)
        {
            Debug.LogError(System.Reflection.MethodInfo.GetCurrentMethod().Name + " : 専用カメラが存在しません");
            return;
        }

        int targetIndex = int.Parse((string)info["P1"]);

        if (0 <= targetIndex)
        {
            ObjectData objectData = m_ActiveEvent.m_ObjectWork[targetIndex];
            if (objectData == null) { return; }
            if (objectData.m_Object == null) { return; }

            m_ActiveEvent.m_EventOnlyCamera.transform.SetParent(objectData.m_Object.transform, false);
            // Inverting the parent's scale keeps the camera at unit world scale. For example, a
            // parent scale of 2 gives the camera 0.5. A zero axis on the parent divides by zero.
            m_ActiveEvent.m_EventOnlyCamera.transform.localScale = new Vector3(  //ヒットエフェクトなどの親に応じて拡大率が変わってしまうので手動で元に戻した数値を格納。
                1 / objectData.m_Object.transform.localScale.x
                , 1 / objectData.m_Object.transform.localScale.y
                , 1 / objectData.m_Object.transform.localScale.z
                );

            if (m_ActiveEvent.m_MainLight)
            {
                // localEulerAngles yields 0 to 360. For example, a camera yaw of 30 gives a light
                // yaw of 250, and a yaw of 330 gives -50, the same heading as 310.
                float id = -m_ActiveEvent.m_EventOnlyCamera.transform.localEulerAngles.y;
                Vector3 oriLightRot = m_ActiveEvent.m_MainLight.transform.localEulerAngles;
                // The light yaw follows the camera: 280 is the reset yaw, offset by the camera's
                // negated local yaw.
                oriLightRot.y = 280 + id;
                m_ActiveEvent.m_MainLight.transform.localEulerAngles = oriLightRot;
            }
            
        }
        else
        {
            m_ActiveEvent.m_EventOnlyCamera.transform.SetParent(null, false);
            m_ActiveEvent.m_EventOnlyCamera.transform.localScale = new Vector3(1, 1, 1);
            ResetMainLight();
        }
    }

    /// <summary>
    /// Only P2 "1" moves the object to the EventOnlyObject layer. Any other value moves it to
    /// GuiMain.
    /// </summary>
    void Command_SetEffectOnlyObjectFlag(IDictionary info)
    {
        int workIndex = int.Parse((string)info["P1"]);
        ObjectData objectData = m_ActiveEvent.m_ObjectWork[workIndex];
        if (objectData == null) { return; }
        if (objectData.m_Object == null) { return; }

        bool flag = false;
        if (int.Parse((string)info["P2"]) == 1)
        {
            flag = true;
        }
        if (flag)
        {
            objectData.m_Object.ChangeLayer(LayerMask.NameToLayer("EventOnlyObject"));
        }
        else
        {
            objectData.m_Object.ChangeLayer(LayerMask.NameToLayer("GuiMain"));
        }
	}

    /// <summary>
    /// P1 is the slot that gets an EventCamera, added and initialised on first use. P2 is the
    /// target: -1 passes null, -2 the scene model, and other values a slot object.
    /// </summary>
    void Command_SetLookAtTarget(IDictionary info)
    {
		int workIndex = int.Parse((string)info["P1"]);
		ObjectData objectData = m_ActiveEvent.m_ObjectWork[workIndex];
		if (objectData == null) { return; }
		if (objectData.m_Object == null) { return; }

        int targetIndex = int.Parse((string)info["P2"]);

		GameObject targetObj = null;
		switch(targetIndex)
        {
			default: targetObj = m_ActiveEvent.m_ObjectWork[targetIndex].m_Object; break;
			case -1: break;
            case -2: targetObj = m_ActiveEvent.m_Monochrome; break;
		}

        EventCamera eventCamera = objectData.m_Object.GetComponent<EventCamera>();
        if (eventCamera == null)
        {
            eventCamera = objectData.m_Object.AddComponent<EventCamera>();
            eventCamera.Init();
        }

        eventCamera.SetLookAtTarget(targetObj);
    }

    /// <summary>
    /// Script access to ResetMainLight. The same reset runs when SwitchCamera or SystemSwitchCamera
    /// detaches the camera.
    /// </summary>
    void Command_ResetMainLight(IDictionary info)
    {
        ResetMainLight();
    }

    /// <summary>
    /// Stops any light tweens, then restores the default transform and colour that SwitchCamera and
    /// the light commands assume as the base.
    /// </summary>
    void ResetMainLight()
    {
        if (!m_ActiveEvent.m_MainLight)
        {
            Debug.Log("Command_LightActive メインライトが未設定です。");
            return;
        }
        iTween[] itweens = m_ActiveEvent.m_MainLight.GetComponents<iTween>();
        for (int i = 0; i < itweens.Length; i++)
        {
            Destroy(itweens[i]);
        }
        m_ActiveEvent.m_MainLight.SetActive(true);
        // Position is set in world space, while rotation and scale are local.
        m_ActiveEvent.m_MainLight.transform.position = new Vector3(0, 3, 0);
        m_ActiveEvent.m_MainLight.transform.localEulerAngles = new Vector3(50, 280, 0);
        m_ActiveEvent.m_MainLight.transform.localScale = new Vector3(1, 1, 1);
        Light light = m_ActiveEvent.m_MainLight.GetComponent<Light>();
        light.type = LightType.Directional;
        light.color = new Color(1, 1, 1, 1);
        light.intensity = 1;
        light.bounceIntensity = 1;
    }

    /// <summary>
    /// P2 to P4 are colour channels from 0 to 1, unlike the 0 to 255 integers of CreateTextObject.
    /// Index -5 targets the main light. A slot object without a Light is ignored.
    /// </summary>
    void Command_SetLightColor(IDictionary info)
    {
        int targetIndex = int.Parse((string)info["P1"]);
        float r = float.Parse((string)info["P2"], CultureInfo.InvariantCulture);
        float g = float.Parse((string)info["P3"], CultureInfo.InvariantCulture);
        float b = float.Parse((string)info["P4"], CultureInfo.InvariantCulture);

        Light light = null;
        if (targetIndex == -5)
        {
            if (!m_ActiveEvent.m_MainLight)
            {
                Debug.Log("Command_LightActive メインライトが未設定です。");
                return;
            }
            light = m_ActiveEvent.m_MainLight.GetComponent<Light>();
        }
        else
        {
            GameObject targetObject = m_ActiveEvent.m_ObjectWork[targetIndex].m_Object;
            light = targetObject.GetComponent<Light>();
        }
        
        if (light)
        {
            light.color = new Color(r, g, b);
        }
    }

    /// <summary>
    /// Same targeting as SetLightColor. The colour is tweened linearly over P5 whole seconds,
    /// ignoring the time scale.
    /// </summary>
    void Command_LightColorTo(IDictionary info)
    {
        int targetIndex = int.Parse((string)info["P1"]);
        GameObject targetObject = null;

        if (targetIndex == -5)
        {
            if (!m_ActiveEvent.m_MainLight)
            {
                Debug.Log("Command_LightActive メインライトが未設定です。");
                return;
            }
            targetObject = m_ActiveEvent.m_MainLight;
        }
        else
        {
            targetObject = m_ActiveEvent.m_ObjectWork[targetIndex].m_Object;
        }

        if (targetObject == null) { return; }
        Light light = targetObject.GetComponent<Light>();
        if (light == null) { return; }

        float r = float.Parse((string)info["P2"], CultureInfo.InvariantCulture);
        float g = float.Parse((string)info["P3"], CultureInfo.InvariantCulture);
        float b = float.Parse((string)info["P4"], CultureInfo.InvariantCulture);
        float t = int.Parse((string)info["P5"]);

        iTween.ColorTo(light.gameObject, iTween.Hash("color", new Color(r, g, b), "time", t, "easeType", iTween.EaseType.linear, "ignoretimescale", true));
    }

    void Command_Wait(IDictionary info)
    {
        // P1 is in frames. For example, 90 becomes a 1.5 s wait in CoEvent.
        m_ActiveEvent.m_WaitTime = int.Parse((string)info["P1"]) / 60f;
    }

    /// <summary>
    /// CoEvent shows the touch prompt after this command and holds the script until
    /// OnClick_TouchWait.
    /// </summary>
    void Command_TouchWait(IDictionary info)
	{
        m_ActiveEvent.m_TouchWaitFlag = true;
	}

    /// <summary>
    /// Only P1 "1" turns the mode on. It affects only PlayEffect commands that run after it.
    /// </summary>
    void Command_ChangeEventCameraMode(IDictionary info)
    {
        bool flag = false;
        if (int.Parse((string)info["P1"]) == 1)
        {
            flag = true;
        }
        m_ActiveEvent.m_EventCameraMode = flag;
    }

    void Command_SetSkipFlag(IDictionary info)
    {
        bool flag = false;
        if (int.Parse((string)info["P1"]) == 1)
        {
            flag = true;
        }
		m_ActiveEvent.m_UseSkipFlag = flag;
        // The skip button is shown only while the script allows skipping.
        m_SkipObject.SetActive(m_ActiveEvent.m_UseSkipFlag);
    }

    /// <summary>
    /// CoEvent yields one frame after this command before moving on.
    /// </summary>
    void Command_NextUpdate(IDictionary info)
    {
        m_ActiveEvent.m_NextUpdateFlag = true;
    }

	void Command_SetTimeScale(IDictionary info)
	{
        float timeScale = float.Parse((string)info["P1"], CultureInfo.InvariantCulture);
        // This changes the global time scale, and nothing here restores it when the event ends or
        // is skipped.
        Time.timeScale = timeScale;
    }

    /// <summary>
    /// Does nothing outside a dungeon scene. Otherwise it starts the result screen and disables the
    /// main camera if one was given.
    /// </summary>
    void Command_OpenResult(IDictionary info)
    {
        DungeonSceneManger sceneManger = DungeonSceneManger.GetInstance();
        if (!sceneManger)
        {
            return;
        }
        // リザルト
        sceneManger.StartResult();

        if (m_ActiveEvent.m_MainCamera)
        {
            m_ActiveEvent.m_MainCamera.enabled = false;
        }
    }

    void Command_WaitResult(IDictionary info)
    {
        DungeonSceneManger sceneManger = DungeonSceneManger.GetInstance();
        if (!sceneManger)
        {
            return;
        }
        // The command repeats for as long as the result state is active.
        if (sceneManger.CheckStateResult())
        {
            m_ActiveEvent.m_RepeatCommand = true;
        }
    }

    /// <summary>
    /// Polls the dungeon result exchange each frame until it succeeds. Outside a dungeon scene it
    /// does nothing.
    /// </summary>
    void Command_WaitResultConnection(IDictionary info)
    {
        DungeonSceneManger sceneManger = DungeonSceneManger.GetInstance();
        if (!sceneManger)
        {
            return;
        }
        // While an error message is showing, nothing else is checked. Once it has been dismissed,
        // the connection code is read again on the next pass.
        if (sceneManger.m_ResultErrorMessage)
        {
            m_ActiveEvent.m_RepeatCommand = true;
            return;
        }
		// -1 means the result has no response yet, so the command keeps polling. A failed send
		// shows an error and then waits until it is dismissed.
		if (sceneManger.m_ResultConnectionCode == -1)
		{
			m_ActiveEvent.m_RepeatCommand = true;
		}
		else if (!sceneManger.CheckSendResult())
		{
			sceneManger.CreateResultErrorMessage();
            m_ActiveEvent.m_RepeatCommand = true;
        }
    }

    /// <summary>
    /// P1 is the target alpha and P2 the fade time. Live scenes call LiveSceneManger with false as
    /// the last argument, and other types call DungeonSceneManger with true.
    /// </summary>
    void Command_CrossFadeAlpha(IDictionary info)
    {
        if (m_ActiveEvent.m_EventType == EventType.Live)
        {
            LiveSceneManger sceneManger = LiveSceneManger.GetInstance();
            if (!sceneManger)
            {
                return;
            }

            float alpha = float.Parse((string)info["P1"], CultureInfo.InvariantCulture);
            float time = float.Parse((string)info["P2"], CultureInfo.InvariantCulture);

            sceneManger.CrossFadeAlpha(alpha, time, false);
        }
        else
        {
            DungeonSceneManger sceneManger = DungeonSceneManger.GetInstance();
            if (!sceneManger)
            {
                return;
            }

            float alpha = float.Parse((string)info["P1"], CultureInfo.InvariantCulture);
            float time = float.Parse((string)info["P2"], CultureInfo.InvariantCulture);

            sceneManger.CrossFadeAlpha(alpha, time, true);
        }
    }

    /// <summary>
    /// Only Live scenes forward P1 to LiveSceneManger. For every other type, the command only logs
    /// its name.
    /// </summary>
    void Command_SystemCommand(IDictionary info)
    {
        int command = int.Parse((string)info["P1"]);

        if (m_ActiveEvent.m_EventType == EventType.Live)
        {
            LiveSceneManger sceneManger = LiveSceneManger.GetInstance();
            if (!sceneManger)
            {
                return;
            }

            sceneManger.SystemCommand(command);
        }
        
        Debug.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name);
    }

    /// <summary>
    /// Handler for the empty command name; it only logs.
    /// </summary>
    void Command_(IDictionary info)
    {
        Debug.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name);
    }

	#endregion Command

    #region System

    /// <summary>
    /// Code-side version of the SwitchCamera command with the same parenting and inverse-scale
    /// rules. When attaching, it does not turn the main light to follow the camera.
    /// </summary>
    public void SystemSwitchCamera(int workIndex)
    {
        if (m_ActiveEvent.m_EventOnlyCamera == null)
        {
			Debug.LogError(System.Reflection.MethodInfo.GetCurrentMethod().Name + " : 専用カメラが存在しません");
            return;
        }

        if (0 <= workIndex)
        {
			ObjectData objectData = m_ActiveEvent.m_ObjectWork[workIndex];
			if (objectData == null) { return; }
			if (objectData.m_Object == null) { return; }

			m_ActiveEvent.m_EventOnlyCamera.transform.SetParent(objectData.m_Object.transform, false);
            m_ActiveEvent.m_EventOnlyCamera.transform.localScale = new Vector3(  //ヒットエフェクトなどの親に応じて拡大率が変わってしまうので手動で元に戻した数値を格納。
                1 / objectData.m_Object.transform.localScale.x
                , 1 / objectData.m_Object.transform.localScale.y
                , 1 / objectData.m_Object.transform.localScale.z
                );
        }
        else
        {
			m_ActiveEvent.m_EventOnlyCamera.transform.SetParent(null, false);
			m_ActiveEvent.m_EventOnlyCamera.transform.localScale = new Vector3(1, 1, 1);
			ResetMainLight();
        }
    }

	/// <summary>
	/// Returns the object in a slot of the active Work, or null if the slot is empty. The index
	/// must be 0 to 63.
	/// </summary>
	public GameObject GetEventGameObject(int workIndex)
	{
		ObjectData objectData = m_ActiveEvent.m_ObjectWork[workIndex];
		if (objectData == null) { return null; }
		if (objectData.m_Object == null) { return null; }

		return objectData.m_Object;
	}

    #endregion System

    #region BG

    /// <summary>
    /// Returns null outside event-camera mode. In that mode, the cast relies on DrawType lining up
    /// with the renderer array.
    /// </summary>
    GameObject GetSpriteStudioParent(EffectTimelineDataFormat.DrawType drawType)
    {
        if (!m_ActiveEvent.m_EventCameraMode)
        {
            return null;
        }

        int index = (int)drawType;
        return m_ActiveEvent.m_EventSpriteStudioRenderer[index].gameObject;
    }

    #endregion

    #region Instance
    /// <summary>
    /// Falls back to a scene search the first time; OnDestroy clears the cache so a stale reference
    /// is never returned.
    /// </summary>
    public static EventManager GetInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = GameObject.FindObjectOfType<EventManager>();
        }
        return m_Instance;
    }

    void OnDestroy()
    {
        m_Instance = null;
    }
    #endregion

    #region UnityEvent
    /// <summary>
    /// Releases CoEvent's touch-wait loop on its next frame. Calling it outside a touch wait only
    /// clears a flag that is already false.
    /// </summary>
    public void OnClick_TouchWait()
    {
        m_ActiveEvent.m_TouchWaitFlag = false;
    }

    /// <summary>
    /// Sets the flag whether or not the script enabled skipping.
    /// </summary>
    public void OnClick_TouchSkip()
    {
        // The skip itself happens on the next ManualUpdate; the button is hidden at once so it
        // cannot be pressed twice.
        m_ActiveEvent.m_SkipFlag = true;
        m_SkipObject.SetActive(false);
    }
    #endregion

    #region Font
    /// <summary>
    /// Linear search by exact key. The first match wins, and null is returned when there is none,
    /// which makes CreateTextObject return without creating anything.
    /// </summary>
    Font GetFont(string name)
    {
        for (int i = 0; i < m_FontList.Count; ++i)
        {
            if (m_FontList[i].m_KeyName == name)
            {
                return m_FontList[i].m_FontData;
            }
        }
        return null;
    }
    #endregion

}
