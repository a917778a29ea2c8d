/*
 * Turns pointer presses and drags on a UI element into swipe notifications. Unity's event system
 * handlers record the press state, the drag start and the latest drag position. Update reads that
 * shared state each frame and invokes m_CharScllorEvent with the drag vector once its length
 * exceeds m_MinDistance. A click with no drag during the current press asks the live scene manager
 * to open buttons at the mouse position. Pausing or losing focus clears the press and swipe flags.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// スワイプ時に検出元と移動量を通知するイベント
/// </summary>
[System.Serializable]
public class CharScllorEvent : UnityEvent<CharaScrollDetector, Vector2>
{
}

/// <summary>
/// スワイプ操作
/// </summary>
public class CharaScrollDetector : MonoBehaviour, IPointerDownHandler, IPointerUpHandler,
IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerClickHandler
{
    /// <summary>
    /// スワイプ処理が動くまでの距離
    /// </summary>
    [SerializeField]
    private float m_MinDistance = 1f;

    /// <summary>
    /// ドラックしているときの移動距離
    /// </summary>
    private float m_CurrentDistance;

    /// <summary>
    /// ドラッグ開始位置を格納
    /// </summary>
    private Vector2 m_BeginPos;

    /// <summary>
    /// Latest drag position; when m_SwipeRefresh is on, it also becomes the new start after each
    /// notification.
    /// </summary>
    private Vector2 m_EndPos;

    /// <summary>
    /// Offset from the start to the latest position, passed to listeners; a start of (100,200) and
    /// a current position of (130,240) give (30,40), a distance of 50.
    /// </summary>
    private Vector2 m_InputVector;

    private bool m_IsSwiping;

    /// <summary>
    /// Set by any drag and cleared by Update only on frames with no press held, so OnPointerClick
    /// can ignore a click whose press included a drag.
    /// </summary>
    private bool m_IsSwipOnce;

    /// <summary>
    /// スクロールは押された
    /// </summary>
    private bool m_IsDown;
    
    /// <summary>
    /// When true, each notification moves the start to the last position, so listeners get the
    /// movement since the previous notification rather than since the drag began.
    /// </summary>
    [SerializeField]
    private bool m_SwipeRefresh;

    /// <summary>
    /// 押している時間の経過を格納
    /// </summary>
    private float m_ClickTime;

    /// <summary>
    /// ホームシーンマネージャー
    /// </summary>
    [SerializeField]
    private HomeSceneManager m_HomeSceneManager;

    /// <summary>
    /// 頭のレクトトランスフォーム
    /// </summary>
    [SerializeField]
    private RectTransform m_RectTransformHead;

    /// <summary>
    /// 体のレクトトランスフォーム
    /// </summary>
    [SerializeField]
    private RectTransform m_RectTransformBody;

    /// <summary>
    /// マネージャー
    /// </summary>
    [SerializeField]
    private LiveSceneManger m_LiveSceneManger;

    /// <summary>
    /// Swipのインスタンス
    /// </summary>
    public CharScllorEvent m_CharScllorEvent;

    /// <summary>
    /// スワイプ判定か
    /// </summary>
    public bool IsSwiping
    {
        get
        {
            return m_IsSwiping;
        }
    }

    /// <summary>
    /// クリック判定があれば
    /// </summary>
    public bool Down
    {
        get
        {
            return m_IsDown;
        }
        set
        {
            m_IsDown = value;
        }
    }

    /// <summary>
    /// クリックされたら
    /// </summary>
    public void OnPointerDown(PointerEventData data)
    {
        m_IsDown = true;
    }

    /// <summary>
    /// クリック判定終了
    /// </summary>
    public void OnPointerUp(PointerEventData data)
    {
        m_IsDown = false;
    }

    /// <summary>
    /// 触った座標を格納
    /// </summary>
    public void OnBeginDrag(PointerEventData data)
    {
        m_IsSwiping = true;
        m_IsSwipOnce = true;
        m_BeginPos = data.position;

        Debug.Log("ドラッグ開始座標 : x=" + data.position.x + "y=" + data.position.y);
    }

    /// <summary>
    /// スワイプ距離を計算
    /// </summary>
    public void OnDrag(PointerEventData data)
    {
        m_IsSwiping = true;
        m_IsSwipOnce = true;
        
        m_EndPos = data.position;
        m_InputVector = m_EndPos - m_BeginPos;
        m_CurrentDistance = m_InputVector.magnitude;

        Debug.Log("ドラッグ中座標 : x=" + data.position.x + "y=" + data.position.y);
    }

    public void OnEndDrag(PointerEventData data)
    {
        m_EndPos = data.position;

        Debug.Log("ドラッグ終了座標 : x=" + data.position.x + "y=" + data.position.y);

        m_InputVector = m_EndPos - m_BeginPos;
        m_CurrentDistance = m_InputVector.magnitude;
    }

    /// <summary>
    /// スワイプしていなければクリック位置でボタンを開く
    /// </summary>
    public void OnPointerClick(PointerEventData data)
    {
        if (m_LiveSceneManger && !m_IsSwipOnce)
        {
            // Reads the global mouse position instead of data.position, with z set to 0.
            Vector3 mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f);
            m_LiveSceneManger.ButtonSetOpen(mousePos);
        }
    }

    /// <summary>
    /// 押下時間の更新とスワイプの通知
    /// </summary>
    private void Update()
    {
        // Press time grows by the frame time up to a cap of 1 second and returns to 0 on release.
        if (m_IsDown)
        {
            // 押している時間を格納
            m_ClickTime = Mathf.Min(m_ClickTime + Time.deltaTime, 1f);
        }
        else
        {
            m_ClickTime = 0;
            m_IsSwipOnce = false;
        }

        // The distance must strictly exceed m_MinDistance, so with the default of 1 a move of
        // exactly 1 does not notify. m_IsSwiping is reset afterwards, and only the next OnDrag
        // sets it again, so each drag update is reported at most once.
        if (m_IsSwiping && m_CurrentDistance > m_MinDistance)
        {
            m_CharScllorEvent.Invoke(this, m_InputVector);

            if (m_SwipeRefresh)
            {
                m_BeginPos = m_EndPos;
            }

            m_IsSwiping = false;
        }
    }
    
    /// <summary>
    /// アプリがサスペンドしたかどうかを取得する
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == true)
        {
            //サスペンドするときに走る処理
            Debug.Log("サスペンド");
            // Clears the press and swipe flags so an interrupted touch is not treated as still
            // held or pending after resume.
            m_IsSwiping = false;
            m_IsDown = false;
        }
        else
        {
            //サスペンドから復帰するときに走る処理
            Debug.Log("レジューム");
        }
    }

    /// <summary>
    /// アプリのフォーカスが切り替わったかどうかを取得する
    /// </summary>
    private void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            Debug.Log("フォーカス得る");
        }
        else
        {
            Debug.Log("フォーカスを失う");
            // Losing focus clears the same flags as suspension, because the matching pointer-up or
            // end-drag may never arrive.
            m_IsSwiping = false;
            m_IsDown = false;
        }
    }
}
