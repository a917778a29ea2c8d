/*
 * Tracks the rotation requests still running and answers the scenario's wait queries from them. A
 * request enters m_CurrentList in Rotate and leaves through OnRotateEnd, which AdvRotateModelData
 * calls when its controller finishes or when no target is found; Clear empties the list without
 * stopping running controllers.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// モデルを回転するマネージャ
/// </summary>
public class AdvRotateModelManager : MonoBehaviour {
	/// <summary>
	/// 現在の回転要求リスト
	/// </summary>
	private List<AdvRotateModelData>	m_CurrentList = new List<AdvRotateModelData>();

	/// <summary>
	/// CPC待ちフラグ
	/// </summary>
	public bool IsPageWait {
		get {
			foreach( AdvRotateModelData data in m_CurrentList ) {
				if( data.IsPageWait ) return true;
			}

			return false;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init() {
		Clear();
	}

	/// <summary>
	/// クリア
	/// </summary>
	public void Clear() {
		m_CurrentList.Clear();
	}

	/// <summary>
	/// ターゲットを検索する
	/// </summary>
	public GameObject FindTarget( AdvRotateModelData data ) {
		AdvGraphicObjectBase textureBase = AdvSystemManager.GetInstance().GraphicObjectManager.FindGraphicObject( data.TargetName );

		return textureBase == null ? null : textureBase.gameObject;
	}

	/// <summary>
	/// 指定したコマンドが終了を待つかどうか
	/// </summary>
	public bool IsWaitCommandEnd( AdvRotateModelData data ) {
		// Only a Wait command blocks, and it blocks while any running Wait request remains, not
		// only itself.
		if( data.Wait == AdvRotateModelData.WaitType.Wait ) {
			foreach( AdvRotateModelData rest in m_CurrentList ) {
				if( rest.IsWaitCommandEnd ) return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 回転要求
	/// </summary>
	public void Rotate( AdvRotateModelData data ) {
		// Added before data.Rotate, because a missing target makes data.Rotate call OnRotateEnd at
		// once, and that Remove must find the entry.
		m_CurrentList.Add( data );

		data.Rotate( this );
	}

	/// <summary>
	/// 回転が終了した
	/// </summary>
	public void OnRotateEnd( AdvRotateModelData data ) {
		m_CurrentList.Remove( data );
	}
}
