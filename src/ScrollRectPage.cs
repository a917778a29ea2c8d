/*
 * Extends ScrollRect so that scrolling settles on whole pages, one per child of content, placed at
 * even steps of the normalized position. Ending a drag, or setting m_ForceUpdate while idle, runs
 * PageSnap, which picks the nearest page as a target that Update then eases toward each frame.
 * SetPage jumps straight to a page without easing, and both paths update the first and last page
 * arrows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// ページ分けが可能な ScrollRect
/// ページが指定されたら
/// スクロールしページの初めの位置に移動する
/// </summary>
public class ScrollRectPage : ScrollRect{
	// ページ遷移のスピード
	[Header("ScrollRectPage")]
	[SerializeField] [Tooltip("ページのスナップ速度")
	] private float m_Speed = 10.0f;
	// ターゲットの座標
	[SerializeField] private Vector2 m_TargetPos = new Vector2();
	// ターゲットの位置に移動中を示すフラグ
	[SerializeField] private bool m_PosUpdateFlag;
	// ドラッグ中を示すフラグ
	[SerializeField] private bool m_DraggingFlag;
	// 最初のページを示す左赤矢印
	[SerializeField] private GameObject m_ArrowMin;
	// 最後のページを示す右赤矢印
	[SerializeField] private GameObject m_ArrowMax;
	private float m_PerPage = 1;
	// ページを更新する必要があるか
	public bool m_ForceUpdate = false;
	
	protected override void Start(){
		base.Start();
		// 一ページ当たりの値を記録
		UpdatePerPage();
	}

	/// <summary>
	/// 一ページ当たりの値を記録
	/// </summary>
	public void UpdatePerPage(){
		if(content == null){ return; }
		if(content.childCount == 1){
			m_PerPage = 0;
			return;
		}
		// With n children the step is 1/(n-1), so 5 children give 0.25 and page 3 sits at 0.75. A
		// single child gives 0, which makes SetPage map every page to 0.
		m_PerPage = 1.0f / (content.childCount-1);
	}

	/// <summary>
	/// ページを設定
	/// </summary>
	public void SetPage(int page){
		if(horizontal){
			float _pageX = page * m_PerPage;
			float _posY = normalizedPosition.y;
			normalizedPosition = new Vector2(_pageX, _posY);
		}else if(vertical){
			float _posX = normalizedPosition.x;
			float _pageY = page * m_PerPage;
			normalizedPosition = new Vector2(_posX, _pageY);
		}
		UpdateArrow(page);
	}

	/// <summary>
	/// 毎フレーム更新
	/// OnEndDrag() ではループに入るとバグる
	/// </summary>
	private void Update(){
		// ターゲットのポジションに移動中
		if(m_PosUpdateFlag){
			// Using speed times frame time as the lerp factor covers a fixed fraction of the
			// remaining distance each frame, for example 16 percent at speed 10 and 0.016 seconds.
			// This slows the motion near the target, hence the cutoff below.
			normalizedPosition = Vector2.Lerp(normalizedPosition,
		     	                                   m_TargetPos,
		            	                           m_Speed*Time.deltaTime);
			if(Vector2.Distance(normalizedPosition, m_TargetPos) < 0.009f){
				normalizedPosition = m_TargetPos;
				m_PosUpdateFlag = false;
			}
		}

		// ページ補正
		if(m_ForceUpdate){
			// Returning here leaves m_ForceUpdate set, so the snap is retried on a later frame.
			if(m_DraggingFlag || m_PosUpdateFlag){
				return;
			}
			PageSnap();
			m_ForceUpdate = false;
		}
	}

	/// <summary>
	/// ドラッグが始まった時
	/// </summary>
	public override void OnBeginDrag(PointerEventData eventData){
		base.OnBeginDrag(eventData);
		m_DraggingFlag = true;
	}

	/// <summary>
	/// ドラッグ終了時
	/// </summary>
	public override void OnEndDrag(PointerEventData eventData){
		base.OnEndDrag(eventData);
		m_DraggingFlag = false;
		
		PageSnap();
	}

	/// <summary>
	/// 近いページの場所にスナップする
	/// ページ移動中と
	/// ドラッグ中には呼ばれないようにしてください
	/// </summary>
	public void PageSnap(){
		int _pageX = -1;
		int _pageY = -1;

		if(horizontal){
			HorizontalLayoutGroup _contentCom
		            = content.GetComponent<HorizontalLayoutGroup>();
			
			if(_contentCom == null){
				Debug.Log("content は HorizontalLayoutGroup コンポーネントを持ってください");
				return;
			}
			
			int _contentSize = content.childCount;
			// Dividing by the step and rounding picks the nearest page, so 0.6 with a step of 0.25
			// gives 2.4 and page 2. Clamping then keeps the page within the child count.
			_pageX = Mathf.RoundToInt(normalizedPosition.x / m_PerPage);
			_pageX = Mathf.Clamp(_pageX, 0, _contentSize-1);
			UpdateArrow(_pageX);
		}else if(vertical){
			VerticalLayoutGroup _contentCom
		            = content.GetComponent<VerticalLayoutGroup>();
			
			if(_contentCom == null){
				Debug.Log("content は VerticalLayoutGroup コンポーネントを持ってください");
				return;
			}

			int _contentSize = content.childCount;
			_pageY = Mathf.RoundToInt(normalizedPosition.y / m_PerPage);
			_pageY = Mathf.Clamp(_pageY, 0, _contentSize-1);
			UpdateArrow(_pageY);
		}else{
			return;
		}
		
		// Only the snapped axis has a page index of zero or more, and the other axis keeps its
		// current position.
		float _posX = (_pageX >= 0) ? _pageX * m_PerPage : normalizedPosition.x;
		float _posY = (_pageY >= 0) ? _pageY * m_PerPage : normalizedPosition.y;
		m_TargetPos = new Vector2(_posX, _posY);
		m_PosUpdateFlag = true;
	}

	/// <summary>
	/// ページめくり矢印の表示、非表示
	/// </summary>
	private void UpdateArrow(int pageNumber){
		// 最初のページの時、左矢印は非表示
		if(m_ArrowMin != null){
			if(pageNumber == 0){
				m_ArrowMin.SetActive(false);
			}
			else{
				m_ArrowMin.SetActive(true);
			}
		}
			
		// 最後のページの時、右矢印は非表示
		if(m_ArrowMax != null){
			if(pageNumber == content.childCount-1){
				m_ArrowMax.SetActive(false);
			}
			else{
				m_ArrowMax.SetActive(true);
			}
		}
	}
}
