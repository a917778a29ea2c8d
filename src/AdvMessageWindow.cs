/*
 * Draws the message window. On each text-changed event it copies the speaker name, colour and text
 * from the shared TextController. It then formats the text with Japanese line-breaking rules into
 * m_FormattedText and reports that length back. Each frame in the UpdateUI state, it advances the
 * controller and shows the first CurrentCharNum characters of the formatted text, and it toggles
 * the next-text icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvMessageWindow : MonoBehaviour {
    [SerializeField] Text m_Text;		// テキスト
    /// <summary>
    /// This is the raw text from the controller; the formatted copy in m_FormattedText is the one
    /// shown on screen.
    /// </summary>
    private string m_OriginalText;      // 改行なしの生テキスト
    private string m_FormattedText;     // 禁則処理済テキスト

    [SerializeField]
    Text m_NameText;		// テキスト

    [SerializeField]
    GameObject m_childrenRoot;

    [SerializeField]
    GameObject m_TextObject;

    [SerializeField]
    GameObject m_IconNextText;

    public void Open() {
        // ゲームオブジェクトを有効にする
        gameObject.SetActive(true);
        // Open activates the window but keeps its children hidden; Update shows them while in the
        // UpdateUI state.
        m_childrenRoot.SetActive(false);
    }

    public void Close() {
        // ゲームオブジェクトを無効にする
        gameObject.SetActive(false);
        m_childrenRoot.SetActive(false);
    }

    public void OnTextChanged(AdvSystemManager advManager) {
        // Every field is cleared first so that nothing from the previous line remains before the
        // new values are copied in.
        m_NameText.text = string.Empty;
        m_Text.text = string.Empty;
        m_OriginalText = string.Empty;
        m_FormattedText = string.Empty;

        m_NameText.text = AdvSingleton<AdvSystemManager>.GetInstance().TextController.NameText;
        m_NameText.color = AdvSingleton<AdvSystemManager>.GetInstance().TextController.NameTextColor;

        m_OriginalText = AdvSingleton<AdvSystemManager>.GetInstance().TextController.Text;

        string oldText = AdvSingleton<AdvSystemManager>.GetInstance().TextController.OldText;
        string newText = AdvSingleton<AdvSystemManager>.GetInstance().TextController.NewText;

        // 禁則処理やる
        m_FormattedText = AdvJapaneseHyphenation.GetFormatedText(m_Text, m_TextObject.GetComponent<RectTransform>(), m_OriginalText, oldText, newText);

        // The formatted length, not the raw one, is reported back, because Update slices
        // m_FormattedText by CurrentCharNum.
        AdvSingleton<AdvSystemManager>.GetInstance().TextController.FormattedTextLength = m_FormattedText.Length;

        DisplayIcon();
    }

    private void DisplayIcon() {
        if (m_IconNextText == null) {
            return;
        }

        // A hidden UI always hides the icon. Otherwise the icon follows the controller's
        // IsWaitNextText.
        if (AdvSingleton<AdvSystemManager>.GetInstance().UIManager.IsHide()) {
            m_IconNextText.SetActive(false);
        } else {
            m_IconNextText.SetActive(AdvSingleton<AdvSystemManager>.GetInstance().TextController.IsWaitNextText);
        }
    }

    public void OnCloseWindow() {
        AdvSingleton<AdvSystemManager>.GetInstance().UIManager.State = AdvUIManager.UiStates.HideMessageWindow;
    }

    void Awake() {
        // The listener is registered in Awake, so this window receives text changes from when it
        // is first created.
        AdvSingleton<AdvSystemManager>.GetInstance().OnTextChanged.AddListener((AdvSystemManager x) => OnTextChanged(x));
    }

    void Update() {
        // Outside the UpdateUI state, the text, the children and the icon are left as they were.
        if (AdvSingleton<AdvSystemManager>.GetInstance().UIManager.State == AdvUIManager.UiStates.UpdateUI) {

            m_childrenRoot.SetActive(!AdvSingleton<AdvSystemManager>.GetInstance().UIManager.IsHide());

            if (!AdvSingleton<AdvSystemManager>.GetInstance().UIManager.IsHide()) {
                AdvSingleton<AdvSystemManager>.GetInstance().TextController.UpdateText();
                m_Text.text = string.Empty;
                // CurrentCharNum must stay between 0 and the length of m_FormattedText, or
                // Substring throws.
                m_Text.text = m_FormattedText.Substring(0, AdvSingleton<AdvSystemManager>.GetInstance().TextController.CurrentCharNum);
            }
            DisplayIcon();
        }
    }

    void OnDisable() {
        // The icon is hidden when the window is disabled, so it does not remain visible while the
        // window is inactive.
        m_IconNextText.SetActive(false);
    }
}
