using UnityEngine;

/// <summary>
/// レイヤー設定の各データ（レイヤーシートの1行）
/// </summary>
public class AdvLayerSettingData
{
	/// <summary>
	/// The order matters: AdvGraphicObjectManager makes one group per value, and reads group 0 as
	/// the background and group 1 as the characters.
	/// </summary>
	public enum LayerType
	{
		Bg,
		Character,
	}

	string m_Name;				// レイヤー名
	LayerType m_Type;			// 種類
	Vector2 m_Center;			// 中心座標
	float m_Z;					// 奥行き
	string m_LayerMask;			// Unityのレイヤー名
	int m_Order;				// 表示順

	public string Name { get { return m_Name; } }

	public LayerType Type { get { return m_Type; } }

	public Vector2 Center { get { return m_Center; } }

	public string LayerMask { get { return m_LayerMask; } }

	public int Order { get { return m_Order; } }

	/// <summary>
	/// Reads LayerName, Type, X, Y, Z, LayerMask and Order. False when the row has no name.
	/// </summary>
	public bool Init(AdvGridRow row)
	{
		m_Name = row.ParseCell<string>(AdvColumnName.LayerName, string.Empty).Trim();
		if (string.IsNullOrEmpty(m_Name))
		{
			return false;
		}
		m_Type = row.ParseCell<LayerType>(AdvColumnName.Type, LayerType.Character);
		m_Center = new Vector2(row.ParseCell<float>(AdvColumnName.X, 0f), row.ParseCell<float>(AdvColumnName.Y, 0f));
		m_Z = row.ParseCell<float>(AdvColumnName.Z, 0f);
		m_LayerMask = row.ParseCell<string>(AdvColumnName.LayerMask, string.Empty).Trim();
		m_Order = row.ParseCell<int>(AdvColumnName.Order, 0);
		return true;
	}

	/// <summary>
	/// Depth of the layer. With no Z written, a higher Order comes nearer (one unit in front per
	/// step), so later layers draw over earlier ones.
	/// </summary>
	public float GetZ()
	{
		return (m_Z != 0f) ? m_Z : -m_Order;
	}
}
