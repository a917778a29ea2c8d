/*
 * Shows a login-bonus popup that plays a sound and opens its animation on Start. When this is
 * today's popup and SetTommorwBonusPopup supplied a message, OK closes it and spawns a second
 * popup from the given prefab, showing tomorrow's title, message and icon. The window button
 * passed in is handed to that second popup, and whichever popup closes last makes it interactable
 * again.
 */
using UnityEngine;
using UnityEngine.UI;
using Lib;


public class LoginBonusPopupUIControl : MonoBehaviour 
{
	[SerializeField]
	[Header("表示物情報")]
	private GameObject m_TodayTitle;
	
	[SerializeField]
	private GameObject m_TomorrowTitle;

	[SerializeField]
	private Text m_Message;
	
	[SerializeField]
	private GameObject m_Back;
	
	[SerializeField]
	private Image m_BonusIcon;
	
	[SerializeField]
	private UIAnimeManager m_UIAnime;

	[SerializeField]
	[Header("ボタン")]
	private Button m_OKButton;
	
	private GameObject m_LoginBonusPopup;
	
	private Transform m_PopupCanvas;
	
	private string m_TomorrowMessage;
	
	private Sprite m_TomorrowBonusIcon;
	
	private Button m_WindowButton;
	
	public Image BonusIcon { get { return m_BonusIcon;}}
	public GameObject TodayTitle { get { return m_TodayTitle;}}
	public GameObject TomorrowTitle { get { return m_TomorrowTitle;}}
	public Text Message { get { return m_Message;}}

	void Start()
	{
		AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_142, -1, 1.0f);
		m_OKButton.onClick.AddListener(OnClick_OK);
		m_UIAnime.Open();
	}
	
	/// <summary>
	/// Must be called before OK is clicked; otherwise the final close path uses a null button and
	/// throws.
	/// </summary>
	public void SetTommorwBonusPopup(GameObject loginBonusPopup, Transform popupCanvas, string message, Sprite bonusIcon, Button button)
	{
		m_WindowButton = button;
		m_LoginBonusPopup = loginBonusPopup;
		m_PopupCanvas = popupCanvas;
		m_TomorrowMessage = message;
		m_TomorrowBonusIcon = bonusIcon;
	}
	
	public void CreateTomorrowBonusPopupWindow()
	{
		// The copy comes from the supplied prefab, not from this object, so its own Start adds
		// the OK listener and opens it.
		GameObject loginBonusPopup = Instantiate(m_LoginBonusPopup);
		
		loginBonusPopup.transform.SetParent(m_PopupCanvas, false);
		
		LoginBonusPopupUIControl bonusPopup = loginBonusPopup.GetComponent<LoginBonusPopupUIControl>();
		
		// Showing the tomorrow title hides the today title, and the copy's own tomorrow message
		// stays null, so the copy's OK takes the plain close path instead of spawning another
		// popup.
		bonusPopup.m_TodayTitle.SetActive(false);
		bonusPopup.m_TomorrowTitle.SetActive(true);
		bonusPopup.Message.text = m_TomorrowMessage;
		bonusPopup.BonusIcon.sprite = m_TomorrowBonusIcon;
		// The window button is passed along so the final popup, not this one, re-enables it.
		bonusPopup.m_WindowButton = m_WindowButton;
	}
	
	public void OnClick_OK()
	{
		AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_001, -1, 1.0f);

		// Both conditions are needed: a today popup with no tomorrow message closes directly and
		// re-enables the window button.
		if( m_TodayTitle.activeSelf == true && m_TomorrowMessage != null)
		{
			m_UIAnime.Close();
			CreateTomorrowBonusPopupWindow();
			AudioManager.PlayVoice(SoundDataName.VoiceHome_CueSheetName, SoundDataName.VoiceHome_LoginBonusNext, 1.0f, -1);
		}
		else
		{
			m_WindowButton.interactable = true;
			m_UIAnime.Close();
		}
	}
}
