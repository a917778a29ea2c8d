using UnityEngine;

/// <summary>
/// メッセージの表示制御. A text command hands its speaker and words over with
/// UpdateMessageWindowText; the message window then shows them character by character (it calls
/// UpdateText once a frame) at Option.MessageSpeed, and the page waits for input at its end.
/// Input (InputNextText) first shows the rest of the text at once, then lets the page go on.
/// A text with a wait time goes on by itself that many seconds after it is fully shown.
/// </summary>
public class AdvTextController : MonoBehaviour
{
	private string m_NameText = string.Empty;			// 話者名
	private Color m_NameTextColor = Color.white;		// 話者名の色
	private string m_Text = string.Empty;				// 表示中のテキスト
	private string m_OldText = string.Empty;			// ひとつ前のテキスト

	private bool m_IsDisplayingText = false;			// テキスト表示中
	private bool m_IsWaitInput = false;					// 入力待ち（ページ送り待ち）
	private float m_CharNum = 0f;						// 表示済みの文字数
	private int m_FormattedTextLength = 0;				// 禁則処理後の文字数
	private float m_WaitTime = 0f;						// 自動送りまでの時間（0なら入力待ち）
	private float m_WaitElapsedTime = 0f;
	private int m_UpdatedFrame = -1;					// UpdateTextが呼ばれたフレーム

	public string NameText { get { return m_NameText; } }

	public Color NameTextColor { get { return m_NameTextColor; } }

	/// <summary>The text now shown (the newest one).</summary>
	public string Text { get { return m_Text; } }

	/// <summary>The text shown before the newest one.</summary>
	public string OldText { get { return m_OldText; } }

	/// <summary>The newest text, the one being shown.</summary>
	public string NewText { get { return m_Text; } }

	/// <summary>True from the first text of a scenario until it ends; the window shows while true.</summary>
	public bool IsDisplayingText { get { return m_IsDisplayingText; } }

	/// <summary>True while the page's text waits to be read; its command holds the page until then.</summary>
	public bool IsWaitInput { get { return m_IsWaitInput; } }

	/// <summary>True when the text is fully shown and waits for input (the next-page icon shows).</summary>
	public bool IsWaitNextText { get { return m_IsWaitInput && CurrentCharNum >= m_FormattedTextLength; } }

	/// <summary>How many characters of the formatted text are shown.</summary>
	public int CurrentCharNum { get { return Mathf.Min((int)m_CharNum, m_FormattedTextLength); } }

	/// <summary>Length of the text as the window lays it out (line breaks added).</summary>
	public int FormattedTextLength
	{
		set { m_FormattedTextLength = value; }
	}

	/// <summary>
	/// Starts a page (of a label); nothing waits until the page shows a text.
	/// </summary>
	public void BeginText(string scenarioLabel, int page)
	{
		m_IsWaitInput = false;
	}

	/// <summary>
	/// Ends a page: nothing waits any more, and the last text stays on screen.
	/// </summary>
	public void EndText()
	{
		m_IsWaitInput = false;
		m_WaitTime = 0f;
	}

	/// <summary>
	/// Hides the text (the scenario has ended).
	/// </summary>
	public void Clear()
	{
		m_IsDisplayingText = false;
		m_IsWaitInput = false;
		m_NameText = m_Text = m_OldText = string.Empty;
		m_NameTextColor = Color.white;
		m_CharNum = 0f;
		m_FormattedTextLength = 0;
		m_WaitTime = 0f;
	}

	/// <summary>
	/// Shows a new text. replaceKey in the name and text is replaced by replaceValue (the player's
	/// name for "&lt;UserName&gt;"). The label names the speaking character. An empty text waits
	/// only for its wait time, if it has one.
	/// </summary>
	public void UpdateMessageWindowText(string nameText, Color nameTextColor, string characterLabel, float waitTime, string text, string replaceKey, string replaceValue)
	{
		if (!string.IsNullOrEmpty(replaceKey))
		{
			nameText = nameText.Replace(replaceKey, replaceValue);
			text = text.Replace(replaceKey, replaceValue);
		}
		m_OldText = m_Text;
		m_NameText = nameText;
		m_NameTextColor = nameTextColor;
		m_Text = text;

		m_CharNum = 0f;
		m_FormattedTextLength = m_Text.Length;	// the window sets the laid-out length
		m_WaitTime = waitTime;
		m_WaitElapsedTime = 0f;
		m_IsDisplayingText = true;
		m_IsWaitInput = m_Text.Length > 0 || waitTime > 0f;

		AdvSystemManager manager = AdvSingleton<AdvSystemManager>.GetInstance();
		manager.OnTextChanged.Invoke(manager);
	}

	/// <summary>
	/// Advances the shown characters by one frame's worth; more calls in the same frame do nothing.
	/// At MessageSpeed 1 or more the whole text shows at once, below it 100 x speed characters a
	/// second (0.5: 50).
	/// </summary>
	public void UpdateText()
	{
		if (m_UpdatedFrame == Time.frameCount || !m_IsWaitInput)
		{
			return;
		}
		m_UpdatedFrame = Time.frameCount;

		if (m_CharNum < m_FormattedTextLength)
		{
			float speed = AdvSingleton<AdvSystemManager>.GetInstance().Option.MessageSpeed;
			m_CharNum = (speed >= 1f) ? m_FormattedTextLength : m_CharNum + Mathf.Max(speed * 100f, 1f) * Time.deltaTime;
			return;
		}

		// 自動送り
		if (m_WaitTime > 0f)
		{
			m_WaitElapsedTime += Time.deltaTime;
			if (m_WaitElapsedTime >= m_WaitTime && !AdvSingleton<AdvSystemManager>.GetInstance().IsPageWait)
			{
				m_IsWaitInput = false;
			}
		}
	}

	/// <summary>
	/// The player's tap: shows all of a text still appearing, or lets a fully shown one go on
	/// (not while a PageWait movement still runs).
	/// </summary>
	public void InputNextText()
	{
		if (!m_IsWaitInput)
		{
			return;
		}
		if (CurrentCharNum < m_FormattedTextLength)
		{
			m_CharNum = m_FormattedTextLength;
		}
		else if (!AdvSingleton<AdvSystemManager>.GetInstance().IsPageWait)
		{
			m_IsWaitInput = false;
		}
	}
}
