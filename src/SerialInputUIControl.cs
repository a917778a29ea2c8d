/*
 * Collects a 16-character serial code and sends it to the server to redeem a present. Init wires
 * the input field and buttons. OnValueChange_InputWindow enables confirm at exactly 16 characters
 * and spreads the text over the display texts in groups of four, and CoActivateSerial posts the
 * code with hyphens added. On success the reward message is shown and this window is destroyed
 * after that message closes; on failure this window stays open.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Lib;
using Lib.Device.File;
using System.Collections.Generic;
using MsgPack;

/// <summary>
/// シリアルキー入力部UI
/// </summary>
public class SerialInputUIControl : MonoBehaviour
{
    [Header("入力部")]
    [SerializeField]
    private InputField m_InputField;

    [SerializeField]
    private Text[] m_InputText;

    [Header("ボタン")]
    [SerializeField]
    private Button m_ConfirmButton;

    [SerializeField]
    private Button m_CancelButton;

    [Header("その他")]
    [SerializeField]
    private HomeSceneManager m_SceneData;

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="scene">シーンマネージャ</param>
    public void Init(HomeSceneManager scene)
    {
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_142);

        //既に値があれば何もリターン
        if (m_SceneData != null) return;
        m_SceneData = scene;

        //PCではInputField使用
        m_InputField.onValueChange.AddListener(OnValueChange_InputWindow);
        m_ConfirmButton.interactable = false;

        m_ConfirmButton.onClick.AddListener(OnClick_Confirm);
        m_CancelButton.onClick.AddListener(OnClick_Cancel);
    }

    /// <summary>
    /// 入力部情報が変更されたときの処理
    /// </summary>
    /// <param name="code">入力部の文字列</param>
    public void OnValueChange_InputWindow(string code)
    {
        // Confirm is enabled only at exactly 16 characters, and CoActivateSerial relies on that
        // length when inserting hyphens.
        if (code.Length == 16)
        {
            m_ConfirmButton.interactable = true;
        }
        else
        {
            m_ConfirmButton.interactable = false;
        }

        // Each display text takes the next four characters. For example, "ABCD123" gives "ABCD",
        // then "123", then empty for the rest; Remove(0) empties the leftover once fewer than four
        // characters remain.
        foreach (var it in m_InputText)
        {
            if (code.Length != 0)
            {
                if (code.Length >= 4)
                {
                    it.text = code.Substring(0, 4);
                    code = code.Remove(0, 4);
                }
                else
                {
                    it.text = code;
                    code = code.Remove(0);
                }
            }
            else
            {
                it.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// 確認ボタンが押されたときの処理
    /// </summary>
    public void OnClick_Confirm()
    {
        StartCoroutine(CoActivateSerial());
    }

    private IEnumerator CoActivateSerial()
    {
        bool destroyFlag = true;

        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);

        if (!DebugManager.OfflineMode())
        {
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            WWWForm postData = new WWWForm();

            string code = m_InputField.text;
            // Hyphens go at 4, 9 and 14 because each insert shifts later positions by one, turning
            // 16 characters into the form XXXX-XXXX-XXXX-XXXX.
            code = code.Insert(4, "-");
            code = code.Insert(9, "-");
            code = code.Insert(14, "-");

            postData.AddField("token", PlayerPrefs.GetString("token"));
            postData.AddField("code", code);
            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "user/activateSerialCode.php", postData, true));
            // A failed connection ends the coroutine without destroying this window.
            if (connectionManager.IsConnectionFailed)
            {
                Debug.LogError("Connection_Failed");
                yield break;
            }

            ObjectPacker packer = new ObjectPacker();
            var result = packer.Unpack<StatusData>(connectionManager.GetResult().bytes);

            GeneralWindowUIControl generalWindowUIData = m_SceneData.CreateGeneralWindow();
            //成功した時
            if (result.m_Status.Equals("Success"))
            {
                generalWindowUIData.Title.text = "お知らせ";
                generalWindowUIData.Message.fontSize = 24;
                generalWindowUIData.Message.text = "プレゼントを受け取りました。\n<size=20>" + result.m_Message + "</size>";
            }
            //失敗した時
            else
            {
                // On failure this window is kept open so the code can be corrected.
                destroyFlag = false;
                generalWindowUIData.Title.text = "警告";
                generalWindowUIData.Message.text = "シリアルキーが使用済みか\n間違っています。";
            }
            //破棄されるまで待機
            while (generalWindowUIData != null)
            {
                yield return null;
            }
        }
        // This point is reached after a successful redemption and in offline mode, where no
        // request is made.
        if (destroyFlag)
        {
            Destroy(this.gameObject);
        }
        yield return null;
    }

    /// <summary>
    /// キャンセルボタンが押されたときの処理
    /// </summary>
    public void OnClick_Cancel()
    {
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_002);
        Destroy(this.gameObject);
    }
}
