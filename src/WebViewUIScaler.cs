/*
 * Sizes m_Rect to a fraction of the screen height whenever this object is enabled, optionally
 * setting its width to match.
 */
using UnityEngine;

public class WebViewUIScaler : MonoBehaviour
{
    [SerializeField] private RectTransform m_Rect;

    [SerializeField] private bool m_UpdateWidth;
    [SerializeField] private bool m_KeepAspect;
    [SerializeField] private float m_ScaleOffset = 0.1f;

    void Start()
    {
        Vector2 size = m_Rect.sizeDelta;
        size.y = Screen.height * m_ScaleOffset;
        if (m_UpdateWidth)
        {
            if (m_KeepAspect)
            {
                var root = GetComponent<RectTransform>();
                // With a 1080 px screen and offset 0.1 the height is 108, and a 200x100 root then
                // gives width 216.
                size.x = size.y / root.sizeDelta.y * root.sizeDelta.x;
            }
            else
                size.x = size.y;
        }

        m_Rect.sizeDelta = size;
    }
    void OnEnable()
    {
        this.Start();
    }
}
