/*
 * Lays out login-bonus tiles from a prefab in a grid and gives indexed access to each tile's parts
 * and background. CreateLoginBonusIcon must run before the indexed getters and setBonusBack, which
 * read m_LoginBonusIcon and m_IconMax. Start disables the OK button. On OK, the tiles are
 * destroyed only when no tomorrow popup object is set.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LoginBonusWindowUIControl : MonoBehaviour 
{
	[SerializeField]
	[Header("表示物情報")]
	private Text m_Title;
	
	[SerializeField]
	private Image m_OptionImage;
	
	[SerializeField]
	private GameObject m_InputGurad;
	
	[SerializeField]
	private GameObject m_Back;
	
	[SerializeField]
	private Text m_Period;
	
	[SerializeField]
	private Text m_Countdown;

	[SerializeField]
	private UIAnimeManager m_UIAnime;
	
	[SerializeField]
	private GameObject m_LoginRewardIconPrefab;
	
	private List<GameObject> m_LoginBonusIcon = new List<GameObject>();
	
	[SerializeField]
	private Vector2 m_DefaultPostion;
	
	[SerializeField]
	private float m_Width;
	
	[SerializeField]
	private float m_Height;
	
	[SerializeField]
	private int m_LineLimitNum;
	
	[SerializeField]
	private Image m_PickupBonusIcon;
	
	[SerializeField]
	private Text m_PickupBonusMessage;
	
	[SerializeField]
	private Sprite m_Rank1;
	[SerializeField]
	private Sprite m_Rank2;
	[SerializeField]
	private Sprite m_Rank3;

	[SerializeField]
	[Header("ボタン")]
	private Button m_OKButton;
	
	private GameObject m_bonusPopupTomorrow;
	
	private float m_IconMax;
	
	/// <summary>
	/// Indexes are zero-based positions in creation order; an index outside the created tiles
	/// throws.
	/// </summary>
	public Image getBonusIcon(int no)
	{
		return m_LoginBonusIcon[no].GetComponent<LoginBonusIconUIControl>().BonusIcon;
	}
	
	public GameObject getStamp(int no)
	{
		return m_LoginBonusIcon[no].GetComponent<LoginBonusIconUIControl>().Stamp;
	}
	
	public Text getMessage(int no)
	{
		return m_LoginBonusIcon[no].GetComponent<LoginBonusIconUIControl>().Message;
	}
	
	public Text getBonusNumber(int no)
	{
		return m_LoginBonusIcon[no].GetComponent<LoginBonusIconUIControl>().BonusNumber;
	}
	
	/// <summary>
	/// Every tenth day gets m_Rank2, and the last day gets m_Rank3, which overrides it. With 20
	/// tiles, index 9 (day 10) uses m_Rank2, index 19 (day 20) uses m_Rank3, and all others use
	/// m_Rank1.
	/// </summary>
	public void setBonusBack(int no)
	{
		int current = no + 1;
		
		m_LoginBonusIcon[no].GetComponent<LoginBonusIconUIControl>().Back.sprite = m_Rank1;
		
		if(current % 10 == 0)
		{
			m_LoginBonusIcon[no].GetComponent<LoginBonusIconUIControl>().Back.sprite = m_Rank2;
		}
		
		if(m_IconMax == current)
		{
			m_LoginBonusIcon[no].GetComponent<LoginBonusIconUIControl>().Back.sprite = m_Rank3;
		}
	}

	public Text Title { get { return m_Title;}}

	public GameObject BonusPopupTomorrow { set { m_bonusPopupTomorrow = value;} get { return m_bonusPopupTomorrow; } }
	
	public Image PickupBonusIcon { get { return m_PickupBonusIcon;}}
	public Text PickupBonusMessage { get { return m_PickupBonusMessage;}}
	public Text Period { get { return m_Period;}}
	public Text Countdown { get { return m_Countdown;}}
	public Button OKButton { get { return m_OKButton;}}
	
	public void CreateLoginBonusIcon(int no, Transform transform)
	{
		// Records the count used by setBonusBack and OnClick_OK; each call adds more tiles to the
		// list and overwrites the count.
		m_IconMax = no;
		
		for (int i = 0; i < no; i++)
		{
			// Integer division fills each row left to right; with 7 per row, i = 9 sits at column
			// 2 of row 1. A zero row limit throws DivideByZeroException.
			float width = (i % m_LineLimitNum) * m_Width;
			float height = (i / m_LineLimitNum) * m_Height;
			
			GameObject CreateIcon = Instantiate(m_LoginRewardIconPrefab) as GameObject;
			CreateIcon.transform.SetParent( transform, false);
			CreateIcon.transform.localPosition = new Vector3( m_DefaultPostion.x + width, m_DefaultPostion.y - height,  CreateIcon.transform.localPosition.z);
			// The tile is positioned relative to the given transform, then moved under this window
			// with its world position kept, so it stays where it was placed.
			CreateIcon.transform.SetParent( base.transform );
			
			m_LoginBonusIcon.Add( CreateIcon );
		}
	}

	void Start()
	{
		m_OKButton.onClick.AddListener(OnClick_OK);
		m_OKButton.interactable = false;
		m_UIAnime.Open();
	}
	
	public void OnClick_OK()
	{
		Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_001, -1, 1.0f);
		
		if (m_bonusPopupTomorrow == null)
		{
			m_UIAnime.Close();
			// Destroys the first m_IconMax tiles, but the list still holds the destroyed
			// references.
			for (int i = 0; i < m_IconMax; i++)
			{
				Destroy(m_LoginBonusIcon[i]);
			}
		}
		
		m_UIAnime.Close();
	}
}
