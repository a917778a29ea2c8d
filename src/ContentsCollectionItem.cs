/*
 * Represents one voice line entry. AddButtonListener stores the ID and the three sound names and
 * hooks the button. A click forwards these to the HomeScene_Contents returned by GetInstance, not
 * to the serialized m_SceneData field.
 */
using UnityEngine;
using UnityEngine.UI;
using static GameId; 
using Lib;

/// <summary>
/// ボイスのセリフ1個を表すクラスです
/// </summary>
public class ContentsCollectionItem : MonoBehaviour
{
	#region public function

	/// <summary>
	/// IDの取得
	/// </summary>
	public int ID{ get{ return m_Id; } }

	public Text Number{ get{ return m_Number; } }
	public Text Title{ get{ return m_Title; } }

	public Image Image{ get{ return m_Image; } }

	/// <summary>
	/// The caption is only stored here; the click handler does not pass it on.
	/// </summary>
	public string Caption{
		get { return m_VoiceCaption;}
		set { m_VoiceCaption = value;}
	}

	public void AddButtonListener( int id, string cpkName, string sheetName, string queName )
	{
		m_Id = id;
		m_CpkName = cpkName;
		m_SheetName = sheetName;
		m_QueName = queName;
		// Listeners accumulate, so calling this twice makes one click forward twice, both times
		// with the latest stored values.
		m_Button.onClick.AddListener( OnClick_PlayVoice );
	}
	#endregion



	#region inspector private variables

	[SerializeField]
	private Text m_Number;

	[SerializeField]
	private Text m_Title;

	[SerializeField]
	private string m_CpkName;
	[SerializeField]
	private string m_SheetName;
	[SerializeField]
	private string m_QueName;
	[SerializeField]
	private string m_VoiceCaption;


	[SerializeField]
	private Image m_Image;

	[SerializeField]
	private Button m_Button;

	[SerializeField]
	private HomeScene_Contents m_SceneData = null;

	/// <summary>
	/// IDです
	/// </summary>
	[SerializeField]
	private int m_Id = -1;

	[SerializeField]
	private int m_ContentsID = -1;

	#endregion

	#region private function
	/// <summary>
	/// ボイスを再生するボタンを押したときに呼ばれる処理
	/// </summary>
	public void OnClick_PlayVoice()
	{
		// A negative ID, including the default -1 before AddButtonListener runs, makes the click
		// do nothing.
		if( m_Id < 0 )
		{
			return;
		}

		HomeScene_Contents homeScene = HomeScene_Contents.GetInstance();
		// If there is no scene instance, the click is ignored instead of failing.
		if( homeScene == null )
		{
			return;
		}

		homeScene.OnClick_VoiceCollectionItem( m_Id, m_CpkName, m_SheetName, m_QueName );
	}

	#endregion

}
