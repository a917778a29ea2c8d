/*
 * Lets the user pick a birthday from year, month and day dropdowns, checks it on every change, and
 * posts it to the server. Init fills the menus and wires every button, so it must run before any
 * interaction. CheckDate reads the three caption texts, shows a status line and keeps the last
 * valid date in m_InputBirthDay. The confirm coroutine sends that value with its slashes turned
 * into dashes. The "not set" path skips CheckDate and sends a fixed placeholder after a second
 * confirmation window. A 200 reply destroys this object, and any failure leaves it open.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class BirthdayInputUIControl : MonoBehaviour
{
    [SerializeField]
    private Text m_InputStatus;

    [SerializeField]
    private Dropdown m_YearMenu;
    [SerializeField]
    private Dropdown m_MonthMenu;
    [SerializeField]
    private Dropdown m_DayMenu;

    [SerializeField]
    private List<Button> m_Confirm = new List<Button>();

    [SerializeField]
    private Button m_Cancel;
    [SerializeField]
    private Button m_NotSet;

    [SerializeField]
    private int m_YearMin = 1900;

    [SerializeField]
    private bool m_EnableCancel;

    [SerializeField]
    private GameObject m_FirstInputButton;
    [SerializeField]
    private GameObject m_ChangeInputButton;

    [SerializeField]
    private GameObject m_ConfirmWindow;
    [SerializeField]
    private Button m_NoticeConfirm_Yes;
    [SerializeField]
    private Button m_NoticeConfirm_No;

    /// <summary>
    /// Holds the last date that passed CheckDate, as year/month/day with slashes; an invalid pick
    /// leaves the previous value in place.
    /// </summary>
    [SerializeField]
    private string m_InputBirthDay;


    public void Init()
    {
        // Options are appended to whatever the menus already hold. The captions are set by hand so
        // CheckDate sees a value before the user touches a menu.
        for (int i = 1; i <= 12; i++)
        {
            var option = new Dropdown.OptionData();
            option.text = i.ToString();
            m_MonthMenu.options.Add(option);
        }
        m_MonthMenu.captionText.text = "1";

        for (int i = 1; i <= 31; i++)
        {
            var option = new Dropdown.OptionData();
            option.text = i.ToString();
            m_DayMenu.options.Add(option);
        }
        m_DayMenu.captionText.text = "1";

        var date = DateTime.Now;
        // Years run newest first, so index 0 is the current year. With m_YearMin 1900 and a
        // current year Y there are Y - 1899 entries ending at 1900, and the caption set below
        // matches the menu's default index 0.
        for (int i = 0, j = date.Year - m_YearMin; i <= j; i++)
        {
            var option = new Dropdown.OptionData();
            option.text = (date.Year - i).ToString();
            m_YearMenu.options.Add(option);
        }
        m_YearMenu.captionText.text = date.Year.ToString();

        m_YearMenu.onValueChanged.AddListener((i) => {
            CheckDate();
        });
        m_MonthMenu.onValueChanged.AddListener((i) => {
            CheckDate();
        });
        m_DayMenu.onValueChanged.AddListener((i) => {
            CheckDate();
        });

        for (int i = 0; i < m_Confirm.Count; i++)
        {
            m_Confirm[i].onClick.AddListener(OnClick_Confirm);
        }

        // Both branches set the same two objects. The first-input buttons show when cancel is
        // disabled and the change-input buttons when it is enabled; only one of the cancel and
        // not-set listeners is wired.
        if (m_EnableCancel)
        {
            m_FirstInputButton.SetActive(!m_EnableCancel);
            m_ChangeInputButton.SetActive(m_EnableCancel);
            m_Cancel.onClick.AddListener(OnClick_Cancel);
        }
        else
        {
            m_FirstInputButton.SetActive(!m_EnableCancel);
            m_ChangeInputButton.SetActive(m_EnableCancel);
            m_NotSet.onClick.AddListener(OnClick_NotSet);
        }

        m_NoticeConfirm_Yes.onClick.AddListener(OnClick_ConfirmNoticeYES);
        m_NoticeConfirm_No.onClick.AddListener(OnClick_ConfirmNoticeNO);
    }

    private bool CheckDate()
    {
        // The check is built from caption text, not dropdown indices, so it follows what is
        // displayed. The day menu always offers 1 to 31, so a pick such as month 2, day 31 fails
        // TryParse and is shown as invalid.
        var dateEdited = m_YearMenu.captionText.text + "/" + m_MonthMenu.captionText.text + "/" + m_DayMenu.captionText.text;
        DateTime result;
        if(DateTime.TryParse(dateEdited,out result))
        {
            // The parsed date is midnight of that day, so today's date counts as valid and any
            // later day is invalid.
            if (result < DateTime.Now)
            {
                m_InputStatus.text = MessageData.m_MSG_BIRTH_VALID;
                m_InputStatus.color = new Color32(48, 225, 24, 255);
                m_InputBirthDay = dateEdited;
                return true;
            }
            else
            {
                m_InputStatus.text = MessageData.m_MSG_BIRTH_INVALID;
                m_InputStatus.color = Color.red;
                return false;
            }

        }
        else
        {
            m_InputStatus.text = MessageData.m_MSG_BIRTH_INVALID;
            m_InputStatus.color = Color.red;
            return false;
        }
    }
    //OnClick
    private void OnClick_Confirm()
    {
        // The date is rechecked on click, so the request is only sent with a value CheckDate has
        // just accepted.
        if (CheckDate())
        {
            StartCoroutine(CoOnClick_Confirm());
        }
    }
    private IEnumerator CoOnClick_Confirm()
    {
        ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

 
            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));
            // The server receives year-month-day with dashes, while m_InputBirthDay itself keeps
            // the slashes.
            postData.AddField("birthday", m_InputBirthDay.Replace("/", "-"));


        yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "user/inputBirthday.php", postData));

        // On a failed connection the coroutine just stops, and nothing here changes the status
        // line.
        if (connectionManager.IsConnectionFailed)
        {
            yield break;
        }


        MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
        ConnectionResult<byte> result = null;

        try
        {
            result = packer.Unpack<ConnectionResult<byte>>(connectionManager.GetResult().bytes);
        }
        catch (FormatException)
        {
            // A body that does not unpack shows E122, and a null result shows E122 with a "U"
            // suffix, so the two cases can be told apart.
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E122));
            yield break;
        }
        if (result == null)
        {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E122 + "U"));
                yield break;
        }
        // Status 424 is treated as a rejected date and shown on the status line instead of in a
        // popup.
        if (result.m_Status.m_Code == 424)
        {
            m_InputStatus.text = MessageData.m_MSG_BIRTH_INVALID;
            m_InputStatus.color = Color.red;
            yield break;
        }
        if (result.m_Status.m_Code != 200)
        {
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code));
            yield break;
        }

        // Only a 200 reply reaches this point, and destroying the object closes the input UI.
        Destroy(gameObject);
    }

    private void OnClick_NotSet()
    {
        //　ここで本当にいいか確認してから　ボタン表示する
        m_ConfirmWindow.SetActive(true);
    }
    private void OnClick_ConfirmNoticeYES()
    {
        // This placeholder bypasses CheckDate, overwrites any date picked earlier, and is sent as
        // 0000-00-00.
        m_InputBirthDay = "0000/00/00";
        StartCoroutine(CoOnClick_Confirm());
    }
    private void OnClick_ConfirmNoticeNO()
    {
        m_ConfirmWindow.SetActive(false);
    }

    private void OnClick_Cancel()
    {
        // Closes without sending anything; this listener is wired only when m_EnableCancel is
        // true.
        Destroy(gameObject);
    }
}
