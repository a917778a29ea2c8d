/*
 * Exposes an inventory row's icon, count and name elements so other code can set their contents.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryItemUIControl : MonoBehaviour 
{
	[SerializeField]
	private Image 	m_Icon;
	[SerializeField]
	private Text 	m_ItemNum;
	[SerializeField]
	private Text 	m_ItemName;

	public Image Icon { get { return m_Icon;}}
	public Text ItemNum { get { return m_ItemNum;}}
	public Text ItemName { get { return m_ItemName;}}
}
