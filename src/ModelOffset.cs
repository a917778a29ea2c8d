using UnityEngine;

/// <summary>
/// 見た目モデルの位置補正. Placed on an enemy's view prefab; MapGenerator raises the view by OffsetY
/// inside the enemy so that models whose origin is not at their feet stand on the ground.
/// </summary>
[DisallowMultipleComponent]
public class ModelOffset : MonoBehaviour
{
    /// <summary>上方向の補正値.</summary>
    [SerializeField]
    private float m_OffsetY = 0.0f;

    public float OffsetY
    {
        get { return m_OffsetY; }
    }
}
