using UnityEngine;

/// <summary>
/// コンテンツ一覧用の CustomScrollRect 設定
/// Each child of the content is one page. Init goes back to the first page; the page count then
/// follows the content's children, since the list pages are built after the tab opens.
/// </summary>
[RequireComponent(typeof(CustomScrollRect))]
public class SetupCustomScrollRect_Contents : MonoBehaviour
{
	private CustomScrollRect ScrollRect { get { return GetComponent<CustomScrollRect>(); } }

	public void Init()
	{
		UpdatePageNum();
		// 先頭ページへ (縦は上端が 1)
		ScrollRect.normalizedPosition = new Vector2( 0.0f, 1.0f );
		ScrollRect.m_TargetPos = ScrollRect.normalizedPosition;
	}

	void LateUpdate()
	{
		UpdatePageNum();
	}

	// ページ数をコンテンツの子供の数に合わせる
	private void UpdatePageNum()
	{
		if( ScrollRect.content == null )
		{
			return;
		}
		int pageNum = ScrollRect.content.childCount;
		if( ScrollRect.horizontal )
		{
			ScrollRect.HorizontalMaxPage = pageNum;
		}
		if( ScrollRect.vertical )
		{
			ScrollRect.VerticalMaxPage = pageNum;
		}
	}
}
