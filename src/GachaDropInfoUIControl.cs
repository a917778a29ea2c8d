/*
 * Fills a scrollable list with the names of items a gacha can drop, and removes itself when the
 * close button is pressed. Init wires the button and starts the loading coroutine. Online, it
 * posts the saved token to the server and builds one row per returned name. Offline, it builds ten
 * placeholder rows. After building rows, it scrolls the list back to the top.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/**
 * @brief ガチャのインフォを表示するUIクラス
 * @date 作成日：2016/02/11
 */
public class GachaDropInfoUIControl : MonoBehaviour {

	// アイテム追加用の情報 .
	[HeaderAttribute("アイテム追加用の情報")]
	[SerializeField]
	private GameObject m_ListParent;
	[SerializeField]
	private GameObject m_DropItem;

	// ボタン情報 .
	[HeaderAttribute("ボタン")]
	[SerializeField]
	private Button m_CloseButton;

	// Function.


	/**
	 * @brief 初期化
	 * @param なし
	 * @return なし
	*/
	public void Init() {
		m_CloseButton.onClick.AddListener( OnClick_Close );

		StartCoroutine( CoLoadGachaDropList() );
	}

	/**
	 * @brief ドロップリストを読み込む
	 * @param なし
	 * @return なし
	*/
	private IEnumerator CoLoadGachaDropList() {
		if (!DebugManager.OfflineMode()) {
			var conMgr = FindObjectOfType<ConnectionManager> ();
			WWWForm postData = new WWWForm ();
			// The session token is read from the PlayerPrefs key token and sent as the only form
			// field.
			string token = PlayerPrefs.GetString ("token");
			postData.AddField ("token", token);

			// If the connection fails, the coroutine ends with the list empty and the scroll
			// position untouched.
			yield return StartCoroutine (conMgr.Request ( DataPath.APIServerAddress + "gacha/gachaDropList.php", postData, true ));
			if (conMgr.IsConnectionFailed) {
				yield break;
			}

			var packer = new MsgPack.ObjectPacker();
			ConnectionResult<GachaDropItemName[]> result = null;
			// A malformed response shows error E111, a null result shows E111 with a U suffix, and
			// a non-200 status shows E followed by that code (status 404 gives E404). Each case
			// stops before any row is created.
			try{
				result = packer.Unpack<ConnectionResult<GachaDropItemName[]>>(conMgr.GetResult().bytes);
			}catch(System.FormatException e) {
				StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E111, false));
				yield break;
			}
			if (result == null) {
				StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E111 + "U", false));
				yield break;
			}
			if (result.m_Status.m_Code != 200) {
				StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code.ToString(), false));
				yield break;
			}

			for (int i = 0; i < result.m_Data.Length; ++i) {
				var ob = Instantiate (m_DropItem);
				var uiData = ob.GetComponent<GachaDropItemUIControl> ();
				uiData.ItemName.text = result.m_Data [i].m_ItemName;

				// Passing false keeps the row's local position and scale, so the parent lays it
				// out instead of its world placement being preserved.
				ob.transform.SetParent (m_ListParent.transform, false);
			}
		} else {
			for (int i = 0; i < 10; ++i) {
				var ob = Instantiate (m_DropItem);
				var uiData = ob.GetComponent<GachaDropItemUIControl> ();
				// Offline names get a two-digit suffix, so the ten rows read 頭パーツ00 through
				// 頭パーツ09.
				uiData.ItemName.text = "頭パーツ" + i.ToString ("00");

				ob.transform.SetParent (m_ListParent.transform, false);
			}
		}

		var rt =  m_ListParent.transform.parent.GetComponent<ScrollRect>();
		// A value of 1.0 is the top of the vertical range. The ScrollRect must sit on the list
		// parent's parent, or the lookup above returns null.
		rt.verticalNormalizedPosition = 1.0f;
		yield return null;
	}

	/**
	 * @brief 閉じる処理
	 * @param なし
	 * @return なし
	*/
	public void OnClick_Close() {
		Lib.AudioManager.PlaySE (SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
		Destroy (this.gameObject);
	}

}
