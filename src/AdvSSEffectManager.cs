/*
 * Spawns SpriteStudio effect prefabs under one of three renderer objects and keeps each playing
 * effect in a list and in a dictionary keyed by label plus id. PlaySSEffect instantiates and
 * parents the prefab, wraps it in an SSEffectData that positions, scales and starts it, then hands
 * it to Add; StopSSEffect and Fade find it again by the same key. Clear destroys the objects still
 * tracked in the list and empties both collections, and Init simply calls it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// SSEffect
/// </summary>
public class AdvSSEffectManager : MonoBehaviour {

	/// <summary>
	/// レイヤーのタイプ
	/// </summary>
	public enum ZType {
		BackEffect = 0,
		BustupEffect,
		MessageEffect,
	}

	[SerializeField]
	GameObject 				m_GuiSSRenderer_BackEffect			= null;
	[SerializeField]
	GameObject 				m_GuiSSRenderer_BustupEffect		= null;
	[SerializeField]
	GameObject 				m_GuiSSRenderer_MessageEffectt	= null;

	/// <summary>
	/// SSEffect配列
	/// </summary>
	List<SSEffectData>		m_EffectDataList				= new List<SSEffectData>();

	/// <summary>
	/// SSEffectData辞書( 二段階目 )
	/// </summary>
	Dictionary<string, SSEffectData>	m_EffectDataDictionary	= new Dictionary<string, SSEffectData>();

	/// <summary>
	/// 背景エフェクト用の描画先
	/// </summary>
	public UnityEngine.GameObject GuiSSRenderer_BackEffect{
		get{ return m_GuiSSRenderer_BackEffect; }
	}

	/// <summary>
	/// 立ち絵用の描画先
	/// </summary>
	public UnityEngine.GameObject GuiSSRenderer_BustupEffect{
		get{ return m_GuiSSRenderer_BustupEffect; }
	}

	/// <summary>
	/// メッセージウィンドウ用の描画先
	/// </summary>
	public UnityEngine.GameObject GuiSSRenderer_MessageEffect{
		get{ return m_GuiSSRenderer_MessageEffectt; }
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(){
		Clear();
	}

	/// <summary>
	/// クリア
	/// </summary>
	public void Clear() {
		// Entries already taken out by StopSSEffect or replaced in Add are no longer in the list,
		// so only objects still tracked are destroyed here.
		foreach( SSEffectData data in m_EffectDataList ){
			if( data == null ){
				continue;
			}

			if( data.m_Object != null ) {
				GameObject.Destroy(data.m_Object);
			}
		}

		m_EffectDataList.Clear();
		m_EffectDataDictionary.Clear();
	}

	/// <summary>
	/// SSEffect再生
	/// <param name="label">ラベル</param>
	/// <param name="id">ID</param>
	/// <param name="type">レイヤーのタイプ</param>
	/// <param name="prefab">プレハブ</param>
	/// <param name="pos">再生する座標</param>
	/// <param name="rot">回転値</param>
	/// <param name="scale">スケール</param>
	/// <param name="updateMode">アップデートモード</param>
	/// <param name="playCount">再生回数</param>
	/// <param name="delayTime">ディレイ</param>
	/// </summary>
	public GameObject PlaySSEffect( string label, int id, ZType type, GameObject prefab, Vector3 pos, Vector3 rot, float scale, SSEffect.UpdateMode updateMode, int playCount, float delayTime ){

		if( prefab == null ){
			// 見つからない.
			return null;
		}

		GameObject parent		= GetParent( type );

		GameObject SSObject = GameObject.Instantiate( prefab );
		// Points the instance's SpriteStudio control at the draw manager on the chosen layer's
		// renderer object, so it is drawn through that layer.
		SSObject.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw = parent.GetComponent<Script_SpriteStudio_ManagerDraw>();
		// Passing false keeps the instance's local transform, so the position set later in
		// SSEffectData is relative to the layer object.
		SSObject.transform.SetParent( parent.transform, false );
		SSObject.transform.Rotate( rot );

		SSEffectData data = new SSEffectData( label, id, type, SSObject, pos, scale, updateMode, playCount, delayTime);
		data.Play();
		Add( data );

		return SSObject;
	}
	/// <summary>
	/// SSEffect終了
	/// <param name="label">ラベル</param>
	/// <param name="id">ID</param>
	/// </summary>
	public void StopSSEffect ( string label, int id ) {

		// Same key rule as Add: label "Hit" with id 12 gives "Hit12"; a key that is not registered
		// does nothing.
		string key = label + id.ToString();
	
		// ラベル+IDのKeyで管理（重複は追加しない）
		if( m_EffectDataDictionary.ContainsKey( key ) ){
			// erase
			if( m_EffectDataDictionary[key].m_SSEffect == null ) {
				return;
			}

			m_EffectDataDictionary[key].m_SSEffect.Stop();
			// The stopped object is destroyed here, since it is no longer tracked for Clear.
			GameObject.Destroy( m_EffectDataDictionary[key].m_Object );
			m_EffectDataList.Remove( m_EffectDataDictionary[key] );
			m_EffectDataDictionary.Remove( key );
		}

	}

	/// <summary>
	/// フェードさせて終了
	/// <param name="label">ラベル</param>
	/// <param name="id">ID</param>
	/// <param name="rot">回転値</param>
	/// <param name="rateOpacity">フェードさせる不透明度</param>
	/// <param name="fadeTime">フェードにかかる時間</param>
	/// </summary>
	public void Fade ( string label, int id, Vector3 rot, float rateOpacity = 0.01f, float fadeTime = 0.5f ) {

		// Only an effect still tracked under label plus id is faded; the entry stays registered,
		// so StopSSEffect or Clear still removes it afterwards.
		string key = label + id.ToString();

		if( m_EffectDataDictionary.ContainsKey( key ) ){
			// rateOpacity and fadeTime default to 0.01 and 0.5 and are handed to SSEffect.SetFade
			// unchanged.
			m_EffectDataDictionary[ key ].m_SSEffect.SetFade( rateOpacity, fadeTime );
			m_EffectDataDictionary[ key ].m_SSEffect.gameObject.transform.Rotate( rot );
		}
	}

	/// <summary>
	/// 再生リストの追加
	/// <param name="data">SSEffectデータ</param>
	/// </summary>
	public void Add( SSEffectData data ) {
		string key = data.m_Label + data.m_Id.ToString();

		// ラベル+IDのKeyで管理（重複は追加しない）
		if( m_EffectDataDictionary.ContainsKey( key ) ){
			Debug.Log( "SSEffect PlayList : 既に" + key + "はすでに登録されています。\n登録されているデータに上書きします。");

			// 再生中かもなので消しておく.
			if( m_EffectDataDictionary[ key ].m_SSEffect != null ) {
				if( m_EffectDataDictionary[ key ].m_SSEffect.CheckPlay() ) {
					m_EffectDataDictionary[ key ].m_SSEffect.Stop();
				}
			}

			// 再帰的に追加
			m_EffectDataList.Remove( m_EffectDataDictionary[ key ] );
			m_EffectDataDictionary.Remove( key );
			// After both removals the key is free, so this call takes the else branch and
			// registers the new data once.
			Add( data );
		} else {
			// OK, 追加
			m_EffectDataDictionary.Add( key, data );
			m_EffectDataList.Add( data );
		}
	}


	/// <summary>
	/// Maps a layer type to its renderer object; any value outside the three named cases falls back
	/// to the message layer.
	/// </summary>
	GameObject GetParent( ZType type ) {
		switch( type ) {
			case ZType.BackEffect:
				return m_GuiSSRenderer_BackEffect;
			case ZType.BustupEffect:
				return m_GuiSSRenderer_BustupEffect;
			case ZType.MessageEffect:
			default:
				return m_GuiSSRenderer_MessageEffectt;
		}
	}
}


/// <summary>
/// Holds one spawned effect and its SSEffect component; the manager reads m_Label, m_Id, m_Object
/// and m_SSEffect, while the private fields are read only in the constructor and Play.
/// </summary>
public class SSEffectData{
	public string 				m_Label;
	public int 					m_Id;
	public GameObject 			m_Object				= null;
	public SSEffect				m_SSEffect 				= null;

	AdvSSEffectManager.ZType	m_Type;
	Vector3 					m_Pos;
	float 						m_Scale;
	SSEffect.UpdateMode 		m_UpdateMode;
	int 						m_PlayCount;
	float						m_DelayTime;

	public SSEffectData( string label, int id, AdvSSEffectManager.ZType type, GameObject prefab, Vector3 pos, float scale, SSEffect.UpdateMode updateMode, int playCount, float delayTime  ){
		m_Label			= label;
		m_Id			= id;
		m_Type			= type;
		m_Object		= prefab;
		m_Pos			= pos;
		m_Scale			= scale;
		m_UpdateMode	= updateMode;
		m_PlayCount		= playCount;
		m_DelayTime		= delayTime;

		// Set after the manager has parented the object, so pos is measured from the layer object
		// rather than world space.
		m_Object.transform.localPosition	= m_Pos;
		m_SSEffect = m_Object.GetComponent< SSEffect >();

		if( m_SSEffect == null ) {
			Debug.Log( "SSEffect : " + m_Label + "にSSEffect.csがない");
		}
		m_SSEffect.SetDefaultScale( m_Scale );
	}

	public void Play(){
		// Called by PlaySSEffect right after construction, before the data is registered through
		// Add.
		m_SSEffect.Play(m_PlayCount, m_UpdateMode, m_DelayTime);
	}
}
