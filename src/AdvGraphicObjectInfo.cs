using UnityEngine;
using Lib;

/// <summary>
/// Advグラフィックオブジェクトの情報クラス（キャラクター、テクスチャの表示に使うファイルと設定）.
/// </summary>
public class AdvGraphicObjectInfo
{
	private string m_Type;			// 設定の種類 ("Character", "Texture")
	private string m_Label;			// ラベル
	private string m_FileType;		// "2D" / "3D"
	private AdvGridRow m_Row;		// 設定の行
	private FileWork m_File;		// 読み込んだファイル
	private Vector3 m_Scale = Vector3.one;

	public AdvGraphicObjectInfo(string type, string label, string fileType, AdvGridRow row, FileWork file)
	{
		m_Type = type;
		m_Label = label;
		m_FileType = fileType;
		m_Row = row;
		m_File = file;
	}

	public string FileType { get { return m_FileType; } }

	/// <summary>Anything but "3D" is drawn as a 2D sprite.</summary>
	public bool IsFileType2D { get { return m_FileType != "3D"; } }

	public FileWork File { get { return m_File; } }

	public Vector3 Scale { get { return m_Scale; } }

	/// <summary>
	/// Reads the Scale cell (one number or a vector; one when empty).
	/// </summary>
	public void Init()
	{
		m_Scale = AdvUtility.ParseScale3D(m_Row.ParseCell<string>(AdvColumnName.Scale, string.Empty), m_Scale);
		if (m_File == null || m_File.IsLoadError())
		{
			Debug.LogWarning("AdvGraphicObjectInfo : " + m_Type + " " + m_Label + "のファイルがない");
		}
	}
}
