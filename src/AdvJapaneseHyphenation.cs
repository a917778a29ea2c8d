using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 禁則処理. Breaks a message into lines that fit the text area, keeping Japanese line-break
/// rules: a closing bracket, a small kana, a long-vowel mark or punctuation never starts a line
/// (the character before it moves down with it), and an opening bracket never ends one.
/// A full-width character is counted one font size wide, a half-width one half of that.
/// </summary>
public static class AdvJapaneseHyphenation
{
	// 行頭禁則文字
	const string NotLineStart = "、。，．,.・：；:;？！?!ゝゞヽヾー―…‥）」』】〕〉》］｝)]}ぁぃぅぇぉっゃゅょゎァィゥェォッャュョヮヵヶ";
	// 行末禁則文字
	const string NotLineEnd = "（「『【〔〈《［｛([{";

	/// <summary>
	/// original laid out for text's font size and the width of rect, with '\n' added where a line
	/// is full. oldText and newText are the text before and the text now shown (original is the
	/// one laid out). An area with no width leaves the text as it is.
	/// </summary>
	public static string GetFormatedText(Text text, RectTransform rect, string original, string oldText, string newText)
	{
		if (string.IsNullOrEmpty(original))
		{
			return string.Empty;
		}
		float width = rect.rect.width;
		float fontSize = text.fontSize;
		if (width <= 0f || fontSize <= 0f)
		{
			return original;
		}

		StringBuilder builder = new StringBuilder(original.Length + 8);
		int lineStart = 0;			// 現在の行の先頭（builder内の位置）
		float lineWidth = 0f;
		foreach (char c in original)
		{
			if (c == '\n')
			{
				builder.Append(c);
				lineStart = builder.Length;
				lineWidth = 0f;
				continue;
			}

			float charWidth = CharWidth(c, fontSize);
			if (lineWidth + charWidth > width && builder.Length > lineStart)
			{
				int breakAt = builder.Length;
				// 行頭禁則、行末禁則：前の文字ごと次の行へ送る
				if (NotLineStart.IndexOf(c) >= 0 || NotLineEnd.IndexOf(builder[breakAt - 1]) >= 0)
				{
					breakAt -= 1;
				}
				if (breakAt > lineStart)
				{
					builder.Insert(breakAt, '\n');
					lineStart = breakAt + 1;
					lineWidth = 0f;
					for (int i = lineStart; i < builder.Length; ++i)
					{
						lineWidth += CharWidth(builder[i], fontSize);
					}
				}
			}
			builder.Append(c);
			lineWidth += charWidth;
		}
		return builder.ToString();
	}

	private static float CharWidth(char c, float fontSize)
	{
		bool isHalfWidth = c < 0x1100 || (c >= 0xFF61 && c <= 0xFF9F);
		return isHalfWidth ? fontSize * 0.5f : fontSize;
	}
}
