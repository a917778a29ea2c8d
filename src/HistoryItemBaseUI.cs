/*
 * Holds the icon, count, name and acquisition date widgets of one history entry and exposes them
 * read-only; the code building the history list fills each entry, and this class sets nothing.
 */
using UnityEngine;

using UnityEngine.UI;
using Lib;

public class HistoryItemBaseUI : MonoBehaviour
{
    #region public プロパティ
    public Image Icon
    {
        get { return this.m_Icon; }
    }

    public Text ItemNum
    {
        get { return this.m_ItemNum; }
    }

    public Text ItemName
    {
        get { return this.m_ItemName; }
    }

    public Text GetDate
    {
        get { return this.m_GetDate; }
    }
    #endregion

    #region private SerializeField
    // アイテムのアイコン
    [SerializeField] private Image m_Icon = null;

    // アイテムの個数
    [SerializeField] private Text m_ItemNum = null;

    // アイテムの名前
    [SerializeField] private Text m_ItemName = null;

    // 入手日時
    [SerializeField] private Text m_GetDate = null;
    #endregion
}
