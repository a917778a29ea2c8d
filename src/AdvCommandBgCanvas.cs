/*
 * Draws the canvas background prefab named in Arg1, either as a RawImage whose UV scrolls at the
 * Arg3 speed or as a static Image, depending on Arg2. Everything is prepared in the constructor.
 * RunCommand only clears the event-scene flag and draws.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvCommandBgCanvas : AdvCommandBase
{
	private AdvBackgroundCanvasData m_Data;
	bool m_IsUvScroll;
	float m_Speed;

	public AdvCommandBgCanvas(AdvGridRow row, AdvSettingDataManager settingDataManager) : base(row)
	{
		string textureName = row.ParseCell<string>(AdvColumnName.Arg1, string.Empty);
		if( settingDataManager.BackgroundSetting.Contains(textureName) == false ) {
			Debug.LogError("Background(Canvas) : " + textureName + "は存在しない。");
		}
		GameObject prefab = settingDataManager.BackgroundSetting.GetPrefab(textureName);

		m_IsUvScroll = row.ParseCell<bool>(AdvColumnName.Arg2, false);
		m_Speed = row.ParseCell<float>(AdvColumnName.Arg3, 0f);
		// The component read must match the flag. A scrolling background expects a RawImage on the
		// prefab, and a static one expects an Image.
		if (m_IsUvScroll) {
			RawImage texture = prefab.GetComponent<RawImage> ();
			m_Data = new AdvBackgroundCanvasData (texture, textureName, Color.white);
		} else {
			Image sprite = prefab.GetComponent<Image> ();
			m_Data = new AdvBackgroundCanvasData (sprite, textureName, Color.white);
		}
	}

	public override void RunCommand()
	{
		AdvSingleton<AdvSystemManager>.GetInstance().BackgroundCanvasManager.IsEventScene = false;
		AdvSingleton<AdvSystemManager>.GetInstance().BackgroundCanvasManager.Draw(m_Data, 0.3f, m_IsUvScroll, m_Speed);
	}
}
