/*
 * Blends a color over time from a start color, through an optional ordered list of middle colors,
 * to an end color, and exposes the result as Now. SetFade must run before Update or
 * AddCenterColor, because it creates the middle-color list and sets the duration. AddCenterColor
 * appends a stop and restarts the elapsed time. Update adds the given seconds, then either wraps
 * to zero when looping or stops at the end, and finally picks the segment and the local blend
 * factor.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FadeSystem {
    private const float FPS = 60f;
    private const float FPSCorrect = 1f / FPS;
    [SerializeField] private Color m_StartColor;
    [SerializeField] private List<Color> m_CenterColorList;
    [SerializeField] private Color m_EndColor;
    [SerializeField] private Color m_NowColor;
    [SerializeField] private float m_FadeTime;
    [SerializeField] private float m_EndTime;
    [SerializeField] private bool m_LoopFlag;
    [SerializeField] private bool m_FadeFlag;

    public bool IsRunning { get { return m_FadeFlag; } }
    public bool Loop { get { return m_LoopFlag; } set { m_LoopFlag = value; } }
    public Color Now { get { return m_NowColor; } }

    public void Update(float time) {
        if (IsRunning == false) {
            return;
        }

        m_FadeTime += time;

        if (m_EndTime <= m_FadeTime) {
            if (Loop) {
                m_FadeTime = 0;
            }
            else {
                m_FadeTime = m_EndTime;
                m_FadeFlag = false;
            }
    }

        float _lerp = m_FadeTime / m_EndTime;

        Color _start = m_StartColor;
        Color _end = m_EndColor;

        if (0 < m_CenterColorList.Count) {
            int _sum = 1 + m_CenterColorList.Count;
            // The segment index comes from splitting 0..1 into _sum equal parts. For example, with
            // 2 middle colors _sum is 3, so an overall 0.5 gives segment 1 and a local blend of
            // (0.5 - 0.333) / 0.333 = 0.5 between middle colors 0 and 1.
            int _layer = (int)(_lerp / (1f / _sum));

            // At the very end _lerp is 1, so the index equals _sum, which lies past the last
            // segment and holds the end color.
            if (_layer != _sum) {
                float _layerDistance = 1f / _sum;
                _lerp = (_lerp - (_layerDistance * _layer)) / _layerDistance;

                if (_layer == 0) {
                    _start = m_StartColor;
                    _end = m_CenterColorList[0];
                }
                else {
                    _start = m_CenterColorList[_layer - 1];

                    if (_layer < m_CenterColorList.Count) {
                        _end = m_CenterColorList[_layer];
                    }
                    else {
                        _end = m_EndColor;
                    }
                }
            }
            else {
                _start = m_EndColor;
                _end = m_EndColor;
                _lerp = 1;
            }
        }

        m_NowColor = Color.Lerp(_start, _end, _lerp);
    }

    public void Clear() {
        m_FadeFlag = false;
    }

    public void SetFade(Color startColor, Color endColor, int fadeFrame) {
        m_StartColor = startColor;
        m_EndColor = endColor;

        m_CenterColorList = new List<Color>();

        m_FadeTime = 0;
        // Frames become seconds at a fixed 60 per second, so 30 frames give a 0.5 second fade.
        m_EndTime = fadeFrame * FPSCorrect;
        m_LoopFlag = false;
        m_FadeFlag = true;
    }

    public void AddCenterColor(Color addColor) {
        m_CenterColorList.Add(addColor);
        m_FadeTime = 0;
    }
}
