using UnityEngine;
using UnityEngine.UI;

/**
 * @brief ドロップアイテム１つのクラス
 * @date 作成日：2016/02/11
 */
public class GachaDropItemUIControl : MonoBehaviour {

	/// プロパティ ///
	public Text ItemName{ get { return m_ItemName; } }

	/// パラメーター ///
	[SerializeField]
	private Text m_ItemName;
}
