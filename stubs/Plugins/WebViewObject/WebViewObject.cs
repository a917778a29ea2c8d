// Stands in for the WebViewObject plug-in (a native browser view laid over the game screen). Nothing is shown and
// no page is fetched: the view keeps its callback, address, margins and visibility, and logs the address it opens.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> m_Callback;
	bool m_Transparent;
	int m_Left, m_Top, m_Right, m_Bottom;     // pixels
	bool m_MarginOption;

	public string Url { get; private set; }
	public bool Visibility { get; private set; }

	public void Init(Action<string> cb = null, bool transparent = false)
	{
		m_Callback = cb;
		m_Transparent = transparent;
	}

	public void LoadURL(string url)
	{
		Url = url;
		Debug.Log("WebViewObject: LoadURL " + url);
	}

	// margins given as shares of the width x height screen; the last flag is the caller's layout option, kept as given
	public void SetMarginsByRatio(float left, float top, float right, float bottom, int width, int height, bool option = false)
	{
		m_Left = (int)(left * width);
		m_Top = (int)(top * height);
		m_Right = (int)(right * width);
		m_Bottom = (int)(bottom * height);
		m_MarginOption = option;
	}

	public void SetVisibility(bool v)
	{
		Visibility = v;
	}
}
