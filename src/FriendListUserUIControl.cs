/*
 * Fills one friend-list row from a FriendData record and sends its button clicks back to the
 * owning HomeScene_SystemMenu. CoLoadFriendUser must run first, because it stores the scene and
 * the friend's master ID that the click handlers use. It chooses between request mode (accept,
 * delete and preview) and friend mode (delete and preview). It then fills the texts and starts one
 * icon load per costume slot, and each load finishes on its own later frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;
using Lib;

public class FriendListUserUIControl : MonoBehaviour
{
    /// <summary>
    /// Stays -1 until CoLoadFriendUser copies in the friend's master ID; each click handler passes
    /// the stored value to the scene unchanged.
    /// </summary>
    [SerializeField] private int m_FriendDataID = -1;

	[SerializeField] private Image m_Back = null;
    [SerializeField] private Text m_NickName  = null;
    [SerializeField] private Text m_IdolRank  = null;
    [SerializeField] private Text m_FriendID  = null;
    [SerializeField] private Text m_BottomMessage = null;
    [SerializeField] private Text m_LastPlay = null;
    [SerializeField] private Image m_Accessory = null;
    [SerializeField] private Image m_Upperbody = null;
    [SerializeField] private Image m_Underbody = null;

    [SerializeField] private Button m_Preview = null;
    [SerializeField] private Button m_Accept = null;
    [SerializeField] private Button m_Delete = null;

    /// <summary>
    /// Request mode switches on all three of these objects and friend mode only the delete and
    /// preview ones, so the accept one keeps its earlier state there.
    /// </summary>
    [SerializeField] private GameObject m_ButtonScreenPreview = null;
    [SerializeField] private GameObject m_ButtonScreenAccept = null;
    [SerializeField] private GameObject m_ButtonScreenDelete = null;

    private HomeScene_SystemMenu m_Scene = null;

    /// <summary>
    /// Fills the row for either a pending request (inviteMode true) or an existing friend.
    /// The listeners of an earlier call are removed first, so a reused row fires each click once.
    /// </summary>
    public IEnumerator CoLoadFriendUser( HomeScene_SystemMenu scene, FriendData data, bool inviteMode  )
    {
        this.m_Accept.onClick.RemoveAllListeners();
        this.m_Delete.onClick.RemoveAllListeners();
        this.m_Preview.onClick.RemoveAllListeners();

        // 招待モードのとき
        if( inviteMode == true )
        {
            // Needs a Lib.ImageSwap component on this GameObject; it gets true here and false in
            // friend mode.
            this.GetComponent<Lib.ImageSwap>().SetSwapCondition( true );

            // ボタン　ー＞　「許可」「拒否」」
            this.m_Accept.gameObject.SetActive( true );
            
            {
                // 申請受取日
                this.m_BottomMessage.text = "申請受取日：" + data.m_Message;

                // 承認ボタンのイベント登録
                this.m_Accept.onClick.AddListener( OnClick_Accept );

                this.m_Delete.onClick.AddListener( OnClick_Delete );

                this.m_Preview.onClick.AddListener( OnClick_Preview );



                this.m_ButtonScreenAccept.SetActive( true );
                this.m_ButtonScreenDelete.SetActive( true );
                this.m_ButtonScreenPreview.SetActive( true );

            }
        }
        else // フレンド表示モードのとき
        {
            this.GetComponent<Lib.ImageSwap>().SetSwapCondition( false );

            // ボタン　ー＞　「解除」
            this.m_Accept.gameObject.SetActive( false );

            {
                // 登録されたダンス
                if( data.m_Message == string.Empty )
                {
                    // An empty m_Message means the friend has no audition entry; any other value
                    // is inserted into the entered-audition format string.
                    this.m_BottomMessage.text = MessageData.m_MSG_FRIEND_NOT_ENTRY_AUDITION;
                }
                else
                {       
                    this.m_BottomMessage.text = string.Format(MessageData.m_MSG_FRIEND_ENTRED_AUDITION, data.m_Message );
                }

                // ボタンのイベント登録
                this.m_Delete.onClick.AddListener( OnClick_Delete );
                this.m_Preview.onClick.AddListener( OnClick_Preview );

                this.m_ButtonScreenDelete.SetActive(true);
                this.m_ButtonScreenPreview.SetActive(true);
            }
        }
        

        this.m_Scene = scene;
        // The text fields below pad the rank with D3, so 7 shows as 007, and pad the last-play
        // days to three characters, so "5" shows as 005. They cut m_SocialID into three groups of
        // three, so 123456789 shows as 123-456-789, and an ID shorter than nine characters makes
        // Substring throw.
        this.m_FriendDataID = data.m_FriendDataMasterID;


        // ニックネーム
        this.m_NickName.text =  data.m_NickName;

        // アイドルランク
        this.m_IdolRank.text = "アイドルランク：" + data.m_IdolRank.ToString("D3");

        // フレンドID
        this.m_FriendID.text = "フレンドID：" + data.m_SocialID.Substring( 0, 3 ) + "-" + data.m_SocialID.Substring( 3, 3 ) + "-" + data.m_SocialID.Substring( 6, 3 );

        // 最終ログイン
        this.m_LastPlay.text = "最終プレイ" + System.Environment.NewLine + data.m_LastPlayDays.PadLeft(3,'0') + "日前";
        

        // コスチューム
        StartCoroutine( CoLoadCostumeIconData( this.m_Accessory, data.m_Accessory.m_CostumeID, data.m_Accessory.m_FileName) );
        StartCoroutine( CoLoadCostumeIconData( this.m_Upperbody, data.m_Upperbody.m_CostumeID, data.m_Upperbody.m_FileName) );
        StartCoroutine( CoLoadCostumeIconData( this.m_Underbody, data.m_Underbody.m_CostumeID, data.m_Underbody.m_FileName) );

        // Yields once so the method can run as a coroutine; the three icon loads run separately,
        // so the icons may still be unset when the caller resumes.
        yield return null;

    }
    /// <summary>
    /// Polls the FileWork once per frame until IsLoadEnd is true, then puts its sprite on the given
    /// Image; deactivating the row stops this coroutine before the sprite is set.
    /// </summary>
    IEnumerator CoLoadCostumeIconData( Image image, int itemId, string filename )
    {
        FileWork work = null;
        
        work = Utility.GetLoadCostumeIconInfo( itemId, filename );

        while( work.IsLoadEnd() == false ){ yield return null; }

        image.sprite = work.Sprite;
    }



    public void OnClick_Accept()
    {
        // Accept and delete play the same sound effect; preview plays none.
        AudioManager.PlaySE( SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144 );

        m_Scene.OnClick_AcceptFriendRequest( this.m_FriendDataID );
    }
    public void OnClick_Delete()
    {
        AudioManager.PlaySE( SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144 );
        
        m_Scene.OnClick_DeleteFriend( this.m_FriendDataID );
    }
    public void OnClick_Preview()
    {
        m_Scene.OnClick_PreviewFriendCostume( this.m_FriendDataID );
    }

}
