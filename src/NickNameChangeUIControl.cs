/*
 * Lets the player change their nickname from the home scene. Init hooks the input field and shows
 * the current name. Finishing an edit validates the text; a passing name starts a duplicate check,
 * and that check's callback stores the name in m_InputName. The change button compares that name
 * with the one loaded in Init and opens a confirmation window whose Yes action starts
 * CoChangeName. CoChangeName posts the field text to the server, then either stores the returned
 * nickname or reports an error, and each result window closes this screen through m_UIAnime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Lib;
using MsgPack;

/// <summary>
/// ニックネーム変更UIコントロール
/// </summary>
public class NickNameChangeUIControl : MonoBehaviour
{
    [Header("名前入力フォーム")]
    [SerializeField]
    private InputField m_InputField;

    [SerializeField]
    private Text m_InputFieldText;

    [SerializeField]
    private Text m_Notice;

    [SerializeField, Header("ボタン")]
    private Button m_ChangeButton;

    [SerializeField]
    private Button m_CancelButton;

    [SerializeField, Header("その他")]
    private Text m_DateText;

    private HomeSceneManager m_Manager;

    private GeneralConfirmWindowUIControl m_GeneralConfirmWindowUIData;

    /// <summary>
    /// Holds the name to submit. It stays empty until GetInputName is called back after a passing
    /// check, and EndEdit_EndInput clears it on a failed check, so the change button shows the
    /// input prompt instead of proceeding.
    /// </summary>
    private string m_InputName;
    [SerializeField]
    private UIAnimeManager m_UIAnime;
    [SerializeField]
    private GameObject m_Window;

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="manager">シーンマネージャ</param>
    public void Init(HomeSceneManager manager)
    {
        m_Manager = manager;

        m_InputField.onEndEdit.AddListener(EndEdit_EndInput);
        m_InputField.onValueChange.AddListener(OnValueChange_Test);
        // Records the name at open time; OnClick_ChangeButton rejects a name equal to it.
        m_CurrentNickName = UserData.GetInstance().NickName;
        m_InputFieldText.text = m_CurrentNickName;
        m_UIAnime.Open(0.05f, true);
    }
    void OnDestroy()
    {
        Debug.Log("ニックネーム変更画面削除");
    }
    public void OnValueChange_Test(string input)
    {
        Debug.Log(input);
    }
    /// <summary>
    /// 名前を取得し、現在入力した名前を保持しておく
    /// </summary>
    /// <param name="name"></param>
    private void GetInputName(string name)
    {
        m_InputName = name;
    }
    string m_CurrentNickName;
    /// <summary>
    /// Mirrors the field into m_InputFieldText, then validates. Only a name that passes
    /// CheckInputName reaches the duplicate-check coroutine, which receives GetInputName as the
    /// callback that stores it.
    /// </summary>
    public void EndEdit_EndInput(string input)
    {
        m_InputFieldText.text = m_InputField.text;

        //入力した名前が条件に合っていなければ、コルーチンを呼ばない
        if (NickNameInputUIControl.CheckInputName(input, m_InputField, m_InputFieldText, m_Notice))
        {
            StartCoroutine(NickNameInputUIControl.CoCheckDuplicateUserName(input, this, m_Notice, GetInputName));
        }
        else
        {
            //条件に合っていなければ注意文の色を赤くして、入力された名前を空にする
            m_Notice.color = Color.red;
            m_InputName = string.Empty;
        }
    }

    public void OnClick_ChangeButton()
    {
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_001);

        // An empty name is reported before the same-name check, and neither case opens the
        // confirmation window.
        if (string.IsNullOrEmpty(m_InputName))
        {
            m_Notice.text = MessageData.m_MSG_NICKNAME_INPUT;
            return;
        }
        if (string.Equals(m_InputName, m_CurrentNickName))
        {
            m_Notice.text = "現在と同じ名前です";
            return;
        }


        m_GeneralConfirmWindowUIData = m_Manager.CreateGeneralConfirmWindow();
        m_GeneralConfirmWindowUIData.SetInputGuardTranseparent(false); ;
        // The title shows m_InputField.text inside a rich-text color tag, and this same field text
        // is what CoChangeName sends.
        m_GeneralConfirmWindowUIData.Title.text = "<color=#87CEFA>"+ m_InputField.text +"</color>";
        m_GeneralConfirmWindowUIData.Message.text = "名前を変更します\nよろしいですか？";
        m_GeneralConfirmWindowUIData.YesButtonText.text = "はい";
        m_GeneralConfirmWindowUIData.NoButtonText.text = "いいえ";

        // Registers two Yes actions: starting the rename request and hiding m_Window.
        m_GeneralConfirmWindowUIData.SetYesEvent(OnClick_ChangeName);
        m_GeneralConfirmWindowUIData.SetYesEvent(delegate { m_Window.SetActive(false); });
    }

    public void OnClick_CancelButton()
    {
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_002);
        m_UIAnime.Close(0.05f, true, true);
    }

    public void OnClick_ChangeName()
    {
        StartCoroutine(CoChangeName());
    }

    private GeneralWindowUIControl m_SuccessWindowData;
    private GeneralWindowUIControl m_FaildWindowData;
    private IEnumerator CoChangeName()
    {

        // In offline mode nothing is sent and no result window appears, so the screen stays open.
        if (DebugManager.OfflineMode()) yield break;
        ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

        WWWForm postData = new WWWForm();
        postData.AddField("token", PlayerPrefs.GetString("token"));
        postData.AddField("name", m_InputField.text);
        yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "user/updateNickname.php", postData, true));
        // A failed connection ends here without opening any window from this class.
        if (connectionManager.IsConnectionFailed) yield break;

        ObjectPacker packer = new ObjectPacker();
        ConnectionResult<LoginData> result = null;

        // A body that cannot be unpacked raises FormatException; the raw text is logged and error
        // E165 is shown, while a null result is shown as E165U.
        try
        {
            result = packer.Unpack<ConnectionResult<LoginData>>(connectionManager.GetResult().bytes);
        }
        catch (FormatException)
        {
            Debug.LogError(connectionManager.GetResult().text);
            //ネットワークエラーを表示する。
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E165));
            yield break;
        }
        if (result == null)
        {
            //ネットワークエラーを表示する。
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E165 +"U"));
            yield break;
        }

        // Status 421 opens the failed window; any other non-200 code is shown as E plus the code,
        // so 500 becomes E500.
        if (result.m_Status.m_Code == 421)
        {
            OnClick_CreateFailedWindow();
            yield break;
        }
        if (result.m_Status.m_Code != 200)
        {
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E"+ result.m_Status.m_Code));
            yield break;
        }


        // The nickname returned by the server, not the typed text, goes into both PlayerPrefs and
        // UserData along with the next update time, and PlayerPrefs.Save writes them out.
        var data = UserData.GetInstance();

        PlayerPrefs.SetString("nickname", result.m_Data.m_NickName);
        data.NickName = result.m_Data.m_NickName;
        data.NicknameNextUpdate = result.m_Data.m_NicknameNextUpdate;
        PlayerPrefs.Save();

        Debug.Log("Success");

        OnClick_CreateSuccessWindow();
    }

    private void OnClick_CreateSuccessWindow()
    {
        // This guard allows at most one success window per instance; closing that window plays
        // this screen's closing animation.
        if (m_SuccessWindowData != null) return;
        m_SuccessWindowData = m_Manager.CreateGeneralWindow();

        m_SuccessWindowData.SetInputGuardTranseparent(false);
        m_SuccessWindowData.Title.text = null;
        m_SuccessWindowData.Message.text = "名前を変更しました";

        m_SuccessWindowData.SetEvent ( delegate{
            m_UIAnime.Close(0.05f, true, true);
            Debug.Log("成功");
        });

    }

    private void OnClick_CreateFailedWindow()
    {
        // The same single-window guard applies to the failed window, which is used for status 421.
        if (m_FaildWindowData != null) return;

        m_FaildWindowData = m_Manager.CreateGeneralWindow();


        m_FaildWindowData.SetInputGuardTranseparent(false);
        m_FaildWindowData.Title.text = null;
        m_FaildWindowData.Message.text = "名前の変更に失敗しました";

        m_FaildWindowData.SetEvent ( delegate{
            m_UIAnime.Close(0.05f, true, true);
            Debug.Log("失敗");
        });

    }
}
