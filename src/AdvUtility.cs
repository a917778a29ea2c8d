using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Adv共通処理：セルの文字列の解析と、時間で補間する値。
/// </summary>
public static class AdvUtility
{
	//=============================================================================
	//	補間
	//=============================================================================

	/// <summary>
	/// Moves a value from a start to an end value over a time, one Update per frame with
	/// Time.deltaTime. A cleared or zero-time value is at its end at once.
	/// </summary>
	public class Lerp
	{
		private float m_Time;			// 補間時間
		private float m_ElapsedTime;	// 経過時間
		private float m_Begin;			// 開始値
		private float m_End;			// 終了値
		private float m_CurrentValue;	// 現在値

		public float CurrentValue { get { return m_CurrentValue; } }

		public void Init(float time, float begin, float end)
		{
			m_Time = time;
			m_ElapsedTime = 0f;
			m_Begin = begin;
			m_End = end;
			// Example: Init(0.5f, 0f, 1f) starts at 0 and reaches 1 after half a second.
			m_CurrentValue = (time > 0f) ? begin : end;
		}

		public void Clear()
		{
			m_Time = 0f;
			m_ElapsedTime = 0f;
			m_Begin = 0f;
			m_End = 0f;
			m_CurrentValue = 0f;
		}

		public void Update()
		{
			if (IsEnd())
			{
				m_CurrentValue = m_End;
				return;
			}
			m_ElapsedTime = Mathf.Min(m_ElapsedTime + Time.deltaTime, m_Time);
			m_CurrentValue = Mathf.Lerp(m_Begin, m_End, m_ElapsedTime / m_Time);
		}

		public bool IsEnd()
		{
			return m_ElapsedTime >= m_Time;
		}
	}

	/// <summary>
	/// Three independent Lerps, one per axis. An axis that was not given an Init keeps the value the
	/// caller passes to GetCurrentValue, and counts as ended.
	/// </summary>
	public class LerpVector3
	{
		private Lerp m_X = new Lerp();
		private Lerp m_Y = new Lerp();
		private Lerp m_Z = new Lerp();
		private bool m_IsX;
		private bool m_IsY;
		private bool m_IsZ;

		public void InitX(float time, float begin, float end) { m_X.Init(time, begin, end); m_IsX = true; }
		public void InitY(float time, float begin, float end) { m_Y.Init(time, begin, end); m_IsY = true; }
		public void InitZ(float time, float begin, float end) { m_Z.Init(time, begin, end); m_IsZ = true; }

		public void Clear()
		{
			m_X.Clear(); m_Y.Clear(); m_Z.Clear();
			m_IsX = m_IsY = m_IsZ = false;
		}

		public void Update()
		{
			if (m_IsX) m_X.Update();
			if (m_IsY) m_Y.Update();
			if (m_IsZ) m_Z.Update();
		}

		public bool IsEnd()
		{
			return (!m_IsX || m_X.IsEnd()) && (!m_IsY || m_Y.IsEnd()) && (!m_IsZ || m_Z.IsEnd());
		}

		public float GetCurrentValueX(float defaultValue) { return m_IsX ? m_X.CurrentValue : defaultValue; }
		public float GetCurrentValueY(float defaultValue) { return m_IsY ? m_Y.CurrentValue : defaultValue; }
		public float GetCurrentValueZ(float defaultValue) { return m_IsZ ? m_Z.CurrentValue : defaultValue; }

		public Vector3 GetCurrentValue(Vector3 defaultValue)
		{
			return new Vector3(GetCurrentValueX(defaultValue.x), GetCurrentValueY(defaultValue.y), GetCurrentValueZ(defaultValue.z));
		}
	}

	//=============================================================================
	//	オブジェクト
	//=============================================================================

	/// <summary>
	/// Puts child under parent with a reset local transform and the parent's layer.
	/// </summary>
	public static GameObject AddChild(Transform parent, GameObject child)
	{
		child.transform.SetParent(parent, false);
		child.transform.localPosition = Vector3.zero;
		child.transform.localRotation = Quaternion.identity;
		child.transform.localScale = Vector3.one;
		child.layer = parent.gameObject.layer;
		return child;
	}

	/// <summary>
	/// Load type of a file, from its extension: images are sprites, csv a grid, other text files
	/// text, sounds audio, ".controller" an animator controller, anything else a prefab.
	/// </summary>
	public static Lib.AssetFileType ParseFileType(string path)
	{
		switch (Path.GetExtension(path ?? string.Empty).ToLowerInvariant())
		{
		case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd":
			return Lib.AssetFileType.Sprite;
		case ".csv":
			return Lib.AssetFileType.Csv;
		case ".txt": case ".json": case ".xml":
			return Lib.AssetFileType.Text;
		case ".bytes":
			return Lib.AssetFileType.Bytes;
		case ".wav": case ".mp3": case ".ogg":
			return Lib.AssetFileType.Audio;
		case ".controller":
			return Lib.AssetFileType.AnimatorController;
		default:
			return Lib.AssetFileType.Prefab;
		}
	}

	//=============================================================================
	//	タグ、色
	//=============================================================================

	static readonly Regex s_TagRegex = new Regex(@"<([^<>=]+)(?:=([^<>]*))?>");
	static readonly Regex s_ColorRegex = new Regex(@"<color=([^<>]*)>|</color>", RegexOptions.IgnoreCase);

	/// <summary>
	/// Hands every &lt;Name&gt; or &lt;Name=Value&gt; tag in text to evaluator. Tags it accepts
	/// (returns true for) are removed, the others stay. Returns the rest, trimmed.
	/// Example: "Mei&lt;Off&gt;" with an evaluator taking "Off" gives "Mei".
	/// </summary>
	public static string ParseTag(string text, Func<string, string, bool> evaluator)
	{
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}
		string rest = s_TagRegex.Replace(text, m =>
			evaluator(m.Groups[1].Value.Trim(), m.Groups[2].Success ? m.Groups[2].Value.Trim() : string.Empty) ? string.Empty : m.Value);
		return rest.Trim();
	}

	/// <summary>
	/// Splits a name cell into the name and its colour: "&lt;color=#FF8080&gt;Mei&lt;/color&gt;"
	/// gives "Mei" and that colour. Without a colour tag the colour is left as it was.
	/// </summary>
	public static void GetNameColor(string text, ref string name, ref Color color)
	{
		Color found = color;
		name = s_ColorRegex.Replace(text ?? string.Empty, m =>
		{
			if (m.Groups[1].Success) GetColor(m.Groups[1].Value, ref found);
			return string.Empty;
		}).Trim();
		color = found;
	}

	/// <summary>
	/// Reads a colour written as a name (black, white, red, ...), as #RRGGBB / #RRGGBBAA, or as
	/// "r,g,b[,a]" numbers from 0 to 1. An empty or unreadable text leaves color unchanged.
	/// </summary>
	public static bool GetColor(string text, ref Color color)
	{
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		text = text.Trim();
		switch (text.ToLowerInvariant())
		{
		case "black":	color = Color.black;	return true;
		case "white":	color = Color.white;	return true;
		case "red":		color = Color.red;		return true;
		case "green":	color = Color.green;	return true;
		case "blue":	color = Color.blue;		return true;
		case "yellow":	color = Color.yellow;	return true;
		case "cyan":	color = Color.cyan;		return true;
		case "magenta":	color = Color.magenta;	return true;
		case "gray":
		case "grey":	color = Color.gray;		return true;
		case "clear":	color = Color.clear;	return true;
		}

		string hex = text.TrimStart('#');
		uint rgba;
		if ((hex.Length == 6 || hex.Length == 8) && uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgba))
		{
			if (hex.Length == 6) rgba = (rgba << 8) | 0xFF;
			color = new Color(((rgba >> 24) & 0xFF) / 255f, ((rgba >> 16) & 0xFF) / 255f, ((rgba >> 8) & 0xFF) / 255f, (rgba & 0xFF) / 255f);
			return true;
		}

		string[] values = text.Split(',');
		if (values.Length == 3 || values.Length == 4)
		{
			float[] c = { 0f, 0f, 0f, 1f };
			for (int i = 0; i < values.Length; ++i)
			{
				if (!float.TryParse(values[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out c[i])) return false;
			}
			color = new Color(c[0], c[1], c[2], c[3]);
			return true;
		}

		Debug.LogError("AdvUtility GetColor : " + text + "は色ではない");
		return false;
	}

	//=============================================================================
	//	ベクトル
	//=============================================================================

	/// <summary>
	/// Reads up to the given keys from text into a table of floats. Values are separated by ',' or
	/// ';' and are either keyed ("x=1;w=0.5", also "x:1") or in key order ("1,2,,0.5": the empty
	/// third value is skipped). Brackets around the list are ignored.
	/// </summary>
	private static bool TryParseTable(string text, string[] keys, out Hashtable table)
	{
		table = new Hashtable();
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		bool isOk = true;
		string[] tokens = text.Trim().TrimStart('(', '[').TrimEnd(')', ']').Split(',', ';');
		for (int i = 0; i < tokens.Length; ++i)
		{
			string token = tokens[i].Trim();
			if (token.Length == 0)
			{
				continue;
			}
			string key = (i < keys.Length) ? keys[i] : null;
			int separator = token.IndexOfAny(new char[] { '=', ':' });
			if (separator >= 0)
			{
				key = token.Substring(0, separator).Trim().ToLowerInvariant();
				token = token.Substring(separator + 1).Trim();
			}
			float value;
			if (key == null || Array.IndexOf(keys, key) < 0 || !float.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			{
				Debug.LogError("AdvUtility : " + text + "を解析できない");
				isOk = false;
				continue;
			}
			table[key] = value;
		}
		return isOk && table.Count > 0;
	}

	static readonly string[] s_Keys2 = { "x", "y" };
	static readonly string[] s_Keys3 = { "x", "y", "z" };
	static readonly string[] s_Keys4 = { "x", "y", "z", "w" };

	/// <summary>Table with the keys x and y (see TryParseTable).</summary>
	public static bool TryParseVector2(string text, out Hashtable table)
	{
		return TryParseTable(text, s_Keys2, out table);
	}

	/// <summary>Table with the keys x, y, z and w (see TryParseTable).</summary>
	public static bool TryParseVector4(string text, out Hashtable table)
	{
		return TryParseTable(text, s_Keys4, out table);
	}

	/// <summary>
	/// A vector from "1,2,3" or "x=1;z=3"; components not written keep those of defaultValue.
	/// </summary>
	public static bool TryParseVector3(string text, Vector3 defaultValue, out Vector3 vector)
	{
		Hashtable table;
		bool isOk = TryParseTable(text, s_Keys3, out table);
		vector = defaultValue;
		if (table.ContainsKey("x")) vector.x = (float)table["x"];
		if (table.ContainsKey("y")) vector.y = (float)table["y"];
		if (table.ContainsKey("z")) vector.z = (float)table["z"];
		return isOk;
	}

	/// <summary>
	/// A scale from one number (the same on every axis) or from a vector as TryParseVector3 reads
	/// it. An empty text gives defaultValue.
	/// </summary>
	public static Vector3 ParseScale3D(string text, Vector3 defaultValue)
	{
		float scale;
		if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out scale))
		{
			return Vector3.one * scale;
		}
		Vector3 vector;
		TryParseVector3(text, defaultValue, out vector);
		return vector;
	}
}
