/*
 * Animates a UI bar toward a target value by tweening the x scale, the y scale or the Image
 * fillAmount of a serialized bar object. Init must be called first: it caches the bar's
 * RectTransform and Image, chooses the mode and records a starting value, and until then UpdateBar
 * and SetBar do nothing. UpdateBar starts a tween from the bar's current value, and Update
 * advances it each frame until Lib.LinearValue reports its end, then clears the action flag.
 * SetBar writes a value at once and stops any running tween.
 */
using UnityEngine;
using UnityEngine.UI;


//バーゲージのUIにスケール的な何かを操作してバーゲージを再現する
//タイムアタックとかで使う
public class BarGauge : MonoBehaviour
{
    //種類
    //水平スケール操作タイプ
    //垂直
    //fillAmountタイプ
    public enum Type
    {
        /// <summary>
        /// Horizontal drives localScale.x, Vertical drives localScale.y and FillAmount drives
        /// Image.fillAmount; the other scale axes are left as they are.
        /// </summary>
        Horizontal,
        Vertical,
        FillAmount,
    }
    /// <summary>
    /// Tween length in frames at 60 per second, so 20 gives about 0.33 seconds.
    /// </summary>
    public int m_UpdateFrame = 20;
    [SerializeField]
    private GameObject m_BarObject = null;
    private RectTransform m_BarRectTransform = null;
    private Image m_BarImage = null;
    /// <summary>
    /// True only while a tween is running; Update returns at once when it is false, and ActionFlag
    /// exposes it so callers can wait for the bar to settle.
    /// </summary>
    private bool m_ActionFlag = false;


    //ゲートそろっていけないヤツ。Awakeで代入しちゃだめぽ
    private bool m_IsInit = false;
    /// <summary>
    /// Working copy of the bar scale; only the driven axis is replaced each frame, so the other
    /// axes keep the values read when the tween or set began.
    /// </summary>
    private Vector3 m_NowScale = new Vector3();
    private Vector3 m_OldScale = new Vector3();
    private float m_OldFillAmount = 0f;
    private float m_NowFillAmount = 0f;
    private Lib.LinearValue m_ActionRate = new Lib.LinearValue();
    private Type m_Type = Type.Horizontal;

    //ゲートそろっていけないヤツおわり

    public bool ActionFlag { get { return m_ActionFlag; } }
    //初期化
    public void Init(Type type, float startScale)
    {
        m_Type = type;
        m_BarRectTransform = m_BarObject.GetComponent<RectTransform>();
        m_BarImage = m_BarObject.GetComponent<Image>();
        switch(type)
        {
            case Type.Horizontal:
                m_OldScale = new Vector3(startScale, 1f, 1f);
                break;
            case Type.Vertical:
                m_OldScale = new Vector3(1f, startScale, 1f);
                break ;
            case Type.FillAmount:
                m_OldFillAmount = startScale;
                break;
        }
        // Until Init runs, UpdateBar and SetBar do nothing.
        m_IsInit = true;
    }
    //ゲージをこのフレーム数使って更新する
    //ゲージを遡ったりすると遅くなるので、そのようなことの対策として設定

    //目標地点の数字で更新する。
    //カッコよく減るはずだけど、ゲージを追加して、もうちょっと変化の幅を作ったほうがいいかも
    public void UpdateBar(float rate)
    {
        if (m_IsInit == false)
        {
            return;
        }
        switch (m_Type)
        {
            case Type.Horizontal:
                // Each tween starts from the bar's current value, so a new target mid-animation
                // continues smoothly from there.
                m_OldScale = m_BarRectTransform.localScale;
                m_NowScale = m_OldScale;
                // The duration is in seconds, so with m_UpdateFrame 20 the tween lasts 20/60 ≈
                // 0.33 s, running from the current x scale, say 0.8, to the target, say 0.5.
                m_ActionRate.Init(m_UpdateFrame / 60f, m_OldScale.x, rate);
                break;
            case Type.Vertical:
                m_OldScale = m_BarRectTransform.localScale;
                m_NowScale = m_OldScale;
                m_ActionRate.Init(m_UpdateFrame / 60f, m_OldScale.y, rate);
                break;
            case Type.FillAmount:
                m_OldFillAmount = m_BarImage.fillAmount;
                m_NowFillAmount = m_OldFillAmount;
                m_ActionRate.Init(m_UpdateFrame / 60f, m_OldFillAmount, rate);
                break;
        }
        m_ActionFlag = true;
    }
    private void Update()
    {
        if (m_ActionFlag == false)
        {
            return;
        }

        // Advancing by Time.deltaTime fixes the tween length in seconds whatever the frame rate,
        // with m_UpdateFrame counted as 60-per-second frames.
        m_ActionRate.IncTime(Time.deltaTime);

        switch (m_Type)
        {
            case Type.Horizontal:
                m_NowScale.x = m_ActionRate.GetValue();
                // localScale is a struct property, so the whole Vector3 has to be written back for
                // the change to take effect.
                m_BarRectTransform.localScale = m_NowScale;
                break;
            case Type.Vertical:
                m_NowScale.y = m_ActionRate.GetValue();
                m_BarRectTransform.localScale = m_NowScale;
                break;
            case Type.FillAmount:
                m_NowFillAmount = m_ActionRate.GetValue();
                m_BarImage.fillAmount = m_NowFillAmount;
                break;
        }

        // The value is applied before this check, so the final frame still writes the tween's end
        // value before the tween is cleared.
        if (m_ActionRate.IsEnd() == true)
        {
            m_ActionRate.Clear();
            m_ActionFlag = false;
        }
    }
    /*
    値の即更新
    */
    public void SetBar(float rate)
    {
        if (m_IsInit == false)
        {
            return;
        }
        switch (m_Type)
        {
            case Type.Horizontal:
                // Reading the current scale first keeps y and z unchanged while only x takes the
                // new rate.
                m_NowScale = m_BarRectTransform.localScale;
                m_NowScale.x = rate;
                m_BarRectTransform.localScale = m_NowScale;
                break;
            case Type.Vertical:
                m_NowScale = m_BarRectTransform.localScale;
                m_NowScale.y = rate;
                m_BarRectTransform.localScale = m_NowScale;
                break;
            case Type.FillAmount:
                m_NowFillAmount = rate;
                m_BarImage.fillAmount = m_NowFillAmount;
                break;
        }
        // An immediate set cancels any running tween, which would otherwise overwrite the value
        // next frame.
        m_ActionRate.Clear();
        m_ActionFlag = false;
    }

}
