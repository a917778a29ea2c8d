/*
 * Plain serializable class, not a component, that copies three balances from the UserData
 * singleton into texts.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class PointUIControl {
    [SerializeField, Header("所持金の表示")]
    private Text m_Evoluta;
    [SerializeField]
    private Text m_Mangan;
    [SerializeField]
    private Text m_InGameMoney;

    //所持数の更新
    public void UpdatePoint() {
        var data = UserData.GetInstance();
        // "N0" adds group separators and drops decimals.
        m_Evoluta.text = data.PaidPoint.ToString("N0");
        m_Mangan.text = data.FreePoint.ToString("N0");
        m_InGameMoney.text = data.InGameMoney.ToString("N0");
    }
}
