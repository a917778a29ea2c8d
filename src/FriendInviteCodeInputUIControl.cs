/*
 * Shows the player's own friend ID, sends a typed friend invite code to the server, and reports
 * the outcome in a one-button window. Init must be called with the home scene manager before any
 * button is used, because both the window factory and the send path depend on it.
 * OnClick_SendButton checks the code and starts CoSendInvite, and m_SendingInvite blocks repeat
 * sends until a path clears it. Known server status codes map to fixed messages through
 * OnClick_CreateGeneralWindow, and other failures go to the shared system error view.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using MsgPack;

public class FriendInviteCodeInputUIControl : MonoBehaviour
{
    [SerializeField]
    private Text m_Title;

    [SerializeField]
    [Header("名前入力フォーム")]
    private InputField m_InputField;
    [SerializeField]
    private Text m_InputFieldText;

    [SerializeField]
    [Header("ボタン")]
    private Button m_SendButton;
    [SerializeField]
    private Button m_CancelButton;

    [Header("その他")]
    private HomeSceneManager m_Manager;
    private GeneralWindowUIControl m_GeneralWindowUIData;
    private GeneralConfirmWindowUIControl m_GeneralConfirmWindowUIData;

    [SerializeField]
    private UIAnimeManager m_UIAnime;
    [SerializeField]
    private GameObject m_Window;
    
    private GeneralWindowUIControl m_GeneralWindowUI;

    /// <summary>
    /// Set on each accepted tap. Cleared on an invalid code, and at the end of CoSendInvite after
    /// the offline path or a status-200 reply. Every other exit of CoSendInvite leaves it set.
    /// </summary>
    private bool m_SendingInvite = false;

    // =========================================================================
    //　メソッド
    // ------------------------------------------------------------

    public void Init( HomeSceneManager manager )
    {
        m_Manager = manager;
        UserData data = UserData.GetInstance();
        // Formats the nine-character social ID as three groups of three; a shorter ID makes
        // Substring throw.
        m_Title.text = "マイフレンドID：" + data.SocialID.Substring( 0, 3 ) + "-" + data.SocialID.Substring(3 ,3 ) + "-" + data.SocialID.Substring(6 ,3 );

        // Listeners are added without clearing, so each extra Init call adds another handler to
        // each button.
        m_SendButton.onClick.AddListener(() =>
        {
            this.OnClick_SendButton();
        });

        m_CancelButton.onClick.AddListener(() =>
        {
            this.OnClick_CancelButton();
        });

        //開く処理
        m_UIAnime.Open();
    }

    public void OnClick_SendButton()
    {
        //	招待申請を出すときは連打防止
        if( m_SendingInvite == true ) return;
        m_SendingInvite = true;

        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName,SoundDataName.System_SE_001);

        string inputText = m_InputFieldText.text;
        // The check reads the display Text, while CoSendInvite sends m_InputField.text.
        if( CheckInputIDNumber( inputText ) == false )
        {
            m_GeneralWindowUIData = m_Manager.CreateGeneralWindow();
            m_GeneralWindowUIData.SetInputGuardTranseparent(false);
            //タイトルセット
            m_GeneralWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
            //メッセージセット
            m_GeneralWindowUIData.Message.text = MessageData.m_MSG_FRIEND_INVALID_CODE;
            //連打禁止解除
            m_SendingInvite = false;
            return;
        }

        StartCoroutine( CoSendInvite() );
    }

    private bool CheckInputIDNumber( string inputText )
    {
        // A valid code is exactly nine characters that int.TryParse accepts. Every nine-digit
        // number fits in an int, since the largest, 999999999, is below the int limit.
        if( string.IsNullOrEmpty( inputText ) || inputText.Length != 9 ) return false;

        int result = 0;
        // With the default number style, a leading sign or surrounding white space also passes, so
        // "-12345678" is accepted.
        if( int.TryParse( inputText, out result )== false ) return false;

        return true;
    }

    public void OnClick_CancelButton()
    {
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName,SoundDataName.System_SE_002);
        
        m_UIAnime.Close(0.05f, true, true);
    }


    private IEnumerator CoSendInvite()
    {
        // In offline mode no request is sent and the flag is simply cleared below.
        if( DebugManager.OfflineMode() == false )
        {
            
            ConnectionManager connectionManager = FindObjectOfType< ConnectionManager >();
            WWWForm postData = new WWWForm();

            // The session token comes from PlayerPrefs, and a missing key gives an empty string.
            postData.AddField( "token", PlayerPrefs.GetString("token") );
            postData.AddField( "friend_invite_code", m_InputField.text );

            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "friend/inputFriendCode.php",
                                                                    postData,
                                                                    true));
            // Ends here without clearing the send flag.
            if( connectionManager.IsConnectionFailed )
            {
                //リトライでキャンセル
                yield break;
            }

            ObjectPacker packer = new ObjectPacker();
            ConnectionResult<byte> result = null;

            try
            {
                // A FormatException from unpacking logs the raw reply text and shows error E165.
                result = packer.Unpack<ConnectionResult<byte>>(connectionManager.GetResult().bytes);
            }
            catch(FormatException)
            {
                Debug.LogError( connectionManager.GetResult().text );
                StartCoroutine( SystemViewLayer.CoCreateErrorMessage( MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E165, false ) );
                yield break;
            }

            if( result == null )
            {
                // A null result shows the same code with a U suffix, so the two failures can be
                // told apart.
                StartCoroutine( SystemViewLayer.CoCreateErrorMessage( MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E165 + "U", false ) );
                yield break;
            }
            else
            {
                // The listed codes get their own messages in a window whose OK also closes this
                // screen. Any other non-200 code shows E followed by the number, so 500 gives
                // E500.
                if( result.m_Status.m_Code == 451 )
                {
                    // 自身のIDを入力した場合
                    this.OnClick_CreateGeneralWindow( ErrorCodeList.E451 );
                    yield break;
                }
                else if( result.m_Status.m_Code == 452 )
                {
                    // 存在しないフレンドの場合
                    this.OnClick_CreateGeneralWindow( ErrorCodeList.E452 );
                    yield break;
                }
                else if( result.m_Status.m_Code == 453 )
                {
                    // 招待申請が残っている場合(招待対象がまだ返事をしていない場合)
                    this.OnClick_CreateGeneralWindow( ErrorCodeList.E453 );
                    yield break;
                }
                else if( result.m_Status.m_Code == 454 )
                {
                    // すでにフレンドの場合
                    this.OnClick_CreateGeneralWindow( ErrorCodeList.E454 );
                    yield break;
                }
                else if( result.m_Status.m_Code == 457 )
                {
                    // フレンド招待希望数が一杯の場合
                    this.OnClick_CreateGeneralWindow( ErrorCodeList.E457 );
                    yield break;
                }
                else if( result.m_Status.m_Code != 200 )
                {
                    StartCoroutine( SystemViewLayer.CoCreateErrorMessage( MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false ) );
                    yield break;
                }
                else
                {
                    // Success uses the same window, so pressing OK also closes the input screen.
                    this.OnClick_CreateGeneralWindow( MessageData.m_MSG_FRIEND_SENT_INVITE );
                }
            }
        }

        //連打禁止解除  宛先IDを変更してもう一度だせる
        m_SendingInvite = false;

        yield return null;
    }

    /// <summary>
    /// Builds at most one result window at a time. While the window made earlier still exists,
    /// later calls return without showing anything; Unity's null check treats a destroyed object as
    /// null.
    /// </summary>
    private void OnClick_CreateGeneralWindow( string message )
    {
        //生成確認用
        if (m_GeneralWindowUI != null) return;

        //確認UI
        m_GeneralWindowUI = m_Manager.CreateGeneralWindow();
        m_GeneralWindowUI.SetInputGuardTranseparent(false);
        //タイトルセット
        m_GeneralWindowUI.Title.text = MessageData.m_MSG_INFOTITLE;
        //メッセージセット
        m_GeneralWindowUI.Message.text = message;

        //リザルトが返ってきたら、画面を制御する
        m_GeneralWindowUI.SetEvent(() =>
        {
            // Pressing OK closes this input screen with the same animation call the cancel button
            // uses.
            m_UIAnime.Close(0.05f, true, true);
        });
    }
}
