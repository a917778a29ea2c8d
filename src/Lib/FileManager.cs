/*
 * Queues asset file loads through a singleton FileManager, running at most m_LoadFileMax loads at
 * once and caching each FileWork by its file path. Load starts a FileWork immediately if a slot is
 * free, and otherwise adds it to a wait list sorted by priority. When a load coroutine finishes,
 * it frees its slot and starts the head of the wait list. UnLoad variants release cached works and
 * remove them from the cache. CreateErrorWindow shows at most one error popup at a time through
 * SystemViewLayer.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Extensions;
using System;

namespace Lib
{
    /// <summary>
    /// ファイルの読み込みを管理する
    /// </summary>
    public class FileManager : MonoBehaviour, ISetupSystemData
    {
        // ----------------------------
        // member
        // ----------------------------

        [SerializeField]
        private bool m_ErrorPopup = false;

        /// <summary>
        /// Filled lazily by GetInstance; the static Load and UnLoad entry points all route through
        /// it.
        /// </summary>
        private static FileManager m_Instance;

        // ロードできるファイルの最大数
        private int m_LoadFileMax = 5;
        // ロード待機中のファイルリスト
        [SerializeField]
        private List<FileWork> m_LoadWaitFileList = new List<FileWork>();
        // ロード中のファイルリスト
        [SerializeField]
        private List<FileWork> m_LoadingFileList = new List<FileWork>();
        // ロードしたファイルリスト
        [SerializeField]
        private Dictionary<string, FileWork> m_FileList = new Dictionary<string, FileWork>();


        /// <summary>
        /// Required by ISetupSystemData; there is no setup work, so IsInitEnd reports completion
        /// immediately.
        /// </summary>
        public void Init()
        {
        }

        public bool IsInitEnd()
        {
            return true;
        }


        // ファイルの読み込みリクエスト
        public static FileWork Load(string filePath, AssetFileType fileType
                                    , AssetFileStrageType strageType, LoadPriority loadPriority = LoadPriority.Default)
        {
            // If no FileManager exists in the scene, GetInstance returns null, and the call below
            // throws.
            FileManager instance = GetInstance();

            // This overload uses filePath for both the asset bundle name and the file path.
            return instance.LoadFile(filePath, filePath, fileType, strageType, loadPriority);
        }

        // ファイルの読み込みリクエスト
        public static FileWork Load(string assetBundleName, string filePath, AssetFileType fileType
                                    , AssetFileStrageType strageType = AssetFileStrageType.WWW, LoadPriority loadPriority = LoadPriority.Default)
        {
            // Defaults to the WWW storage type when none is given.
            FileManager instance = GetInstance();

            return instance.LoadFile(assetBundleName, filePath, fileType, strageType, loadPriority);
        }

        public static void UnLoad(string filePath, AssetFileStrageType strageType)
        {
            FileManager instance = GetInstance();

            instance.UnloadFileInternal(filePath, strageType);
        }

        public static void UnLoad(FileWork work)
        {
            FileManager instance = GetInstance();

            instance.UnloadFileInternal(work);
        }

        public static void UnLoad()
        {
            FileManager instance = GetInstance();

            instance.UnloadFileInternal();
        }


        // ファイルの読み込み
        private FileWork LoadFile(string assetBundleName, string filePath, AssetFileType fileType
                                  , AssetFileStrageType strageType, LoadPriority loadPriority)
        {
            // The cache key is only filePath, so a repeat request returns the existing work even
            // if it asks for a different file type, storage type or priority.
            if (m_FileList.ContainsKey(filePath) == true)
            {
                FileWork existWork = m_FileList[filePath];
                return existWork;
            }

            FileWork newFileWork = new FileWork(assetBundleName, filePath, fileType, strageType, loadPriority);
            // The work is cached before loading starts, so a second request made while it is still
            // loading gets the same object.
            m_FileList.Add(filePath, newFileWork);

            // With fewer than five loads running, the work starts at once and never enters the
            // wait list.
            if (LoadStart(newFileWork))
            {
                return newFileWork;
            }
            

            // All slots are busy, so the work waits until a running load finishes and LoadNextFile
            // picks it.
            AddLoadFile(newFileWork);

            return newFileWork;
        }


        private void UnloadFileInternal(string filePath, AssetFileStrageType strageType)
        {
            // Removes the first cached work whose file name and storage type both match; the loop
            // breaks right after removing so the dictionary is not enumerated after it changes.
            foreach (var item in m_FileList)
            {
                FileWork work = item.Value;
                if (work.FileName != filePath)
                    continue;
                if (work.StrageType != strageType)
                    continue;

                work.Unload();
                m_FileList.Remove(item.Key);
                break;
            }

        }

        private void UnloadFileInternal(FileWork work)
        {
            foreach (var item in m_FileList)
            {
                // Matches by reference, so only the exact FileWork object returned by Load is
                // released.
                if (item.Value == work)
                {
                    work.Unload();
                    m_FileList.Remove(item.Key);
                    break;
                }
            }
        }

        private void UnloadFileInternal()
        {
            foreach (var item in m_FileList)
            {
                FileWork work = item.Value;

                work.Unload();
            }

            // Clears the cache and the wait list, but works already in m_LoadingFileList keep
            // running and are removed when they finish.
            m_FileList.Clear();
            m_LoadWaitFileList.Clear();
        }

        // ファイルを読み込む
        private IEnumerator CoLoadFile(FileWork work)
        {

            // The FileWork runs its own loading coroutine on this MonoBehaviour, and this waits
            // for it to complete.
            yield return StartCoroutine(work.CoLoadAsync(this));

            // Frees the slot before LoadNextFile so LoadStart sees a count below the limit.
            m_LoadingFileList.Remove(work);

            // Each finished load starts at most one waiting work, keeping the number of running
            // loads at or below the limit.
            LoadNextFile();

            yield return null;
        }
        // 先のファイルを読み込む
        private void LoadNextFile()
        {
            if (m_LoadWaitFileList.Count == 0)
                return;

            FileWork work = m_LoadWaitFileList[0];
            // The head is removed only if it actually started, so it stays first in line when no
            // slot is free.
            if (LoadStart(work))
            {
                m_LoadWaitFileList.RemoveAt(0);
            }
        }
        
        private void AddLoadFile( FileWork work )
        {
            m_LoadWaitFileList.Add(work);

            // Re-sorts after every insert so the head of the list is the one LoadNextFile starts
            // next.
            m_LoadWaitFileList.Sort(SortFileWorkDescendingOrder);
        }

        private bool LoadStart( FileWork work )
        {
            // For example, with five loads running the count equals m_LoadFileMax, so the work is
            // not started and false is returned.
            if ( m_LoadingFileList.Count < m_LoadFileMax )
            {
                m_LoadingFileList.Add(work);
                StartCoroutine(CoLoadFile(work));
                return true;
            }
            return false;
        }

        public void CreateErrorWindow( string errorCode )
        {
            StartCoroutine( CoCreateErrorWindow( errorCode ) );
        }

        private IEnumerator CoCreateErrorWindow( string errorCode )
        {
            // A request made while a popup is showing is dropped, not queued, so only the first
            // error code is displayed.
            if( m_ErrorPopup == true )
            {
                yield break;
            }
            m_ErrorPopup = true;

            yield return SystemViewLayer.GetInstance().StartCoroutine
                (            
                    SystemViewLayer.CoCreateErrorMessage( MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + errorCode, false )
                );

            // Cleared only after the message coroutine finishes, which allows the next error to
            // open a new popup.
            m_ErrorPopup = false;
        }

        public static int SortFileWorkDescendingOrder(FileWork l, FileWork r)
        {
            // Lower Priority values sort first, so after Sort they sit at the head of the wait
            // list and are loaded earlier.
            if (l.Priority < r.Priority)
            {
                return -1;
            }

            if (l.Priority == r.Priority)
            {
                return 0;
            }

            return 1;
        }

        private static FileManager GetInstance()
        {
            // Searches the scene only while nothing is cached; when none is found it logs, calls
            // Debug.Break to pause the editor, and returns null.
            if ( m_Instance == null )
            {
                m_Instance = FindObjectOfType<FileManager>();
                if ( m_Instance == null )
                {
                    Debug.Log("FileManager が存在しないぞ");
                    Debug.Break();
                }
            }

            return m_Instance;
        }

    }
}
