/*
 * On start, walks the serialized list in order, downloading each file from the resource server's
 * test folder into the CRI install folder and then mounting it as a CPK on one shared binder. Each
 * install and mount finishes before the next file begins. Other code reaches that binder through
 * GetBinder.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 内部アセットのインストール/CPKマウントのテスト.
/// </summary>
public class InstallTest : MonoBehaviour
{
    /// <summary>
    /// One entry per file; only the file name is set in the Inspector, and both paths are filled in
    /// by CoTest.
    /// </summary>
    [Serializable]
    public class Data
    {
        public string m_FileName;
        public string m_InstallPath;
        public string m_NetPath;
    }

    /** データリスト. */
    [SerializeField]
    private List<Data> m_DataList = new List<Data>();
    
    /** CPKバインダー. */
    [SerializeField]
    private CriFsBinder m_Binder = new CriFsBinder();

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(CoTest());
    }

    /* コルーチンテスト. */
    private IEnumerator CoTest()
    {
        /* リストアップされているアセットのインストール/マウント. */
        foreach(Data data in m_DataList)
        {
            data.m_InstallPath = System.IO.Path.Combine(CriWare.installTargetPath, data.m_FileName);
            data.m_NetPath = System.IO.Path.Combine(DataPath.ResourceServerAddress + "assetBundles/android/test/", data.m_FileName);

            // Waiting on the nested coroutine keeps installs strictly sequential.
            yield return StartCoroutine(Install(data.m_NetPath, data.m_InstallPath));
        }

        yield return null;
    }



    /** インストールを行う. */
    private IEnumerator Install(string src_path, string install_path)
    {
        // アセットのインストール.
        CriFsInstallRequest request = CriFsUtility.Install(null, src_path, install_path);
        yield return request.WaitForDone(this);

        // A failure is only logged; the bind below still runs.
        if (request.error == null)
        {
            Debug.Log("Completed installation." + src_path);
        }
        else
        {
            Debug.LogWarning("Failed installation." + src_path);
        }

        request = null;



        // CPKのマウント.
        CriFsBindRequest req = CriFsUtility.BindCpk(m_Binder, install_path);
        yield return req.WaitForDone(this);
    }
    
    /** バインダーを取得. */
    static public CriFsBinder GetBinder()
    {
        // Returns the first active InstallTest found, so the call fails with a null reference if
        // none is in the scene.
        return FindObjectOfType<InstallTest>().m_Binder;
    }
}
