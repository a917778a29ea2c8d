using UnityEngine;

/// <summary>
/// ファイルバージョン情報 (version/getFileVersionList.php の1件分)
/// The file name is relative: callers prefix it with the resource server address to download and
/// with DataPath.FileInstallPath to install, so both sides keep the same name.
/// </summary>
public class FileVersionData
{
	public string	m_Filename;		// ファイル名
	public int		m_Version;		// バージョン
	public string	m_MD5;			// ファイルのMD5
}
