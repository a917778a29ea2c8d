/*
 * Scene names are kept as shared string constants so every caller uses the same spelling.
 */
using UnityEngine;

public class SceneName
{
	/// <summary>
	/// シーン文字列.
	/// </summary>
	public static readonly string Title = "Title";
	public static readonly string Home = "Home";
	public static readonly string Dungeon = "Dungeon";
	public static readonly string Tutorial_Adv = "Tutorial_Adv";	
	public static readonly string Dungeon_Adv = "Dungeon_Adv";	
	public static readonly string Live = "Live";
}
