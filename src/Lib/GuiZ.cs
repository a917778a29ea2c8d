/*
 * Maps a GuiZLayer value to a Z coordinate as the layer index times Distance3D plus Offset3D. Both
 * values come from a GuiZ component found in the scene and cached in a static field, and GetZ_2D
 * and GetZ_3D compute the same value. For example, layer index 2 with the default distance 10 and
 * offset 0 gives Z 20.
 */
using UnityEngine;

namespace Lib{
	public class GuiZ : MonoBehaviour{
		[SerializeField] private float m_Distance3D = 10.0f;	// 2Dレイヤー間の距離
		[SerializeField] private float m_Offset3D = 0.0f;		// 3Dオフセット
		private static GuiZ m_Instance;		// このスクリプトのインスタンス
	
		// 層を考慮した座標を返す (2Dオブジェクト用)
		public static float GetZ_2D(GuiZLayer layer)
		{
			int _layer = (int)layer;
			GuiZ _guiZInstatnce = GetInstance();
			float _retZ = _layer * _guiZInstatnce.Distance3D + _guiZInstatnce.Offset3D;
			return _retZ;
		}
	
		// 層を考慮した座標を返す (3Dオブジェクト用)
		public static float GetZ_3D(GuiZLayer layer)
		{
			int _layer = (int)layer;
			GuiZ _guiZInstatnce = GetInstance();
			float _retZ = _layer * _guiZInstatnce.Distance3D + _guiZInstatnce.Offset3D;
			return _retZ;
		}
	
		// 3Dレイヤー間の距離
		public float Distance3D{get{return m_Distance3D;}}
		// 3Dレイヤーオフセット
		public float Offset3D{get{return m_Offset3D;}}
	
		// このスクリプトのインスタンスを取得する
		private static GuiZ GetInstance()
		{
			if(m_Instance == null){
				m_Instance = FindObjectOfType<GuiZ>();
			}
			return m_Instance;
		}
	}
}
