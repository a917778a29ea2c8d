/// <summary>
/// Shared constants: sizes AudioPlayer's AISAC value array, caps how many installs FileInstall
/// starts at once, and names audio categories.
/// </summary>
public class CriDefine
{
	public static readonly int AisacValueMax = 16;
	public static readonly int InstallLineMax = 2;

	public static readonly string CategoryName_BGM = "main_bgm";
	public static readonly string CategoryName_SE = "se";
	public static readonly string CategoryName_Voice = "mono";
	public static readonly string CategoryName_System = "se_system";
}
