// Stands in for the WebViewObject plug-in (a native browser view laid over the game screen). Nothing is shown and
// no page is fetched, so the page never calls back: the view keeps its address, margins and visibility, and logs
// the address it opens and what it would show.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	string m_Url;
	Vector4 m_Margins;  // left, top, right, bottom in pixels
	bool m_Visible;

	public void Init(Action<string> cb = null, bool transparent = false)
	{
	}

	public void LoadURL(string url)
	{
		m_Url = url;
		Debug.Log("WebViewObject: LoadURL " + url);
	}

	// margins given as shares of the width x height screen
	public void SetMarginsByRatio(float left, float top, float right, float bottom, int width, int height, bool option = false)
	{
		m_Margins = new Vector4(left * width, top * height, right * width, bottom * height);
	}

	public void SetVisibility(bool v)
	{
		if (v && !m_Visible) Debug.Log("WebViewObject: shows " + m_Url + " inside margins " + m_Margins);
		m_Visible = v;
	}
}
