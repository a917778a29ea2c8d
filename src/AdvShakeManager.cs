/*
 * Tracks active shake requests and works out which objects they move. Shake adds an AdvShakeData
 * to m_CurrentList and then lets the data run itself with this manager. OnShakeEnd removes it
 * again, and Clear empties the list. IsPageWait and IsWaitCommandEnd answer by scanning whatever
 * shakes are in the list at the moment of the call. FindTarget gives the front view's camera or a
 * graphic object found by name. GetTargetCameras collects the cameras of the configured view
 * managers plus the raw m_Cameras objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カメラ、立ち絵を揺らす
/// </summary>
public class AdvShakeManager : MonoBehaviour
{
    /// <summary>
    /// メイン演出用レイヤー
    /// </summary>
    [SerializeField]
    GameObject m_FrontViewManager = null;
    /// <summary>
    /// Looks up the component on every access. It logs and returns null when the object or its
    /// GuiViewManager is missing.
    /// </summary>
    GuiViewManager FrontGuiViewManager
    {
        get
        {
            if ( m_FrontViewManager == null ) { Debug.Log( "AdvShakeManager : カメラを取得できない" ); return null; }
            GuiViewManager viewManager = m_FrontViewManager.GetComponent<GuiViewManager>();
            if ( viewManager == null ) { Debug.Log( "AdvShakeManager : カメラを取得できない" ); return null; }

            return viewManager;
        }
    }

    /// <summary>
    /// 揺らし用viewManager
    /// </summary>
    [SerializeField]
    GameObject[] m_ViewManagers = null;
    /// <summary>
    /// Builds a fresh list on each access. Entries without a GuiViewManager are logged and skipped,
    /// so the count can be lower than the array length.
    /// </summary>
    List<GuiViewManager> GuiViewManagerList
    {
        get
        {
            List<GuiViewManager> retList = new List<GuiViewManager>();

            if(m_ViewManagers.Length <= 0) { Debug.Log( "AdvShakeManager : カメラを取得できない" ); return retList; }

            for( int i = 0; i < m_ViewManagers.Length; ++i )
            {
                GuiViewManager viewManager = m_ViewManagers[i].GetComponent<GuiViewManager>();
                if ( viewManager == null ) { Debug.Log( "AdvShakeManager : カメラを取得できない" ); continue; }
                retList.Add( viewManager );
            }

            if ( retList.Count <= 0 ) { return retList; }
            return retList;
        }
    }

    /// <summary>
    /// 完全に特定の表示物を揺らすためのオブジェクト（とりあえずカメラ）
    /// </summary>
    [SerializeField]
    GameObject[] m_Cameras = null;

    /// <summary>
    /// 種別
    /// </summary>
    public enum ObjType { Camera = 0, Model = 1, Main = Camera, }

    /// <summary>
    /// コマンド終了待ち
    /// </summary>
    public bool IsPageWait
    {
        // True as soon as any active shake reports IsPageWait. An empty list gives false.
        get
        {
            // 呼び出し時点の情報を使用する なので渡さない
            foreach ( AdvShakeData data in m_CurrentList ) { if ( data.IsPageWait ) { return true; } }
            return false;
        }
    }
    /// <summary>
    /// 揺らしリスト
    /// </summary>
    private List<AdvShakeData> m_CurrentList = new List<AdvShakeData>();

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        Clear();
    }

    /// <summary>
    /// 開放
    /// </summary>
    public void Clear()
    {
        // リストクリア
        foreach ( AdvShakeData data in m_CurrentList ) { data.Clear(); }
        // Each data is cleared first, so it can stop its own effect before the manager forgets it.
        m_CurrentList.Clear();
    }

    /// <summary>
    /// ターゲット検索
    /// </summary>
    /// <param name="data"></param>
    /// <param name="type"></param>
    public GameObject FindTarget( AdvShakeData data, ObjType type )
    {
        switch ( type )
        {
            // カメラを返す
            case ObjType.Camera:
                // GUIViewで固定
                Camera camera = FrontGuiViewManager.Camera;
                // ObjType.Main equals Camera, so it also reaches this case.
                return camera == null ? null : camera.gameObject;

            // モデルを探して返す
            case ObjType.Model:
                // The model is found by the data's TargetName through the system manager's graphic
                // object registry. The result is null when no object matches.
                AdvGraphicObjectBase model = AdvSingleton<AdvSystemManager>.GetInstance().GraphicObjectManager.FindGraphicObject( data.TargetName );
                return model == null ? null : model.gameObject;

            default:
                return null;
        }
    }

    /// <summary>
    /// ターゲットになりえるカメラを探してリストにして返す
    /// </summary>
    public List<GameObject> GetTargetCameras()
    {
        List<GameObject> list = new List<GameObject>();

        // Returns an empty list only when both sources are empty. The view-manager list is rebuilt
        // again by the loop below.
        if ( ( GuiViewManagerList.Count <= 0 ) && ( m_Cameras.Length <= 0 ) ) { return list; }

        foreach ( GuiViewManager viewManager in GuiViewManagerList )
        {
            Camera camera = viewManager.Camera;
            if ( camera != null ) { list.Add( camera.gameObject ); }
        }

        for( int i = 0; i < m_Cameras.Length; ++i )
        {
            // These objects are added as-is, after the view-manager cameras, with no check that
            // they hold a Camera.
            list.Add( m_Cameras[i] );
        }

        return list;
    }

    /// <summary>
    ///  実行待ち必要な振動データが存在するか
    /// </summary>
    public bool IsWaitCommandEnd( AdvShakeData data )
    {
        // wait指定が有効に
        if ( data.Wait == 0 )
        {
            // IsPageWaitを使うよりはスマートに確認したいので参照先を呼び出し側に変更
            // 待つ指定があるデータが一つでもあれば、全ての終了を待つ
            // こうすると、どこで待てばいいのかわからなくなるという問題があるが、とりあえず
            foreach ( AdvShakeData current in m_CurrentList ) { if ( current.IsWaitCommandEnd ) { return true; } }
        }

        // Waiting applies only when data.Wait is 0. In that case any active shake that needs
        // waiting makes the answer true, not just the one passed in.
        return false;
    }

    /// <summary>
    /// 登録
    /// </summary>
    public void Shake( AdvShakeData data, ObjType type )
    {
        // Adding the data before data.Shake runs means an OnShakeEnd call made during it still has
        // an entry to remove.
        m_CurrentList.Add( data );
        data.Shake( this, type );
    }

    /// <summary>
    /// 振動終了時
    /// </summary>
    public void OnShakeEnd( AdvShakeData data )
    {
        // Removing data that is not in the list does nothing.
        m_CurrentList.Remove( data );
    }
}
