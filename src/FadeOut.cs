using UnityEngine;

//フェードアウトスクリプト
public class FadeOut : MonoBehaviour
{

    /// <summary>
    /// Takes 0.005 off alpha each frame, so a full fade takes about 200 frames regardless of frame
    /// rate.
    /// </summary>
    Color alpha = new Color(0, 0, 0, 0.005f);
    // Use this for initialization
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {
        // materials[0] gets an instanced copy of the material, so only this renderer fades.
        if (gameObject.GetComponent<Renderer>().materials[0].color.a >= 0)
        {
            gameObject.GetComponent<Renderer>().materials[0].color -= alpha;
        }

    }
}
