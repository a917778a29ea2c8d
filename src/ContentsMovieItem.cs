/*
 * A movie entry with separate locked and unlocked views. SetContents picks the view from lockFlag,
 * starts the icon load only when locked, and wires the play and buy buttons to the scene with the
 * stored ID. UnlockItem only swaps the two views; the play listener is already registered.
 */
using UnityEngine;
using UnityEngine.UI;
using Lib;


/// <summary>
/// 動画ムービーアイテムです
/// </summary>
public class ContentsMovieItem : MonoBehaviour
{
	public Image Thumbnail{ get{ return m_Thumbnail; } }
	public Text ContentsName{ get{ return m_ContentsName; } }
	public Text Price{ get{ return m_Price; } }

	//アンロック判定
	public void SetContents( int id , bool lockFlag, HomeScene_Contents scene)
	{
		if(lockFlag == true ){
			//ロック時の動作
			m_UnlockObject.SetActive( false );
			m_LockObject.SetActive( true );
			// The coroutine runs on this component, so it stops if the object is deactivated or
			// destroyed before the load ends. m_Evoluta then keeps its previous sprite.
			StartCoroutine( CoLoadIconData () );
		}else{
			//アンロック時の動作
			m_UnlockObject.SetActive( true );
			m_LockObject.SetActive( false );
		}
			
		// Both listeners are added on each call, so repeated SetContents calls make one click send
		// the request several times.
		m_PlayButton.onClick.AddListener( OnClick_Play );
		m_BuyButton.onClick.AddListener( OnClick_Buy );
		m_SceneData = scene;
		m_ContentsID = id;
	}

	/// <summary>
	/// アイテムのアンロック処理
	/// </summary>
	public void UnlockItem()
	{
		m_UnlockObject.SetActive( true );
		m_LockObject.SetActive( false );
	}

	/// <summary>
	/// 動画再生ボタンを押下したときの処理です
	/// </summary>
	private void OnClick_Play()
	{
		m_SceneData.PlayMovie( m_ContentsID );
	}

	private void OnClick_Buy()
	{
		m_SceneData.BuyConfirm( m_ContentsID );
	}

	/// <summary>
	/// Polls once per frame until the load ends, then copies the loaded sprite onto m_Evoluta.
	/// </summary>
	System.Collections.IEnumerator CoLoadIconData()
	{
		FileWork work = null;
		work = Utility.GetLoadItemIconInfo("evoluta");
		while( work.IsLoadEnd() == false )
		{
			yield return null;
		}

		m_Evoluta.sprite = work.Sprite;

		yield break;
	}

	#region inspector private variables
	[SerializeField]
	private Image m_Thumbnail;

	[SerializeField]
	private Text m_ContentsName;

	[SerializeField]
	private Text m_Price;

	[SerializeField]
	private Image m_Evoluta;

	[SerializeField]
	private GameObject m_UnlockObject;

	[SerializeField]
	private GameObject m_LockObject;

	[SerializeField]
	private Button m_PlayButton;

	[SerializeField]
	private Button m_BuyButton;

	[SerializeField]
	private HomeScene_Contents m_SceneData = null;

	[SerializeField]
	private int m_ContentsID = -1;
	#endregion
}
