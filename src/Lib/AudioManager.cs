namespace Lib
{
    using UnityEngine;
    using UnityEngine.Audio;
    using System.Collections.Generic;

    /// <summary>
    /// Static sound API. Each sound is one AudioPlayer on a child object of this manager: BGM,
    /// SE and voice are kept in separate lists with the work index they were started with. Cue
    /// sheets come from cpk files bound to one CRI binder (BindFile, then AddCueSheet once
    /// IsBinding is false). Volumes are 0..1 levels kept in PlayerPrefs under the m_*VolumeKey
    /// keys; on the CRI path they are category volumes, on the Unity path they scale each player.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// One playing sound, the work index it was started with and its own volume. For SE and
        /// voice, index -1 is a free sound and an index of 0 or more names a slot whose next sound
        /// replaces the old one. BGM uses 0 for the current track and -1 for tracks fading out.
        /// </summary>
        class PlayerWork
        {
            public int m_Index;
            public float m_Volume;
            public AudioPlayer m_Player;
        }

        public static readonly string m_BGMVolumeKey = "BGMVolume";
        public static readonly string m_SEVolumeKey = "SEVolume";
        public static readonly string m_VoiceVolumeKey = "VoiceVolume";

        /// <summary>
        /// Level written on first start: 5 of the option screen's 10 steps.
        /// </summary>
        static readonly float DefaultVolume = 0.5f;

        [SerializeField] bool m_UseUnitySystem = false;
        [SerializeField] AudioMixerGroup m_BGMMixerGroup = null;
        [SerializeField] AudioMixerGroup m_SEMixerGroup = null;
        [SerializeField] AudioMixerGroup m_VoiceMixerGroup = null;

        [DisableAttribute] [SerializeField] float m_BGMVolume = 1.0f;
        [DisableAttribute] [SerializeField] float m_SEVolume = 1.0f;
        [DisableAttribute] [SerializeField] float m_VoiceVolume = 1.0f;

        List<PlayerWork> m_BGMList = new List<PlayerWork>();
        List<PlayerWork> m_SEList = new List<PlayerWork>();
        List<PlayerWork> m_VoiceList = new List<PlayerWork>();

        CriFsBinder m_Binder = null;
        Dictionary<string, uint> m_BindList = new Dictionary<string, uint>();
        Dictionary<string, CriFsBindRequest> m_BindRequestList = new Dictionary<string, CriFsBindRequest>();
        List<string> m_CueSheetList = new List<string>();

        static AudioManager m_Instance = null;

        static AudioManager GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType<AudioManager>();
                // Sounds are requested from every scene, so a manager is made when none exists.
                if (m_Instance == null)
                {
                    GameObject obj = new GameObject("AudioManager");
                    m_Instance = obj.AddComponent<AudioManager>();
                    DontDestroyOnLoad(obj);
                }
                m_Instance.Init();
            }
            return m_Instance;
        }

        /// <summary>
        /// Reads the saved levels, writing the default for a missing key so the option screen
        /// finds all three.
        /// </summary>
        void Init()
        {
            m_Binder = new CriFsBinder();

            string[] keys = { m_BGMVolumeKey, m_SEVolumeKey, m_VoiceVolumeKey };
            foreach (string key in keys)
            {
                if (!PlayerPrefs.HasKey(key))
                {
                    PlayerPrefs.SetFloat(key, DefaultVolume);
                }
            }

            m_BGMVolume = PlayerPrefs.GetFloat(m_BGMVolumeKey);
            m_SEVolume = PlayerPrefs.GetFloat(m_SEVolumeKey);
            m_VoiceVolume = PlayerPrefs.GetFloat(m_VoiceVolumeKey);
            if (!m_UseUnitySystem)
            {
                // The SE level also drives the system sounds, as on the option screen.
                CriAtom.SetCategoryVolume(CriDefine.CategoryName_BGM, m_BGMVolume);
                CriAtom.SetCategoryVolume(CriDefine.CategoryName_SE, m_SEVolume);
                CriAtom.SetCategoryVolume(CriDefine.CategoryName_System, m_SEVolume);
                CriAtom.SetCategoryVolume(CriDefine.CategoryName_Voice, m_VoiceVolume);
            }
        }

        void Update()
        {
            // 終わったバインドを登録する
            if (m_BindRequestList.Count == 0)
            {
                return;
            }
            List<string> doneList = new List<string>();
            foreach (var item in m_BindRequestList)
            {
                if (!item.Value.isDone)
                {
                    continue;
                }
                doneList.Add(item.Key);
                if (string.IsNullOrEmpty(item.Value.error))
                {
                    m_BindList[item.Key] = item.Value.bindId;
                }
                else
                {
                    Debug.LogError("BindFile Error : " + item.Key + " : " + item.Value.error);
                }
            }
            foreach (string path in doneList)
            {
                m_BindRequestList.Remove(path);
            }
        }

        public static bool UseUnitySystem()
        {
            return GetInstance().m_UseUnitySystem;
        }

        // ------------------------------------------------------------
        // cpk / キューシート
        // ------------------------------------------------------------

        /// <summary>
        /// Starts binding a cpk file; a path already bound or binding is left as it is.
        /// </summary>
        public static void BindFile(string path)
        {
            AudioManager instance = GetInstance();
            if (CheckBindFile(path))
            {
                return;
            }
            instance.m_BindRequestList.Add(path, CriFsUtility.BindCpk(instance.m_Binder, path));
        }

        public static void UnBindFile(string path)
        {
            AudioManager instance = GetInstance();
            uint bindId;
            if (instance.m_BindList.TryGetValue(path, out bindId))
            {
                CriFsBinder.Unbind(bindId);
                instance.m_BindList.Remove(path);
            }
            instance.m_BindRequestList.Remove(path);
        }

        public static bool CheckBindFile(string path)
        {
            AudioManager instance = GetInstance();
            return instance.m_BindList.ContainsKey(path) || instance.m_BindRequestList.ContainsKey(path);
        }

        /// <summary>
        /// True while any BindFile is still running; cue sheets are added after it turns false.
        /// </summary>
        public static bool IsBinding()
        {
            AudioManager instance = GetInstance();
            // The requests are checked here as well as in Update, so a wait loop ends in the frame
            // the last bind finishes.
            instance.Update();
            return instance.m_BindRequestList.Count > 0;
        }

        // バインドしたcpkからキューシートを追加
        public static void AddCueSheet(string cueSheetName)
        {
            AddCueSheet(cueSheetName, GetInstance().m_Binder);
        }

        /// <summary>
        /// A null binder reads the sheet from the application's own data instead of a bound cpk.
        /// A sheet already added is kept.
        /// </summary>
        public static void AddCueSheet(string cueSheetName, CriFsBinder binder)
        {
            AudioManager instance = GetInstance();
            if (CheckAddCueSheet(cueSheetName))
            {
                return;
            }
            if (!instance.m_UseUnitySystem)
            {
                CriAtom.AddCueSheet(cueSheetName, cueSheetName + ".acb", cueSheetName + ".awb", binder);
            }
            instance.m_CueSheetList.Add(cueSheetName);
        }

        public static void RemoveCueSheet(string cueSheetName)
        {
            AudioManager instance = GetInstance();
            if (!instance.m_CueSheetList.Remove(cueSheetName))
            {
                return;
            }
            if (!instance.m_UseUnitySystem)
            {
                CriAtom.RemoveCueSheet(cueSheetName);
            }
        }

        public static bool CheckAddCueSheet(string cueSheetName)
        {
            return GetInstance().m_CueSheetList.Contains(cueSheetName);
        }

        // ------------------------------------------------------------
        // 再生
        // ------------------------------------------------------------

        /// <summary>
        /// The new BGM replaces the current one at once; BGM already fading out keeps fading, so
        /// FadeOutBGM_All followed by PlayBGM crossfades.
        /// </summary>
        public static void PlayBGM(string cueSheetName, string cueName, bool loop = true)
        {
            AudioManager instance = GetInstance();
            foreach (PlayerWork work in instance.m_BGMList.ToArray())
            {
                if (work.m_Index == 0)
                {
                    work.m_Player.Delete();
                }
            }
            instance.Play(instance.m_BGMList, 0, cueSheetName, cueName, loop, 1.0f, instance.m_BGMMixerGroup, instance.m_BGMVolume);
        }

        public static void PlaySE(string cueSheetName, string cueName, int index = -1, float volume = 1.0f, bool loop = false)
        {
            AudioManager instance = GetInstance();
            if (0 <= index)
            {
                StopSE(index);
            }
            instance.Play(instance.m_SEList, index, cueSheetName, cueName, loop, volume, instance.m_SEMixerGroup, instance.m_SEVolume);
        }

        public static void PlayVoice(string cueSheetName, string cueName, float volume = 1.0f, int index = -1)
        {
            AudioManager instance = GetInstance();
            if (0 <= index)
            {
                StopVoice(index);
            }
            instance.Play(instance.m_VoiceList, index, cueSheetName, cueName, false, volume, instance.m_VoiceMixerGroup, instance.m_VoiceVolume);
        }

        void Play(List<PlayerWork> list, int index, string cueSheetName, string cueName, bool loop, float volume, AudioMixerGroup group, float categoryVolume)
        {
            GameObject obj = new GameObject(cueSheetName + ":" + cueName);
            obj.transform.SetParent(transform, false);

            AudioPlayer player;
            if (m_UseUnitySystem)
            {
                AudioClip clip = Resources.Load<AudioClip>(cueSheetName + "/" + cueName);
                if (clip == null)
                {
                    Debug.LogError("AudioClip Not Found : " + cueSheetName + "/" + cueName);
                    Destroy(obj);
                    return;
                }
                obj.AddComponent<AudioSource>();
                player = obj.AddComponent<AudioPlayer>();
                player.Play(clip, group, loop);
                // The Unity path has no categories, so the saved level scales the player itself.
                player.SetVolume(volume * categoryVolume);
            }
            else
            {
                obj.AddComponent<CriAtomSource>();
                player = obj.AddComponent<AudioPlayer>();
                player.Play(cueSheetName, cueName, loop);
                player.SetVolume(volume);
            }
            player.SetAutoDestroyFlag(true);

            PlayerWork work = new PlayerWork();
            work.m_Index = index;
            work.m_Volume = volume;
            work.m_Player = player;
            list.Add(work);
        }

        // ------------------------------------------------------------
        // 停止・フェード
        // ------------------------------------------------------------

        /// <summary>
        /// A negative index stops every SE (the ADV stop command sends -2 for "all").
        /// </summary>
        public static void StopSE(int index)
        {
            FadeOut(GetInstance().m_SEList, index, 0.0f);
        }

        public static void StopVoice(int index = -1)
        {
            FadeOut(GetInstance().m_VoiceList, index, 0.0f);
        }

        public static void FadeOutSE(int index, float time)
        {
            FadeOut(GetInstance().m_SEList, index, time);
        }

        public static void FadeOutVoice(int index, float time)
        {
            FadeOut(GetInstance().m_VoiceList, index, time);
        }

        /// <summary>
        /// Fades every BGM out; each player removes itself when its fade ends.
        /// </summary>
        public static void FadeOutBGM_All(float time)
        {
            AudioManager instance = GetInstance();
            FadeOut(instance.m_BGMList, -1, time);
            // Marked as fading, so the next PlayBGM does not cut them off.
            foreach (PlayerWork work in instance.m_BGMList)
            {
                work.m_Index = -1;
            }
        }

        // A time of 0 or less stops at once instead of fading.
        static void FadeOut(List<PlayerWork> list, int index, float time)
        {
            foreach (PlayerWork work in list.ToArray())
            {
                if (0 <= index && work.m_Index != index)
                {
                    continue;
                }
                if (time <= 0.0f)
                {
                    work.m_Player.Delete();
                }
                else
                {
                    work.m_Player.SetFadeOut(time);
                }
            }
        }

        public static void PauseBGM(bool flag)
        {
            foreach (PlayerWork work in GetInstance().m_BGMList)
            {
                work.m_Player.Pause(flag);
            }
        }

        public static bool IsPlayingVoice()
        {
            return GetInstance().m_VoiceList.Count > 0;
        }

        /// <summary>
        /// Playback time of the current BGM in milliseconds, 0 when none is playing.
        /// </summary>
        public static float GetTimeBgm()
        {
            AudioManager instance = GetInstance();
            for (int i = instance.m_BGMList.Count - 1; 0 <= i; i--)
            {
                if (instance.m_BGMList[i].m_Index == 0)
                {
                    float time = instance.m_BGMList[i].m_Player.GetTime();
                    // AudioSource counts seconds, the Atom source milliseconds.
                    return instance.m_UseUnitySystem ? time * 1000.0f : time;
                }
            }
            return 0.0f;
        }

        /// <summary>
        /// Called by AudioPlayer.Delete; drops the player from whichever list holds it.
        /// </summary>
        public static void EndAudio(AudioPlayer player)
        {
            AudioManager instance = GetInstance();
            instance.m_BGMList.RemoveAll(work => work.m_Player == player);
            instance.m_SEList.RemoveAll(work => work.m_Player == player);
            instance.m_VoiceList.RemoveAll(work => work.m_Player == player);
        }

        // 全ての音を止める
        public static void ClearPlayList()
        {
            AudioManager instance = GetInstance();
            FadeOut(instance.m_BGMList, -1, 0.0f);
            FadeOut(instance.m_SEList, -1, 0.0f);
            FadeOut(instance.m_VoiceList, -1, 0.0f);
        }

        /// <summary>
        /// Stops every sound and releases every cue sheet and bound cpk, as before returning to
        /// the title. The volume levels stay.
        /// </summary>
        public static void Reset()
        {
            AudioManager instance = GetInstance();
            ClearPlayList();
            foreach (string cueSheetName in instance.m_CueSheetList.ToArray())
            {
                RemoveCueSheet(cueSheetName);
            }
            foreach (string path in new List<string>(instance.m_BindList.Keys))
            {
                UnBindFile(path);
            }
            instance.m_BindRequestList.Clear();
        }

        // ------------------------------------------------------------
        // 音量
        // ------------------------------------------------------------

        public static void UpdateBGMVolume(float volume)
        {
            AudioManager instance = GetInstance();
            instance.m_BGMVolume = volume;
            instance.ApplyVolume(instance.m_BGMList, volume);
        }

        public static void UpdateSEVolume(float volume)
        {
            AudioManager instance = GetInstance();
            instance.m_SEVolume = volume;
            instance.ApplyVolume(instance.m_SEList, volume);
        }

        public static void UpdateVoiceVolume(float volume)
        {
            AudioManager instance = GetInstance();
            instance.m_VoiceVolume = volume;
            instance.ApplyVolume(instance.m_VoiceList, volume);
        }

        // CRI側はカテゴリ音量で反映されるので、Unity側のみ再生中の音に反映する
        void ApplyVolume(List<PlayerWork> list, float volume)
        {
            if (!m_UseUnitySystem)
            {
                return;
            }
            foreach (PlayerWork work in list)
            {
                work.m_Player.SetVolume(work.m_Volume * volume);
            }
        }
    }
}
