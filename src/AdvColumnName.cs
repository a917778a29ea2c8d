/// <summary>
/// Holds the column header names of a scenario grid row as string constants, so commands read cells
/// through ParseCell with one shared name instead of repeated literals. Each constant's value is
/// the same text as its identifier. The generic Arg1 to Arg15 columns take meanings set by each
/// command: Arg1 is a texture name for background commands, an audio entry name for BGM and a
/// character name for character commands. Arg6 is read as a float with default 0.2, and the
/// character-off command uses it as its fade time.
/// </summary>
public class AdvColumnName
{
	public const string CharacterName = "CharacterName";
	public const string NameText = "NameText";
	public const string Pattern = "Pattern";
	public const string Pivot = "Pivot";
	public const string Scale = "Scale";
	public const string FileName = "FileName";
	public const string FileType = "FileType";
	public const string Version = "Version";
	public const string HeadId = "HeadId";
	public const string UpperBodyId = "UpperBodyId";
	public const string UnderBodyId = "UnderBodyId";
	public const string AccessoryId = "AccessoryId";
	public const string HeadName = "HeadName";
	public const string UpperBodyName = "UpperBodyName";
	public const string UnderBodyName = "UnderBodyName";
	public const string AccessoryName = "AccessoryName";
	public const string IsHomeCostume = "IsHomeCostume";
	public const string LayerName = "LayerName";
	public const string Type = "Type";
	public const string X = "X";
	public const string Y = "Y";
	public const string Z = "Z";
	public const string LayerMask = "LayerMask";
	public const string Order = "Order";
	public const string Label = "Label";
	public const string Command = "Command";
	public const string Text = "Text";
	public const string Voice = "Voice";
	public const string Arg1 = "Arg1";
	public const string Arg2 = "Arg2";
	public const string Arg3 = "Arg3";
	public const string Arg4 = "Arg4";
	public const string Arg5 = "Arg5";
	public const string Arg6 = "Arg6";
	public const string Arg7 = "Arg7";
	public const string Arg8 = "Arg8";
	public const string Arg9 = "Arg9";
	public const string Arg10 = "Arg10";
	public const string Arg11 = "Arg11";
	public const string Arg12 = "Arg12";
	public const string Arg13 = "Arg13";
	public const string Arg14 = "Arg14";
	public const string Arg15 = "Arg15";
}
