/*
 * Manages one display layer as a MonoBehaviour and keeps its objects in a table keyed by character
 * name. Init places the layer from its setting data and can assign a Unity layer. Draw and
 * DrawMainObject look up an existing object or create a child object with the right component,
 * then call ReadyDraw on it. FadeOut, FadeOutAll and Clear remove entries from the table and drop
 * the main object when it is removed. IsLoading is true while any object in the table is still
 * loading.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Advグラフィック表示レイヤー.
/// </summary>
public class AdvGraphicObjectLayer : MonoBehaviour
{
    //=============================================================================
    //	private number
    //=============================================================================
    private AdvGraphicObjectManager m_GraphicObjectManager;

    /// <summary>
    /// Set by Init; Init must run before anything reads the layer's position or mask.
    /// </summary>
    private AdvLayerSettingData m_LayerSettingData;

    /**
     * 表示中のオブジェクトのテーブル
     */
    private Dictionary<string, AdvGraphicObjectBase> m_CurrentGraphicObjectTable = new Dictionary<string, AdvGraphicObjectBase>();

    /// <summary>
    /// Either null or one of the table's entries; every removal path resets it when that entry
    /// goes.
    /// </summary>
    private AdvGraphicObjectBase m_MainObject;

    //=============================================================================
    //	get/set
    //=============================================================================
    public AdvGraphicObjectManager GraphicObjectManager
    {
        get { return m_GraphicObjectManager; }
    }

    public AdvLayerSettingData LayerSettingData
    {
        get { return m_LayerSettingData; }
    }

    public AdvGraphicObjectBase MainObject
    {
        get { return m_MainObject; }
    }

    /// <summary>
    /// Returns false for an empty table; otherwise true as soon as one object reports IsLoading.
    /// </summary>
    public bool IsLoading
    {
        get
        {
            foreach (AdvGraphicObjectBase graphicObject in m_CurrentGraphicObjectTable.Values)
            {
                if (graphicObject.IsLoading)
                {
                    return true;
                }
            }
            return false;
        }
    }
    /**
     * 初期化
     */
    public void Init(AdvGraphicObjectManager graphicObjectManager, AdvLayerSettingData settingData)
    {
        m_GraphicObjectManager = graphicObjectManager;
        m_LayerSettingData = settingData;

        // x and y come from the setting's Center, and z comes from GetZ.
        transform.localPosition = new Vector3(m_LayerSettingData.Center.x, m_LayerSettingData.Center.y
            , m_LayerSettingData.GetZ());

        //レイヤーか比較.
        if (!string.IsNullOrEmpty(m_LayerSettingData.LayerMask))
        {
            // Applied only when the setting names a mask; otherwise the object keeps its current
            // layer.
            gameObject.layer = LayerMask.NameToLayer(m_LayerSettingData.LayerMask);
        }
    }

    /*
     * 表示
     */
    public AdvGraphicObjectBase Draw(string characterName, AdvGraphicDrawArgument ArgumentData)
    {
        // A name already in the table reuses its object, so ReadyDraw runs again on the existing
        // instance instead of creating a duplicate.
        AdvGraphicObjectBase graphicObject = GetGraphicObject(characterName, ArgumentData);
        graphicObject.ReadyDraw(ArgumentData);
        return graphicObject;
    }

    /*
     * メインキャラクター表示
     */
    public AdvGraphicObjectBase DrawMainObject(string characterName, AdvGraphicDrawArgument argumentData)
    {
        // Switching to a different character fades the old main object out and removes it from the
        // table; drawing the same name again keeps it.
        if (MainObject != null && MainObject.name != characterName)
        {
            FadeOut(MainObject.name, argumentData.FadeTime);
        }
        // AddGraphicObject is called with isMainObject false, so this assignment is what makes the
        // object the main one.
        m_MainObject = GetGraphicObject(characterName, argumentData);
        MainObject.ReadyDraw(argumentData);
        return MainObject;
    }

    /*
     * オブジェクトを取得
     */
    private AdvGraphicObjectBase GetGraphicObject(string characterName, AdvGraphicDrawArgument argumentData)
    {
        AdvGraphicObjectBase objBase;
        if (m_CurrentGraphicObjectTable.TryGetValue(characterName, out objBase))
        {
            return objBase;
        }

        // The argument's IsMissMonochrome flag decides which AddGraphicObject overload runs, and
        // so which info object is used.
        if (argumentData.IsMissMonochrome)
        {
            return AddGraphicObject(characterName, argumentData.GraphicObjectInfoMissMonochrome, false);
        }
        else
        {
            return AddGraphicObject(characterName, argumentData.GraphicObjectInfo, false);
        }
    }

    /*
     * オブジェクトをレイヤーに追加
     */
    private AdvGraphicObjectBase AddGraphicObject(string characterName, AdvGraphicObjectInfo info, bool isMainObject)
    {
        // The component type is chosen from FileType; see Create.
        Type type = Create(info.FileType);
        GameObject characterObject = null;

        characterObject = new GameObject(characterName);

        characterObject = AdvUtility.AddChild(transform, characterObject);
        AdvGraphicObjectBase objectBase = characterObject.AddComponent(type) as AdvGraphicObjectBase;
        objectBase.Init(this);
        // Dictionary.Add throws on a duplicate name; GetGraphicObject checks the table first, so
        // this call is reached only for new names.
        m_CurrentGraphicObjectTable.Add(characterName, objectBase);

        if(isMainObject)
        {
            m_MainObject = objectBase;
        }

        return objectBase;
    }

    /*
     * オブジェクトをレイヤーに追加
     */
    private AdvGraphicObjectBase AddGraphicObject(string characterName, AdvGraphicObjectInfoMonochrome info, bool isMainObject)
    {
        GameObject characterObject = null;

        characterObject = new GameObject(characterName);

        characterObject = AdvUtility.AddChild(transform, characterObject);
        // The component is always AdvGraphicObjectMonochrome, whatever the contents of the info
        // object.
        AdvGraphicObjectBase objectBase = characterObject.AddComponent(typeof(AdvGraphicObjectMonochrome)) as AdvGraphicObjectMonochrome;
        objectBase.Init(this);
        m_CurrentGraphicObjectTable.Add(characterName, objectBase);

        if (isMainObject)
        {
            m_MainObject = objectBase;
        }

        return objectBase;
    }


    /*
     * オブジェクトを全て取得
     */
    public void AddAllGraphicObject(List<AdvGraphicObjectBase> graphicObjectTable)
    {
        // Appends to the caller's list without clearing it, which lets the manager gather several
        // layers into one list.
        graphicObjectTable.AddRange(m_CurrentGraphicObjectTable.Values);
    }

    /*
     * オブジェクトの退場
     */
    public void FadeOut(string characterName, float fadeTime)
    {
        AdvGraphicObjectBase objectBase;
        if (m_CurrentGraphicObjectTable.TryGetValue(characterName, out objectBase))
        {
            // The entry is removed as soon as the fade starts, so Contains and Find stop seeing it
            // and the same name can be drawn again as a new object.
            objectBase.FadeOut(fadeTime);
            m_CurrentGraphicObjectTable.Remove(characterName);

            //メインオブジェクトの場合はクリアする
            if (MainObject == objectBase)
            {
                m_MainObject = null;
            }
        }
    }

    /*
     * オブジェクトを全て退場
     */
    public void FadeOutAll(float fadeTime)
    {
        // Starts every fade and then empties the table in one step, so the table is not changed
        // while the loop runs.
        foreach (AdvGraphicObjectBase objBase in m_CurrentGraphicObjectTable.Values)
        {
            objBase.FadeOut(fadeTime);
        }
        m_CurrentGraphicObjectTable.Clear();
        m_MainObject = null;
    }

    /*
     * オブジェクトをクリア
     */
    public void Clear()
    {
        // Unlike FadeOutAll, this calls Clear on each object instead of starting a fade.
        foreach (AdvGraphicObjectBase objBase in m_CurrentGraphicObjectTable.Values)
        {
            objBase.Clear();
        }
        m_CurrentGraphicObjectTable.Clear();
        m_MainObject = null;
    }

    /*
     * オブジェクトが表示されている場合、trueを返します
     */
    public bool IsEqualDefaultObjectName(string characterName)
    {
        if (MainObject != null)
        {
            // Compares the GameObject name, which AddGraphicObject set to the character name when
            // creating it.
            return MainObject.name == characterName;
        }
        return false;
    }

    /*
     * キャラクター名をもつオブジェクトが表示されている場合、trueを返します
     */
    public bool Contains(string characterName)
    {
        return m_CurrentGraphicObjectTable.ContainsKey(characterName);
    }

    /*
     * オブジェクトを探す
     */
    public AdvGraphicObjectBase Find(string graphicObjectName)
    {
        AdvGraphicObjectBase objectbase;
        if (m_CurrentGraphicObjectTable.TryGetValue(graphicObjectName, out objectbase))
        {
            return objectbase;
        }
        return null;
    }

    /*
     * グラフィックオブジェクトを作成（内部）
     */
    private static Type Create(string fileType)
    {
        // "3D" maps to AdvGraphicObjectModel; "2D", and any other value, map to
        // AdvGraphicObjectSprite.
        switch (fileType)
        {
            case "3D":
                return typeof(AdvGraphicObjectModel);
            case "2D":
            default:
                return typeof(AdvGraphicObjectSprite);
        }
    }
}
