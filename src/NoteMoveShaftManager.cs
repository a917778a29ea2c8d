using UnityEngine;

public class NoteMoveShaftManager : MonoBehaviour
{
	private float m_Rotate;
	

	// Use this for initialization
	void Start ()
	{
		// m_Rotate is never assigned here, so the rotation stays at its default of 0.
		transform.localRotation = Quaternion.Euler(m_Rotate, 0.0f, 0.0f );
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	/// <summary>
	/// count2bar is not used; the same fixed rotation is reapplied.
	/// </summary>
	public void UpdateRotate( double count2bar )
	{
		transform.localRotation = Quaternion.Euler(m_Rotate, 0.0f, 0.0f );
	}
}
