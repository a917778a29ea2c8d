/*
 * Drives the alpha of the GameObject's UI Image for fades and caches its CanvasRenderer. FadeIn
 * and FadeOut reset the lerp, colour and delay, then Update waits out the delay, steps the lerp
 * each frame and copies its value into the renderer's alpha. Clear, Awake and OnEnable set the
 * alpha back to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using Lib;

/// <summary>
/// フェード用のテクスチャをキャッシュしておいて違和感のないように出す
/// CanvasDepth
/// CanvasRenderer
/// </summary>
public class AdvFadeManager : MonoBehaviour
{
    /// <summary>
    /// Canvasのレンダラー
    /// </summary>
    CanvasRenderer m_CanvasRenderer;

    /// <summary>
    /// フェードデータ
    /// </summary>
    AdvUtility.Lerp m_Fade = new AdvUtility.Lerp();

    /// <summary>
    /// フェード開始までのディレイ時間
    /// </summary>
    float m_DelayTime;

    /// <summary>
    /// ディレイの経過時間
    /// </summary>
    float m_CurrentElapsedTime;

    /// <summary>
    /// Canvasのレンダラー
    /// </summary>
    CanvasRenderer GetCanvasRenderer()
    {
        // Created lazily on first use, so Awake, OnEnable and the fade calls can each be the first
        // to run; an Image is added first when missing, then the renderer is looked up and added
        // if still absent.
        if (m_CanvasRenderer == null)
        {
            Image image = GetComponent<Image>();
            if (image == null)
            {
                image = gameObject.AddComponent<Image>();
            }

            CanvasRenderer comp = GetComponent<CanvasRenderer>();
            if (comp == null)
            {
                comp = gameObject.AddComponent<CanvasRenderer>();
            }
            m_CanvasRenderer = comp;
        }
        return m_CanvasRenderer;
    }

    /// <summary>
	/// 初期化
	/// </summary>
	public void Init()
    {
        Clear();
    }

    /// <summary>
    /// 消去
    /// </summary>
    public void Clear()
    {
        m_Fade.Clear();
        GetCanvasRenderer().SetColor(Color.white);
        GetCanvasRenderer().SetAlpha(0.0f);

        m_DelayTime = 0;
        m_CurrentElapsedTime = 0;
    }

    public bool IsFading
    {
        get
        {
            return !m_Fade.IsEnd();
        }
    }

    /// <summary>
    /// フェード
    /// </summary>
    public void FadeOut( Color color, float fadeTime, float delayTime )
    {
        // The lerp runs from 0 to 1; the colour's RGB is kept and its alpha is replaced by the
        // lerp's current value.
        m_Fade.Init(fadeTime, 0f, 1f);
        color.a = m_Fade.CurrentValue;
        GetCanvasRenderer().SetColor(color);
        m_DelayTime = delayTime;
        m_CurrentElapsedTime = 0.0f;
    }

	/// <summary>
	/// フェード
	/// </summary>
	public void FadeIn( Color color, float fadeTime, float delayTime )
    {
        m_Fade.Init(fadeTime, 1f, 0f );
        color.a = m_Fade.CurrentValue;
        GetCanvasRenderer().SetColor(color);
        m_DelayTime = delayTime;
        m_CurrentElapsedTime = 0;
    }

    private void OnEnable()
    {
        GetCanvasRenderer().SetAlpha(0.0f);
    }

    private void Awake()
    {
        GetCanvasRenderer().SetAlpha(0.0f);
    }

    void Update()
    {
		//ディレイ中はフェードしない
		m_CurrentElapsedTime += Time.deltaTime;
		// Example: a delay of 0.5 with 0.2 s frames gives 0.2, 0.4, then 0.6. That is clamped back
		// to 0.5, so the elapsed time stops growing and the lerp advances from the third frame on.
		if (m_CurrentElapsedTime >= m_DelayTime)
		{
			m_CurrentElapsedTime = m_DelayTime;
            m_Fade.Update();
		}

        // Writes only on change; this also puts the lerp's value back after Awake or OnEnable has
        // zeroed the alpha.
        if (GetCanvasRenderer().GetAlpha() != m_Fade.CurrentValue)
        {
            GetCanvasRenderer().SetAlpha(m_Fade.CurrentValue);
        }
    }
}
