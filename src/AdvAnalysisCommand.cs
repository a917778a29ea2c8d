using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シナリオの行からコマンドを解析する.
/// The Command cell names the command (AdvCommandList, any case). A cell starting with '*' is a
/// scenario label ("*start" is the label "start"); an empty cell is a text line.
/// </summary>
public static class AdvAnalysisCommand
{
	private delegate AdvCommandBase CreateFunc(AdvGridRow row, AdvSettingDataManager settingDataManager);

	private static readonly Dictionary<string, CreateFunc> s_CreateTable = new Dictionary<string, CreateFunc>(StringComparer.OrdinalIgnoreCase)
	{
		{ AdvCommandList.IdText,				(row, setting) => new AdvCommandText(row) },
		{ AdvCommandList.IdCharacter,			(row, setting) => new AdvCommandCharacter(row, setting) },
		{ AdvCommandList.IdMissMonochrome,		(row, setting) => new AdvCommandMonochrome(row, setting) },
		{ AdvCommandList.IdMonochrome,			(row, setting) => new AdvCommandMonochrome(row, setting) },
		{ AdvCommandList.IdMonoMotionRestart,	(row, setting) => new AdvCommandMonoMotionRestart(row) },
		{ AdvCommandList.IdCharacterOff,		(row, setting) => new AdvCommandCharacterOff(row) },
		{ AdvCommandList.IdBg,					(row, setting) => new AdvCommandBg(row, setting) },
		{ AdvCommandList.IdScenarioLabel,		(row, setting) => new AdvCommandScenarioLabel(row) },
		{ AdvCommandList.IdFade,				(row, setting) => new AdvCommandFade(row) },
		{ AdvCommandList.IdFadeIn,				(row, setting) => new AdvCommandFadeIn(row) },
		{ AdvCommandList.IdFadeOut,				(row, setting) => new AdvCommandFadeOut(row) },
		{ AdvCommandList.IdWait,				(row, setting) => new AdvCommandWait(row) },
		{ AdvCommandList.IdHFadeIn,				(row, setting) => new AdvCommandHFadeIn(row) },
		{ AdvCommandList.IdHFadeOut,			(row, setting) => new AdvCommandHFadeOut(row) },
		{ AdvCommandList.IdMoveModel,			(row, setting) => new AdvCommandMove(row) },
		{ AdvCommandList.IdRotateModel,			(row, setting) => new AdvCommandRot(row) },
		{ AdvCommandList.IdShake,				(row, setting) => new AdvCommandShake(row) },
		{ AdvCommandList.IdScaleMono,			(row, setting) => new AdvCommandScaleMono(row) },
		{ AdvCommandList.IdBgCanvas,			(row, setting) => new AdvCommandBgCanvas(row, setting) },
		{ AdvCommandList.IdBgm,					(row, setting) => new AdvCommandBgm(row, setting) },
		{ AdvCommandList.IdStopBgm,				(row, setting) => new AdvCommandStopBgm(row, setting) },
		{ AdvCommandList.IdSe,					(row, setting) => new AdvCommandSe(row, setting) },
		{ AdvCommandList.IdStopSe,				(row, setting) => new AdvCommandStopSe(row) },
		{ AdvCommandList.IdSSEffect,			(row, setting) => new AdvCommandSSEffect(row, setting) },
		{ AdvCommandList.IdStopSSEffect,		(row, setting) => new AdvCommandStopSSEffect(row, setting) },
		{ AdvCommandList.IdFadeSSEffect,		(row, setting) => new AdvCommandFadeSSEffect(row, setting) },
	};

	/// <summary>
	/// The label a label row names: "*start" in columnName gives "start".
	/// </summary>
	public static string AnalyzeScensrioLabel(AdvGridRow row, string columnName)
	{
		string text = row.ParseCell<string>(columnName, string.Empty).Trim();
		return text.StartsWith("*") ? text.Substring(1).Trim() : text;
	}

	/// <summary>
	/// The command id of a row (see the class comment).
	/// </summary>
	private static string AnalyzeCommandId(AdvGridRow row)
	{
		string command = row.ParseCell<string>(AdvColumnName.Command, string.Empty).Trim();
		if (command.StartsWith("*"))
		{
			return AdvCommandList.IdScenarioLabel;
		}
		return (command.Length == 0) ? AdvCommandList.IdText : command;
	}

	/// <summary>
	/// Makes the command of a row. An unknown command, or a row its command cannot read, is logged
	/// with its line number and gives null.
	/// </summary>
	public static AdvCommandBase CreateCommand(AdvGridRow row, AdvSettingDataManager settingDataManager)
	{
		string id = AnalyzeCommandId(row);
		CreateFunc create;
		if (!s_CreateTable.TryGetValue(id, out create))
		{
			Debug.LogError("Adv Command : " + (row.RowIndex + 1) + "行目 " + id + "は存在しないコマンド");
			return null;
		}
		try
		{
			return create(row, settingDataManager);
		}
		catch (Exception e)
		{
			Debug.LogError("Adv Command : " + (row.RowIndex + 1) + "行目 " + id + "を解析できない : " + e.Message);
			return null;
		}
	}
}
