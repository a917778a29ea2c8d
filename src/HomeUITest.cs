/*
 * Activates the m_List entry whose index equals the clicked id and deactivates the rest; an
 * out-of-range id hides them all.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomeUITest : MonoBehaviour
{
	[SerializeField] private List<GameObject> m_List = new List<GameObject>() ;

	public void OnClick_TestButton(int id){
		for (int i = 0, iMax = m_List.Count; i < iMax; i++) {
			if (i == id) {
				m_List [i].SetActive (true);
			} else {
				m_List [i].SetActive (false);
			}
		}
	}
}
