/*
 * Unity component holding Inspector-set data for a unit object: parent kind, skill and effect
 * numbers, base animator controller and animation flags; its Start and Update are empty.
 */
using UnityEngine;

public class UnitObjectData : MonoBehaviour {

    #region ENUM
    /// <summary>
    /// None is explicitly 0, so an unset serialized m_ParentType reads as None.
    /// </summary>
    public enum ParentType{
        None = 0,
        Map,
        Player,
        Enemy,
    }
    #endregion


	[ SerializeField ] public ParentType					m_ParentType;

	
	[ SerializeField ] public int					m_SkillNo;
	[ SerializeField ] public int					m_EffectNo;

	[ SerializeField ] public bool					m_NotBreak;

	[ SerializeField ] public RuntimeAnimatorController          m_BaseAnimatorController;

	//!<「専用のアニメーションをチェンジするかどうか（制御命令で設定するかどうか）」をアプリケーション全体として有効にするかどうか
	[ SerializeField ] public bool					m_AddUnitAnimationFlag;

	//!<キャラクター死亡時にアニメーションチェンジをそのまま引きずるかどうか
	[ SerializeField ] public bool					m_NotDestroyChangeAnimeFlag;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
