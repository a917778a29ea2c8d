/*
 * Places a marker along a bar in proportion to progress toward a goal and shows the remaining
 * distance with an "m" suffix, skipping all work when the current point is unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapScrollBar : MonoBehaviour {

    [SerializeField]
    private Text m_Text;

    [SerializeField]
    private RectTransform m_Bar;

    [SerializeField]
    private RectTransform m_Point;

    private float m_animeTime = 0f;
    private int m_OldPoint = -1;

    public void SetPoint(int nowPoint, int goalPoint)
    {
        if (m_OldPoint == nowPoint)
        {
            return;
        }
        m_OldPoint = nowPoint;

        // ボールの位置設定
        Vector2 pos = m_Point.anchoredPosition;
        // The marker moves across the bar width minus its own width so it stays inside; e.g. bar
        // 500, marker 20, point 30 of 60 gives x = 480 × 0.5 = 240.
        pos.x = (m_Bar.sizeDelta.x - m_Point.sizeDelta.x) * ((float)nowPoint / goalPoint);
        m_Point.anchoredPosition = pos;

        // 残り距離表示
        int val = goalPoint - nowPoint;
        
        if(val < 0)
        {
            val = 0;
        }
        m_Text.text = val.ToString()+"m";
    }

}
