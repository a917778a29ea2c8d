using UnityEngine;

/// <summary>
/// 3Dモデル. Shows a copy of the drawn AdvGraphicObjectInfo's prefab as a child; a draw with
/// another info replaces the copy. A 3D model cannot be half transparent, so it is hidden only
/// when its opacity reaches 0.
/// </summary>
public class AdvGraphicObjectModel : AdvGraphicObjectBase
{
	private AdvGraphicObjectInfo m_Info;		// 表示中の情報
	private GameObject m_Model;					// 表示中のモデル

	protected override void OnDraw(AdvGraphicDrawArgument argument)
	{
		AdvGraphicObjectInfo info = argument.GraphicObjectInfo;
		if (info == null || info == m_Info)
		{
			return;
		}
		m_Info = info;
		if (m_Model != null)
		{
			Destroy(m_Model);
			m_Model = null;
		}
		if (info.File != null && info.File.Prefab != null)
		{
			m_Model = AdvUtility.AddChild(transform, (GameObject)Instantiate(info.File.Prefab));
			m_Model.transform.localScale = info.Scale;
		}
	}

	protected override void SetAlpha(float alpha)
	{
		if (m_Model == null)
		{
			return;
		}
		foreach (Renderer renderer in m_Model.GetComponentsInChildren<Renderer>())
		{
			renderer.enabled = alpha > 0f;
		}
	}
}
