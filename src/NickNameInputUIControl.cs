/*
 * Runs the nickname entry window: Init shows it and hooks the confirm button and the field's
 * end-edit event. When editing ends, the name is checked locally (no surrogate pairs, 1 to 8
 * characters, no quote or backslash characters). If it passes, a coroutine checks it with the
 * server for duplicates, and only an accepted name is stored in m_InputName through a callback.
 * Confirm then creates the user with that stored name and destroys this object, or asks for input
 * while nothing is stored. The static checks are public and take their UI elements as parameters.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 名前入力画面のUIクラス
/// </summary>
public class NickNameInputUIControl : MonoBehaviour
{
    [HeaderAttribute("ウィンドウ情報")]
    [SerializeField] private GameObject m_InputWindow;

    [HeaderAttribute("名前入力関連")]
    [SerializeField] private Text m_Notice;
    [SerializeField] private InputField m_InputField;
    [SerializeField] private Text m_InputFieldText;

    [HeaderAttribute("ボタン")]
    [SerializeField] private Button m_CautionConfirmButton;
    [SerializeField] private Button m_InputConfirmButton;

    [SerializeField] [HeaderAttribute("その他")]
    private TitleSceneManager m_SceneData;
    [SerializeField] private string m_InputName;

    /// <summary>
    /// コンポーネント初期化
    /// </summary>
    public void Init(TitleSceneManager scene)
    {
        // Init works once: if m_SceneData is already set, even from the inspector, it returns
        // without showing the window or adding listeners, so listeners are never registered twice.
        if (m_SceneData != null) return;
        m_SceneData = scene;

        //入力画面を表示
        m_InputWindow.SetActive(true);

        //「不正な入力」文字を赤色に配色
        m_Notice.color = Color.red;

        m_Notice.text = MessageData.m_MSG_NICKNAME_INVALID_LENGTH;

        //名前入力のリスナー登録
        m_InputConfirmButton.onClick.AddListener(OnClick_InputConfirm);

        //名前入力完了リスナー登録
        m_InputField.onEndEdit.AddListener(OnEndEdit);
    }

    /// <summary>
    /// リスナー：入力OKボタンクリック
    /// </summary>
    public void OnClick_InputConfirm()
    {
        Lib.AudioManager.PlaySE(SoundDataName.Local_CueSheetName, SoundDataName.Local_SE_144);
        // m_InputName stays empty until a name passes both the local and server checks (or offline
        // mode), so confirming earlier only shows the input prompt.
        if (m_InputName.Equals(string.Empty))
        {
            m_Notice.text = MessageData.m_MSG_NICKNAME_INPUT;
        }
        else
        {
            m_SceneData.CreateUser(m_InputName);

            //自分を削除
            GameObject.Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// 名前入力完了時
    /// </summary>
    /// <param name="input"></param>
    public void OnEndEdit(string input)
    {
        // Copies the field text to the separate display Text before validating, so a failed
        // surrogate check can clear both.
        m_InputFieldText.text = m_InputField.text;
        //入力チェック
        if (CheckInputName(input))
        {
            //重複チェック呼び出し
            StartCoroutine(CheckDuplicateUserName(input));
        }
        else
        {
            m_Notice.color = Color.red;
            // Clearing the stored name stops confirm from creating a user with a locally rejected
            // entry.
            m_InputName = string.Empty;
        }
    }

    /// <summary>
    /// 入力チェック
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    private bool CheckInputName(string name)
    {
        return CheckInputName(name, m_InputField, m_InputFieldText, m_Notice);
    }

    /// <summary>
    /// 入力チェック
    /// </summary>
    /// <param name="name"></param>
    /// <param name="inputField"></param>
    /// <param name="InputFieldText"></param>
    /// <param name="notice"></param>
    /// <returns></returns>
    public static bool CheckInputName(string name, InputField inputField, Text InputFieldText, Text notice)
    {
        //1文字ごとの符号チェック
        if (!CheckSurrogatePair(name))
        {
            //エラーメッセージ表示
            notice.text = MessageData.m_MSG_NICKNAME_INVALID;

            //入力状態を削除
            inputField.text = string.Empty;
            // Only this check clears the field; the length and character failures leave the text
            // in place for editing.
            InputFieldText.text = string.Empty;
            return false;
        }

        // Length is counted in UTF-16 chars: an 8-char name passes, while a 9-char or empty string
        // fails.
        int bytes = name.Length;

        //不正な文字数
        if (8 < bytes || bytes < 1)
        {
            notice.text = MessageData.m_MSG_NICKNAME_INVALID_LENGTH;
            return false;
        }

        //1文字ごとの不正文字チェック
        for (int i = 0; i < name.Length; i++)
        {
            // Each char is checked as its own one-char string, so CheckString sees single UTF-16
            // units.
            string str = name[i].ToString();

            //入力された文字がNGだった場合
            if (!CheckString(str))
            {
                //エラーメッセージ表示
                notice.text = MessageData.m_MSG_NICKNAME_INVALID;

                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 文字列の符号チェック
    /// </summary>
    /// <returns>true:正常値 false:異常値</returns>
    private static bool CheckSurrogatePair(string name)
    {
        // Scans adjacent chars and returns false at the first surrogate pair, i.e. any character
        // outside the Basic Multilingual Plane such as most emoji; strings shorter than 2 chars
        // always pass.
        for (int i = 0; i < name.Length - 1; i++)
        {
            if (char.IsSurrogatePair(name[i], name[i + 1]))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 文字列チェック
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    private static bool CheckString(string str)
    {
        // Only single-byte UTF-8 results, i.e. ASCII chars, are compared; multi-byte chars always
        // pass.
        byte[] bytes = System.Text.Encoding.GetEncoding("utf-8").GetBytes(str);
        // ダブルクォーテーション、シングルクォート、バックスラッシュの場合はNG
        if (bytes.Length == 1)
        {
            if (bytes[0] == 0x22 || bytes[0] == 0x27 || bytes[0] == 0x5c)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// ユーザー名重複チェック
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    private IEnumerator CheckDuplicateUserName(string name)
    {
        // Passes GetInputName as the callback, so the shared static coroutine can store an
        // accepted name in this instance.
        yield return StartCoroutine(CoCheckDuplicateUserName(name, this, m_Notice, GetInputName));
    }

    /// <summary>
    /// 名前を取得する
    /// </summary>
    /// <param name="name"></param>
    private void GetInputName(string name)
    {
        m_InputName = name;
    }

    /// <summary>
    /// ユーザー名重複チェック
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static IEnumerator CoCheckDuplicateUserName(string name, MonoBehaviour mono, Text notice, UnityEngine.Events.UnityAction<string> call)
    {
        if (!DebugManager.OfflineMode())
        {
            ConnectionManager connectionManager = GameObject.FindObjectOfType<ConnectionManager>();
            WWWForm postData = new WWWForm();
            postData.AddField("name", name);
            // Waits for the POST of the name to finish before reading the result.
            yield return mono.StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "user/checkDuplicateNickname.php", postData, true));

            if (connectionManager.IsConnectionFailed)
            {
                // On connection failure the check ends here without touching the notice or
                // m_InputName.
                yield break;
            }

            MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
            ConnectionResult<byte> result = null;
            try
            {
                // The response body is MessagePack; a malformed body throws FormatException, which
                // is handled below.
                result = packer.Unpack<ConnectionResult<byte>>(connectionManager.GetResult().bytes);
            }
            catch (System.FormatException)
            {
                mono.StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E108));
            }

            // result is still null here if unpacking threw, so after a FormatException both the
            // E108 and the E108U messages are started.
            if (result == null)
            {
                mono.StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E108 + "U"));
                yield break;
            }

            //ステータスコードチェック
            if (result.m_Status.m_Code == 420)
            {
                //名前重複
                notice.text = MessageData.m_MSG_NICKNAME_USED;
                //「名前が使われています」文字を赤色に配色
                notice.color = Color.red;
                yield break;
            }
            else if (result.m_Status.m_Code == 421)
            {
                //エラーメッセージ表示
                notice.text = MessageData.m_MSG_NICKNAME_INVALID;
                notice.color = Color.red;
                yield break;
            }
            else if (result.m_Status.m_Code == 200)
            {
                //使用可能メッセージ表示
                notice.text = MessageData.m_MSG_NICKNAME_CAN_USE;
                // The green notice marks the name as usable; call then stores the name, which lets
                // the confirm button create the user.
                notice.color = new Color32(48, 225, 24, 255);

                call(name);
                yield break;
            }
            else if (result.m_Status.m_Code != 200)
            {
                // Any other status is shown as an error with the code appended after "E", e.g. 500
                // gives E500.
                mono.StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code));
                yield break;
            }
        }
        else
        {
            // Offline, the name is accepted without a server round trip and the notice is left
            // unchanged.
            call(name);
        }
        yield return null;
    }
}
