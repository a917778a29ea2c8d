/*
 * Shows one full-screen background at a time on the m_CanvasBack canvas and cross-fades from the
 * previous one. Draw builds a new UI object named after the data label: either a RawImage driven
 * by the UV-scroll Animator, or a plain Image. It stretches the object over the canvas behind its
 * other children and fades the old background's alpha to zero. m_CurrentBackground holds the
 * visible background and m_FadeOutBackground the one fading away, while m_BackgroundList and
 * m_BackgroundTable track created objects for Clear. A faded background stays in the hierarchy
 * until the next Draw that creates a background, or until Clear or Init destroys it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 仮想解像度対応したキャンバスに背景を表示させるためのマネージャー
/// </summary>
public class AdvBackgroundCanvasManager : MonoBehaviour
{
    #region メンバ変数
    /// <summary>
    /// イベント通常地切り替え用
    /// </summary>
    private bool m_IsEventScene = false;

    /// <summary>
    /// 背景を表示するキャンバス
    /// </summary>
    [SerializeField]
    GameObject m_CanvasBack = null;

    /// <summary>
    /// uvスクロール用アニメーター
    /// </summary>
    [SerializeField]
    RuntimeAnimatorController m_UvScrollAnimator = null;

    /// <summary>
    /// 背景オブジェクトリスト  背景が何枚あっても揃えるように余った分は消す
    /// </summary>
    private List<GameObject> m_BackgroundList = new List<GameObject>();

    /// <summary>
    /// 重複確認用
    /// </summary>
    private Dictionary<string, GameObject> m_BackgroundTable = new Dictionary<string, GameObject>();
    #endregion

    #region プロパティ
    /// <summary>
    /// Sceneが通常かどうか
    /// </summary>
    public bool IsEventScene
    {
        get { return m_IsEventScene; }
        set{ m_IsEventScene = value; }
    }
    #endregion


    #region メンバ変数
    /// <summary>
    /// m_FadeOutBgはフェードアウトしながら破棄される予定の背景を入れておく
    /// フェードしてきた場合は登録しない
    /// </summary>
    private BackgroundData m_FadeOutBackground = new BackgroundData();

    /// <summary>
    /// m_CurrentBgはレイヤーから取得できないものに使用する
    /// </summary>
    private BackgroundData m_CurrentBackground = new BackgroundData();

    /// <summary>
    /// 背景（中にuvスクロールが同じなのかなどの情報保持しておく）
    /// </summary>
    private class BackgroundData
    {
        /// <summary>
        /// 背景を保持しておく
        /// </summary>
        public GameObject m_Background;

        /// <summary>
        /// uvスクロールかどうかを保持しておく
        /// </summary>
        public bool m_isUvScroll = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BackgroundData()
        {

        }

        /// <summary>
        /// コピーコンストラクタ
        /// </summary>
        public BackgroundData( BackgroundData bg )
        {
            // Copies the two references into a separate record, so that later writes to
            // m_CurrentBackground do not also change the record of the background that is fading
            // out.
            this.m_Background   = bg.m_Background;
            this.m_isUvScroll   = bg.m_isUvScroll;
        }
    }
    #endregion


    #region キャンバス管理
    /// <summary>
    /// exセンタリング用  canvasに対応するオブジェクトにしか出来ない
    /// </summary>
    /// <param name="background"></param>
    private void Add( GameObject background )
    {
        // 重複エラー
        if ( m_BackgroundTable.ContainsKey( background.ToString() ) ) { Debug.Log( "背景（キャンバス版）: " + background.ToString() + "はすでに存在する。" ); return; }
        
        // 追加
        m_BackgroundTable.Add( background.ToString(), background );
        // The list and table are kept in step. The table key is the GameObject's ToString text,
        // which includes its name, so a second background with the same label is logged and left
        // untracked.
        m_BackgroundList.Add( background );
    }
    #endregion


    #region 背景描画

    /// <summary>
    /// 描画（フェード有り） raw
    /// </summary>
    /// <param name="data"></param>
    /// <param name="fadeTime"></param>
    public void Draw( AdvBackgroundCanvasData data, float fadeTime, bool isUvScroll = false, float speed = 1.0f )
    {
        // A new background is built when nothing is shown or the label differs. Drawing the label
        // already on screen only updates the scroll speed, in the else branch below.
        if ( m_CurrentBackground == null || m_CurrentBackground.m_Background == null || m_CurrentBackground.m_Background.name != data.Label )
        {
            // 器を作成
            GameObject bg = new GameObject( data.Label );

            // 座標等調整
            bg.AddComponent<RectTransform>();

            RawImage           raw            = null;
            Image              image          = null;

            // The UV-scroll path needs a RawImage for the Animator to scroll. Which path was taken
            // is recorded in m_isUvScroll, because fading later must fetch the matching component.
            if( isUvScroll )
            {
                // rawを使える状態にする
                raw = bg.AddComponent<RawImage>();
                raw.texture = data.SourceRawImage.texture;

                // 色変更
                raw.color = data.ImageColor;

                // uvスクロールを使う
                bg.AddComponent<Animator>().runtimeAnimatorController = m_UvScrollAnimator;
                // The Speed parameter is set on the Animator just added, so the scroll starts at
                // the requested rate. The default is 1.0.
                bg.GetComponent<Animator>().SetFloat( "Speed", speed );
            }
            else
            {
                // Imageを使える状態にする
                image = bg.AddComponent<Image>();
                image.sprite = data.SourceImage.sprite;
                
                // 色変更
                image.color  = data.ImageColor;
            }

            // スクリーンいっぱいになるように調整
            AddChildUIFullScreen( m_CanvasBack.transform, bg );
            // Moving the new object to the first sibling draws it behind the old background. The
            // old one then fades out over it and reveals the new one underneath.
            bg.transform.SetAsFirstSibling();

            // Registration happens even on the duplicate-label path, where Add only logs. The new
            // object is already parented and visible either way.
            Add( bg );

            // フェード中に新たに更新命令が来たら前のを消す
            if ( m_FadeOutBackground != null && m_FadeOutBackground.m_Background != null )
            {
                m_BackgroundList.Remove( m_FadeOutBackground.m_Background );
                m_BackgroundTable.Remove( m_FadeOutBackground.m_Background.ToString() );
                // A background still fading from an earlier Draw is removed from tracking and
                // destroyed at once, so that at most one fading background exists.
                Destroy( m_FadeOutBackground.m_Background );
            }
            
            // フェード有りの場合はフェードアウトと呼び出し元で記録保持してる背景をフェードアウトさせた後に記録保持してる背景を消す
            if ( m_CurrentBackground != null && m_CurrentBackground.m_Background != null )
            {
                // フェードして来たというのが無ければ
                if ( bg != null ? bg.ToString() != m_CurrentBackground.m_Background.ToString() : true )
                {
                    // コピー作成
                    m_FadeOutBackground = new BackgroundData( m_CurrentBackground );
                    m_BackgroundList.Remove( m_CurrentBackground.m_Background );
                    // The outgoing background leaves the list and table, so it is now reachable
                    // only through m_FadeOutBackground. The next Draw or Clear destroys it through
                    // that field.
                    m_BackgroundTable.Remove( m_CurrentBackground.m_Background.ToString() );

                    // フェードアウト（rawとimageを選別）
                    if( m_FadeOutBackground.m_isUvScroll )
                    {
                        // CrossFadeAlpha must be called on the component type the background was
                        // built with: RawImage for UV scroll, Image otherwise. Otherwise
                        // GetComponent returns null.
                        m_FadeOutBackground.m_Background.GetComponent<RawImage>().CrossFadeAlpha( 0.0f, fadeTime, false );
                    }
                    else
                    {
                        m_FadeOutBackground.m_Background.GetComponent<Image>().CrossFadeAlpha( 0.0f, fadeTime, false );
                    }
                    
                    // The shared m_CurrentBackground record is updated in place. This is safe only
                    // because the fade-out record was copied into a new instance above.
                    m_CurrentBackground.m_Background = bg;
                    m_CurrentBackground.m_isUvScroll = isUvScroll;
                }
                else
                {
                    //フェードして来た時はとりあえず何もしない
                    m_CurrentBackground.m_Background = bg;
                    m_CurrentBackground.m_isUvScroll = isUvScroll;
                }
            }
            else
            {
                // 新しく作る時
                m_CurrentBackground.m_Background = bg;
                // First background, or none left after Clear: the background is shown immediately
                // with no fade.
                m_CurrentBackground.m_isUvScroll = isUvScroll;
            }
        }
        else
        {
            // 背景の表示を変えるものが同じときは速度だけ変えとく
            Animator animator = m_CurrentBackground.m_Background.GetComponent<Animator>();
            // Image-based backgrounds have no Animator, so for them a repeated Draw of the same
            // label changes nothing.
            if ( animator != null ) { animator.SetFloat( "Speed", speed ); }
        }
    }

    /// <summary>
    /// キャンバスにgoのレクトトランスフォーム設定
    /// </summary>
    private GameObject AddChildUIFullScreen( Transform parent, GameObject go )
    {
        // 生成
        RectTransform rt = go.GetComponent<RectTransform>();

        // 親に追加
        go.transform.SetParent( parent );

        // レクトトランスフォーム設定
        rt.sizeDelta = Vector2.zero;
        rt.anchorMin = Vector2.zero;
        // Anchors from 0 to 1, with a zero sizeDelta, make the rect exactly fill its parent
        // whatever the parent's size.
        rt.anchorMax = Vector2.one;
        rt.pivot = new Vector2( 0.5f, 0.5f );

        // 右に倣う
        rt.localPosition = Vector3.zero;
        // SetParent above keeps the world transform by default. Resetting the local position,
        // rotation and scale undoes that so the object sits flush in the canvas.
        rt.localRotation = Quaternion.identity;
        rt.localScale = Vector3.one;

        // レイヤー
        go.layer = parent.gameObject.layer;

        // The layer is copied from the parent so that the camera which renders the canvas also
        // renders the background.
        return go;
    }

    /// <summary>
    /// フェードアウト
    /// </summary>
    /// <param name="fadeTime">フェード時間</param>
    private void FadeOut( float fadeTime )
    {

    }

    /// <summary>
    /// フェードイン
    /// </summary>
    /// <param name="fadeTime">フェード時間(秒)</param>
    private void FadeIn( float fadeTime )
    {

    }
    #endregion

    /// <summary>
    /// 初期化★クリア
    /// </summary>
    public void Init()
    {
        Clear();
    }

    /// <summary>
    /// クリア★
    /// </summary>
    public void Clear()
    {
        // フェードアウト中のものが残っていたらすぐ消す
        if ( m_FadeOutBackground != null && m_FadeOutBackground.m_Background != null )
        {
            // The fading background is destroyed immediately rather than waiting for its fade to
            // finish.
            Destroy( m_FadeOutBackground.m_Background );
            m_FadeOutBackground.m_isUvScroll = false;
        }
        
        // 記録保持の背景が残っていたら消す
        if ( m_CurrentBackground != null && m_CurrentBackground.m_Background != null )
        {
            Destroy( m_CurrentBackground.m_Background );
            m_CurrentBackground.m_Background = null;
            // After this, Draw treats the next call as a first background and shows it without
            // fading.
            m_CurrentBackground.m_isUvScroll = false;
        }
        
        // 子ガジェットを破棄
        for ( int i = 0 ; i < m_BackgroundList.Count ; ++i ) { Destroy( m_BackgroundList[i] ); }
        m_BackgroundList.Clear();
        // The current background is also in the list, so Destroy can be requested for it a second
        // time in this loop.
        m_BackgroundTable.Clear();
    }
}
