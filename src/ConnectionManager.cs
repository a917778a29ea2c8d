using UnityEngine;
using System.Collections;

/// <summary>
/// サーバーとの通信を管理する
/// Callers start Request as a coroutine and read IsConnectionFailed and GetResult() as soon as it
/// ends. A request that fails (network error or HTTP error status) either offers a
/// retry dialog, when the caller asks for it, or just reports IsConnectionFailed so that the caller
/// shows its own message.
/// </summary>
public class ConnectionManager : MonoBehaviour
{
    [SerializeField]
    private bool m_IsConnectionFailed = false;  // 直前の通信が失敗したか

    private WWW m_Result = null;                // 直前の通信結果

    /// <summary>
    /// True when the last request ended in failure: the retry was declined (the return to the
    /// title has then started) or no retry was asked for.
    /// </summary>
    public bool IsConnectionFailed
    {
        get { return m_IsConnectionFailed; }
    }

    /// <summary>
    /// 直前の通信結果 (bytes / text)
    /// </summary>
    public WWW GetResult()
    {
        return m_Result;
    }

    /// <summary>
    /// URLに既にクエリが付いているか
    /// </summary>
    public static bool checkUrlQuery(string url)
    {
        return url.IndexOf('?') >= 0;
    }

    // 送信データなし
    public IEnumerator Request(string url, bool retry = true)
    {
        return CoRequest(url, null, null, retry);
    }

    // フォーム送信
    public IEnumerator Request(string url, WWWForm postData, bool retry = true)
    {
        return CoRequest(url, postData, null, retry);
    }

    // バイナリ送信 (MessagePack)
    public IEnumerator Request(string url, byte[] postData, bool retry = true)
    {
        return CoRequest(url, null, postData, retry);
    }

    private IEnumerator CoRequest(string url, WWWForm form, byte[] data, bool retry)
    {
        while (true)
        {
            WWW www;
            if (form != null)
            {
                www = new WWW(url, form);
            }
            else if (data != null)
            {
                www = new WWW(url, data);
            }
            else
            {
                www = new WWW(url);
            }

            yield return www;

            string error = www.error;
            // The result is replaced only here, when a request ends, so a caller reading it right
            // after its own request gets its own answer even while other requests are running.
            m_Result = www;

            if (string.IsNullOrEmpty(error))
            {
                m_IsConnectionFailed = false;
                break;
            }

            Debug.LogWarning("Connection Error : " + url + " : " + error);

            if (!retry)
            {
                m_IsConnectionFailed = true;
                break;
            }

            // リトライ確認
            bool isRetry = false;
            SystemViewLayer.SetSystemViewLayer();
            GeneralConfirmWindowUIControl confirmWindow = SystemViewLayer.CreateGeneralConfirmWindow();
            confirmWindow.Title.text = MessageData.m_MSG_INFOTITLE;
            confirmWindow.Message.text = MessageData.m_MSG_CHECK_ERROR_RETRY;
            confirmWindow.SetYesEvent(delegate { isRetry = true; });

            while (confirmWindow != null)
            {
                yield return null;
            }
            SystemViewLayer.ClearSystemViewLayer();

            if (!isRetry)
            {
                // リトライしない場合はタイトルへ戻る
                m_IsConnectionFailed = true;
                SystemViewLayer.GetInstance().StartCoroutine(SystemViewLayer.CoReturnTitle());
                break;
            }
        }
    }
}
