/*
 * Holds one labelled adventure-message script as a serializable list of lines, each with a
 * command, argument, text and voice file name. The Dummy_ methods fill the label and plain-text
 * lines, and GetMessage reads the lines back by index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class ADVMessageData
{
	public enum Command
	{
		Message,		// 通常のメッセージ
		Jump,			// ジャンプコマンド
	}

	[Serializable]
	public class LineData
	{
		public Command m_Command;
		public string m_Arg;
		public string m_Text;
		public string m_VoiceFileName;
	}

	[SerializeField] private string m_LabelName = "None";
	[SerializeField] private List<LineData> m_Message = new List<LineData>();

	public ADVMessageData()
	{
		Create();
	}

	public void Dummy_SetData(string labelName)
	{
		m_LabelName = labelName;
	}

	public void Dummy_AddMessage(string text)
	{
		LineData lineData = new LineData();
		lineData.m_Text = text;
		m_Message.Add(lineData);
	}

	public void Create()
	{
	}

	public LineData GetMessage(int index)
	{
		// An index at or past Count returns null instead of throwing, so a caller stepping through
		// lines in order gets null after the last one.
		if (m_Message.Count <= index)
		{
			return null;
		}
		return m_Message[index];
	}

	public string LableName
	{
		get
		{
			return m_LabelName;
		}
	}
}
