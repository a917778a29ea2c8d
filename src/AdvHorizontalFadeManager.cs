/*
 * Drives a horizontal wipe drawn by a custom shader on this object's UI renderer. The wipe uses
 * two sweep values, one for fading out and one for fading in, plus a colour and a blur width.
 * FadeOut and FadeIn set the starting values and start a lerp from 0 to 1 plus the blur width.
 * Update waits out the delay, copies the lerp value into the sweep that matches the current fade
 * type, clamps both sweeps and pushes everything to the material every frame. Ready, run from
 * Awake, OnEnable and Init, hides the renderer and resets all values before the first push.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvHorizontalFadeManager : MonoBehaviour
{

    // フェードの種類
    enum FadeType
    {
        None = 0,
        FadeIn = 1,
        FadeOut = 2,
    }


    // 横フェードの最小値
    private const float m_MinValue = 0.0f;

    // 横フェードの最大値
    private const float m_MaxValue = 1.0f;




    // 現在の値（FadeOut用）
    [SerializeField]
    float m_CurrentValueForFadeOut = 0.0f;

    // 現在の値（FadeIn用）
    [SerializeField]
    float m_CurrentValueForFadeIn = 0.0f;

    // マテリアル設定用のカラー
    [SerializeField]
    Color m_Color;

    // キャンバスレンダラー
    CanvasRenderer m_CanvasRenderer = null;

    // キャンバスレンダラーの設定用のマテリアル
    Material m_Material = null;




    // ブラーの幅
    [SerializeField]
    float m_BlurThick = 0.1f;


    // フェード種類
    FadeType m_FadeType = FadeType.None;


    // フェードイン/アウトの間
    float m_DelayTime = 0f;

    // 経過時間
    float m_CurrentElapsedTime = 0f;


    // フェードイン/アウト用
    AdvUtility.Lerp m_HorizonalFade = new AdvUtility.Lerp();




    /// <summary>
    /// Caches the CanvasRenderer on first use, adding an Image and a CanvasRenderer to this object
    /// when either is missing. Clear drops the cache, so the next call looks them up again.
    /// </summary>
    private CanvasRenderer GetCanvasRenderer()
    {
        if ( m_CanvasRenderer == null )
        {
            Image image = GetComponent<Image>();

            if ( image == null )
            {
                image = this.gameObject.AddComponent<Image>();
            }

            CanvasRenderer canvasRenderer = GetComponent<CanvasRenderer>();

            if ( canvasRenderer == null )
            {
                canvasRenderer = this.gameObject.AddComponent<CanvasRenderer>();
            }

            m_CanvasRenderer = canvasRenderer;
        }
        return ( m_CanvasRenderer );
    }


    Material GetMaterial()
    {
        // The material is cached once. A material already on the renderer is reused, and the
        // shader is loaded by name only when the renderer has none.
        if ( m_Material == null )
        {
            Material material = GetCanvasRenderer().GetMaterial();

            // キャンバスレンダーにマテリアルがないときだけ作成している
            if ( material == null )
            {
                material = new Material(Shader.Find("Adv/Custom/AdvHorizontalFade"));
            }

            m_Material = material;
        }
        return ( m_Material );
    }




    // 初期化
    public void Init()
    {
        Ready();  
    }


    // クリア
    public void Clear()
    {
        m_CurrentValueForFadeOut = 0.0f;
        m_CurrentValueForFadeIn = 0.0f;
        m_Color = Color.white;
        m_HorizonalFade.Clear();

        m_CanvasRenderer = null;
        m_Material = null;
    }


    // 描画の準備
    private void Ready( Texture texture = null )
    {
        // Alpha is zeroed while the cached renderer is still held. Clear then drops both caches,
        // and UpdateMaterial fetches them again and pushes the reset values: both sweeps at 0 and
        // the colour white.
        GetCanvasRenderer().SetAlpha( 0f );
        
        Clear();

        UpdateMaterial( 1f, m_CurrentValueForFadeOut, m_CurrentValueForFadeIn, m_Color, m_BlurThick );
    }


    // フェード中か？
    public bool IsFade { get { return (m_HorizonalFade.IsEnd() == false); } }


    // フェードアウト
    public void FadeOut( Color color, float fadeTime, float delayTime )
    {
        GetCanvasRenderer().SetAlpha( 1f );

        m_CurrentValueForFadeOut = 0.0f;
        m_CurrentValueForFadeIn = 0.0f;
        m_Color = color;

        // With the default blur width of 0.1, the sweep runs from 0 to 1.1, the same upper bound
        // that Update clamps to. The fade-in sweep stays at 0.
        m_HorizonalFade.Init( fadeTime, 0f, 1f + m_BlurThick );

        m_FadeType = FadeType.FadeOut;

        // 待機時間を渡す
        m_DelayTime = delayTime;
        m_CurrentElapsedTime = 0;
    }


    // フェードイン
    public void FadeIn( Color color, float fadeTime, float delayTime )
    {
        GetCanvasRenderer().SetAlpha( 1f );

        m_CurrentValueForFadeIn = 0.0f;
        // For a fade in, the fade-out sweep is pinned at its end value (1.1 with the default blur
        // width), while the fade-in sweep is animated upward from 0.
        m_CurrentValueForFadeOut = 1f + m_BlurThick;
        m_Color = color;

        m_HorizonalFade.Init( fadeTime, 0f, 1f + m_BlurThick );

        m_FadeType = FadeType.FadeIn;

        // 待機時間を渡す
        m_DelayTime = delayTime;
        m_CurrentElapsedTime = 0;
    }


    // キャンバスレンダラーに適応するマテリアルを更新する 
    private void UpdateMaterial( float maxValue, float currentValueForFadeOut, float currentValueForFadeIn, Color color, float blurThick )
    {
        // キャンバスレンダーにマテリアルを設定する（テクスチャなし）
        GetCanvasRenderer().SetMaterial( GetMaterial(), null );

        GetMaterial().SetFloat( "_MaxValueExcludedBlurThick", maxValue );

        GetMaterial().SetFloat( "_CurrentValueForFadeOut", currentValueForFadeOut );
        GetMaterial().SetFloat( "_CurrentValueForFadeIn", currentValueForFadeIn );

        GetMaterial().SetColor( "_Color", color );
        GetMaterial().SetFloat( "_BlurThick", blurThick );
    }




    // アクティブになったときの処理
    void OnEnable()
    {
        Ready();
    }


    // 起動時の処理
    void Awake()
    {
        Ready();
    }


    // 更新処理
    void Update()
    {
        // フェードとは関係なく時間は経過する
        m_CurrentElapsedTime += Time.deltaTime;


        // 遅延時間が経過したらフェードの値を動かす
        if ( m_CurrentElapsedTime >= m_DelayTime )
        {
            // Once the delay is reached, the elapsed time is held at the delay so it stops
            // growing, and from then on the lerp advances every frame. Before that point the lerp
            // is not advanced.
            m_CurrentElapsedTime = m_DelayTime;
            m_HorizonalFade.Update();
        }


        // 変化させる値を更新
        if ( m_FadeType != FadeType.None )
        {
            // Only the sweep that belongs to the running fade follows the lerp. The other sweep
            // keeps the value FadeIn or FadeOut gave it, and both are then kept within 0 and 1
            // plus the blur width.
            if ( m_FadeType == FadeType.FadeIn )
            {
                m_CurrentValueForFadeIn = m_HorizonalFade.CurrentValue;
            }
            else if ( m_FadeType == FadeType.FadeOut )
            {
                m_CurrentValueForFadeOut = m_HorizonalFade.CurrentValue;
            }


            // 値を丸める処理
            m_CurrentValueForFadeOut = Mathf.Clamp( m_CurrentValueForFadeOut, m_MinValue, m_MaxValue + m_BlurThick );
            m_CurrentValueForFadeIn = Mathf.Clamp( m_CurrentValueForFadeIn, m_MinValue, m_MaxValue + m_BlurThick );
        }


        // 値の適応
        UpdateMaterial( 1f, m_CurrentValueForFadeOut, m_CurrentValueForFadeIn, m_Color, m_BlurThick );


        // フェード終了時
        if ( m_HorizonalFade.IsEnd() && (m_FadeType != FadeType.None) )
        {
            // Clearing the fade type stops the lerp value from being copied. The sweeps keep their
            // last values, and the material is still refreshed with them every frame.
            m_FadeType = FadeType.None;
        }
    }
}
