/*
 * Restarts the current animation state of each Animator under a named graphic object, playing it
 * again from its start. The object name comes from Arg1 and the layer from Arg2. RunCommand looks
 * the object up through GraphicObjectManager each time it runs.
 */
using UnityEngine;

/// <summary>
/// キャラクタのアニメーションをリスタートコマンド
/// </summary>
public class AdvCommandMonoMotionRestart : AdvCommandBase
{
    // キャラクタ名
    private string m_TargetName;
    /// <summary>
    /// Holds the Animators from the last lookup that found an object. If a later lookup finds
    /// nothing, the earlier array is used again.
    /// </summary>
    private Animator[] m_Animators;
    private int m_LayerIndex;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public AdvCommandMonoMotionRestart( AdvGridRow row ) 
        : base( row ) 
    {
        m_TargetName = row.ParseCell<string>( "Arg1", string.Empty );
        m_LayerIndex = row.ParseCell<int>("Arg2", 0);
    }

    /// <summary>
    /// リスタートを実行
    /// </summary>
    public override void RunCommand()
    {
        GameObject target = Find(m_TargetName);

        if (target != null)
        {
            m_Animators = target.GetComponentsInChildren<Animator>();
        }

        if (m_Animators == null) return;

        for (int i = 0; i < m_Animators.Length; ++i)
        {
            // A layer index of -1 or less restarts every layer. For example, with layerCount 3,
            // layers 0, 1 and 2 each replay their current state from normalized time 0.
            if (m_LayerIndex <= -1)
            {
                int count = m_Animators[i].layerCount;
                int j = 0;
                while (j < count)
                {
                    m_Animators[i].Play(m_Animators[i].GetCurrentAnimatorStateInfo(j).shortNameHash, j, 0);
                    ++j;
                }
            }
            else
            {
                // Otherwise only the given layer is restarted. Arg2 defaults to 0, the base layer.
                m_Animators[i].Play(m_Animators[i].GetCurrentAnimatorStateInfo(m_LayerIndex).shortNameHash, m_LayerIndex, 0);
            }
        }
    }

    /// <summary>
    /// 対象の名前からGameObjectを探す
    /// </summary>
    /// <returns>探しているGameObject。見つからないならnullを返す</returns>
    private GameObject Find(string name)
    {
        var graphicObj = AdvSingleton<AdvSystemManager>.GetInstance().GraphicObjectManager.FindGraphicObject(name);
        // A missing graphic object maps to null, and RunCommand then skips the lookup of
        // Animators.
        return graphicObj == null ? null : graphicObj.gameObject;
    }
}
