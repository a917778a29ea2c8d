using UnityEngine;

public class NoteMoveBillboard : MonoBehaviour
{
	//カメラ
	public GameObject m_TargetCamera = null;
	public Renderer m_Renderer = null;
	public TrailRenderer m_TrailRenderer = null;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		//カメラがセットされていない場合スキップ
		if (null == m_TargetCamera)
		{
			return;
		}

		//カメラの方を向く
		transform.LookAt(m_TargetCamera.transform.position);
	}
}
