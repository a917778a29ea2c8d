using Lib;

//	<summary>
/// <para>とりあえず定義しておく.</para>
//	</summary>
public static class AdvCommandList
{
	///	<summary>
	/// <para>文章表示ID.</para>
	///	</summary>
	public	const string	IdText						= "Text";

	///	<summary>
	/// <para>立ち絵ID.</para>
	///	</summary>
	public	const string	IdCharacter					= "Character";

    public	const string	IdMissMonochrome			= "MissMonochrome";

    public	const string	IdMonochrome			= "Monochrome";

    public const string IdMonoMotionRestart = "MonoMotionRestart";

    public	const string	IdCharacterOff				= "CharacterOff";

	///	<summary>
	/// <para>背景ID.</para>
	///	</summary>
	public	const string	IdBg						= "Bg";

    public	const string	IdScenarioLabel				= "ScenarioLabel";

	///	<summary>
	/// <para>フェードID.</para>
	///	</summary>
	public	const string	IdFade						= "Fade";

	///	<summary>
	/// <para>フェードインID.</para>
	///	</summary>
	public	const string	IdFadeIn					= "FadeIn";

	///	<summary>
	/// <para>フェードアウトID.</para>
	///	</summary>
	public	const string	IdFadeOut					= "FadeOut";

	///	<summary>
	/// <para>ウェイトID.</para>
	///	</summary>
	public	const string	IdWait						= "Wait";

	///	<summary>
	/// <para>横フェードインID.</para>
	///	</summary>
	public	const string	IdHFadeIn					= "HFadeIn";

	///	<summary>
	/// <para>横フェードアウトID.</para>
	///	</summary>
	public	const string	IdHFadeOut					= "HFadeOut";

	///	<summary>
	/// <para>移動ID.</para>
	///	</summary>
	public	const string	IdMoveModel					= "Move";

    public	const string	IdRotateModel				= "Rotate";
	
    ///	<summary>
	/// <para>シェイクID.</para>
	///	</summary>
	public	const string	IdShake						= "Shake";

	///	<summary>
	/// <para>スケールID.</para>
	///	</summary>
	public	const string	IdScaleMono					= "ScaleMono";

	///	<summary>
	/// <para>背景CanvasID.</para>
	///	</summary>
	public	const string	IdBgCanvas					= "BgCanvas";

	///	<summary>
	/// <para>BGMID.</para>
	///	</summary>
	public	const string	IdBgm						= "BGM";

	///	<summary>
	/// <para>BGMストップID.</para>
	///	</summary>
	public	const string	IdStopBgm					= "StopBGM";

	///	<summary>
	/// <para>SEID.</para>
	///	</summary>
	public	const string	IdSe						= "SE";

	///	<summary>
	/// <para>SEストップID.</para>
	///	</summary>
	public	const string	IdStopSe					= "StopSE";

	///	<summary>
	/// <para>ストーリー演出入りエフェクトID.</para>
	///	</summary>
	public	const string	IdSSEffect					= "SSEffect";

	///	<summary>
	/// <para>ストーリー演出入りエフェクトストップID.</para>
	///	</summary>
	public	const string	IdStopSSEffect				= "StopSSEffect";

	///	<summary>
	/// <para>ストーリー演出入りエフェクトフェードトップID.</para>
	///	</summary>
	public	const string	IdFadeSSEffect				= "FadeSSEffect";
}
