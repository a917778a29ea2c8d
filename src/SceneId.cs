/// <summary>
/// ホームシーン内の画面ID
/// Passed to HomeSceneManager.ChangeMenu, which reads it as a GameId.MenuID, so each value is the
/// menu it opens.
/// </summary>
public enum SceneId
{
	HomeScene_MainMenu		= (int)GameId.MenuID.Home,	// ホーム
	CostumeItemSelectScene	= (int)GameId.MenuID.Costume,	// 衣装選択
}
