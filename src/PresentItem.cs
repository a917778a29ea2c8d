/*
 * Gives read-only access to one present-list row's icon and its message, count and deadline text,
 * all assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プレゼント一覧の1行
/// </summary>
public class PresentItem : MonoBehaviour
{
	[SerializeField]
	private Image m_Icon;			// アイテムアイコン
	[SerializeField]
	private Text m_Message;			// メッセージ
	[SerializeField]
	private Text m_NumItem;			// 個数
	[SerializeField]
	private Text m_ReceiveDate;		// 受取期限

	/// <summary>
	/// These return the components themselves, so callers set the row's sprite and text on them
	/// directly.
	/// </summary>
	public Image Icon { get { return m_Icon; } }
	public Text Message { get { return m_Message; } }
	public Text NumItem { get { return m_NumItem; } }
	public Text ReceiveDate { get { return m_ReceiveDate; } }
}
