using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 揺らす対象のデータ
/// </summary>
public class AdvShakeData {
	/// <summary>
	/// 揺れ軸の種類
	/// </summary>
	public enum ShakeAxisType {
		X,			// X軸のみに揺らす
		Y,			// Y軸のみに揺らす
		Z,			// Z軸のみに揺らす
		All,		// すべての軸
	}

	// 待機タイプ
	public enum WaitType {
		Wait,			// 待機する
		PageWait,		// ページ送りで待機する
		NoWait,			// 待機しない
	}

	/// <summary>
	/// 揺らす対象の名前
	/// </summary>
	private string m_TargetName = null;

	/// <summary>
	/// 揺れ実行中フラグ
	/// </summary>
	private bool m_IsShaking = false;

	/// <summary>
	/// 待機タイプ
	/// </summary>
	private WaitType m_WaitType = WaitType.Wait;

	/// <summary>
	/// 揺れ軸の種類
	/// </summary>
	private ShakeAxisType m_ShakeAxisType = ShakeAxisType.X;

	/// <summary>
	/// 揺らすのに使うデータ群
	/// </summary>
	private Hashtable m_ShakingDataList = new Hashtable();

	/// <summary>
	/// マネージャ
	/// </summary>
	private AdvShakeManager m_Manager = null;

	private AdvShakeController m_Controller = null;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AdvShakeData(AdvGridRow row) {
		m_TargetName = row.ParseCell<string>( AdvColumnName.Arg1, string.Empty );
		string shakeAxis = row.ParseCell<string>(AdvColumnName.Arg2, string.Empty);
		string dataList = row.ParseCell<string>(AdvColumnName.Arg3, string.Empty);
		m_WaitType = row.ParseCell<WaitType>(AdvColumnName.Arg6, WaitType.Wait);
		// An empty or unknown axis name keeps X.
		if (System.Enum.IsDefined(typeof(ShakeAxisType), shakeAxis)) {
			m_ShakeAxisType = (ShakeAxisType)System.Enum.Parse(typeof(ShakeAxisType), shakeAxis);
		}
		// Only "x" (amplitude) and "y" (duration) are read from this table.
		AdvUtility.TryParseVector2(dataList, out m_ShakingDataList);
	}

	/// <summary>
	/// 揺らす対象の名前を取得
	/// </summary>
	public string TargetName {
		get {
			return m_TargetName;
		}
	}

	/// <summary>
	///  揺れ実行中フラグを取得
	/// </summary>
	public bool IsShaking {
		get {
			return m_IsShaking;
		}
	}

	/// <summary>
	/// 待機タイプを取得
	/// </summary>
	public WaitType Wait {
		get {
			return m_WaitType;
		}
	}

	/// <summary>
	/// 揺れ軸の種類を取得
	/// </summary>
	public ShakeAxisType ShakeAxis {
		get {
			return m_ShakeAxisType;
		}
	}

	/// <summary>
	/// 揺らすのに使うデータ群を取得
	/// </summary>
	public Hashtable ShakingDataList {
		get {
			return m_ShakingDataList;
		}
	}

	/// <summary>
	/// クリア
	/// </summary>
	public void Clear() {
		if( m_Controller != null ){
			// The controller ends on its next Update rather than at once, so positions are
			// restored there.
			m_Controller.IsForcedTermination = true;
		}
	}

	/// <summary>
	/// カメラを揺らす
	/// </summary>
	public void Shake( AdvShakeManager manager, AdvShakeManager.ObjType type ) {
		m_Manager = manager;

		GameObject targetObj = m_Manager.FindTarget(this, type);

		List<GameObject> allSyncCameras = new List<GameObject>();
		if (AdvShakeManager.ObjType.Main == type) {
			// Only the main target drags attached cameras along with it.
			allSyncCameras = m_Manager.GetTargetCameras();
		}

		if( targetObj != null ) {
			m_IsShaking = true;
			// Kept so Clear can force the running shake to stop.
			m_Controller = targetObj.AddComponent<AdvShakeController>();

			m_Controller.Init( this, OnShakeEnd );

			m_Controller.Shake();

			if (allSyncCameras.Count > 0) {
				foreach (var syncCamera in allSyncCameras) {
					var syncShake = syncCamera.AddComponent<AdvShakeSyncController>();
					// The sync controller needs Main before it starts copying positions.
					syncShake.Main = m_Controller;
					syncShake.Init();
					// Each attached camera goes back to its own start position when the main shake
					// ends.
					m_Controller.SetSyncEndCamera(syncShake.OnShakeEnd);
				}
			}
		}
		else {
			// A missing target ends the command at once so the script is not left waiting.
			OnShakeEnd();
		}
	}

	/// <summary>
	/// コマンドの終了を待つかどうか
	/// </summary>
	public bool IsWaitCommandEnd {
		get {
			if( ! IsShaking ) return false;

			switch( Wait ) {
			case WaitType.Wait:
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// ページ送り待ちするかどうか
	/// </summary>
	public bool IsPageWait {
		get {
			if( ! IsShaking ) return false;

			switch( Wait ) {
			case WaitType.PageWait:
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// 揺れが終了した
	/// </summary>
	private void OnShakeEnd() {
		// The manager drops this entry before the flag is cleared.
		m_Manager.OnShakeEnd( this );
		m_IsShaking = false;
	}
}
