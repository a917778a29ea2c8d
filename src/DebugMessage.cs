/*
 * Draws a message in a text area across the middle of the screen, and destroys its GameObject when
 * "OK" is pressed, ignoring input for the first second.
 */
using UnityEngine;

public class DebugMessage : MonoBehaviour 
{
	// Use this for initialization
	void Start ()
    {
	
	}

    // Update is called once per frame
    private void Update ()
    {
        // The timer starts at 1.0 and counts down by frame time, so for example about 60 frames at
        // 60 fps pass before input is checked.
        inputTimer -= Time.deltaTime;
        if (0 < inputTimer)
        {
            return;
        }

        // 何かボタンを押したらメッセージを削除する
        if (Input.GetButtonDown("OK"))
        {
            Destroy(gameObject);
        }
	}

    private void OnGUI()
    {
        GUI.TextArea(new Rect(5, Screen.height/2-50, Screen.width - 10, 50), viewMessage );
    }

    public void SetMessage(string message)
    {
        viewMessage = message;
    }

    string viewMessage;
    float inputTimer = 1.0f;
}
