using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button observer for DungenButton.
/// </summary>
public class ObserveDungeonButton : MonoBehaviour
{
    /// <summary>
    /// Button gameObj.
    /// </summary>
    [SerializeField]
    private GameObject m_ButtonObj;

    /// <summary>
    /// not completed gameobject.
    /// </summary>
    [SerializeField]
    private GameObject m_JoinAuditionObj;

    /// <summary>
    /// Button.
    /// </summary>
    private Button m_DungenButton;

    /// <summary>
    /// CanvasRenderer.
    /// </summary>
    private CanvasRenderer m_CR;

    /// <summary>
    /// already joined audition.
    /// </summary>
    private bool m_IsJoinAudition;

    /// <summary>
    /// does not join audition rgb.
    /// </summary>
    [Range(0f, 1f)]
    private float m_DoesNotJoinAudition_ButtonRGB = 0.5f;

    /// <summary>
    /// m_DungenButtonへの参照を返す
    /// </summary>
    private Button DungenButton
    {
        get
        {
            if (m_DungenButton == null)
            {
                m_DungenButton = m_ButtonObj.GetComponent<Button>();
            }

            return m_DungenButton;
        }
    }

    /// <summary>
    /// CanvasRendererプロパティ
    /// </summary>
    private CanvasRenderer CR
    {
        get
        {
            if (m_CR == null)
            {
                m_CR = GetComponent<CanvasRenderer>();
            }

            return m_CR;
        }
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    private void Start()
    {
        UpdateButtonObj();
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update()
    {
        // Polled every frame because the join state lives in UserData and no change notification
        // is used.
        UpdateButtonObj();
    }

    /// <summary>
    /// Gets a bool of has already joined the characterAudition.
    /// </summary>
    private bool CheckJoinAuditionState()
    {
        return UserData.GetInstance().CheckJoinAuditionState();
    }

    /// <summary>
    /// ボタンの見た目をオーディション参加状態に応じて更新します。
    /// </summary>
    private void UpdateButtonObj()
    {
        // チュートリアル完了フラグを取得
        bool isCompleted = PlayerPrefs.GetInt(GameId.TutorialType.Costume.ToString()) == 0;

        // Once m_IsJoinAudition is set this branch never runs again, so the unlock (hide the
        // overlay, enable, full white) is applied a single time and not every frame.
        if (CheckJoinAuditionState() && !m_IsJoinAudition)
        {
            // 進行条件満たしているかつ、まだ反映していない場合は、遷移を許可します。
            m_IsJoinAudition = true;
            m_JoinAuditionObj.SetActive(false);
            DungenButton.enabled = true;
            CR.SetColor(new Color(1f, 1f, 1f));
        }
        else if (!CheckJoinAuditionState() && !isCompleted)
        {
            // 進行条件満たしていない かつ チュートリアルが終わっていない場合は、遷移を制限します。
            m_IsJoinAudition = false;
            // Inside this branch isCompleted is always false, so this always shows the overlay.
            m_JoinAuditionObj.SetActive(!isCompleted);
            DungenButton.enabled = false;
            // Uses a fixed 0.5 grey; m_DoesNotJoinAudition_ButtonRGB is not read here.
            CR.SetColor(new Color(0.5f, 0.5f, 0.5f));
        }
    }
}
