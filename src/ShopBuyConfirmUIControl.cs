/*
 * Shows a purchase confirmation with the same item icon in its before and after slots. Init starts
 * the icon load and binds both buttons to OnClick_Button, which plays the cancel sound and
 * destroys the window. Callers add their purchase action through SetYesEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Lib;


/// <summary>
/// ショップ購入確認UIの制御
/// </summary>
public class ShopBuyConfirmUIControl : MonoBehaviour
{
    [SerializeField]
    private Image m_BeforeItemIcon;

    [SerializeField]
    private Image m_AfterItemIcon;

    [SerializeField]
    private Text m_Title;

    public Text Title
    {
        get { return m_Title; }
    }

    [SerializeField]
    private Text m_Message;

    public Text Message
    {
        get { return m_Message; }
    }


    [SerializeField]
    private Text m_LeftItemTextL;

    public Text LeftItemTextL
    {
        get { return m_LeftItemTextL; }
    }

    [SerializeField]
    private Text m_LeftItemTextR;

    public Text LeftItemTextR
    {
        get { return m_LeftItemTextR; }
    }

    [Header("ボタン")]
    [SerializeField]
    private Button m_ConfirmButton;

    [SerializeField]
    private Button m_CancelButton;

    /// <summary>
    /// Exposed through ConfirmItemID; this class only stores the value.
    /// </summary>
    [SerializeField]
    private int m_ConfirmItemID = -1;

    public int ConfirmItemID
    {
        get{ return m_ConfirmItemID; }
        set { m_ConfirmItemID = value; }
    }
  
    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="name">アイコンの名前</param>
    public void Init(string name)
    {

        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_142);

        StartCoroutine(CoLoadIconData(name));

        m_ConfirmButton.onClick.AddListener(OnClick_Button);
        m_CancelButton.onClick.AddListener(OnClick_Button);
    }

    /// <summary>
    /// ボタンが押されたときの処理
    /// </summary>
    public void OnClick_Button()
    {
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_002);

        Destroy(this.gameObject);
    }

    /// <summary>
    /// 確定ボタンが押されたときのイベントを登録
    /// </summary>
    /// <param name="call">処理</param>
    public void SetYesEvent(UnityAction call)
    {
        // When added after Init, the action runs after OnClick_Button in the same click. Destroy
        // is deferred to the end of the frame, so the action still executes.
        m_ConfirmButton.onClick.AddListener(call);
    }

    /// <summary>
    /// Polls the load once per frame, then assigns the single sprite to both icon images.
    /// </summary>
    private IEnumerator CoLoadIconData(string name)
    {
        FileWork work = null;

        work = Utility.GetLoadItemIconInfo(name);
        while (!work.IsLoadEnd())
        {
            yield return null;
        }
        m_BeforeItemIcon.sprite = work.Sprite;
        m_AfterItemIcon.sprite = work.Sprite;
    }
}
