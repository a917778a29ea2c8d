/*
 * Replaces the scene skybox with the assigned material when the object starts.
 */
using UnityEngine;

public class SetSkyBox : MonoBehaviour
{
	[SerializeField]
	private Material m_SkyBox;

	void Start()
	{
		RenderSettings.skybox = m_SkyBox;
	}


}
