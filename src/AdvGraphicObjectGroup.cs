using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Advグラフィックオブジェクトのグループ. All the layers of one LayerType (backgrounds or
/// characters), made from the layer settings as children of the graphic object manager.
/// The first layer of the type in the sheet is the default layer.
/// </summary>
public class AdvGraphicObjectGroup
{
	private AdvLayerSettingData.LayerType m_Type;
	private List<AdvGraphicObjectLayer> m_LayerList = new List<AdvGraphicObjectLayer>();

	public AdvGraphicObjectGroup(AdvLayerSettingData.LayerType type, AdvLayerSetting layerSetting, AdvGraphicObjectManager manager)
	{
		m_Type = type;
		foreach (AdvLayerSettingData data in layerSetting.LayerSettingDataList)
		{
			if (data.Type != type)
			{
				continue;
			}
			GameObject layerObject = AdvUtility.AddChild(manager.transform, new GameObject("Layer " + data.Name));
			AdvGraphicObjectLayer layer = layerObject.AddComponent<AdvGraphicObjectLayer>();
			layer.Init(manager, data);
			m_LayerList.Add(layer);
		}
	}

	private AdvGraphicObjectLayer DefaultLayer
	{
		get
		{
			if (m_LayerList.Count == 0)
			{
				Debug.LogError("AdvGraphicObjectGroup : " + m_Type + "のレイヤー設定がない");
				return null;
			}
			return m_LayerList[0];
		}
	}

	public bool IsLoading
	{
		get
		{
			foreach (AdvGraphicObjectLayer layer in m_LayerList)
			{
				if (layer.IsLoading) return true;
			}
			return false;
		}
	}

	public AdvGraphicObjectLayer FindLayer(string layerName)
	{
		return m_LayerList.Find(layer => layer.LayerSettingData.Name == layerName);
	}

	public AdvGraphicObjectBase FindGraphicObject(string graphicObjectName)
	{
		foreach (AdvGraphicObjectLayer layer in m_LayerList)
		{
			AdvGraphicObjectBase graphicObject = layer.Find(graphicObjectName);
			if (graphicObject != null) return graphicObject;
		}
		return null;
	}

	public void AddAllGraphicObject(List<AdvGraphicObjectBase> graphicObjectList)
	{
		foreach (AdvGraphicObjectLayer layer in m_LayerList)
		{
			layer.AddAllGraphicObject(graphicObjectList);
		}
	}

	/// <summary>
	/// Shows name as the one main object of the default layer (the background), replacing the one
	/// shown there before.
	/// </summary>
	public AdvGraphicObjectBase DrawDefaultObject(string name, AdvGraphicDrawArgument argument)
	{
		AdvGraphicObjectLayer layer = DefaultLayer;
		return (layer != null) ? layer.DrawMainObject(name, argument) : null;
	}

	/// <summary>
	/// Shows a character on the named layer. With no layer named it stays on the layer where it is
	/// shown, or goes to the default layer; a character moved to another layer leaves the old one
	/// with a fade-out.
	/// </summary>
	public AdvGraphicObjectBase DrawCharacterObject(string layerName, string name, AdvGraphicDrawArgument argument)
	{
		AdvGraphicObjectLayer target = string.IsNullOrEmpty(layerName) ? m_LayerList.Find(layer => layer.Contains(name)) : FindLayer(layerName);
		if (target == null)
		{
			target = DefaultLayer;
			if (target == null) return null;
		}
		foreach (AdvGraphicObjectLayer layer in m_LayerList)
		{
			if (layer != target && layer.Contains(name))
			{
				layer.FadeOut(name, argument.FadeTime);
			}
		}
		return target.Draw(name, argument);
	}

	public void FadeOut(string name, float fadeTime)
	{
		foreach (AdvGraphicObjectLayer layer in m_LayerList)
		{
			layer.FadeOut(name, fadeTime);
		}
	}

	public void FadeOutAll(float fadeTime)
	{
		foreach (AdvGraphicObjectLayer layer in m_LayerList)
		{
			layer.FadeOutAll(fadeTime);
		}
	}

	/// <summary>
	/// Removes every object at once, and the layers themselves; the manager's Init makes new ones.
	/// </summary>
	public void Clear()
	{
		foreach (AdvGraphicObjectLayer layer in m_LayerList)
		{
			layer.Clear();
			Object.Destroy(layer.gameObject);
		}
		m_LayerList.Clear();
	}
}
