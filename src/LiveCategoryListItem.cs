/*
 * Holds one list entry's label Text, integer ID and LiveEditCategory. The ID is set through SetID
 * and the label through SetCategoryText, while the category comes only from the serialized field.
 */
using UnityEngine;
using UnityEngine.UI;
using static GameId;

public class LiveCategoryListItem : MonoBehaviour {
	[SerializeField]
	private Text m_CategoryText = null;

	[SerializeField]
	private int m_ID = 0;

	[SerializeField]
	private LiveEditCategory m_Category = 0;

	public Image m_Image = null;
	public Text m_CategoryName = null;
	public Sprite m_CategoryIcon = null;

	public void SetCategoryText ( string text )
	{
		m_CategoryText.text = text;
	}

	public int ID
	{
		get{ return m_ID; }
	}

	public void SetID( int id )
	{
		m_ID = id;
	}

	public LiveEditCategory Category
	{
		get{ return m_Category; }
	}
}
