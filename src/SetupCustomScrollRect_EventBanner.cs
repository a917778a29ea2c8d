using UnityEngine;

/// <summary>
/// イベントバナー用の CustomScrollRect 設定
/// The banner strip is horizontal, one banner per page. Init takes the page count from the
/// banners already placed and hands the page callback to the scroll rect; from then on the owner
/// keeps HorizontalMaxPage as it adds and trims banners in that callback.
/// </summary>
[RequireComponent(typeof(CustomScrollRect))]
public class SetupCustomScrollRect_EventBanner : MonoBehaviour
{
	public void Init( System.Action<int> pageCallback )
	{
		CustomScrollRect scrollRect = GetComponent<CustomScrollRect>();
		if( scrollRect.content != null )
		{
			scrollRect.HorizontalMaxPage = scrollRect.content.childCount;
		}
		scrollRect.m_TargetPos = scrollRect.normalizedPosition;
		scrollRect.SetPageCallback( pageCallback );
	}
}
