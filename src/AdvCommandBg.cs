/*
 * Resolves the background texture named in Arg1 when the command is built. When run, it clears the
 * event-scene flag and draws that texture on the background group.
 */
using UnityEngine;

public class AdvCommandBg : AdvCommandBase
{
	private AdvGraphicObjectInfo m_GraphicObjectInfo;
	private AdvGraphicDrawArgument m_GraphicDrawArgument;

	public AdvCommandBg(AdvGridRow row, AdvSettingDataManager settingDataManager) : base(row)
	{
		string textureName = row.ParseCell<string>(AdvColumnName.Arg1, string.Empty);
		// An unknown name is only logged. Construction continues and still asks the setting for
		// its object info.
		if( settingDataManager.TextureSetting.Contains(textureName) == false ) {
			Debug.LogError("Texture : " + textureName + "は存在しない。");
		}
		m_GraphicObjectInfo = settingDataManager.TextureSetting.GetGraphicObjectInfo(textureName);
		// Arg6 is read as the float argument, default 0.2. The final false fills the slot that the
		// character command fills with IsNonePattern.
		m_GraphicDrawArgument = new AdvGraphicDrawArgument (row, m_GraphicObjectInfo, (float)row.ParseCell<float>(AdvColumnName.Arg6, 0.2f), false);
	}

	public override void RunCommand()
	{
		AdvSingleton<AdvSystemManager>.GetInstance().GraphicObjectManager.IsEventScene = false;
		AdvSingleton<AdvSystemManager>.GetInstance().GraphicObjectManager.BgGroup.DrawDefaultObject(AdvSingleton<AdvSystemManager>.GetInstance().GraphicObjectManager.BgSpriteName, m_GraphicDrawArgument);
	}
}
