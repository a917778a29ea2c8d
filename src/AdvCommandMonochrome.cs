/*
 * Handles one script row that can show or remove a character, play a voice and push a line of
 * dialogue. The constructor resolves the name colour, the character data, the layer and the voice
 * from the setting data. When a voice entry is found, it starts CoInit on the AdvSystemManager;
 * CoInit binds the audio package and cue sheet before setting m_IsInited. RunCommand draws or
 * fades the character, plays the voice and updates the message window text. The wait checks defer
 * to the text controller and to whether the row had text.
 */
using UnityEngine;
using System.Collections;
using Lib;
//--------------------------------------------------
/*
ミスモノクロコマンド
マスターサンプルコードテーブル内でのみ使用
他コマンドで使用したい場合は別のコマンドをつくること
ミスモノクロ情報クラス関連は消さないこと
*/
//--------------------------------------------------
public class AdvCommandMonochrome : AdvCommandBase
{
    // ミスモノクロキャラ描画情報用クラス
    private AdvGraphicDrawArgument  m_GraphicDrawArgument;

    //ミスモノクロ情報クラス
    private AdvMonochromeData       m_MissMonochromeData;

    // キャラクタのレイヤー
    private string                  m_LayerName;

    // 会話テキスト
    private string                  m_Text;

    // 名前のテキスト色
    private Color                   m_NameTextColor = Color.white;

    // 待機時間
    private float                   m_waitTime = 0;

    // テキスト終わっているか
    private bool                    m_IsTextEnd = false;

    //音量
    private float                       m_VoiceVolume = 1f;

    //キューシート名
    private string                      m_ChuSheetName;

    //ファイル名
    private string                      m_FileName;


    /// <summary>
    /// 初期化
    /// </summary>
    public AdvCommandMonochrome(AdvGridRow row, AdvSettingDataManager settingDataManager) : base(row)
    {
        // Cleared first, so the command counts as not ready until either the end of the
        // constructor or CoInit marks it ready.
        m_IsInited = false;

        //名前のテキスト色設定
        string nameCell = row.ParseCell("Arg1", string.Empty);
        // GetNameColor fills this display name together with m_NameTextColor from Arg1. The name
        // then serves, with the Arg2 model, as the key for the character data.
        string name = string.Empty;
        AdvUtility.GetNameColor(nameCell, ref name, ref m_NameTextColor);

        // ミスモノクロキャラ含みここから流用する用を取得
        string model = row.ParseCell("Arg2", string.Empty);
        // This data supplies the drawing info, label, hide flag and name text used both below and
        // in RunCommand.
        m_MissMonochromeData = settingDataManager.MissMonochromeSetting.GetMissMonochromeInfo(name, model);

        //レイヤーネーム取得
        m_LayerName = row.ParseCell("Arg3", string.Empty);
        //設定がレイヤー設定Xmlになかった場合エラーを出す
        if (!string.IsNullOrEmpty(m_LayerName) && !settingDataManager.LayerSetting.Contains(m_LayerName, AdvLayerSettingData.LayerType.Character))
        {
            // An empty layer name skips the check. An unregistered one is only logged and is still
            // passed to DrawCharacterObject.
            Debug.LogError(m_LayerName + " : レイヤー設定がない");
        }

        //キャラクタの中央 到達時間を取得
        m_waitTime = row.ParseCell("Arg10", 0f);
        //ミスモノクロキャラ描画用クラス取得
        m_GraphicDrawArgument = new AdvGraphicDrawArgument(row, m_MissMonochromeData.GraphicObjectInfoMissMonochrome, row.ParseCell("Arg6", 0.2f));

        
        #region ボイス再生処理
        //ボイス再生処理
        //Voiceに何も指定されていない場合は何も処理しない
        string sVoice = row.ParseCell<string>("Voice", string.Empty);
        // This is true only when Voice names a registered entry of type Voice. It decides whether
        // the constructor or CoInit sets m_IsInited.
        bool isVoiceBinding = false;
        if (!string.IsNullOrEmpty(sVoice))
        {
            //ボイス名で指定されたミスモノクロオーディオデータを引っ張ってきて
            if (!settingDataManager.AudioSetting.Contains(sVoice))
            {
                //ない場合は存在しないということでエラー表示
                if (!string.IsNullOrEmpty(sVoice))
                {
                    //ボイス名未登録で指定が行われた時のエラー
                    Debug.LogError("Audio Voice : " + sVoice + "は存在しない");
                }
            }
            else
            {
                //再生処理
                AdvAudioSettingData data = settingDataManager.AudioSetting.FindData(sVoice);

                //Voiceではない場合
                if (data.AType != AdvAudioSettingData.AudioType.Voice)
                {
                    //別のタイプではないか？ということでエラー
                    Debug.LogError(string.Empty + sVoice + "はVoiceではない");
                }
                else
                {
                    //名前とファイルを受け渡し再生
                    m_ChuSheetName = data.CueSheetName;
                    // m_ChuSheetName is assigned before the coroutine starts because CoInit reads
                    // it after its waits. m_FileName is needed only by RunCommand.
                    isVoiceBinding = true;
                    AdvSingleton<AdvSystemManager>.GetInstance().StartCoroutine(CoInit(data.SType, data.AType, data.CpkFileName));
                    m_FileName = data.FileName;
                }
            }
        }
        #endregion
        m_Text = row.ParseCell("Text", string.Empty);
        // Any non-empty Text makes IsPageEnd true. A row with no text never reports a page end.
        m_IsTextEnd = m_Text.Length > 0;
        // Set here only when no voice coroutine was started; otherwise the coroutine sets it.
        if (!isVoiceBinding)
        {
            m_IsInited = true;
        }
    }

    //呼び出し先引数にAudioの種類、CPKファイル名を追加→ボイスを再生するコマンドのみだから無問題
    IEnumerator CoInit(AdvAudioSettingData.SceneType sceneType, AdvAudioSettingData.AudioType audioType, string cpkFileName)
    {
        // Audio 初期化待ち
        while (AudioManager.IsBinding())
        {
            // Waits frame by frame until no other binding is in progress, before starting its own.
            yield return null;
        }

        // The package is chosen by the scene type, the audio type and the CPK file name from the
        // voice entry.
        SoundDataName.PckData pckData = AdvCommandAudioBase.GetPckData(sceneType, audioType, cpkFileName);

        // An already bound path is only logged. It is not added to AudioInfoManager again, but
        // BindFile below is still called in both cases.
        if (AudioManager.CheckBindFile(pckData.m_InstallPath))
        {
            Debug.Log("Adv Audio cpk : " + pckData.m_InstallPath + "は既にバインドされている。");
        }
        else
        {
            // 追加
            AdvSingleton<AdvSystemManager>.GetInstance().AudioInfoManager.AddInstallPath(pckData.m_InstallPath);
        }
        AudioManager.BindFile(pckData.m_InstallPath);

        // cpkの初期化待ち
        while (AudioManager.IsBinding())
        {
            yield return null;
        }

        // The cue sheet gets the same treatment: it is recorded in AudioInfoManager only the first
        // time, but AddCueSheet always runs.
        if (AudioManager.CheckAddCueSheet(m_ChuSheetName))
        {
            Debug.Log("Adv Audio sheet : " + m_ChuSheetName + "はすでに追加されている。");
        }
        else
        {
            // 追加
            AdvSingleton<AdvSystemManager>.GetInstance().AudioInfoManager.AddCheSheetName(m_ChuSheetName);
        }
        AudioManager.AddCueSheet(m_ChuSheetName);

        // The command is marked ready only after both binding waits and the cue sheet step are
        // done.
        m_IsInited = true;
    }

    //--------------------------------------------------
    /**
     * コマンドの実行
     */
    //--------------------------------------------------
    public override void RunCommand()
    {
        // 次のアイキャッチまで表示させないようにする
        if (!AdvSingleton<AdvSystemManager>.GetInstance().GraphicObjectManager.IsEventScene)
        {
            // During an event scene the character is neither drawn nor removed. Otherwise the hide
            // flag takes priority and fades the character out by label, using the draw argument's
            // fade time (Arg6, default 0.2). The character is drawn only when drawing info exists.
            if (m_MissMonochromeData.IsHide)
            {
                // 画面外に出ているキャラクタを退場させる
                AdvSingleton<AdvSystemManager>.GetInstance().GraphicObjectManager.CharacterGroup.FadeOut(m_MissMonochromeData.Label, m_GraphicDrawArgument.FadeTime);
            }
            else
            if (m_MissMonochromeData.GraphicObjectInfoMissMonochrome != null)
            {
                // キャラクタを表示する
                AdvSingleton<AdvSystemManager>.GetInstance().GraphicObjectManager.CharacterGroup.DrawCharacterObject
                    (m_LayerName, m_MissMonochromeData.Label, m_GraphicDrawArgument);
            }
        }

        #region 音鳴らさせる
        //ボイスを再生する
        if (!string.IsNullOrEmpty(m_ChuSheetName) && !string.IsNullOrEmpty(m_FileName))
        {
            // The voice plays only when both names were set, which happens only when Voice named
            // an entry of type Voice. The volume is fixed at 1.
            AudioManager.PlayVoice(m_ChuSheetName, m_FileName, m_VoiceVolume, -1);
        }
        #endregion

        //テキストの更新を行う
        if (!string.IsNullOrEmpty(m_Text))
        {
            // The "<UserName>" token and the player's nickname are passed along with the text, the
            // speaker name, the colour, the label and the Arg10 wait time.
            AdvSingleton<AdvSystemManager>.GetInstance().TextController.UpdateMessageWindowText(m_MissMonochromeData.NameText,
                                                    m_NameTextColor,
                                                    m_MissMonochromeData.Label,
                                                    m_waitTime,
                                                    m_Text,
                                                    "<UserName>",
                                                    UserData.GetInstance().NickName);
        }

    }

    //--------------------------------------------------
    /**
     * コマンドの終了を待つ判定
     */
    //--------------------------------------------------
    public override bool IsWaitCommandEnd()
    {
        // The command holds for as long as the text controller is waiting for input.
        return AdvSingleton<AdvSystemManager>.GetInstance().TextController.IsWaitInput;
    }
    //--------------------------------------------------
    /**
     * メッセージを待つ判定
     */
    //--------------------------------------------------
    public override bool IsPageEnd()
    {
        // This value is fixed at construction: true exactly when the row's Text was non-empty.
        return m_IsTextEnd;
    }
}
