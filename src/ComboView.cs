/*
 * Shows a combo count capped at 99 by enabling m_Parent and writing the number into m_Text, so 150
 * shows as 99; End hides it again.
 */
using UnityEngine;

using UnityEngine.UI;

public class ComboView : MonoBehaviour {

    public GameObject m_Parent;

    public Text m_Text;

    private int m_ComboViewMax = 99;

    public ComboView()
    {

    }

    public void UpdateCombo(int comboNum)
    {
        if(m_ComboViewMax < comboNum)
        {
            comboNum = m_ComboViewMax;
        }

        m_Parent.SetActive(true);

        m_Text.text = comboNum.ToString();
    }

    public void End()
    {
        m_Parent.SetActive(false);
    }
}
