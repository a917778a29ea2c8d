using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// ページ送りができる ScrollRect
/// The content holds one child per page. Releasing a drag, or HorizontalPageMove, snaps to a page
/// by easing the normalized position to m_TargetPos; the page chosen is reported to the callback
/// that a SetupCustomScrollRect_* component registers. The page counts are set by those
/// components, or by the owner when it adds or removes pages.
/// </summary>
public class CustomScrollRect : ScrollRect
{
	[Header("CustomScrollRect")]
	[SerializeField] [Tooltip("ページのスナップ速度")]
	private float m_Speed = 10.0f;

	[SerializeField] private int m_HorizontalMaxPage = 1;	// 横のページ数
	[SerializeField] private int m_VerticalMaxPage = 1;		// 縦のページ数

	// スナップ先の座標 (外部から補正される)
	public Vector2 m_TargetPos = new Vector2();

	// ターゲットの位置に移動中を示すフラグ
	private bool m_PosUpdateFlag = false;

	// ページが決まった時に呼ぶ
	private System.Action<int> m_PageCallback = null;

	public int HorizontalMaxPage
	{
		get { return m_HorizontalMaxPage; }
		set { m_HorizontalMaxPage = Mathf.Max( value, 1 ); }
	}

	public int VerticalMaxPage
	{
		get { return m_VerticalMaxPage; }
		set { m_VerticalMaxPage = Mathf.Max( value, 1 ); }
	}

	public void SetPageCallback( System.Action<int> callback )
	{
		m_PageCallback = callback;
	}

	/// <summary>
	/// 現在のページ (0から)
	/// The page nearest to the current position along the chosen axis. For example 3 pages at
	/// position 0.6 give page 1.
	/// </summary>
	public int CurrentPageIndex( bool isHorizontal )
	{
		int maxPage = isHorizontal ? m_HorizontalMaxPage : m_VerticalMaxPage;
		if( maxPage <= 1 )
		{
			return 0;
		}
		float pos = isHorizontal ? normalizedPosition.x : normalizedPosition.y;
		return Mathf.Clamp( Mathf.RoundToInt( pos * ( maxPage - 1 ) ), 0, maxPage - 1 );
	}

	/// <summary>
	/// 横に move ページ移動する (範囲外は端で止まる)
	/// </summary>
	public void HorizontalPageMove( int move )
	{
		int page = Mathf.Clamp( CurrentPageIndex( true ) + move, 0, m_HorizontalMaxPage - 1 );
		SnapPage( page, CurrentPageIndex( false ) );
	}

	public override void OnBeginDrag( PointerEventData eventData )
	{
		base.OnBeginDrag( eventData );
		m_PosUpdateFlag = false;
	}

	public override void OnEndDrag( PointerEventData eventData )
	{
		base.OnEndDrag( eventData );
		SnapPage( CurrentPageIndex( true ), CurrentPageIndex( false ) );
	}

	// スナップ先を決めてコールバックに知らせる
	private void SnapPage( int pageX, int pageY )
	{
		float x = horizontal && 1 < m_HorizontalMaxPage ? (float)pageX / ( m_HorizontalMaxPage - 1 ) : normalizedPosition.x;
		float y = vertical && 1 < m_VerticalMaxPage ? (float)pageY / ( m_VerticalMaxPage - 1 ) : normalizedPosition.y;
		m_TargetPos = new Vector2( x, y );
		m_PosUpdateFlag = true;

		// The callback may add or remove pages and then correct both the position and m_TargetPos.
		if( m_PageCallback != null )
		{
			m_PageCallback( horizontal ? pageX : pageY );
		}
	}

	/// <summary>
	/// 毎フレーム、スナップ先へ近づける
	/// </summary>
	private void Update()
	{
		if( !m_PosUpdateFlag )
		{
			return;
		}
		normalizedPosition = Vector2.Lerp( normalizedPosition, m_TargetPos, m_Speed * Time.unscaledDeltaTime );
		if( Vector2.Distance( normalizedPosition, m_TargetPos ) < 0.001f )
		{
			normalizedPosition = m_TargetPos;
			m_PosUpdateFlag = false;
		}
	}
}
