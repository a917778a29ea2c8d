/*
 * Holds a serializable list of effect entries and exposes it read-only through a count and an
 * index getter; each entry pairs an effect file or prefab with timing, a position anchor and a
 * draw layer.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EffectTimelineDataFormat
{
	//"自身の位置,ターゲット位置,"
	public enum PosType
	{
		Self,
		Target,
		ScreenCenter,
	}

	public enum MovementType
	{
		Normal,
		TargetEffectEnd,
	}

	public enum DrawType
	{
		SystemFront,
		Front, //前
		Chara, //キャラクター表示位置から
		Back,  //背面
		SystemBack,
		/// <summary>
		/// Num has the value 5, one past SystemBack.
		/// </summary>
		Num,
	}

	[System.Serializable]
	public class EffectData
	{
		public string       m_FileName             ;
		public int          m_TimeLineIndex        ;
		public MovementType m_MovementType         ;
		public int          m_MovementTypeParam    ;

		public PosType      m_PosType              ;

		public DrawType     m_DrawType             ;
		public int          m_DrawOffset           ;
		public int          m_DelayFrame           ;
		public GameObject   m_Prefab               ;

	}

	[SerializeField] 
	private List<EffectData> m_List = new List<EffectData>() ;

	public int EffectDataNum
	{
		get{ return m_List.Count; }
	}

	/// <summary>
	/// The index must be from 0 to EffectDataNum - 1; List indexing throws
	/// ArgumentOutOfRangeException otherwise.
	/// </summary>
	public EffectData GetEffect(int index)
	{
		return m_List[index];
	}
}
