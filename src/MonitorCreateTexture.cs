/*
 * At start, finds the object named monitorCamera, gives its camera a 200x100 render texture if it
 * has none, and shows that texture on this object's material.
 */
using UnityEngine;

public class MonitorCreateTexture : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GameObject MonitorCamera = GameObject.Find ("monitorCamera");

		//　RenderTextureにカメラの映像を送る
		if (MonitorCamera.GetComponent<Camera>().targetTexture == null)
		{
			MonitorCamera.GetComponent<Camera>().targetTexture = new RenderTexture(200,100,1);
		}

		//テクスチャの設定
		gameObject.GetComponent<Renderer>().material.mainTexture = MonitorCamera.GetComponent<Camera>().targetTexture;
	}
}
