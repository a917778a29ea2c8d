using UnityEngine;
using System.Collections;

/// <summary>
/// システム表示レイヤー
/// Shows system windows (errors, connection retry) on its own canvas above every scene UI, and
/// takes the player back to the title after a fatal error. It is created on first use when the
/// scene has none, and then kept across scene loads.
/// </summary>
public class SystemViewLayer : MonoBehaviour
{
    [SerializeField]
    private Canvas m_Canvas;                        // システム表示用キャンバス
    [SerializeField]
    private GameObject m_GeneralWindowPrefab;       // 汎用ウィンドウ
    [SerializeField]
    private GameObject m_GeneralConfirmWindowPrefab;// 汎用確認ウィンドウ

    [SerializeField]
    private int m_FrontSortingOrder = 1000;         // 前面表示時の描画順
    private int m_DefaultSortingOrder = 0;

    [SerializeField]
    [Disable]
    private int m_LayerCount = 0;                   // レイヤー設定の参照カウント
    [SerializeField]
    [Disable]
    private bool m_ReturnTitle = false;             // タイトルへ戻る処理中

    private static SystemViewLayer m_Instance = null;

    public static SystemViewLayer GetInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = FindObjectOfType<SystemViewLayer>();
            if (m_Instance == null)
            {
                GameObject obj = new GameObject("SystemViewLayer");
                m_Instance = obj.AddComponent<SystemViewLayer>();
                DontDestroyOnLoad(obj);
            }
        }
        return m_Instance;
    }

    void Awake()
    {
        m_DefaultSortingOrder = m_Canvas.sortingOrder;
    }

    // ウィンドウを張り付けるキャンバス
    public static GameObject GetCanvasObj()
    {
        return GetInstance().m_Canvas.gameObject;
    }

    /// <summary>
    /// Viewレイヤーを設定する (システムキャンバスを最前面へ)
    /// Reference counted: each call needs one ClearSystemViewLayer.
    /// </summary>
    public static void SetSystemViewLayer()
    {
        SystemViewLayer instance = GetInstance();
        instance.m_LayerCount++;
        instance.m_Canvas.sortingOrder = instance.m_FrontSortingOrder;
    }

    /// <summary>
    /// Viewレイヤーの変更を解除する。最後の解除で元の描画順へ戻す。
    /// </summary>
    public static void ClearSystemViewLayer()
    {
        SystemViewLayer instance = GetInstance();
        if (0 < instance.m_LayerCount)
        {
            instance.m_LayerCount--;
        }
        if (instance.m_LayerCount == 0)
        {
            instance.m_Canvas.sortingOrder = instance.m_DefaultSortingOrder;
        }
    }

    // 汎用ウィンドウ生成
    public static GeneralWindowUIControl CreateGeneralWindow()
    {
        GameObject windowObject = Instantiate(GetInstance().m_GeneralWindowPrefab) as GameObject;
        windowObject.transform.SetParent(GetCanvasObj().transform, false);
        return windowObject.GetComponent<GeneralWindowUIControl>();
    }

    // 汎用確認ウィンドウ生成
    public static GeneralConfirmWindowUIControl CreateGeneralConfirmWindow()
    {
        GameObject windowObject = Instantiate(GetInstance().m_GeneralConfirmWindowPrefab) as GameObject;
        windowObject.transform.SetParent(GetCanvasObj().transform, false);
        return windowObject.GetComponent<GeneralConfirmWindowUIControl>();
    }

    /// <summary>
    /// エラーメッセージを表示し、閉じた後にタイトルへ戻る
    /// stayScene true only closes the window. The window runs on this layer, so it goes on even
    /// when the caller that started this coroutine is destroyed.
    /// </summary>
    public static IEnumerator CoCreateErrorMessage(string title, string message, bool stayScene = false)
    {
        SystemViewLayer instance = GetInstance();
        yield return instance.StartCoroutine(instance.CoErrorMessage(title, message, stayScene));
    }

    private IEnumerator CoErrorMessage(string title, string message, bool stayScene)
    {
        Debug.LogWarning(title + " : " + message);

        SetSystemViewLayer();

        GeneralWindowUIControl window = CreateGeneralWindow();
        window.Title.text = title;
        window.Message.text = message;

        // 閉じられるまで待つ
        while (window != null)
        {
            yield return null;
        }

        ClearSystemViewLayer();

        if (!stayScene)
        {
            StartCoroutine(CoReturnTitle());
        }
    }

    /// <summary>
    /// タイトルへ戻る
    /// BGM fades out, every sound is released and the title scene is loaded. The work runs on this
    /// layer, so a caller destroyed by the load does not cut it short; a second request while one
    /// is running only waits for it.
    /// </summary>
    public static IEnumerator CoReturnTitle()
    {
        SystemViewLayer instance = GetInstance();
        if (!instance.m_ReturnTitle)
        {
            instance.m_ReturnTitle = true;
            instance.StartCoroutine(instance.CoReturnTitleInternal());
        }

        while (instance != null && instance.m_ReturnTitle)
        {
            yield return null;
        }
    }

    private IEnumerator CoReturnTitleInternal()
    {
        float fadeTime = 0.5f;
        Lib.AudioManager.FadeOutBGM_All(fadeTime);
        // Unscaled, because errors can come while the game is paused.
        yield return StartCoroutine(WaitForSecondsUnscaleTime.Wait(fadeTime + 0.01f));

        Time.timeScale = 1.0f;
        Lib.AudioManager.Reset();

        LoadWait.AutoLoad(SceneName.Title);

        while (LoadWait.IsLoading())
        {
            yield return null;
        }
        m_ReturnTitle = false;
    }
}
