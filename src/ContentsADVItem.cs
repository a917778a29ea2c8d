/*
 * Ties a play button to one contents ID. SetContents stores the scene and the ID and registers the
 * click handler, which later passes that ID to the scene's StartADV.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// ノベルゲーム
/// </summary>
public class ContentsADVItem : MonoBehaviour
{
	public Text ContentsName{ get{ return m_ContentsName; } }

	#region public function
	public void SetContents( int id , bool lockFlag, HomeScene_Contents scene)
	{
		// Listeners are added on each call, so calling SetContents twice makes a single click
		// start the content twice.
		m_PlayButton.onClick.AddListener( OnClick_Play );
		m_SceneData = scene;
		m_ContentsID = id;
	}

	#endregion


	#region inspector private variables
	[SerializeField]
	private Text m_ContentsName;

	[SerializeField]
	private Button m_PlayButton;

	[SerializeField]
	private HomeScene_Contents m_SceneData = null;

	[SerializeField]
	private int m_ContentsID = -1;
	#endregion

	#region private function

	/// <summary>
	/// 再生ボタンを押下したときの処理です
	/// </summary>
	private void OnClick_Play()
	{
		m_SceneData.StartADV( m_ContentsID );
	}

	#endregion

}
