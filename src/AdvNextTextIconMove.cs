/*
 * Slides the next-text icon back and forth along x from its starting anchored position.
 */
using UnityEngine;

public class AdvNextTextIconMove : MonoBehaviour {

    private RectTransform rect;
    private Vector2 basePos;
    [SerializeField]
    private float length;
    [SerializeField]
    private float timePerRoundTrip;
    private float elapsedTime = 0;

    void Start()
    {
        rect = GetComponent<RectTransform>();
        // The starting position is captured once in Start; each frame's offset is added to it.
        basePos = rect.anchoredPosition;

        elapsedTime = 0;
    }

    void Update()
    {

        elapsedTime += Time.deltaTime;

        //適当に値の更新を行いエラーを吐かせない
        if (elapsedTime >= 1)
        {
            // The elapsed time is wrapped to stay below 1 second.
            elapsedTime -= 1;
        }

        // For example, with length 10 and timePerRoundTrip 1: at t=0.25 the argument is 5, giving
        // x=5; at t=0.5 it is 10, giving x=10; at t=0.75 it is 15, which ping-pongs back to x=5.
        float x = Mathf.PingPong(elapsedTime * 2 * length / timePerRoundTrip, length);

        Vector2 pos = Vector2.right * x;
        
        rect.anchoredPosition = basePos + pos;
    }
}
