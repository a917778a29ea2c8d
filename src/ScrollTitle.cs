/*
 * Scrolls a UI Text sideways inside its parent mask when the text is wider than the mask. Start
 * makes a copy of the text and places it one width to the right. After a two-second wait, a
 * coroutine moves both copies left every frame, so one follows the other.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ScrollTitle : MonoBehaviour {
	[SerializeField]
	GameObject m_Mask;
	[SerializeField]
	Text m_Text;

	Text m_TextClone;

	Vector2 m_MaskDeltaSize;

	float m_TextLength;

	/// <summary>
	/// Speed in local units per second, scaled by Time.deltaTime; static, so all instances share
	/// it.
	/// </summary>
	static float m_ScrollSpeed = 50;

	void Start () {
		m_Mask = transform.parent.gameObject;
		m_Text = gameObject.GetComponent<Text> ();

		if (m_Mask == null || m_Text == null) {
			return;
		}

		m_MaskDeltaSize = m_Mask.GetComponent<RectTransform> ().sizeDelta;
		m_TextLength = m_Text.preferredWidth;

		// Text that fits the mask gets no clone and no scrolling.
		if (m_TextLength < m_MaskDeltaSize.x) {
			return;
		}

		GameObject clone = Instantiate (m_Text.gameObject) as GameObject;
		m_TextClone = clone.GetComponent<Text> ();
		// The copied ScrollTitle is removed so the clone moves only by this coroutine.
		Destroy (clone.GetComponent<ScrollTitle> ());

		clone.transform.parent = m_Mask.transform;
		clone.transform.localPosition = m_Text.rectTransform.localPosition + new Vector3 (m_Text.rectTransform.sizeDelta.x, 0, 0);
		clone.transform.localScale = new Vector3 (1, 1, 1);

		StartCoroutine (CoStartInfomationScroll());
	}
	
	void Update () {
		
	}

	IEnumerator CoStartInfomationScroll() {
		yield return new WaitForSeconds (2.0f);

		while (true) {
			Vector3 temp = m_Text.rectTransform.localPosition;
			temp.x -= m_ScrollSpeed * Time.deltaTime; 
			m_Text.rectTransform.localPosition = temp; 
			// Each copy wraps on a 2×width cycle: with sizeDelta.x 300, it jumps from below -300
			// to +300, so at 50 units per second one loop takes 12 seconds.
			if (m_Text.rectTransform.localPosition.x < -m_Text.rectTransform.sizeDelta.x) {
				m_Text.rectTransform.localPosition = new Vector3 (m_Text.rectTransform.sizeDelta.x, m_Text.rectTransform.localPosition.y, m_Text.rectTransform.localPosition.z);
			}

			temp = m_TextClone.rectTransform.localPosition;
			temp.x -= m_ScrollSpeed * Time.deltaTime; 
			m_TextClone.rectTransform.localPosition = temp; 
			if (m_TextClone.rectTransform.localPosition.x < -m_TextClone.rectTransform.sizeDelta.x) {
				m_TextClone.rectTransform.localPosition = new Vector3 (m_TextClone.rectTransform.sizeDelta.x, m_TextClone.rectTransform.localPosition.y, m_TextClone.rectTransform.localPosition.z);
			}

			yield return null;
		}
	}
}
