/*
 * Each frame, shows or hides the top and bottom scroll guides from a Scrollbar's size and value
 * and a CustomScrollRect's page counts. Start pulls both thresholds inward by m_Offset, and
 * ToggleActive calls SetActive only when the state changes. If neither guide is assigned, Update
 * does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スクロールバーを見てスクロールガイドを制御するスクリプト.
/// </summary>
public class ScrollGuideControl : MonoBehaviour
{
	[SerializeField]
	private Scrollbar m_Scrollbar = null;
	[SerializeField]
	private GameObject m_TopGuideUI = null;
	[SerializeField]
	private GameObject m_DownGuideUI = null;
	[SerializeField]
	private CustomScrollRect m_Custom = null;

	[SerializeField]
	private float m_MinValue;
	[SerializeField]
	private float m_Offset = 0.05f;
	[SerializeField]
	private float m_MaxValue = 1.0f;

	void Start()
	{
		// アイコンと矢印が隙間を開けないように調整
		m_MaxValue -= m_Offset;
		// With the defaults of 0, 0.05 and 1, the limits become 0.05 and 0.95.
		m_MinValue += m_Offset;
	}

	public void Update()
	{
		if( m_TopGuideUI != null ||
			m_DownGuideUI != null )
		{
			// 横に動かすかつ横項目数が1以下なら非表示
			bool isMaxPageLow = false;
			
			if( m_Scrollbar.direction == Scrollbar.Direction.LeftToRight ||
			   m_Scrollbar.direction == Scrollbar.Direction.RightToLeft )
			{
				if( m_Custom.HorizontalMaxPage <= 1 )
				{
					isMaxPageLow = true;
				}
			}
			
			// 縦に動かすかつ縦項目数が1以下なら非表示
			if( m_Scrollbar.direction == Scrollbar.Direction.BottomToTop ||
			   m_Scrollbar.direction == Scrollbar.Direction.TopToBottom )
			{
				if( m_Custom.VerticalMaxPage <= 1 )
				{
					isMaxPageLow = true;
				}
			}
			
			// 項目が知らせるには足りない、そして最大値に行くと隠す		
			if( m_Scrollbar.size >= m_MaxValue ||
			    isMaxPageLow
			    )
			{
				ToggleActive( false, m_TopGuideUI);
				ToggleActive( false, m_DownGuideUI);
			}else if( m_Scrollbar.value >= m_MaxValue )
			{// 最大値
				ToggleActive( false, m_TopGuideUI);
				ToggleActive( true, m_DownGuideUI);
			}else if( m_Scrollbar.value <= m_MinValue )
			{// 最小値
				ToggleActive( true, m_TopGuideUI);
				ToggleActive( false, m_DownGuideUI);
			}else
			{// 中間値
				ToggleActive( true, m_TopGuideUI);
				ToggleActive( true, m_DownGuideUI);
			}
		}
	}

	/// <summary>
	/// 状態が変わる時だけガードのアクティブを切り替える.
	/// </summary>
	/// <param name="flag">アクティブにするか.</param>
	/// <param name="ob">対象のガード.</param>
	public void ToggleActive( bool flag, GameObject ob)
	{
		if( ob != null && flag != ob.activeSelf )
		{
			ob.SetActive(flag);
		}
	}
}
