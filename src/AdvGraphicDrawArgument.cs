using System;
using UnityEngine;

/// <summary>
/// 表示処理引数。
/// </summary>
public class AdvGraphicDrawArgument
{
    /// <summary>
    /// 情報設定行。
    /// </summary>
    private AdvGridRow m_Row;

    /// <summary>
    /// エントリ情報。
    /// </summary>
    private AdvGraphicObjectInfo m_GraphicObjectInfo;

    /// <summary>
    /// エントリ情報。
    /// </summary>
    private AdvGraphicObjectInfoMonochrome m_GraphicObjectInfoMissMonochrome;

    /// <summary>
    /// パターンがなしの場合はtrue。
    /// </summary>
    private bool m_IsNoPtattern;

	/// <summary>
	/// フェード時間。
	/// </summary>
	private float m_FadeTime;

    /// <summary>
    /// ファイル名。Arg2。
    /// </summary>
    private string m_Arg2;

    /// <summary>
    /// 表示先。Arg3。
    /// </summary>
    private string m_Arg3;

    /// <summary>
    /// 横位置。Arg4。
    /// </summary>
    private string m_Arg4;

    /// <summary>
    /// 縦位置。Arg5。
    /// </summary>
    private string m_Arg5;

    /// <summary>
    /// 通常アニメ。Arg6。
    /// </summary>
    private string m_Arg6;

    /// <summary>
    /// 口パク。Arg7。
    /// </summary>
    private string m_Arg7;

    /// <summary>
    /// 表情。Arg8。
    /// </summary>
    private string m_Arg8;

    /// <summary>
    /// 瞬き。Arg9。
    /// </summary>
    private string m_Arg9;

    /// <summary>
    /// スケール。Arg10、
    /// </summary>
    private string m_Arg10;

    /// <summary>
    /// レイヤー。Arg11。
    /// </summary>
    private string m_Arg11;

    /// <summary>
    /// 透明度。Arg12。
    /// </summary>
    private string m_Arg12;

    /// <summary>
    /// 回転角。Arg13。
    /// </summary>
    private string m_Arg13;

    /// <summary>
    /// 顔位置取得に使うデータ。Arg14。
    /// </summary>
    private string m_Arg14;

    /// <summary>
    /// ピース個別制御。Arg15。
    /// </summary>
    private string m_Arg15;

    /// <summary>
    /// 白黒立ち絵の場合はtrue。
    /// </summary>
    private bool m_IsMissMonochrome;

    /// <summary>
    /// 通常アニメワーク名。
    /// </summary>
    private string m_NormalAnimStateName;

    /// <summary>
    /// 通常アニメ解除時に利用するワーク名。
    /// </summary>
    private string m_NormalAnimBaseStateName;

    /// <summary>
    /// 通常アニメ完了時にループさせる場合はtrue。
    /// </summary>
    private bool m_IsLoopNormalAnim;

    /// <summary>
    /// 通常アニメ再生指定時間。
    /// </summary>
    private float m_NormalAnimPlayTime;

    /// <summary>
    /// 通常アニメ再生遅延。
    /// </summary>
    private float m_NormalAnimPlayDelayTime;

    /// <summary>
    /// 通常アニメ再生レイヤー番号。
    /// </summary>
    private int m_NormalAnimLayerIndex;

    /// <summary>
    /// 通常アニメ再生に要するフェード時間。
    /// </summary>
    private float m_NormalAnimFadeTime;

    /// <summary>
    /// 通常アニメ解除に要するフェード時間。
    /// </summary>
    private float m_NormalAnimFadeTimeForBaseState;

    /// <summary>
    /// 口パクアニメワーク名。
    /// </summary>
    private string m_MouthStateName;

    /// <summary>
    /// 口パク解除時に利用するワーク名。
    /// </summary>
    private string m_MouthBaseStateName;

    /// <summary>
    /// 口パク完了時にループさせる場合はtrue。
    /// </summary>
    private bool m_IsLoopMouthAnim;

    /// <summary>
    /// 口パク再生指定時間。
    /// </summary>
    /// <remarks>
    /// 0.0f以下を指定した場合は無制限（要IsLoopOrPlayTime）。
    /// </remarks>
    private float m_MouthPlayTime;

    /// <summary>
    /// 口パク再生遅延。
    /// </summary>
    private float m_MouthPlayDelayTime;

    /// <summary>
    /// 口パク再生レイヤー番号。
    /// </summary>
    private int m_MouthLayerIndex;

    /// <summary>
    /// 口パク再生に要するフェード時間。
    /// </summary>
    private float m_MouthFadeTime;

    /// <summary>
    /// 口パク解除に要するフェード時間。
    /// </summary>
    private float m_MouthFadeTimeForBaseState;

    /// <summary>
    /// 表情アニメワーク名。
    /// </summary>
    private string m_FacialStateName;

    /// <summary>
    /// 表情解除時に利用するワーク名。
    /// </summary>
    private string m_FacialBaseStateName;

    /// <summary>
    /// 表情完了時にループさせる場合はtrue。
    /// </summary>
    private bool m_IsLoopFacialAnim;

    /// <summary>
    /// 表情再生指定時間。
    /// </summary>
    /// <remarks>
    /// 0.0f以下を指定した場合は無制限（要IsLoopOrPlayTime）。
    /// </remarks>
    private float m_FacialPlayTime;

    /// <summary>
    /// 表情再生遅延。
    /// </summary>
    private float m_FacialPlayDelayTime;

    /// <summary>
    /// 表情再生レイヤー番号。
    /// </summary>
    private int m_FacialLayerIndex;

    /// <summary>
    /// 表情再生に要するフェード時間。
    /// </summary>
    private float m_FacialFadeTime;

    /// <summary>
    /// 表情解除に要するフェード時間。
    /// </summary>
    private float m_FacialFadeTimeForBaseState;

    /// <summary>
    /// 瞬きアニメワーク名。
    /// </summary>
    private string m_BlinkStateName;

    /// <summary>
    /// 瞬き解除時に利用するワーク名。
    /// </summary>
    private string m_BlinkBaseStateName;

    /// <summary>
    /// 瞬き完了時にループさせる場合はtrue。
    /// </summary>
    private bool m_IsLoopBlinkAnim;

    /// <summary>
    /// 瞬き停止時間。
    /// </summary>
    /// <remarks>
    /// 0.0f以下を指定した場合は無制限（要IsLoopOrPlayTime）。
    /// </remarks>
    private float m_BlinkStopTime;

    /// <summary>
    /// 瞬き再生遅延。
    /// </summary>
    private float m_BlinkDelayTime;

    /// <summary>
    /// 瞬き再生レイヤー番号。
    /// </summary>
    private int m_BlinkLayerIndex;

    /// <summary>
    /// 瞬き再生に要するフェード時間。
    /// </summary>
    private float m_BlinkFadeTime;

    /// <summary>
    /// 瞬き解除に要するフェード時間。
    /// </summary>
    private float m_BlinkFadeTimeForBaseState;

    /// <summary>
    /// X座標。Arg4。
    /// </summary>
    private object m_x;

    /// <summary>
    /// Y座標。Arg5。
    /// </summary>
    private object m_y;

    /// <summary>
    /// 通常立ち絵向けのコンストラクタ。
    /// </summary>
    /// <param name="row">情報設定行。</param>
    /// <param name="info">情報設定行から構築されたエントリ情報。</param>
    /// <param name="fadeTime">フェード時間。<see cref="AdvCharacterData.Arg1"/>。</param>
    /// <param name="isNoPtattern">パターンがなしの場合はtrue。</param>
    public AdvGraphicDrawArgument( AdvGridRow row, AdvGraphicObjectInfo info, float fadeTime, bool isNoPtattern )
    {
        // This constructor reads only Arg2 through Arg6, so Arg7 to Arg15 and the mouth, facial
        // and blink settings stay null or zero.
        m_Row = row;
        m_GraphicObjectInfo = info;
        m_FadeTime = fadeTime;
        m_IsNoPtattern = isNoPtattern;

        //センタリング向け
        m_Arg3 = GridRow.ParseCell<string>( "Arg3", string.Empty );
        m_Arg4 = GridRow.ParseCell<string>( "Arg4", string.Empty );
        m_Arg5 = GridRow.ParseCell<string>( "Arg5", string.Empty );

        m_Arg2 = GridRow.ParseCell<string>( "Arg2", string.Empty );
        m_Arg6 = GridRow.ParseCell<string>( "Arg6", string.Empty );


        // ここから表情演出向け //
        // 移動位置向け。
        {
            float x;
            // m_x stays null when Arg4 is empty or not a number. float.TryParse uses the current
            // culture, so a decimal comma or point depends on the device locale.
            if ( float.TryParse( m_Arg4, out x ) ) m_x = x;

            float y;
            // With both X and Y null, IsPositionArgs is false and the portrait is drawn without
            // moving.
            if ( float.TryParse( m_Arg5, out y ) ) m_y = y;
        }

        // This value marks which constructor built the object; the monochrome constructor sets it
        // to true.
        m_IsMissMonochrome = false;
        // The overload without a layer index is used, so NormalAnimLayerIndex is always 0 here.
        if ( !string.IsNullOrEmpty( m_Arg6 ) ) GetAnimationInfo( m_Arg6, out m_NormalAnimStateName, out m_NormalAnimBaseStateName, out m_IsLoopNormalAnim, out m_NormalAnimPlayTime, out m_NormalAnimPlayDelayTime, out m_NormalAnimFadeTime, out m_NormalAnimFadeTimeForBaseState );
    }

    /// <summary>
    /// This constructor reads all arguments Arg2 to Arg15 and fills the normal, mouth, facial and
    /// blink animation settings.
    /// </summary>
    public AdvGraphicDrawArgument( AdvGridRow row, AdvGraphicObjectInfoMonochrome info, float fadeTime )
    {
        m_Row = row;
        m_GraphicObjectInfoMissMonochrome = info;
        m_FadeTime = fadeTime;

		// 制御用に持ちたい
		m_Arg2 = GridRow.ParseCell<string>("Arg2", string.Empty);
		m_Arg3 = GridRow.ParseCell<string>("Arg3", string.Empty);
		m_Arg4 = GridRow.ParseCell<string>("Arg4", string.Empty);
		m_Arg5 = GridRow.ParseCell<string>("Arg5", string.Empty);
		m_Arg6 = GridRow.ParseCell<string>("Arg6", string.Empty);
		m_Arg7 = GridRow.ParseCell<string>("Arg7", string.Empty);
		m_Arg8 = GridRow.ParseCell<string>("Arg8", string.Empty);
		m_Arg9 = GridRow.ParseCell<string>("Arg9", string.Empty);
		m_Arg10 = GridRow.ParseCell<string>("Arg10", string.Empty);
		m_Arg11 = GridRow.ParseCell<string>("Arg11", string.Empty);
		m_Arg12 = GridRow.ParseCell<string>("Arg12", string.Empty);
		m_Arg13 = GridRow.ParseCell<string>("Arg13", string.Empty);
		m_Arg14 = GridRow.ParseCell<string>("Arg14", string.Empty);
		m_Arg15 = GridRow.ParseCell<string>("Arg15", string.Empty);

        // 移動位置向け。
        {
            float x;
            if (float.TryParse(m_Arg4, out x)) m_x = x;

            float y;
            if (float.TryParse(m_Arg5, out y)) m_y = y;
        }

        // GraphicObjectInfo stays null in this case; callers should check IsMissMonochrome before
        // reading GraphicObjectInfo.
        m_IsMissMonochrome = true;
        if (!string.IsNullOrEmpty(m_Arg6)) GetAnimationInfo(m_Arg6, out m_NormalAnimStateName, out m_NormalAnimBaseStateName, out m_IsLoopNormalAnim, out m_NormalAnimPlayTime, out m_NormalAnimPlayDelayTime, out m_NormalAnimLayerIndex, out m_NormalAnimFadeTime, out m_NormalAnimFadeTimeForBaseState);
        if (!string.IsNullOrEmpty(m_Arg7)) GetAnimationInfo(m_Arg7, out m_MouthStateName, out m_MouthBaseStateName, out m_IsLoopMouthAnim, out m_MouthPlayTime, out m_MouthPlayDelayTime, out m_MouthLayerIndex, out m_MouthFadeTime, out m_MouthFadeTimeForBaseState);
        if (!string.IsNullOrEmpty(m_Arg8)) GetAnimationInfo(m_Arg8, out m_FacialStateName, out m_FacialBaseStateName, out m_IsLoopFacialAnim, out m_FacialPlayTime, out m_FacialPlayDelayTime, out m_FacialLayerIndex, out m_FacialFadeTime, out m_FacialFadeTimeForBaseState);
        // The play-time slot of the blink settings is stored as the blink stop time. For example,
        // PlayTime 2.0 gives BlinkStopTime 2.0.
        if (!string.IsNullOrEmpty(m_Arg9)) GetAnimationInfo(m_Arg9, out m_BlinkStateName, out m_BlinkBaseStateName, out m_IsLoopBlinkAnim, out m_BlinkStopTime, out m_BlinkDelayTime, out m_BlinkLayerIndex, out m_BlinkFadeTime, out m_BlinkFadeTimeForBaseState);
    }

    /// <summary>
    /// 情報設定行。
    /// </summary>
    public AdvGridRow GridRow { get { return m_Row; } }

    /// <summary>
    /// エントリ情報。
    /// </summary>
    public AdvGraphicObjectInfo GraphicObjectInfo { get { return m_GraphicObjectInfo; } }

    /// <summary>
    /// エントリ情報。
    /// </summary>
    public AdvGraphicObjectInfoMonochrome GraphicObjectInfoMissMonochrome { get { return m_GraphicObjectInfoMissMonochrome; } }

    /// <summary>
    /// パターンがなしの場合はtrue。
    /// </summary>
    public bool IsNoPtattern { get { return m_IsNoPtattern; } }

    /// <summary>
    /// フェード時間。
    /// </summary>
    public float FadeTime { get { return m_FadeTime; } }

    /// <summary>
    /// コマンド引数。
    /// </summary>
    public string Arg2 { get { return m_Arg2; } }

	/// <summary>
	/// コマンド引数。
	/// </summary>
	public string Arg3 { get { return m_Arg3; } }

	/// <summary>
	/// コマンド引数。
	/// </summary>
	public string Arg4 { get { return m_Arg4; } }

	/// <summary>
	/// コマンド引数。
	/// </summary>
	public string Arg5 { get { return m_Arg5; } }

	/// <summary>
	/// コマンド引数。
	/// </summary>
	public string Arg6 { get { return m_Arg6; } }

	/// <summary>
	/// コマンド引数。
	/// </summary>
	public string Arg7 { get { return m_Arg7; } }

	/// <summary>
	/// コマンド引数。
	/// </summary>
	public string Arg8 { get { return m_Arg8; } }

	/// <summary>
	/// コマンド引数。
	/// </summary>
	public string Arg9 { get { return m_Arg9; } }

	/// <summary>
	/// コマンド引数。
	/// </summary>
	public string Arg10 { get { return m_Arg10; } }

	/// <summary>
	/// コマンド引数。
	/// </summary>
	public string Arg11 { get { return m_Arg11; } }

	/// <summary>
	/// コマンド引数。
	/// </summary>
	public string Arg12 { get { return m_Arg12; } }

	/// <summary>
	/// コマンド引数。
	/// </summary>
	public string Arg13 { get { return m_Arg13; } }

	/// <summary>
	/// コマンド引数。
	/// </summary>
	public string Arg14 { get { return m_Arg14; } }

	/// <summary>
	/// コマンド引数。
	/// </summary>
	public string Arg15 { get { return m_Arg15; } }




    /// <summary>
    /// 白黒立ち絵の場合はtrue。
    /// </summary>
    public bool IsMissMonochrome { get { return m_IsMissMonochrome; } }

    /// <summary>
    /// 通常アニメ解除時に利用するワーク名。
    /// </summary>
    public string NormalAnimBaseStateName { get { return m_NormalAnimBaseStateName; } }

    /// <summary>
    /// 通常アニメ完了時にループさせる場合はtrue。
    /// </summary>
    public bool IsLoopNormalAnim { get { return m_IsLoopNormalAnim; } }

    /// <summary>
    /// 通常アニメ再生指定時間。
    /// </summary>
    public float NormalAnimPlayTime { get { return m_NormalAnimPlayTime; } }

    /// <summary>
    /// 通常アニメ再生遅延。
    /// </summary>
    public float NormalAnimPlayDelayTime { get { return m_NormalAnimPlayDelayTime; } }

    /// <summary>
    /// 通常アニメ再生レイヤー番号。
    /// </summary>
    public int NormalAnimLayerIndex { get { return m_NormalAnimLayerIndex; } }

    /// <summary>
    /// 通常アニメ再生に要するフェード時間。
    /// </summary>
    public float NormalAnimFadeTime { get { return m_NormalAnimFadeTime; } }

    /// <summary>
    /// 通常アニメ解除に要するフェード時間。
    /// </summary>
    public float NormalAnimFadeTimeForBaseState { get { return m_NormalAnimFadeTimeForBaseState; } }



    /// <summary>
    /// 口パクアニメワーク名。
    /// </summary>
    public string MouthStateName { get { return m_MouthStateName; } }

    /// <summary>
    /// 口パク解除時に利用するワーク名。
    /// </summary>
    public string MouthBaseStateName { get { return m_MouthBaseStateName; } }

    /// <summary>
    /// 口パク完了時にループさせる場合はtrue。
    /// </summary>
    public bool IsLoopMouthAnim { get { return m_IsLoopMouthAnim; } }

	/// <summary>
	/// 口パク再生指定時間。
	/// </summary>
	public float MouthPlayTime { get { return m_MouthPlayTime; } }

	/// <summary>
	/// 口パク再生遅延。
	/// </summary>
	public float MouthPlayDelayTime { get { return m_MouthPlayDelayTime; } }

	/// <summary>
	/// 口パク再生レイヤー番号。
	/// </summary>
	public int MouthLayerIndex { get { return m_MouthLayerIndex; } }

    /// <summary>
    /// 口パク再生に要するフェード時間。
    /// </summary>
    public float MouthFadeTime { get { return m_MouthFadeTime; } }

    /// <summary>
    /// 口パク解除に要するフェード時間。
    /// </summary>
    public float MouthFadeTimeForBaseState { get { return m_MouthFadeTimeForBaseState; } }



    /// <summary>
    /// 表情アニメワーク名。
    /// </summary>
    public string FacialStateName { get { return m_FacialStateName; } }

    /// <summary>
    /// 表情解除時に利用するワーク名。
    /// </summary>
    public string FacialBaseStateName { get { return m_FacialBaseStateName; } }

    /// <summary>
    /// 表情完了時にループさせる場合はtrue。
    /// </summary>
    public bool IsLoopFacialAnim { get { return m_IsLoopFacialAnim; } }

    /// <summary>
    /// 表情再生指定時間。
    /// </summary>
    public float FacialPlayTime { get { return m_FacialPlayTime; } }

    /// <summary>
    /// 表情再生遅延。
    /// </summary>
    public float FacialPlayDelayTime { get { return m_FacialPlayDelayTime; } }

    /// <summary>
    /// 表情再生レイヤー番号。
    /// </summary>
    public int FacialLayerIndex { get { return m_FacialLayerIndex; } }

    /// <summary>
    /// 表情再生に要するフェード時間。
    /// </summary>
    public float FacialFadeTime { get { return m_FacialFadeTime; } }

    /// <summary>
    /// 表情解除に要するフェード時間。
    /// </summary>
    public float FacialFadeTimeForBaseState { get { return m_FacialFadeTimeForBaseState; } }



    /// <summary>
    /// 瞬きアニメワーク名。
    /// </summary>
    public string BlinkStateName { get { return m_BlinkStateName; } }

    /// <summary>
    /// 瞬き解除時に利用するワーク名。
    /// </summary>
    public string BlinkBaseStateName { get { return m_BlinkBaseStateName; } }

    /// <summary>
    /// 瞬き完了時にループさせる場合はtrue。
    /// </summary>
    public bool IsLoopBlinkAnim { get { return m_IsLoopBlinkAnim; } }

    /// <summary>
    /// 瞬き停止時間。
    /// </summary>
    public float BlinkStopTime { get { return m_BlinkStopTime; } }

    /// <summary>
    /// 瞬き再生遅延。
    /// </summary>
    public float BlinkDelayTime { get { return m_BlinkDelayTime; } }

    /// <summary>
    /// 瞬き再生レイヤー番号。
    /// </summary>
    public int BlinkLayerIndex { get { return m_BlinkLayerIndex; } }

    /// <summary>
    /// 瞬き再生に要するフェード時間。
    /// </summary>
    public float BlinkFadeTime { get { return m_BlinkFadeTime; } }

    /// <summary>
    /// 瞬き解除に要するフェード時間。
    /// </summary>
    public float BlinkFadeTimeForBaseState { get { return m_BlinkFadeTimeForBaseState; } }

    /// <summary>
    /// 位置指定。
    /// </summary>
    public object X
    {
        // Holds a boxed float, or null when Arg4 did not parse, so null means no X position was
        // given.
        get { return m_x; }
    }


    /// <summary>
    /// 位置指定。
    /// </summary>
    public object Y
    {
        get { return m_y; }
    }

    /// <summary>
    /// 移動付き表示を行う場合はtrue。
    /// </summary>
    public bool IsPositionArgs { get { return X != null || Y != null; } }

    /// <summary>
    /// テキスト解析で再生時間、再生遅延、フェード時間を取り出す。
    /// </summary>
    /// <param name="text">対象テキスト。</param>
    /// <param name="playTime">再生時間。</param>
    /// <param name="delayTime">再生遅延時間。</param>
    /// <param name="fadeTime">フェード時間。</param>
    private void GetAnimationInfo(string text, out string playStateName, out string baseStateName, out bool isLoop, out float playTime, out float delayTime, out float fadeTime, out float fadeTimeForBaseState )
    {
        // Any tag that is not present keeps these defaults: an empty string, false, or 0.
        string localPlayStateName = string.Empty;
        string localBaseStateName = string.Empty;
        bool localIsLoop          = false;
        float localPlayTime       = 0.0f;
        float localDelayTime      = 0.0f;
        float localFadeTime       = 0.0f;
        float localFadeTimeForbaseState = 0.0f;

        // Known tags are consumed and return true; any other tag returns false and changes
        // nothing.
        Func<string, string, bool> tagFunc = ( tagName, value ) =>
        {
            switch( tagName )
            {
                case "PlayStateName":
                    localPlayStateName = value;
                    return true;

                case "BaseStateName":
                    localBaseStateName = value;
                    return true;

                // IsContinuePlayUntilEndTime and IsLoop set the same flag, so when both appear,
                // the one parsed later wins.
                case "IsContinuePlayUntilEndTime":
                case "IsLoop":
                    // bool.Parse and float.Parse throw on malformed values, so one bad tag makes
                    // the whole constructor throw.
                    localIsLoop = bool.Parse( value );
                    return true;

                case "PlayTime":
                    localPlayTime = float.Parse( value );
                    return true;

                case "DelayTime":
                    localDelayTime = float.Parse( value );
                    return true;

                // FadeTimeForPlayState and FadeTime are aliases for the same value.
                case "FadeTimeForPlayState":
                case "FadeTime":
                    localFadeTime = float.Parse( value );
                    return true;

                case "FadeTimeForBaseState":
                    localFadeTimeForbaseState = float.Parse( value );
                    return true;
            }
            return false;
        };

        AdvUtility.ParseTag( text, tagFunc );

        // The out values are set only after parsing finishes, so when a tag throws, none of them
        // are assigned.
        playStateName    = localPlayStateName;
        baseStateName    = localBaseStateName;
        isLoop           = localIsLoop;
        playTime         = localPlayTime;
        delayTime        = localDelayTime;
        fadeTime         = localFadeTime;
        fadeTimeForBaseState = localFadeTimeForbaseState;
    }

    /// <summary>
    /// テキスト解析で再生時間、再生遅延、フェード時間を取り出す。
    /// </summary>
    /// <param name="text">対象テキスト。</param>
    /// <param name="playStateName">再生中に表示するワーク。</param>
    /// <param name="baseStateName">解除時に表示するワーク。</param>
    /// <param name="isLoop">再生が終了した際ループするならtrue。</param>
    /// <param name="playTime">再生時間。</param>
    /// <param name="delayTime">再生遅延時間。</param>
    /// <param name="layerIndex">再生レイヤー番号。</param>
    /// <param name="fadeTime">フェード時間。</param>
    private void GetAnimationInfo(string text, out string playStateName, out string baseStateName, out bool isLoop, out float playTime, out float delayTime, out int layerIndex, out float fadeTime, out float fadeTimeForBaseState )
    {
        string localPlayStateName       = string.Empty;
        string localBaseStateName       = string.Empty;
        bool localIsLoop                = false;
        float localPlayTime             = 0.0f;
        float localDelayTime            = 0.0f;
        int localLayerIndex             = 0;
        float localFadeTime             = 0.0f;
        float localFadeTimeForBaseState = 0.0f;

        // This overload also accepts LayerIndex, which is parsed with int.Parse. For example, a
        // LayerIndex of 1 gives layerIndex 1.
        Func<string, string, bool> tagFunc = ( tagName, value ) =>
        {
            switch( tagName )
            {
                case "PlayStateName":
                    localPlayStateName = value;
                    return true;

                case "BaseStateName":
                    localBaseStateName = value;
                    return true;

                case "IsContinuePlayUntilEndTime":
                case "IsLoop":
                    localIsLoop = bool.Parse( value );
                    return true;

                case "PlayTime":
                    localPlayTime = float.Parse( value );
                    return true;

                case "DelayTime":
                    localDelayTime = float.Parse( value );
                    return true;

                case "LayerIndex":
                    // A non-integer value such as 1.5 makes int.Parse throw.
                    localLayerIndex = int.Parse( value );
                    return true;

                case "FadeTimeForPlayState":
                case "FadeTime":
                    localFadeTime = float.Parse( value );
                    return true;

                case "FadeTimeForBaseState":
                    localFadeTimeForBaseState = float.Parse( value );
                    return true;
            }
            return false;
        };

        AdvUtility.ParseTag( text, tagFunc );

        playStateName    = localPlayStateName;
        baseStateName    = localBaseStateName;
        isLoop           = localIsLoop;
        playTime         = localPlayTime;
        delayTime        = localDelayTime;
        layerIndex       = localLayerIndex;
        fadeTime         = localFadeTime;
        fadeTimeForBaseState = localFadeTimeForBaseState;
    }
}
