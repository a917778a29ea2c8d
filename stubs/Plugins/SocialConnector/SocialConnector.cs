// Stands in for the SocialConnector plug-in (the system share sheet). Nothing is posted: it logs what would be shared.
using UnityEngine;

public static class SocialConnector
{
	public static void Share(string text, string url, string textureUrl)
	{
		Debug.Log("SocialConnector.Share text=\"" + text + "\" url=\"" + url + "\" image=\"" + textureUrl + "\"");
	}
}
