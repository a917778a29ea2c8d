/*
 * Shows one list row's label, its id, its selected and edit flags, and a cursor that follows
 * selection. When the label is wider than its mask, it scrolls the label sideways in a loop.
 * SetItem puts the row into a measuring state, and the next Update compares the label width with
 * the mask width. If the label is wider, Update repeats a cycle: wait, slide left until the
 * label's right end reaches the mask edge, wait, then jump back.
 */
using UnityEngine;
using UnityEngine.UI;

public class LiveListItem : MonoBehaviour
{
    [SerializeField] GameObject m_ItemText = null;
    [SerializeField] public GameObject m_ItemTextMask = null;
    [SerializeField] GameObject m_SelectCursor = null;

    int m_ItemId;
    bool m_IsSelect = false;
    bool m_IsEdit = false;

    const int STATE_NONE = 0;
    const int STATE_CALC = 1;
    const int STATE_SCROLL = 2;

    float m_TextMaskSize;
    float m_TextWidth;

    [SerializeField] float m_ScrollSpeed;             // テキストスクロールのスピード
    [SerializeField] float m_ScrollWaitTime;           // テキストスクロールするまでの待機時間（秒）
    int m_TextScrollState;
    int m_TextScrollStep;
    float m_ScrollBasePositionX;
    float m_ScrollPositionX;
    float m_ScrollLength;
    float m_ScrollTime;

    public int ItemId
    {
        get { return m_ItemId; }
    }

    public bool IsSelect
    {
        get { return m_IsSelect; }
    }

    public bool IsEdit
    {
        get { return m_IsEdit; }
    }

    void Start()
    {
        Vector2 pos = m_ItemText.transform.localPosition;
        // The original X is saved once, and each scroll offset is added to it, so an offset of 0
        // puts the label back at its layout position.
        m_ScrollBasePositionX = pos.x;
    }

    void ResetScrollVariable()
    {
        m_TextScrollStep = 0;
        m_ScrollPositionX = 0f;
        m_ScrollTime = 0f;
    }

    public void SetItem(string label, int id, bool edit = false)
    {
        // The mask width is read again on each SetItem, so a resized mask is picked up for the
        // next label.
        Vector2 ver = m_ItemTextMask.GetComponent<RectTransform>().sizeDelta;
        m_TextMaskSize = ver.x;

        m_ItemText.GetComponent<Text>().text = label;
        m_ItemId = id;
        m_IsEdit = edit;

        // Width measurement waits until the next Update (CalcFontSize) instead of running here.
        m_TextScrollState = STATE_CALC;
        m_ScrollLength = 0f;

        ResetScrollVariable();
    }

    public void SetSelect(bool select)
    {
        m_IsSelect = select;
        m_SelectCursor.SetActive(select);
    }

    void CalcFontSize()
    {
        m_TextWidth = m_ItemText.GetComponent<RectTransform>().sizeDelta.x;
        // For example, text 300 wide in a 200 mask gives a length of 100 and scrolling starts,
        // while text 180 wide gives -20 and the label stays still. Equal widths give 0, which also
        // does not scroll.
        m_ScrollLength = m_TextWidth - m_TextMaskSize;

        if (m_ScrollLength > 0f)
        {
            m_TextScrollState = STATE_SCROLL;
        }
        else
        {
            m_TextScrollState = STATE_NONE;
        }
    }

    void Update()
    {
        if (m_TextScrollState == STATE_CALC)
        {
            CalcFontSize();
        }
        else if (m_TextScrollState == STATE_SCROLL)
        {
            if (m_TextScrollStep == 0)
            {
                // 待機（最初に表示が左側からなので、その時間の待ち時間）
                m_ScrollTime += Time.deltaTime;
                if (m_ScrollTime >= m_ScrollWaitTime)
                {
                    m_TextScrollStep = 1;
                    m_ScrollTime = 0f;
                }
            }
            else if (m_TextScrollStep == 1)
            {
                // 右にスクロール
                m_ScrollPositionX -= m_ScrollSpeed * Time.deltaTime;
                // The offset is clamped to exactly -m_ScrollLength, so a long frame cannot push
                // the label past its end; with a length of 100 it stops at -100.
                if (m_ScrollPositionX < -m_ScrollLength)
                {
                    m_TextScrollStep = 2;
                    m_ScrollPositionX = -m_ScrollLength;
                }
            }
            else if (m_TextScrollStep == 2)
            {
                // 待機（最後まできたので、その時間の待ち時間）
                m_ScrollTime += Time.deltaTime;
                if (m_ScrollTime >= m_ScrollWaitTime)
                {
                    m_TextScrollStep = 0;
                    // The label snaps back to its start instead of scrolling back, and the cycle
                    // begins again with the first wait.
                    m_ScrollPositionX = 0f;
                    m_ScrollTime = 0f;
                }
            }

            // The position is written on every scrolling frame, including the waiting steps, which
            // hold the current offset.
            Vector2 pos = m_ItemText.transform.localPosition;
            pos.x = m_ScrollBasePositionX + m_ScrollPositionX;
            m_ItemText.transform.localPosition = pos;
        }
    }
}
