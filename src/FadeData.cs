/*
 * Runs one alpha fade on a full-screen UI overlay object, with an optional delay before the fade
 * starts. It is a serializable plain class, so its owner must call Awake, OnEnable and Update
 * itself. Fade, FadeIn and FadeOut start a lerp and reset the delay timer. Update counts down the
 * delay, then advances the lerp and copies its value to the overlay's alpha.
 */
using UnityEngine;
using UnityEngine.UI;

// フェードを行う本体オブジェクトにくっつけるクラスの定義
[System.Serializable]
public class FadeData
{
    // フェードを行う本体
    [SerializeField]
    GameObject m_FadeObj = null;


    // 関連付けられているキャンバスレンダラーを返す
    public CanvasRenderer CanvasRenderer
    {
        get
        {
            if (m_CanvasRenderer == null)
            {
                // With no fade object assigned, the property returns null and nothing is cached,
                // so the lookup is tried again on each access.
                if (m_FadeObj == null)
                {
                    return (null);
                }

                // Imageを取得し、なければ作成し、全画面に合うようにトランスフォームを初期化する
                Image fadeImage = m_FadeObj.GetComponent<Image>();

                if (fadeImage == null)
                {
                    // A missing Image means the object is set up here. Anchors at 0 and 1 with a
                    // zero size delta stretch the overlay over its whole parent rect.
                    RectTransform rectTransform = m_FadeObj.AddComponent<RectTransform>();
                    fadeImage = m_FadeObj.AddComponent<Image>();

                    rectTransform.sizeDelta = Vector2.zero;
                    rectTransform.anchorMin = Vector2.zero;
                    rectTransform.anchorMax = Vector2.one;
                    rectTransform.pivot = new Vector2(0.5f, 0.5f);

                    rectTransform.localPosition = Vector3.zero;
                    rectTransform.localRotation = Quaternion.identity;
                    rectTransform.localScale = Vector3.one;
                }


                // CanvasRendererを取得し、なければ作成する
                CanvasRenderer fadeRenderer = m_FadeObj.GetComponent<CanvasRenderer>();

                if (fadeRenderer == null)
                {
                    fadeRenderer = m_FadeObj.AddComponent<CanvasRenderer>();
                }

                m_CanvasRenderer = fadeRenderer;
            }
            return (m_CanvasRenderer);
        }
    }


    // 関連付けられているキャンバスレンダラー
    CanvasRenderer m_CanvasRenderer = null;


    // 再生開始までの間
    float m_DelayTime = 0f;

    // 経過時間
    float m_CurrentElapsedTime = 0f;


    // フェードの値
    AdvUtility.Lerp m_Fade = new AdvUtility.Lerp();




    // 初期化
    public void Init()
    {
        Clear();
    }


    // クリア
    public void Clear()
    {
        m_DelayTime = 0f;
        m_CurrentElapsedTime = 0f;

        m_Fade.Clear();

        CanvasRenderer.SetColor( Color.white );
        CanvasRenderer.SetAlpha( 0f );
    }


    // フェード中か？
    public bool IsFading { get { return ((m_Fade.IsEnd() == false) || (m_CurrentElapsedTime < m_DelayTime)); } }



    // 透明度の設定
    public void SetAlpha( float alpha ) { CanvasRenderer.SetAlpha( alpha ); }


    // フェード
    public void Fade( Color color, float alpha, float fadeTime, float delayTime )
    {
        // 初期化
        m_Fade.Init( fadeTime, CanvasRenderer.GetAlpha(), alpha );


        // マテリアルカラーを変更
        color.a = m_Fade.CurrentValue;
        // The fade starts from the renderer's current alpha, so a SetAlpha just before Fade sets
        // the start point. The lerp's current value is written into the colour's alpha so that
        // tint and alpha are applied together.
        CanvasRenderer.SetColor( color );


        // 待機時間を渡す
        m_DelayTime = delayTime;
        m_CurrentElapsedTime = 0;
    }


    // フェードイン
    public void FadeIn( Color color, float fadeTime, float delayTime )
    {
        // 初期化
        m_Fade.Init( fadeTime, 1f, 0f );


        // マテリアルカラーを変更
        color.a = m_Fade.CurrentValue;
        CanvasRenderer.SetColor( color );



        // 待機時間を渡す
        m_DelayTime = delayTime;
        m_CurrentElapsedTime = 0;
    }


    // フェードアウト
    public void FadeOut( Color color, float fadeTime, float delayTime )
    {
        // 初期化
        m_Fade.Init( fadeTime, 0f, 1f );


        // マテリアルカラーを変更
        color.a = m_Fade.CurrentValue;
        CanvasRenderer.SetColor( color );


        // 待機時間を渡す
        m_DelayTime = delayTime;
        m_CurrentElapsedTime = 0;
    }




    // アクティブになったときの処理
    public void OnEnable()
    {
        CanvasRenderer.SetAlpha( 0.0f );
    }


    // 起動時の処理
    public void Awake()
    {
        CanvasRenderer.SetAlpha( 0.0f );
    }


    // 更新処理
    public void Update()
    {
        // フェードとは関係なく時間は経過する
        m_CurrentElapsedTime += Time.deltaTime;


        // 遅延時間が経過したらフェードの値を動かす
        if ( m_CurrentElapsedTime >= m_DelayTime )
        {
            // Once the delay is reached, the elapsed time is held at it, so from then on IsFading
            // depends on the lerp alone. With a delay of 0, the lerp advances on the first Update.
            m_CurrentElapsedTime = m_DelayTime;
            m_Fade.Update();
        }


        // 値の変更があればキャンバスレンダラに適応する
        if ( CanvasRenderer.GetAlpha() != m_Fade.CurrentValue )
        {
            // The lerp value is written whenever it differs from the renderer's alpha. An alpha
            // set with SetAlpha alone, without starting a fade, is therefore replaced by the
            // lerp's current value on the next Update.
            CanvasRenderer.SetAlpha( m_Fade.CurrentValue );
        }
    }
}
