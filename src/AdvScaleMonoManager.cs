/*
 * Keeps the scaling requests still in progress so the scenario can ask whether to wait for them.
 * Scale adds a request to m_CurrentList and starts it; AdvScaleMonoData reports back through
 * OnScaleEnd, which removes it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// モデルをスケーリングするマネージャ
/// </summary>
public class AdvScaleMonoManager : MonoBehaviour {
	/// <summary>
	/// 現在のスケーリング要求リスト
	/// </summary>
	private List<AdvScaleMonoData>	m_CurrentList = new List<AdvScaleMonoData>();

	/// <summary>
	/// CPC待ちフラグ
	/// </summary>
	public bool IsPageWait {
		get {
			foreach( AdvScaleMonoData data in m_CurrentList ) {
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
	public GameObject FindTarget( AdvScaleMonoData data ) {
		AdvGraphicObjectBase textureBase = AdvSystemManager.GetInstance().GraphicObjectManager.FindGraphicObject( data.TargetName );

		return textureBase == null ? null : textureBase.gameObject;
	}

	/// <summary>
	/// 指定したコマンドが終了を待つかどうか
	/// </summary>
	public bool IsWaitCommandEnd( AdvScaleMonoData data ) {
		// A Wait command waits on every running Wait request, not only on itself; PageWait and
		// NoWait commands never wait here.
		if( data.Wait == AdvScaleMonoData.WaitType.Wait ) {
			foreach( AdvScaleMonoData rest in m_CurrentList ) {
				if( rest.IsWaitCommandEnd ) return true;
			}
		}

		return false;
	}

	/// <summary>
	/// スケーリング要求
	/// </summary>
	public void Scale( AdvScaleMonoData data ) {
		// Must precede data.Scale: with no target found, OnScaleEnd runs inside that call and
		// removes the entry.
		m_CurrentList.Add( data );

		data.Scale( this );
	}

	/// <summary>
	/// スケーリングが終了した
	/// </summary>
	public void OnScaleEnd( AdvScaleMonoData data ) {
		m_CurrentList.Remove( data );
	}
}
