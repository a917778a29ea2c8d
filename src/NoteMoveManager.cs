using UnityEngine;

public class NoteMoveManager : MonoBehaviour
{
    public float   m_StartCount   ;
    /// <summary>
    /// Default angle in degrees, kept in the Inspector.
    /// </summary>
    public float   m_Angle = 30.0f;

    public Vector3 m_TargetPos     ;


	// Use this for initialization
	void Start ()
    {
        
        
    }
	
	// Update is called once per frame
	void Update ()
    {
        
    }
}
