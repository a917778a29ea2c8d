/*
 * Shows or hides one inspector-assigned target view. The two public methods only toggle its active
 * state and keep no other state.
 */
using UnityEngine;

public class CostumeChangeButton : MonoBehaviour
{
    #region inspector variables
    [SerializeField]
    private GameObject m_TargetView;
    #endregion

    /// <summary>
    /// 選択先のViewのSetActivをtrueにする
    /// </summary>
	public void SetEquipTargetView()
    {
        m_TargetView.SetActive(true);

    }

    /// <summary>
    /// 選択先のViewのSetActivをfalseにする
    /// </summary>
	public void ClearEquipTargetView()
    {
        m_TargetView.SetActive(false);

    }
	
}
