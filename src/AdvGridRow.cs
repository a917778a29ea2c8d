using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// One line of an AdvGrid. Cells are read by the header name of their column and converted to the
/// requested type.
/// </summary>
public class AdvGridRow
{
	private AdvGrid m_Grid;			// 所属するシート
	private int m_RowIndex;			// 行番号（0始まり、見出し行を含む）
	private string[] m_Cells;		// セルの文字列
	private bool m_IsEmpty;			// 空行（コメント行を含む）

	public AdvGridRow(AdvGrid grid, int rowIndex, string[] cells)
	{
		m_Grid = grid;
		m_RowIndex = rowIndex;
		m_Cells = cells;

		// A row whose cells are all blank is empty, and so is a row whose first cell starts with
		// "//" (a comment line in the sheet).
		m_IsEmpty = true;
		for (int i = 0; i < m_Cells.Length; ++i)
		{
			if (m_Cells[i].Trim().Length > 0)
			{
				m_IsEmpty = (i == 0 && m_Cells[i].TrimStart().StartsWith("//"));
				break;
			}
		}
	}

	public int RowIndex { get { return m_RowIndex; } }

	public bool IsEmpty { get { return m_IsEmpty; } }

	/// <summary>
	/// Reads the cell under columnName as T. A missing column or a blank cell gives defaultValue.
	/// Strings come back as written; numbers use '.' decimals; enums are matched by name (any
	/// case); bools accept true/false or 1/0. A cell that cannot be converted is logged and gives
	/// defaultValue. Example: ParseCell("Arg6", 0.2f) reads "0.5" as 0.5 and "" as 0.2.
	/// </summary>
	public T ParseCell<T>(string columnName, T defaultValue = default(T))
	{
		int index = m_Grid.GetColumnIndex(columnName);
		if (index < 0 || index >= m_Cells.Length)
		{
			return defaultValue;
		}

		string cell = m_Cells[index];
		if (cell.Trim().Length == 0)
		{
			return defaultValue;
		}

		if (typeof(T) == typeof(string))
		{
			return (T)(object)cell;
		}

		string value = cell.Trim();
		try
		{
			Type type = typeof(T);
			if (type.IsEnum)
			{
				return (T)Enum.Parse(type, value, true);
			}
			if (type == typeof(bool))
			{
				if (value == "1") return (T)(object)true;
				if (value == "0") return (T)(object)false;
				return (T)(object)bool.Parse(value);
			}
			return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
		catch (Exception)
		{
			Debug.LogError(m_Grid.Name + " : " + (m_RowIndex + 1) + "行目 " + columnName + " : \"" + value + "\"は" + typeof(T).Name + "に変換できない");
			return defaultValue;
		}
	}
}
