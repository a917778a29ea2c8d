/*
 * Loops a one-second pulse on the image: it grows from scale 1 to 1.5 while fading from opaque to
 * clear, then restarts, so at 0.5 seconds the scale is 1.25 and alpha is 0.5.
 */
using UnityEngine;
using UnityEngine.UI;

public class BombIconEffect : MonoBehaviour
{
    private float m_TimeCount = 0;
    private float m_TimeMax = 1f;
    [SerializeField]
    private Image m_Image = null;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        m_TimeCount += Time.deltaTime;

        float scale = 0.5f * m_TimeCount;
        gameObject.transform.localScale = new Vector3(1.0f + scale, 1.0f + scale, 1f);

        float alpha = (m_TimeMax - m_TimeCount) / m_TimeMax;
        // The count can pass the maximum before its reset, which would make alpha negative for
        // that frame.
        if (alpha < 0)
        {
            alpha = 0;
        }
        m_Image.color = new Color(1f, 1f, 1f, 1f * alpha);
        if (m_TimeMax < m_TimeCount)
        {
            m_TimeCount = 0;
        }
    }
}
