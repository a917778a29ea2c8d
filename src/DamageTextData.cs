/*
 * Component on damage-number prefabs that exposes their Text, so DamageView can set the number and
 * color.
 */
using UnityEngine;

using UnityEngine.UI;

/// <summary>
/// ダメージを表示するためのデータ (アタッチ用)
/// </summary>
public class DamageTextData : MonoBehaviour {

    [SerializeField]
    public Text m_DamageText;

    public Text DamageText
    {
        get
        {
            return m_DamageText;
        }
    }
}
