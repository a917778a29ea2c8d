/*
 * Plays a short open or close animation on a UI object: Open scales it from half to full size
 * while fading in, and Close does the reverse. Update interpolates each frame using real elapsed
 * time, so the animation still runs while game time is stopped. Alpha and raycast blocking go to a
 * CanvasGroup on the object's parent or on the object itself, and input is blocked until an
 * animation finishes. After a Close that requests destruction, the parent of the UI object is
 * destroyed once the animation ends.
 */
using UnityEngine;

/// <summary>
/// UIクラスの基底クラス
/// </summary>
public class UIAnimeManager : MonoBehaviour
{

    /// <summary>
    /// UIアニメーション状態定義
    /// </summary>
    private enum UIAnimeState
    {
        Wait = 0,
        Open = 1,
        Close = 2,
    }

    /// <summary>
    /// フェード時間「基本値」
    /// </summary>
    public const float baseFadeTime = 0.05f;
    /// <summary>
    /// フェード時間「固定値」
    /// </summary>
    public const float slowFadeTime = 0.1f;

    [SerializeField]
    private GameObject m_UIObject = null;
    private UIAnimeState m_animeState = UIAnimeState.Wait;

    /// <summary>
    /// Start and target values for the current animation; Update lerps between them.
    /// </summary>
    private Vector2 m_scale = new Vector2(1.0f, 1.0f);
    private Vector2 m_tgt_scale = new Vector2(1.0f, 1.0f);

    private float m_al = 0.0f;
    private float m_tgt_al = 0.0f;

    private float m_animeTIme = 0.0f;
    private float m_time = 0.0f;

    private bool m_destroy = false;

    private float m_realDeltaTime = 0.0f;
    private float m_lastRealTime = 0.0f;
    /// <summary>
    /// Chooses whether setData uses the CanvasGroup on the parent (the default) or the one on
    /// m_UIObject itself.
    /// </summary>
    private bool m_toParent = true;

    /// <summary>
    /// フェードの基本時間
    /// </summary>
    public float BaseFadeTime
    {
        get
        {
            return baseFadeTime;
        }
    }

    /// <summary>
    /// スロウフェードの基本時間
    /// </summary>
    public float SlowFadeTime
    {
        get
        {
            return slowFadeTime;
        }
    }

    /// <summary>
    /// 実時間のDeltaTimeを計算する
    /// アニメーションの動作をPauseで止めているため
    /// </summary>
    private void CalcRealDeltaTime()
    {
        // On the first call there is no previous timestamp, so it is seeded with the current time
        // and the first delta is 0 instead of the whole time since startup.
        if (m_lastRealTime == 0.0f)
        {
            m_lastRealTime = Time.realtimeSinceStartup;
        }

        this.m_realDeltaTime = Time.realtimeSinceStartup - this.m_lastRealTime;
        this.m_lastRealTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// 状態のセットを行う
    /// </summary>
    /// <param name="sx">スケールX</param>
    /// <param name="sy">スケールY</param>
    /// <param name="a">アルファ値</param>
    /// <param name="bRayCasts">RayCastsの有効化</param>
    private void setData(float sx, float sy, float a, bool bRayCasts)
    {
        RectTransform rt = this.m_UIObject.GetComponent<RectTransform>();

        rt.localScale = new Vector3(sx, sy, 1.0f);

        CanvasGroup cg = null;
        if (m_toParent)
        {
            cg = this.m_UIObject.transform.parent.gameObject.GetComponent<CanvasGroup>();
        }
        else
        {
            cg = this.m_UIObject.gameObject.GetComponent<CanvasGroup>();
        }
        cg.alpha = a;

        cg.blocksRaycasts = bRayCasts;
    }

    /// <summary>
    /// Open状態に移行する
    /// </summary>
    /// <param name="time">アニメ時間</param>
    public void Open(float time = baseFadeTime, bool bToParent = true)
    {
        this.m_animeState = UIAnimeState.Open;
        this.m_scale = new Vector2(0.5f, 0.5f);
        this.m_tgt_scale = new Vector2(1.0f, 1.0f);
        this.m_al = 0.0f;
        this.m_tgt_al = 1.0f;
        this.m_animeTIme = time;
        this.m_time = 0.0f;

        this.m_toParent = bToParent;

        setData(this.m_scale.x, this.m_scale.y, this.m_al, false);
    }

    /// <summary>
    /// Close状態に移行する
    /// </summary>
    /// <param name="time">アニメ時間</param>
    /// <param name="bDestroy">Destroyを行うか否か</param>
    public void Close(float time = baseFadeTime, bool bDestroy = true, bool bToParent = true)
    {
        this.m_animeState = UIAnimeState.Close;
        this.m_scale = new Vector2(1.0f, 1.0f);
        this.m_tgt_scale = new Vector2(0.5f, 0.5f);
        this.m_al = 1.0f;
        this.m_tgt_al = 0.0f;
        this.m_animeTIme = time;
        this.m_time = 0.0f;

        this.m_destroy = bDestroy;

        this.m_toParent = bToParent;

        setData(this.m_scale.x, this.m_scale.y, this.m_al, false);
    }

    /// <summary>
    /// UIクラスの処理
    /// </summary>
    void Update()
    {
        CalcRealDeltaTime();

        if (this.m_animeState != UIAnimeState.Wait)
        {
            this.m_time += this.m_realDeltaTime;
            // Progress runs from 0 to 1: with a 0.05 s duration, after 0.025 s it is 0.5, so Open
            // gives scale 0.75 and alpha 0.5.
            float time = Mathf.Clamp(this.m_time / this.m_animeTIme, 0.0f, 1.0f);
            float scale_x = Mathf.Lerp(this.m_scale.x, this.m_tgt_scale.x, time);
            float scale_y = Mathf.Lerp(this.m_scale.y, this.m_tgt_scale.y, time);
            float alpha = Mathf.Lerp(this.m_al, this.m_tgt_al, time);
            // Raycasts stay blocked during the animation and are re-enabled only on the frame that
            // reaches the end, which also returns the state to Wait.
            bool bRayCasts = false;

            if (time >= 1.00f)
            {
                this.m_animeState = UIAnimeState.Wait;
                bRayCasts = true;
            }

            this.setData(scale_x, scale_y, alpha, bRayCasts);
        }
        else if (this.m_destroy)
        {
            // Runs on the first Update in Wait with m_destroy set, so after a destroying Close the
            // parent object goes away one frame after the animation ends; it always targets the
            // parent, whatever m_toParent says.
            Destroy(this.m_UIObject.transform.parent.gameObject);
        }
    }
}
