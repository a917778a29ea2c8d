using System.Collections.Generic;
using System.Text;

/// <summary>
/// One scenario or setting sheet read from CSV text. Every line becomes a row, header lines
/// included; the last header line names the columns, and data starts at DataTopRow.
/// Example: with headerRow 1, "Command,Arg1\nBg,room" gives row 0 (header) and row 1 (data).
/// </summary>
public class AdvGrid
{
	private string m_Name;									// シート名（エラー表示用）
	private int m_DataTopRow;								// データの開始行
	private List<AdvGridRow> m_Rows = new List<AdvGridRow>();
	private Dictionary<string, int> m_ColumnIndexTable = new Dictionary<string, int>();	// 列名 -> 列番号

	public string Name { get { return m_Name; } }

	public List<AdvGridRow> Rows { get { return m_Rows; } }

	public int DataTopRow { get { return m_DataTopRow; } }

	/// <summary>
	/// headerRow is the number of header lines at the top of the sheet. A repeated column name keeps
	/// its first column.
	/// </summary>
	public AdvGrid(string name, string csvText, int headerRow)
	{
		m_Name = name;
		m_DataTopRow = headerRow;

		List<List<string>> lines = ParseCsv(csvText);
		for (int i = 0; i < lines.Count; ++i)
		{
			m_Rows.Add(new AdvGridRow(this, i, lines[i].ToArray()));
		}

		// 見出し行（最後の見出し行）から列名を作る
		if (headerRow > 0 && headerRow <= lines.Count)
		{
			List<string> header = lines[headerRow - 1];
			for (int i = 0; i < header.Count; ++i)
			{
				string columnName = header[i].Trim();
				if (columnName.Length > 0 && !m_ColumnIndexTable.ContainsKey(columnName))
				{
					m_ColumnIndexTable.Add(columnName, i);
				}
			}
		}
	}

	/// <summary>
	/// Column number of a header name, or -1 when the sheet has no such column.
	/// </summary>
	public int GetColumnIndex(string columnName)
	{
		int index;
		return m_ColumnIndexTable.TryGetValue(columnName, out index) ? index : -1;
	}

	/// <summary>
	/// CSV with double-quoted cells ("" inside quotes is one quote; quoted cells may hold commas and
	/// line breaks). Line ends may be CRLF or LF; a leading BOM is dropped.
	/// </summary>
	private static List<List<string>> ParseCsv(string text)
	{
		List<List<string>> lines = new List<List<string>>();
		List<string> cells = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool inQuotes = false;
		bool lineHasData = false;

		int start = (text.Length > 0 && text[0] == '\uFEFF') ? 1 : 0;
		for (int i = start; i < text.Length; ++i)
		{
			char c = text[i];
			if (inQuotes)
			{
				if (c != '"') { cell.Append(c); }
				else if (i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); ++i; }
				else { inQuotes = false; }
				continue;
			}

			switch (c)
			{
			case '"':
				inQuotes = true;
				lineHasData = true;
				break;
			case ',':
				cells.Add(cell.ToString());
				cell.Length = 0;
				lineHasData = true;
				break;
			case '\r':
				break;
			case '\n':
				cells.Add(cell.ToString());
				cell.Length = 0;
				lines.Add(cells);
				cells = new List<string>();
				lineHasData = false;
				break;
			default:
				cell.Append(c);
				lineHasData = true;
				break;
			}
		}

		// 最終行（改行なし）
		if (lineHasData || cell.Length > 0)
		{
			cells.Add(cell.ToString());
			lines.Add(cells);
		}
		return lines;
	}
}
