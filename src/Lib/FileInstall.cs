/*
 * Installs files with CriFsUtility.Install, one coroutine per file. Install builds a Data entry
 * and skips it when the .vsn file beside the target holds a version at least as new and the file's
 * MD5 matches. Otherwise the entry joins m_List, and its coroutine starts at once only while the
 * list is within CriDefine.InstallLineMax. Each CoInstall retries failed requests, writes the
 * version file and checks the MD5. It then starts the first waiting entry through NextInstall. Any
 * final failure sets a flag and stops every coroutine on this component.
 */
namespace Lib
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using System;
    using System.IO;
    using System.Security.Cryptography;

    public class FileInstall : MonoBehaviour, ISetupSystemData
    {
        [SerializeField] private bool m_InstallFailed = false;
        [SerializeField] private List<Data> m_List = new List<Data>();
        /// <summary>
        /// Extra attempts after the first failed request; with 2, each pass makes three tries.
        /// </summary>
        [SerializeField] int m_RetryCount = 2;
        [SerializeField] float m_TimeOut = 2.0f;

        /// <summary>
        /// Cached by GetInstance on first use.
        /// </summary>
        static FileInstall m_Instance = null;

        /// <summary>
        /// Percentage worth of one file, set by ReadyInstall.
        /// </summary>
        [SerializeField] float m_ProgressSplit;
        /// <summary>
        /// Progress of the last polled request. Every running coroutine writes to it, and each one
        /// resets it to 0 when it starts.
        /// </summary>
        [SerializeField] float m_ProgressPerFile;
        /// <summary>
        /// Counts both skipped files and files whose install was verified.
        /// </summary>
        [SerializeField] int m_InstalledFileNum;
        [SerializeField] int m_NumInstallingFiles = 0;

        [SerializeField] bool m_InstallLog = false;

        public void Init()
        {
        }

        public bool IsInitEnd()
        {
            return true;
        }

        public static void Install(string srcPath, string installPath, int version, string md5)
        {
            GetInstance().InstallInternal(srcPath, installPath, version, md5);
        }

        /// <summary>
        /// True while m_List still holds an entry. Entries leave the list only after a verified
        /// install, and skipped files never join it.
        /// </summary>
        public static bool IsInstalled()
        {
            if (GetInstance().m_List.Count == 0)
            {
                return false;
            }

            return true;
        }

        public static int GetInstallFileCount()
        {
            return GetInstance().m_List.Count;
        }

        public static bool IsInstallFailed()
        {
            return GetInstance().m_InstallFailed;
        }

        /// <summary>
        /// Call this with the total file count before any Install call, because it resets the count
        /// that skipped files add to. A num of 0 gives an infinite split.
        /// </summary>
        public static void ReadyInstall(int num)
        {
            FileInstall instance = GetInstance();
            instance.m_InstalledFileNum = 0;
            instance.m_ProgressSplit = 100.0f / num;
        }

        public static float GetProgress()
        {
            FileInstall instance = GetInstance();
            float progress = 0f;

            // For example, with 4 files the split is 25, so 2 done plus a request at 0.5 gives 50
            // + 12.5 = 62.5.
            progress += instance.m_InstalledFileNum * instance.m_ProgressSplit;
            progress += instance.m_ProgressPerFile * instance.m_ProgressSplit;

            return progress;
        }

        void InstallInternal(string srcPath, string installPath, int version, string md5)
        {
            var data = new Data();
            data.m_SrcPath = srcPath;
            data.m_InstallPath = installPath;
            data.m_Request = null;
            data.m_Version = version;
            data.m_MD5 = md5;
            data.m_RetryCount = 0;

            //インストール済みかチェック
            if (!CheckInstallFile(data))
            {
                // CheckInstallFile returned false, meaning the file is up to date, so it counts as
                // installed at once.
                m_InstalledFileNum++;
                return;
            }

            m_List.Add(data);

            // Later entries wait until NextInstall finds them.
            if (m_List.Count <= CriDefine.InstallLineMax)
            {
                StartCoroutine(CoInstall(data));
            }
        }

        /// <summary>
        /// Installs one entry. A null error from the request counts as success; anything else is
        /// retried up to m_RetryCount extra times before the whole install fails.
        /// </summary>
        IEnumerator CoInstall(Data data)
        {
            m_NumInstallingFiles++;

            int installRetryCount = 0;

            // Reset so that GetProgress does not count the previous file's full progress on top of
            // its finished count.
            m_ProgressPerFile = 0.0f;

            while (true)
            {
                // Each pass creates a new request that replaces the failed one.
                data.m_Request = CriFsUtility.Install(null, data.m_SrcPath, data.m_InstallPath);

                Coroutine timeOutCoroutine = null;
                while (!data.m_Request.isDone)
                {
                    //インストール始めのタイムアウトチェック
                    if (m_ProgressPerFile == data.m_Request.progress)
                    {
                        if (timeOutCoroutine == null)
                        {
                            timeOutCoroutine = StartCoroutine(CoCheckTimeOut());
                        }
                    }
                    else
                    {
                        if (timeOutCoroutine != null)
                        {
                            StopCoroutine(timeOutCoroutine);
                        }

                    }

                    // Polled once per frame until the request is done.
                    m_ProgressPerFile = data.m_Request.progress;

                    yield return null;
                }

                if (timeOutCoroutine != null)
                {
                    StopCoroutine(timeOutCoroutine);
                }

                if (data.m_Request.error == null)
                {
                    if (m_InstallLog)
                    {
                        Debug.Log("Completed installation." + data.m_SrcPath);
                    }

                    // The version file is written before the MD5 check, and only after a request
                    // succeeds.
                    CreateVersionFile(data);

                    break;
                }

                //リトライ失敗したらインストール失敗としてアプリ終了
                if (installRetryCount >= m_RetryCount)
                {
                    // One failed file fails everything: every coroutine on this component is
                    // stopped, including other installs.
                    m_InstallFailed = true;
                    StopAllCoroutines();
                    yield break;
                }

                if (m_InstallLog)
                {
                    Debug.LogWarning("Failed installation." + data.m_SrcPath + " : Error " + data.m_Request.error);
                }

                ++installRetryCount;
            }

            //ファイルが正しくインストールされたかチェック
            if (CheckAccurateInstalledFile(data))
            {
                // Removing the entry frees a slot; IsInstalled and GetInstallFileCount now see one
                // entry fewer.
                m_List.Remove(data);

                m_InstalledFileNum++;
            }
            else
            {
                // A null request marks the entry as waiting, so NextInstall may reinstall it. The
                // third failed check fails the install.
                data.m_Request = null;
                data.m_RetryCount++;

                if (data.m_RetryCount > 2)
                {
                    Debug.Log("再インストール失敗");
                    m_InstallFailed = true;
                    StopAllCoroutines();
                    yield break;
                }
            }

            m_NumInstallingFiles--;

            // Starts the first waiting entry, which may be this same one after a failed check.
            NextInstall();
        }

        void NextInstall()
        {
            foreach (Data data in m_List)
            {
                if (data.m_Request == null)
                {
                    StartCoroutine(CoInstall(data));
                    break;
                }
            }
        }

        /// <summary>
        /// Counts entries that have a request, meaning ones started and not yet finished or reset.
        /// </summary>
        int GetRunCount()
        {
            int count = 0;

            foreach (Data data in m_List)
            {
                if (data.m_Request == null)
                {
                    continue;
                }

                count++;
            }

            return count;
        }

        [Serializable]
        class Data
        {
            public CriFsInstallRequest m_Request;
            public string m_SrcPath;
            public string m_InstallPath;
            public int m_Version;
            public string m_MD5;
            public int m_RetryCount;
        }

        /// <summary>
        /// If no FileInstall exists in the scene, it logs, pauses the editor through Debug.Break
        /// and returns null.
        /// </summary>
        static FileInstall GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = GameObject.FindObjectOfType<FileInstall>();
                if (m_Instance == null)
                {
                    Debug.Log("CriFileInstall が存在しないぞ");
                    Debug.Break();
                }
            }

            return m_Instance;
        }

        /// <summary>
        /// Returns true when the file needs installing: the file or its .vsn is missing, the
        /// version is older, or the MD5 does not match. For example, a stored 3 with requested 3
        /// skips when the MD5 matches, while requested 4 reinstalls. A .vsn that is not an integer
        /// makes int.Parse throw.
        /// </summary>
        bool CheckInstallFile(Data data)
        {
            if (!File.Exists(data.m_InstallPath))
            {
                return true;
            }

            if (!File.Exists(data.m_InstallPath + ".vsn"))
            {
                return true;
            }

            System.IO.StreamReader sr = new System.IO.StreamReader(data.m_InstallPath + ".vsn");
            var strVersion = sr.ReadToEnd();
            sr.Close();
            var oldVersion = int.Parse(strVersion);

            if (oldVersion >= data.m_Version)
            {
                //正常にインストール済みかチェック
                if (CheckAccurateInstalledFile(data))
                {
                    if (m_InstallLog)
                    {
                        Debug.Log("Skip Install : [" + data.m_InstallPath + "]");
                    }
                    return false;
                }
            }
            return true;
        }

        void CreateVersionFile(Data data)
        {
            System.IO.StreamWriter sw;
            // Overwrites the .vsn with the version as decimal text, which CheckInstallFile parses
            // back.
            sw = new System.IO.StreamWriter(data.m_InstallPath + ".vsn", false);
            sw.Write(data.m_Version);
            sw.Close();
        }

        bool CheckAccurateInstalledFile(Data data)
        {
            // The comparison is case-sensitive against lowercase hex, so md5 must be lowercase
            // with no dashes.
            if (data.m_MD5.Equals(GetMD5CheckSum(data.m_InstallPath)))
            {
                if (m_InstallLog)
                {
                    Debug.Log("File Check Success : [" + data.m_MD5 + "]");
                }
                return true;
            }
            else
            {
                if (m_InstallLog)
                {
                    Debug.Log("File Check Failed : [" + data.m_MD5 + "]");
                }
                return false;
            }
        }

        string GetMD5CheckSum(string filePath)
        {
            FileStream fileStream = new System.IO.FileStream(filePath, System.IO.FileMode.Open);
            byte[] bs = MD5.Create().ComputeHash(fileStream);
            // BitConverter joins the bytes as dashed uppercase hex; this gives 32 lowercase
            // characters with no dashes.
            string bs2 = BitConverter.ToString(bs).ToLower().Replace("-", String.Empty);
            fileStream.Close();
            return bs2;
        }

        IEnumerator CoCheckTimeOut()
        {
            yield return new WaitForSeconds(m_TimeOut);
        }
    }
}
