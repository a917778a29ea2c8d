/*
 * Fills a friend's or a free-rental costume card from a RentalData record and passes taps on its
 * three costume slots to the parent confirm screen. CoLoadFriendUser must run first, because it
 * stores the parent, the friend master ID and the record that the button listeners and
 * OnClick_CostumeIcon read later. The text fields are set at once, while each slot's icon loads in
 * its own coroutine, so icons can appear after the card text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class FriendCostumeUIControl : MonoBehaviour
{
    [SerializeField]
    private DungeonEnterConfirmUIControl m_Parent;

    [SerializeField]
    private Text m_NickName;
    [SerializeField]
    private Text m_IdolRank;
    [SerializeField]
    private Text m_FriendID;
    [SerializeField]
    private Text m_LastPlay;

    /// <summary>
    /// Stays -1 until CoLoadFriendUser copies m_FriendDataMasterID, and the parent receives this
    /// value with every slot tap.
    /// </summary>
    [SerializeField]
    private int m_FriendDataID = -1;
    [SerializeField]
    private RentalData m_Data;

    [SerializeField]
    private Image m_AccessoryIcon;
    [SerializeField]
    private Image m_UpperbodyIcon;
    [SerializeField]
    private Image m_UnderbodyIcon;

    [SerializeField]
    private Text m_AccessoryLevel;
    [SerializeField]
    private Text m_UpperbodyLevel;
    [SerializeField]
    private Text m_UnderbodyLevel;

    [SerializeField]
    private Button m_AccessoryButton;
    [SerializeField]
    private Button m_UpperbodyButton;
    [SerializeField]
    private Button m_UnderbodyButton;

    // =========================================================================
    //　メソッド
    // ------------------------------------------------------------

    public IEnumerator CoLoadFriendUser( DungeonEnterConfirmUIControl parent, RentalData data  )
    {
        m_Parent = parent;
        m_FriendDataID = data.m_FriendDataMasterID;

        //	ニックネーム
        if( data.m_NickName == string.Empty )
        {
            // Only an exactly empty nickname picks the rental label; the rank, friend ID and
            // last-play blocks test the same condition and are blanked in that case.
            m_NickName.text = "フリーレンタル衣装";
        }
        else
        {
            m_NickName.text = data.m_NickName;
        }

        //	ランク
        if( data.m_NickName == string.Empty )
        {
            m_IdolRank.text = string.Empty;		
        }
        else
        {
            // D3 zero-pads to three digits, so a rank of 7 shows as 007.
            m_IdolRank.text = "アイドルランク：" + data.m_IdolRank.ToString( "D3" );
        }

        //	フレンド
        if( data.m_NickName == string.Empty )
        {
            m_FriendID.text = string.Empty;		
        }
        else
        {
            // Splits the social ID into three groups of three, so 123456789 becomes 123-456-789;
            // an ID shorter than nine characters makes Substring throw.
            m_FriendID.text = "フレンドID：" + data.m_SocialID.Substring( 0, 3 ) + "-" + data.m_SocialID.Substring( 3, 3 ) + "-" + data.m_SocialID.Substring( 6, 3 );
        }

        //	最終プレイ
        if( data.m_NickName == string.Empty )
        {
            m_LastPlay.text = string.Empty;	
        }
        else
        {
            // PadLeft works on the string, so "5" becomes "005", while a value longer than three
            // characters is kept whole.
            m_LastPlay.text = "最終プレイ" + System.Environment.NewLine + data.m_LastPlayDays.PadLeft(3, '0') + "日前";
        }

        m_Data = data;

        // Clearing first lets the card be reloaded with new data without stacking listeners from
        // an earlier load.
        m_AccessoryButton.onClick.RemoveAllListeners();
        m_UpperbodyButton.onClick.RemoveAllListeners();
        m_UnderbodyButton.onClick.RemoveAllListeners();

        //	各情報をセットする
        m_AccessoryButton.onClick.AddListener( 
            () => 
            {
                // Each lambda reads m_Data when clicked, not when added, so a tap always uses the
                // record from the latest load.
                this.OnClick_CostumeIcon
                ( 
                    m_Data.m_Accessory.m_ItemID
                );
            }
        );
        m_UpperbodyButton.onClick.AddListener
        (
            () => 
            {
                this.OnClick_CostumeIcon
                (
                    m_Data.m_Upperbody.m_ItemID
                );
            }
        );
        m_UnderbodyButton.onClick.AddListener
        (
            () => 
            {
                this.OnClick_CostumeIcon
                ( 
                    m_Data.m_Underbody.m_ItemID
                );
            }
        );

        //	強化Lv
        m_AccessoryLevel.text = "Lv" + m_Data.m_AccessoryLevel.ToString( "D2" );
        // D2 pads levels to two digits, so level 3 shows as Lv03.
        m_UpperbodyLevel.text = "Lv" + m_Data.m_UpperbodyLevel.ToString( "D2" );
        m_UnderbodyLevel.text = "Lv" + m_Data.m_UnderbodyLevel.ToString( "D2" );

        // The three icon loads run side by side, and this coroutine does not wait for them.
        StartCoroutine( this.CoLoadCostumeIconData( m_AccessoryIcon, m_Data.m_Accessory.m_ItemID, m_Data.m_Accessory.m_FileName ) );
        StartCoroutine( this.CoLoadCostumeIconData( m_UpperbodyIcon, m_Data.m_Upperbody.m_ItemID, m_Data.m_Upperbody.m_FileName ) );
        StartCoroutine( this.CoLoadCostumeIconData( m_UnderbodyIcon, m_Data.m_Underbody.m_ItemID, m_Data.m_Underbody.m_FileName ) );

        // Yields one frame and ends, so a caller waiting on this coroutine can resume before the
        // icons have loaded.
        yield return null;
    }

    private IEnumerator CoLoadCostumeIconData( Image image, int itemId, string filename )
    {
        //	ファイルロード
        Lib.FileWork work = null;

        work = Utility.GetLoadCostumeIconInfo( itemId, filename );
       
        // Polls once per frame until the file work reports completion, with no time limit.
        while( work.IsLoadEnd() == false )
        {
            yield return null;
        }

        //	各スプライトにあてがう
        image.sprite = work.Sprite;
    }

    /// <summary>
    /// Finds the slot by comparing item IDs in the order accessory, upper body, under body. If two
    /// slots share an ID, the first one wins, and an ID that matches none sends nothing to the
    /// parent.
    /// </summary>
    public void OnClick_CostumeIcon( int costume_id )
    {
        if( m_Data.m_Accessory.m_ItemID == costume_id )
        {
            m_Parent.OnClick_CostumeIcon( m_FriendDataID, m_Data.m_Accessory, m_Data.m_AccessoryLevel );
        }
        else if( m_Data.m_Upperbody.m_ItemID == costume_id )
        {
            m_Parent.OnClick_CostumeIcon( m_FriendDataID, m_Data.m_Upperbody, m_Data.m_UpperbodyLevel );
        }
        else if( m_Data.m_Underbody.m_ItemID == costume_id )
        {
            m_Parent.OnClick_CostumeIcon( m_FriendDataID, m_Data.m_Underbody, m_Data.m_UnderbodyLevel );
        }
    }
}
