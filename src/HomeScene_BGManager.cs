/*
 * Shows the home screen background and changes it by time of day. BgDayData loads three sprites by
 * name and registers morning, daytime and night windows with DateTimeZoneEventManagerForDevice;
 * each window's StartEvent passes its sprite to ChangeSprite_FadeOut. ChangeSprite_FadeOut sets
 * the new sprite on m_BG at once while a copied overlay that shows the old sprite fades out, which
 * gives a cross-fade. In the non-top-menu state, changes are only stored in m_BackupSprite, and
 * ChangeToTopMenuState applies them later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class HomeScene_BGManager : MonoBehaviour
{

    enum State
    {
        NonTopMenu,
        TopMenu,
    }

    [SerializeField]
    GameObject m_BGParentObj = null;
    [SerializeField]
    Image m_BG = null;
    /// <summary>
    /// Overlay showing the previous sprite during a fade; ChangeSprite_FadeOut creates it, and
    /// later calls or the state methods hide or destroy it.
    /// </summary>
    Image m_BG_FadeOut = null;

    /// <summary>
    /// Sprite to show on returning to the top menu; leaving the top menu sets it, and so does each
    /// change requested while away.
    /// </summary>
    Sprite m_BackupSprite = null;

    [SerializeField, Disable]
    Sprite m_DefaultSprite = null;

    [SerializeField]
    BgDayData m_DefaultBgDayData = null;

    State m_state = State.TopMenu;


    [System.Serializable]
    public class BgDayData
    {
        public enum State
        {
            // 朝
            Morning,
            // 昼
            Daytime,
            // 晩
            Night,
        }

        [System.Serializable]
        public class BgData
        {
            [HideInInspector]
            public string m_Name = null;
            public Sprite m_Sprite = null;

            public BgData()
            {
            }

            /// <summary>
            /// Polls the load once per frame until it ends; on error m_Sprite keeps its previous
            /// value, which may be null.
            /// </summary>
            public IEnumerator CoLoad( string name )
            {
                Lib.FileWork file = null;
                file = Lib.FileManager.Load( name , Lib.AssetFileType.Sprite , Lib.AssetFileStrageType.Resources , Lib.LoadPriority.Default );

                // ロード待ち
                while ( !file.IsLoadEnd() )
                {
                    yield return null;
                }

                // エラーチェック
                if ( !file.IsLoadError() )
                {
                    m_Sprite = file.Sprite;
                }
                yield return null;
            }
        }

        [SerializeField]
        BgData m_BgData_Morning;
        [SerializeField]
        BgData m_BgData_Daytime;
        [SerializeField]
        BgData m_BgData_Night;

        DateTimeZoneEventManagerForDevice.DateTimeZoneEventData m_EventData_Morning;
        DateTimeZoneEventManagerForDevice.DateTimeZoneEventData m_EventData_Daytime;
        DateTimeZoneEventManagerForDevice.DateTimeZoneEventData m_EventData_Night;

        /// <summary>
        /// The window lengths come from the differences between these hours, so this order must
        /// hold or a length turns negative.
        /// </summary>
        [SerializeField, Header("それぞれの開始時刻（朝 < 昼 < 晩 になるように設定する）（24時表記）")]
        private int m_MorningStartTime = 6;
        [SerializeField]
        private int m_DaytimeStartTime = 12;
        [SerializeField]
        private int m_NightStartTime = 18;
        
        /// <summary>
        /// Runs on the caller's MonoBehaviour because this class is not one. With the default
        /// hours: morning from 6 for 6 hours, daytime from 12 for 6 hours, night from 18 for 24 -
        /// 18 + 6 = 12 hours, ending at 06:00 the next day. Ids are the sprite names, so a second
        /// call with the same name replaces the earlier entries; EndEvent gets no listener.
        /// </summary>
        public IEnumerator CoInit( HomeScene_BGManager manager , string name)
        {
            // 【　タイムゾーンによる背景の切り替えの設定　】
            // それぞれのスプライトを非同期ロードしておく
            yield return m_BgData_Morning.CoLoad( name + "1_0" );
            yield return m_BgData_Daytime.CoLoad( name + "2_0" );
            yield return m_BgData_Night.CoLoad( name + "3_0" );

            // 時限イベント生成
            m_EventData_Morning = new DateTimeZoneEventManagerForDevice.DateTimeZoneEventData();
            m_EventData_Morning.m_Id = ( name + "1_0" ); // 識別ID

            // 初期化
            m_EventData_Morning.Init( m_MorningStartTime , 0 , m_DaytimeStartTime - m_MorningStartTime , 0 );

            // 開始イベントの登録
            m_EventData_Morning.StartEvent.AddListener(
                ()=>
                {
                    manager.ChangeSprite_FadeOut( m_BgData_Morning.m_Sprite );
                }
            );

            // 昼
            m_EventData_Daytime = new DateTimeZoneEventManagerForDevice.DateTimeZoneEventData();
            m_EventData_Daytime.m_Id = ( name + "2_0" ); // 識別ID
            
            m_EventData_Daytime.Init( m_DaytimeStartTime , 0 , m_NightStartTime - m_DaytimeStartTime , 0 );
            
            // 開始イベントの登録
            m_EventData_Daytime.StartEvent.AddListener(
                ()=>
                {
                    manager.ChangeSprite_FadeOut( m_BgData_Daytime.m_Sprite );
                }
            );

            // 夜
            m_EventData_Night = new DateTimeZoneEventManagerForDevice.DateTimeZoneEventData();
            m_EventData_Night.m_Id = ( name + "3_0" ); // 識別ID

            m_EventData_Night.Init( m_NightStartTime , 0 , 24 - m_NightStartTime + m_MorningStartTime , 0 );
            // 開始イベントの登録
            m_EventData_Night.StartEvent.AddListener(
                ()=>
                {
                    manager.ChangeSprite_FadeOut( m_BgData_Night.m_Sprite );
                }
            );

            // 時限イベント登録
            
            DateTimeZoneEventManagerForDevice.GetInstance().StopCheckInvokeEvent();
            // The loop was stopped just before so the list can change; the restart then runs a new
            // pass that fires the window now in progress.
            DateTimeZoneEventManagerForDevice.GetInstance().Add( m_EventData_Morning );
            DateTimeZoneEventManagerForDevice.GetInstance().Add( m_EventData_Daytime );
            DateTimeZoneEventManagerForDevice.GetInstance().Add( m_EventData_Night );
            DateTimeZoneEventManagerForDevice.GetInstance().StartCheckInvokeEvent();

            yield return null;
        }
    }

    public void Init()
    {
        m_DefaultSprite = m_BG.sprite;
    }

    public void Init( Sprite sprite )
    {
        m_DefaultSprite = sprite;
        m_BG.sprite = m_DefaultSprite;
    }

    /// <summary>
    /// An empty spriteName falls back to a built-in name; the loaded sprites are spriteName
    /// followed by 1_0, 2_0 and 3_0.
    /// </summary>
    public IEnumerator CoInit( string spriteName = "" , Sprite sprite = null )
    {
        if ( string.IsNullOrEmpty( spriteName ) )
        {
            spriteName = "01_home_bg01";
        }

        if ( sprite != null )
        {
            m_DefaultSprite = sprite;
        }
        m_DefaultSprite = m_BG.sprite;

        // The coroutine is started on this component because BgDayData cannot start one itself.
        yield return StartCoroutine( m_DefaultBgDayData.CoInit( this , spriteName ) );

        yield return null;
    }

    public void ChangeSprite( Sprite sprite )
    {
        m_BG.sprite = sprite;
    }

    /// <summary>
    /// In the non-top-menu state the sprite is only stored. Otherwise any earlier overlay is made
    /// transparent at once and dropped, a new overlay shows the old sprite and fades to alpha 0
    /// over fadeTime seconds, and m_BG switches at once. sprite must not be null when m_BG already
    /// has a sprite, because its name labels the overlay.
    /// </summary>
    public void ChangeSprite_FadeOut( Sprite sprite , float fadeTime = 0.5f )
    {
        if ( m_state == State.NonTopMenu )
        {
            m_BackupSprite = sprite;
            return;
        }

        if ( m_BG_FadeOut != null )
        {
            m_BG_FadeOut.CrossFadeAlpha( 0.0f , 0.0f , false );
            m_BG_FadeOut = null;
        }
        if ( m_BG.sprite != null )
        {
            // 今のスプライトが残るようにする
            m_BG_FadeOut = CreateImage( sprite.name , m_BGParentObj , m_BG.gameObject );
            m_BG_FadeOut.sprite = m_BG.sprite;
            m_BG_FadeOut.CrossFadeAlpha( 0.0f , fadeTime , false );
        }

        m_BG.sprite = sprite;
    }

    /// <summary>
    /// Adding an Image gives the new object a RectTransform. Copying the base's local pose,
    /// anchors, size and pivot afterwards makes the overlay cover the same rect when both share a
    /// parent space. The object is added as the parent's last child.
    /// </summary>
    static public Image CreateImage( string name , GameObject ParentObj , GameObject baseImageObj )
    {
        GameObject obj = new GameObject( "Image_FadeOut_" + name );
        obj.transform.SetParent( ParentObj.transform );

        var image = obj.AddComponent<Image>(); //UIエレメントの生成
        RectTransform rtrans = obj.GetComponent<RectTransform>();

        RectTransform rtransbase = baseImageObj.GetComponent<RectTransform>();

        rtrans.localPosition = rtransbase.localPosition;
        rtrans.localRotation = rtransbase.localRotation;
        rtrans.localScale = rtransbase.localScale;
        rtrans.anchorMin = rtransbase.anchorMin;
        rtrans.anchorMax = rtransbase.anchorMax;
        rtrans.anchoredPosition = rtransbase.anchoredPosition;
        rtrans.sizeDelta = rtransbase.sizeDelta;
        rtrans.pivot = rtransbase.pivot;

        return image;
    }

    /// <summary>
    /// Prefers the sprite saved for the top menu over the default. The Unity editor also calls a
    /// method named Reset when the component is reset.
    /// </summary>
    public void Reset()
    {
        if ( m_BackupSprite != null )
            m_BG.sprite = m_BackupSprite;
        else
            m_BG.sprite = m_DefaultSprite;
    }

    /// <summary>
    /// Saves the current sprite so ChangeToTopMenuState can restore it, and removes any fading
    /// overlay; once destroyed, the field compares equal to null in Unity, so later checks skip it.
    /// </summary>
    public void ChangeToNonTopMenuState()
    {
        m_state = State.NonTopMenu;

        m_BackupSprite = m_BG.sprite;

        if ( m_BG_FadeOut != null )
        {
            Destroy( m_BG_FadeOut.gameObject );
        }
    }

    /// <summary>
    /// Shows the latest requested or saved sprite directly, with no fade.
    /// </summary>
    public void ChangeToTopMenuState()
    {
        m_state = State.TopMenu;

        if ( m_BackupSprite != null )
        {
            m_BG.sprite = m_BackupSprite;
        }

        if ( m_BG_FadeOut != null )
        {
            Destroy( m_BG_FadeOut.gameObject );
        }
    }

}
