/// <summary>
/// Fades out the character named in Arg1 over the Arg6 time (default 0.2). An empty Arg1 fades out
/// every character instead.
/// </summary>
public class AdvCommandCharacterOff : AdvCommandBase
{
	private string m_Name;
	private float m_FadeTime;

	public AdvCommandCharacterOff(AdvGridRow row) : base(row)
	{
		m_Name = row.ParseCell<string>(AdvColumnName.Arg1, string.Empty);
		m_FadeTime = row.ParseCell<float>(AdvColumnName.Arg6, 0.2f);
	}

	public override void RunCommand()
	{
		if (string.IsNullOrEmpty (m_Name)) {
			AdvSingleton<AdvSystemManager>.GetInstance ().GraphicObjectManager.CharacterGroup.FadeOutAll (m_FadeTime);
		} else {
			AdvSingleton<AdvSystemManager>.GetInstance().GraphicObjectManager.CharacterGroup.FadeOut(m_Name, m_FadeTime);
		}
	}
}
