/*
 * Owns the display groups as a MonoBehaviour, one group for each value of the layer-type enum,
 * built by Init from the layer settings. Searches, the full object list, Clear and the loading
 * state all go through the groups in list order. The background and character groups are read by
 * fixed list position, so Init must run before those properties are used.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Adv画像マネージャー.
/// </summary>
public class AdvGraphicObjectManager : MonoBehaviour
{
	private GuiManager m_GuiManager;
	/// <summary>
	/// The lookup by object name runs again on each access until a GuiManager is found; only a
	/// found component is cached.
	/// </summary>
	public GuiManager GuiManager
	{
		get
		{
			if (m_GuiManager == null)
			{
				GameObject guiManagerObject = GameObject.Find("GuiManager");
				if (guiManagerObject != null)
				{
					m_GuiManager = guiManagerObject.GetComponent<GuiManager>();
				}
			}
			return m_GuiManager;
		}
	}

    //=============================================================================
    //	public number
    //=============================================================================

    [SerializeField]
    private float m_PixelsPerUnit = 100;
    public float PixelsPerUnit
    {
        // Uses the GuiManager's PixelsToUnits when one exists; otherwise the serialized value, 100
        // by default.
        get { return GuiManager != null ? GuiManager.PixelsToUnits : m_PixelsPerUnit; }
    }

    [SerializeField]
    private string m_BgSpriteName = "BG";
    public string BgSpriteName
    {
        get { return m_BgSpriteName; }
    }

    //=============================================================================
    //	private number
    //=============================================================================
    private bool m_isEventScene;

    private List<AdvGraphicObjectGroup> m_AllGroup = new List<AdvGraphicObjectGroup>();

    //=============================================================================
    //	get/set
    //=============================================================================
    public bool IsEventScene
    {
        get { return m_isEventScene; }
        set { m_isEventScene = value; }
    }

    public AdvGraphicObjectGroup CharacterGroup
    {
        // Index 1 is the second value returned by Enum.GetValues, which sorts by value; reading
        // this before Init throws because the list is empty.
        get { return m_AllGroup[1]; }
    }
    public AdvGraphicObjectGroup BgGroup
    {
        // Index 0 is the first LayerType value in Enum.GetValues order.
        get { return m_AllGroup[0]; }
    }

    public bool IsLoading
    {
        get
        {
            // Returns true as soon as one group reports that it is loading, and false when there
            // are no groups.
            foreach (AdvGraphicObjectGroup group in m_AllGroup)
            {
                if (group.IsLoading)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /*
     * 初期化
     */
    public void Init()
    {
        // Clearing first stops a second Init from appending a duplicate set of groups.
        m_AllGroup.Clear();

        foreach (AdvLayerSettingData.LayerType id in Enum.GetValues(typeof(AdvLayerSettingData.LayerType)))
        {
            AdvGraphicObjectGroup group = new AdvGraphicObjectGroup(id, AdvSingleton<AdvSystemManager>.GetInstance().DataManager.SettingDataManager.LayerSetting, this);
            m_AllGroup.Add(group);
        }
    }

    /*
     * クリア
     */
    public void Clear()
    {
        //表示オブジェクトのリセット
        foreach (AdvGraphicObjectGroup group in m_AllGroup)
        {
            group.Clear();
        }
    }

    /*
     * レイヤーを探す
     */
    private AdvGraphicObjectLayer FindLayer(string layerName)
    {
        // Returns the first match in group order, or null when no group has a layer with that
        // name.
        foreach (AdvGraphicObjectGroup graphicObjectGroup in m_AllGroup)
        {
            AdvGraphicObjectLayer layer = graphicObjectGroup.FindLayer(layerName);
            if (layer != null)
            {
                return layer;
            }
        }
        return null;
    }

    /*
     * グラフィックオブジェクトを探す
     */
    public AdvGraphicObjectBase FindGraphicObject(string graphicObjectName)
    {
        // Like FindLayer, the first group that returns a non-null object wins.
        foreach (AdvGraphicObjectGroup graphicObjectGroup in m_AllGroup)
        {
            AdvGraphicObjectBase graphicObjectBase = graphicObjectGroup.FindGraphicObject(graphicObjectName);
            if (graphicObjectBase != null)
            {
                return graphicObjectBase;
            }
        }
        return null;
    }

    /*
     * グラフィックオブジェクト全てを取得
     */
    public List<AdvGraphicObjectBase> GetAllGraphicObject()
    {
        // A new list is built on each call, with the objects in group order.
        List<AdvGraphicObjectBase> graphicObjectList = new List<AdvGraphicObjectBase>();
        foreach (AdvGraphicObjectGroup graphicObjectGroup in m_AllGroup)
        {
            graphicObjectGroup.AddAllGraphicObject(graphicObjectList);
        }
        return graphicObjectList;
    }
}
