using UnityEngine;

/// <summary>
/// The home scene's part of the Adv system: the home screen tells it which menu it is changing to
/// (before the menu starts).
/// </summary>
public class AdvSceneStarter_HomeScene : AdvSingleton<AdvSceneStarter_HomeScene>
{
	private GameId.MenuID m_MenuID = GameId.MenuID.Home;	// 表示中のメニュー

	/// <summary>
	/// メニュー変更
	/// </summary>
	public void ChangeScene(GameId.MenuID menuID)
	{
		m_MenuID = menuID;
	}
}
