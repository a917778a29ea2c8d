using System.Collections;
using UnityEngine;

/// <summary>
/// モデル回転用データ
/// </summary>
public class AdvRotateModelData {
	/// <summary>
	/// 回転タイプ
	/// </summary>
	public enum RotType {
		Normal,			// 通常
		Loop,			// ループ
	}

	// 待機タイプ
	public enum WaitType {
		Wait,			// 待機する
		PageWait,		// ページ送りで待機する
		NoWait,			// 待機しない
	}

	/// <summary>
	/// 回転対象の名前
	/// </summary>
	private string m_TargetName = null;

	/// <summary>
	/// 回転中フラグ
	/// </summary>
	private bool m_IsRotating = false;

	/// <summary>
	/// 待機タイプ
	/// </summary>
	private WaitType m_WaitType = WaitType.Wait;

	/// <summary>
	/// 回転タイプ
	/// </summary>
	private RotType m_RotType = RotType.Normal;

	/// <summary>
	/// 回転用のデータリスト
	/// </summary>
	private Hashtable m_RotatingDataList = new Hashtable();

	/// <summary>
	/// マネージャ
	/// </summary>
	private AdvRotateModelManager m_Manager = null;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AdvRotateModelData(AdvGridRow row) {
		m_TargetName = row.ParseCell<string>( AdvColumnName.Arg1, string.Empty );
		string rotType = row.ParseCell<string>(AdvColumnName.Arg2, string.Empty);
		string dataList = row.ParseCell<string>(AdvColumnName.Arg3, string.Empty);
		m_WaitType = row.ParseCell<WaitType>(AdvColumnName.Arg6, WaitType.Wait);
		// An empty Arg2, or one that names no RotType member, keeps Normal.
		if (System.Enum.IsDefined(typeof(RotType), rotType)) {
			m_RotType = (RotType)System.Enum.Parse(typeof(RotType), rotType);
		}
		// The parse result is ignored; on failure the table is left as the parser set it, and
		// readers check each key with ContainsKey.
		AdvUtility.TryParseVector4(dataList, out m_RotatingDataList);
	}

	/// <summary>
	/// ターゲットの名前を取得
	/// </summary>
	public string TargetName {
		get {
			return m_TargetName;
		}
	}

	/// <summary>
	///  回転中フラグを取得
	/// </summary>
	public bool IsRotating {
		get {
			return m_IsRotating;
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
	/// 回転タイプを取得
	/// </summary>
	public RotType Rot{
		get {
			return m_RotType;
		}
	}

	/// <summary>
	/// 回転用のデータリストを取得
	/// </summary>
	public Hashtable RotatingDataList {
		get {
			return m_RotatingDataList;
		}
	}

	/// <summary>
	/// 回転させる
	/// </summary>
	public void Rotate(AdvRotateModelManager manager) {
		m_Manager = manager;

		// A null target is not an error: the command ends at once and is dropped from the
		// manager's list.
		GameObject targetObj = m_Manager.FindTarget(this);

		if( targetObj != null ) {
			// Set before the controller starts so that a controller ending on its first call still
			// clears the flag through OnRotateEnd.
			m_IsRotating = true;

			AdvRotateModelConntroller controller = targetObj.AddComponent<AdvRotateModelConntroller>();

			controller.Init( this, OnRotateEnd );

			controller.Rotate();
		}
		else {
			OnRotateEnd();
		}
	}

	/// <summary>
	/// コマンドの終了を待つかどうか
	/// </summary>
	public bool IsWaitCommandEnd {
		get {
			// A finished or never-started command never holds the script, whatever its wait type.
			if( ! IsRotating ) return false;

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
			if( ! IsRotating ) return false;

			switch( Wait ) {
			case WaitType.PageWait:
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// 回転が終了した
	/// </summary>
	private void OnRotateEnd() {
		// The manager removes this entry before the flag is cleared; both must happen for waits to
		// release.
		m_Manager.OnRotateEnd( this );
		m_IsRotating = false;
	}
}
