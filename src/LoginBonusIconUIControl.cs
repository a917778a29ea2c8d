/*
 * Holds one login-bonus tile's icon, stamp, message, number and background;
 * LoginBonusWindowUIControl reaches these through GetComponent to fill and style each tile.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginBonusIconUIControl : MonoBehaviour 
{
	[SerializeField]
	private Image m_BonusIcon;
	
	[SerializeField]
	private GameObject m_Stamp;
	
	[SerializeField]
	private Text m_Message;
	
	[SerializeField]
	private Text m_BonusNumber;
	
	[SerializeField]
	private Image m_Back;
	
	public Image BonusIcon { get { return m_BonusIcon;}}
	public GameObject Stamp { get { return m_Stamp;}}
	public Text Message { get { return m_Message;}}
	public Text BonusNumber { get { return m_BonusNumber;}}
	public Image Back { get { return m_Back; } }
}
