/*
 * Holds a sphere radius that is scaled by the object's world Y scale, and draws that sphere as a
 * green wire gizmo while the object is selected.
 */
using UnityEngine;

public class ChainCollider : MonoBehaviour
{
    /// <summary>半径</summary>
    [SerializeField, Tooltip("半径")]
    private float m_Radius = 0.05f;


    public float Radius
    {
        get
        {
            // Only the Y axis of the lossy scale counts: a radius of 0.05 with world Y scale 2
            // gives 0.1.
            return this.m_Radius * this.transform.lossyScale.y;
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(this.transform.position, m_Radius);
    }
}
