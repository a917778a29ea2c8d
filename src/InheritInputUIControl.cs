using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Text.RegularExpressions;






public class InheritInputUIControl : MonoBehaviour
{
    [SerializeField, Header("ウィンドウ情報")]
    private GameObject m_GeneralWindow;

    [SerializeField, Header("入力関連")]
    private InputField m_UserIdInputField;
    [SerializeField]
    private Text m_UserIdInputFieldText;
    [SerializeField]
    private InputField m_InheritCodeInputField;
    [SerializeField]
    private Text m_InheritCodeInputFieldText;

    [SerializeField, Header("ボタン")]
    private Button m_ConfirmButton;
    [SerializeField]
    private Button m_CanselButton;

    [SerializeField, Header("その他")]
    private TitleSceneManager m_SceneData;

    [SerializeField]
    private string m_InputName;

    [SerializeField]
    private bool m_VerCheckFailed;

    [SerializeField]
    private UIAnimeManager m_UIAnime;

    //初期化
    public void Init(TitleSceneManager scene)
    {
        if(m_SceneData != null)
        {
            return;
        }

        m_SceneData = scene;

        m_CanselButton.onClick.AddListener(scene.CloseInheritWindow);
        m_CanselButton.onClick.AddListener(OnClick_Close);
        m_ConfirmButton.onClick.AddListener(OnClick_Confirm);

        m_UIAnime.Open(0.05f, true);
    }

    //決定ボタンを押した時の挙動
    public void OnClick_Confirm()
    {
        Lib.AudioManager.PlaySE(SoundDataName.Local_CueSheetName, SoundDataName.Local_SE_144);

        StartCoroutine(CoInherit());
    }
    //引継処理
    private IEnumerator CoInherit()
    {
        //入力チェック
        if (!checkInputStrings())
        {
            GeneralWindowUIControl errorPopup = m_SceneData.CreateGeneralWindow();
            errorPopup.Title.text = MessageData.m_MSG_INFOTITLE;
            errorPopup.Message.text = ErrorCodeList.E450;
            yield break;
        }


        yield return StartCoroutine(CoCheckVersion());
        if (m_VerCheckFailed)
        {
            yield break;
        }

        ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            string platform = "android";
#if UNITY_IOS
                platform = "ios";
#endif
            WWWForm postData = new WWWForm();
            postData.AddField("platform", platform);
            postData.AddField("user_id", m_UserIdInputField.text);
            postData.AddField("inherit_code", m_InheritCodeInputField.text);
        

        yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "user/inheritUser.php", postData, false));
   

        if (connectionManager.IsConnectionFailed)
        {
            yield break;
        }

        MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
        ConnectionResult<LoginData> result = null;

        try
        {
            result = packer.Unpack<ConnectionResult<LoginData>>(connectionManager.GetResult().bytes);
        }
        catch (FormatException)
        {
            Debug.LogError(connectionManager.GetResult().text);
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E163));
            yield break;
        }
        if (result == null)
        {
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E163 + "U"));
            yield break;
        }

        if (result.m_Status.m_Code == 450)
        {
            GeneralWindowUIControl errorPopup = m_SceneData.CreateGeneralWindow();
            errorPopup.Title.text = MessageData.m_MSG_INFOTITLE;
            errorPopup.Message.text = ErrorCodeList.E450;
            yield break;
        }
        if (result.m_Status.m_Code != 200)
        {
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code));
            yield break;
        }

        //ログイン情報を一度全部消す
        PlayerPrefs.DeleteAll();

        var data = UserData.GetInstance();
        //ログインに必要な情報を保存　(以下情報は　引継用にメモリに残しておく　ログイン失敗時に再度引き継ぎ画面を表示するため)
        PlayerPrefs.SetString("user_id", result.m_Data.m_UserID);
        PlayerPrefs.SetString("password", result.m_Data.m_Password);
        PlayerPrefs.SetString("token", result.m_Data.m_Token);
        PlayerPrefs.SetString("nickname", result.m_Data.m_NickName);
        PlayerPrefs.Save();

        GeneralWindowUIControl generaWindowUIData = m_SceneData.CreateGeneralWindow();
        generaWindowUIData.SetButtonActive(false);
        generaWindowUIData.Title.text = MessageData.m_MSG_INFO_INHERIT;
        generaWindowUIData.Message.text = MessageData.m_MSG_IS_INHERIT_SUCCESS_2;

        while (generaWindowUIData != null)
        {
            yield return null;
        }

        OnClick_Close();
    }
    //バージョンチェック
    private IEnumerator CoCheckVersion()
    {
        ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            string platform = "android";

#if UNITY_IOS
                platform = "ios";
#endif

            WWWForm postData = new WWWForm();
            postData.AddField("platform", platform);
            if (PlayerPrefs.HasKey("token"))
            {
                postData.AddField("token", PlayerPrefs.GetString("token"));
            }
            postData.AddField("client_api_ver", GameId.Defines.m_APIVersionCode);

            if (PlayerPrefs.HasKey("client_resource_ver"))
            {
                postData.AddField("client_resource_ver", PlayerPrefs.GetInt("client_resource_ver"));
            }
            else
            {
                postData.AddField("client_resource_ver", GameId.Defines.m_ResourceVersionCode);
            }
       

        yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "system/getServerStatus.php", postData, false));

        if (connectionManager.IsConnectionFailed)
        {
            yield break;
        }

        MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
        ConnectionResult<ServerStatus> result = null;
        m_VerCheckFailed = true;
        try
        {
            result = packer.Unpack<ConnectionResult<ServerStatus>>(connectionManager.GetResult().bytes);
        }
        catch (FormatException)
        {
            Debug.LogError(connectionManager.GetResult().text);
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E100));
            yield break;
        }
        if (result == null)
        {
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E100 + "U"));
            yield break;
        }
        if (result.m_Status.m_Code == 450)
        {
            GeneralWindowUIControl errorPopup = m_SceneData.CreateGeneralWindow();
            errorPopup.Title.text = MessageData.m_MSG_INFOTITLE;
            errorPopup.Message.text = ErrorCodeList.E450;
            yield break;
        }
        if (result.m_Status.m_Code != 200)
        {
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code));
            yield break;
        }

        PlayerPrefs.SetInt("client_resource_ver", result.m_Data.m_ResourceVer);

        //お知らせの表示
        if (result.m_Data.m_OpenNotice)
        {
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, result.m_Data.m_Message, result.m_Data.m_OpenStorePage));
            yield break;
        }
        m_VerCheckFailed = false;
    }

    //入力した値をチェック
    private bool checkInputStrings()
    {
        if (m_UserIdInputField.text.Length != 8)
        {
            Debug.Log("found invalid length user_id");
            return false;
        }
        if (!Regex.Match(m_UserIdInputField.text, "^[a-zA-Z0-9]+$").Success)
        {
            Debug.Log("found invalid user_id");
            return false;
        }

        if (m_InheritCodeInputField.text.Length != 15)
        {
            Debug.Log("found invalid length inherit_code");
            return false;
        }
        if (!Regex.Match(m_InheritCodeInputField.text, "^[ァ-ヴ!ー]+$").Success)
        {
            Debug.Log("found invalid inherit_code");
            return false;
        }
        return true;

    }

    //このウィンドウを閉じる
    public void OnClick_Close()
    {
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_001);
        m_UIAnime.Close(0.05f, true, true);
    }
}
