/*
 * Owns an EffectManager created from a prefab and plays SpriteStudio effects, either through that
 * manager or from prefabs. Each effect goes under one of three renderer objects chosen by draw
 * layer. Init must run before any play or load call, since they all go through m_EffectManager;
 * IsInitEnd and IsLoadEnd report its state. Each play call parents the effect, sets its position,
 * points it at the parent's draw manager and starts it, and the Gui variants also add
 * UIFixWorldPosition with the main and UI cameras. A static instance is found on demand and
 * cleared on destroy.
 */
using UnityEngine;
using App;

public class DungeonEffectManager : MonoBehaviour 
{
    [SerializeField]
    private GameObject m_EffectManagerPrefab;
    [Disable]
    [SerializeField]
    private EffectManager m_EffectManager;

    [SerializeField]
    private Camera m_MainCamera;
    [SerializeField]
    private Camera m_UICamera;
    [SerializeField]
    private GameObject m_SSRenderer;                    //SSRenderをまとめて管理するオブジェクト（３Dオブジェクト）
    [SerializeField]
    private GameObject m_GuiSSRenderer;      //SSRenderをまとめて管理するオブジェクト（UIの前）
    [SerializeField]
    private GameObject m_GuiSSRenderer_UIFront;      //SSRenderをまとめて管理するオブジェクト（UIの前）

    [SerializeField]
    private Canvas m_EffectCanvas_Pinball;      //ボール用のUI

    /// <summary>
    /// Cached by GetInstance and reset in OnDestroy, so a later search finds the current scene's
    /// instance.
    /// </summary>
    private static DungeonEffectManager m_Instance = null;

    // 2Dエフェクト（ヒットマーク）のエフェクトID. EffectIdの空き番号.
    public static class Effect2D { public const int MarkHit = 280, MarkMiss = 281; }

    //描画順XYZ方向の設定
    public enum ZType
    {
        GameObject = 0,                            //３Dモデルと同じワールド（最背面・飛んでる敵）
        GameObjectFront = 1,                       //３Dモデルの移動（F君の隣に表示されるクリティカル表示など）※GuiSSRender
        UIFront = 2,                               //ヒットストップ演出など全画面を覆うエフェクト
    }

    // GuiSSRenderを外部参照させちゃう.
    public GameObject GuiSSRenderer
    {
        get{ return m_GuiSSRenderer; }
    }

    // GuiSSRenderer_UIFrontを外部参照させちゃう.
    public GameObject GuiSSRenderer_UIFront
    {
        get{ return m_GuiSSRenderer_UIFront; }
    }

    // EffectCanvasを外部参照させちゃう.
    public Canvas EffectCanvas_Pinball
    {
        get{ return m_EffectCanvas_Pinball; }
    }

    // 初期化.
    public void Init(Camera uiCamera)
    {
        m_UICamera = uiCamera;
        // The manager is a fresh copy of the prefab, parented under this object with its local
        // transform kept.
        m_EffectManager = Instantiate(m_EffectManagerPrefab).GetComponent<EffectManager>();
        m_EffectManager.Init();
        m_EffectManager.transform.SetParent(transform, false);
    }
  
    // 初期化済み判定.
    public bool IsInitEnd()
    {
        if (m_EffectManager.IsInitEnd() == false)
        {
            return false;
        }
        return true;
    }

    //-----
    //再生

    //スプライト2D再生用（ＵＩより手前に再生します）
    public GameObject PlayGui2DEffect(GameId.EffectId id, Vector3 pos)
    {
        // Delegates with Normal update mode; that overload passes 0 as the play count and no
        // delay.
        return PlayGui2DEffect(id, pos, SSEffect.UpdateMode.Normal);
    }

    public GameObject PlayGui2DEffect(GameId.EffectId id, Vector3 pos, SSEffect.UpdateMode updateMode)
    {
        GameObject effect = m_EffectManager.Play((int)id);
        // Attached with worldPositionStays false and then given a world position, so pos is in
        // world space here, unlike Play2DEffect, which sets localPosition.
        effect.transform.SetParent(GuiSSRenderer.transform, false);
        effect.transform.position = pos;
        // Points the effect at the draw manager on the same renderer it was parented under.
        effect.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw = GuiSSRenderer.GetComponent<Script_SpriteStudio_ManagerDraw>();

        // UIFixWorldPosition receives the main camera, the spawn position and the UI camera.
        var fixComponent = effect.AddComponent<UIFixWorldPosition>();
        fixComponent.Init(m_MainCamera, pos, m_UICamera);

        effect.GetComponent<SSEffect>().Play(0, updateMode, 0.0f);
        return effect;
    }

    // スプライト2D再生用（ＵＩより手前に再生します）
    public GameObject PlayGui2DEffect(GameId.EffectId id, Vector3 pos, SSEffect.UpdateMode updateMode, int loopCount)
    {
        // Same steps as the three-argument overload, except loopCount is passed to Play instead of
        // 0.
        GameObject effect = m_EffectManager.Play((int)id);
        effect.transform.SetParent(GuiSSRenderer.transform, false);
        effect.transform.position = pos;
        effect.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw = GuiSSRenderer.GetComponent<Script_SpriteStudio_ManagerDraw>();

        var fixComponent = effect.AddComponent<UIFixWorldPosition>();
        fixComponent.Init(m_MainCamera, pos, m_UICamera);

        effect.GetComponent<SSEffect>().Play(loopCount, updateMode, 0.0f);
        return effect;
    }

    // スプライト2D再生用（ＵＩより手前に再生します）
    public GameObject PlayGui2DEffect(GameObject prefab, Vector3 pos, SSEffect.UpdateMode updateMode, float delayTime)
    {
        // Instantiates the prefab directly instead of going through EffectManager, and starts
        // after delayTime.
        var effect = (GameObject)Instantiate(prefab);
        effect.transform.SetParent(GuiSSRenderer.transform, false);
        effect.transform.position = pos;
        effect.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw = GuiSSRenderer.GetComponent<Script_SpriteStudio_ManagerDraw>();

        var fixComponent = effect.AddComponent<UIFixWorldPosition>();
        fixComponent.Init(m_MainCamera, pos, m_UICamera);

        effect.GetComponent<SSEffect>().Play(0, updateMode, delayTime);
        return effect;
    }

    /// <summary>
    /// ヒットストップなどフェード前に再生するエフェクト再生.
    /// </summary>
    public GameObject PlayGui2DEffect_UIFront(GameObject prefab, Vector3 pos, SSEffect.UpdateMode updateMode, int playCount, float delayTime)
    {
        // Same setup as the prefab overload, but parented and drawn under the UIFront renderer
        // with a caller-given play count.
        var effect = (GameObject)Instantiate(prefab);
        effect.transform.SetParent(GuiSSRenderer_UIFront.transform, false);
        effect.transform.position = pos;
        effect.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw = GuiSSRenderer_UIFront.GetComponent<Script_SpriteStudio_ManagerDraw>();

        var fixComponent = effect.AddComponent<UIFixWorldPosition>();
        fixComponent.Init(m_MainCamera, pos, m_UICamera);

        effect.GetComponent<SSEffect>().Play(playCount, updateMode, delayTime);
        return effect;
    }

    //描画順XYZ方向の設定付き
    public GameObject Play2DEffect(GameObject prefab,ZType type, Vector3 pos,SSEffect.UpdateMode updateMode, int playCount, float delayTime)
    {
        // Unlike the Gui variants, pos is local to the chosen parent and no UIFixWorldPosition is
        // added.
        var parent = GetParent(type);

        var effect = (GameObject)Instantiate(prefab);
        effect.transform.SetParent(parent.transform, false);
        effect.transform.localPosition = pos;
        effect.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw = parent.GetComponent<Script_SpriteStudio_ManagerDraw>();

        var ssEffect = effect.GetComponent<SSEffect>();
        ssEffect.Play(playCount, updateMode, delayTime);

        return effect;
    }

    //２Ｄ再生用（IDでリソースをロードして再生）
    public GameObject Play2DEffect(int id, ZType type, Vector3 pos, SSEffect.UpdateMode updateMode, int playCount = 0, float delayTime = 0.0f)
    {
        var parent = GetParent(type);

        var effect = m_EffectManager.Play(id);
        effect.transform.SetParent(parent.transform, false);
        effect.transform.localPosition = pos;
        effect.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw = parent.GetComponent<Script_SpriteStudio_ManagerDraw>();

        var ssEffect = effect.GetComponent<SSEffect>();
        ssEffect.Play(playCount, updateMode, delayTime);

        return effect;
    }

    /// <summary>
    /// Creates and attaches an effect by id without positioning or starting it; playing it is left
    /// to the caller.
    /// </summary>
    public GameObject Stack2DEffect(int id, ZType type)
    {
        var parent = GetParent(type);

        var effect = m_EffectManager.Play(id);
        effect.transform.SetParent(parent.transform, false);
        effect.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw = parent.GetComponent<Script_SpriteStudio_ManagerDraw>();

        var ssEffect = effect.GetComponent<SSEffect>();

        return effect;
    }

    // 配置先のオブジェクトを取得.
    private GameObject GetParent(ZType type)
    {
        // Any value outside the three listed falls through the default label to m_SSRenderer.
        switch (type)
        {
            case ZType.GameObject:
            default:
                return m_SSRenderer;

            case ZType.GameObjectFront:
                return m_GuiSSRenderer;

            case ZType.UIFront:
                return m_GuiSSRenderer_UIFront;
        }
    }

    // エフェクトファイル読み込み追加.
    public void AddLoadEffect(int id)
    {
        // Only queues the id with EffectManager; completion is read through IsLoadEnd.
        m_EffectManager.AddReadEffect(id);
    }

    public bool IsLoadEnd()
    {
        return m_EffectManager.IsLoadEnd();
    }

    // インスタンス返却.
    public static DungeonEffectManager GetInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = FindObjectOfType<DungeonEffectManager>();
        }
        return m_Instance;
    }

    void OnDestroy()
    {
        // Clears the cached instance so GetInstance searches again instead of returning a
        // destroyed object.
        m_Instance = null;
    }
}
