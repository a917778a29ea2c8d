namespace Lib
{
	//	<summary>
	/// <para>"view"層の階層を表すレイヤー番号.</para>
	//	</summary>
	public	enum	GuiZLayer
	{
		//	レイヤー定義
		//		新規レイヤー定義する場合、下記に追加すること
		SystemEffect,		// システムエフェクト
		OperateEffect,		// 操作系画面エフェクト
		Operate,			// 操作系画面（その他）
		MessageEffect,		// メッセージ画面エフェクト
		Message,			// メッセージ（会話シーンの話者名やメッセージウィンドウ等）
		BustupEffect,		// バストアップエフェクト
		Bustup,				// バストアップ
		GameObject,			// ゲーム画面GameObject
		BackEffect,			// 背景エフェクト
		Back,				// 背景
	}
}
