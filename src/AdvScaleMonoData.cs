using System.Collections;
using UnityEngine;

/// <summary>
/// スケーリング対象のデータ
/// </summary>
public class AdvScaleMonoData {
	/// <summary>
	/// スケーリングの種類
	/// </summary>
	public enum OrderType {
		ScaleMul,			// 補間処理：乗算
		ScaleDirect,		// 補間処理：まっすぐ
	}

	// 待機タイプ
	public enum WaitType {
		Wait,			// 待機する
		PageWait,		// ページ送りで待機する
		NoWait,			// 待機しない
	}

	/// <summary>
	/// スケーリング対象の名前
	/// </summary>
	private string m_TargetName = null;

	/// <summary>
	/// スケーリング実行中フラグ
	/// </summary>
	private bool m_IsScaleChange = false;

	/// <summary>
	/// 待機タイプ
	/// </summary>
	private WaitType m_WaitType = WaitType.Wait;

	/// <summary>
	/// スケーリングタイプ
	/// </summary>
	private OrderType m_OrderType = OrderType.ScaleMul;

	/// <summary>
	/// スケーリングに使うデータ群
	/// </summary>
	private Hashtable m_ScalingDataList = new Hashtable();

	/// <summary>
	/// マネージャ
	/// </summary>
	private AdvScaleMonoManager m_Manager = null;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AdvScaleMonoData(AdvGridRow row) {
		m_TargetName = row.ParseCell<string>( AdvColumnName.Arg1, string.Empty );
		m_OrderType = row.ParseCell<OrderType>(AdvColumnName.Arg2, OrderType.ScaleMul);
		string dataList = row.ParseCell<string>( AdvColumnName.Arg3, string.Empty );
		m_WaitType = row.ParseCell<WaitType>(AdvColumnName.Arg6, WaitType.Wait);
		AdvUtility.TryParseVector4(dataList, out m_ScalingDataList);
	}

	/// <summary>
	/// スケーリング対象の名前を取得
	/// </summary>
	public string TargetName {
		get {
			return m_TargetName;
		}
	}

	/// <summary>
	///  スケーリング実行中フラグを取得
	/// </summary>
	public bool IsScaleChange {
		get {
			return m_IsScaleChange;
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
	/// スケーリングタイプを取得
	/// </summary>
	public OrderType Order {
		get {
			return m_OrderType;
		}
	}

	/// <summary>
	/// スケーリングに使うデータ群を取得
	/// </summary>
	public Hashtable ScalingDataList {
		get {
			return m_ScalingDataList;
		}
	}

	/// <summary>
	/// スケーリングさせる
	/// </summary>
	public void Scale( AdvScaleMonoManager manager ) {
		m_Manager = manager;

		GameObject targetObj = m_Manager.FindTarget( this );

		if( targetObj != null ) {
			m_IsScaleChange = true;

			AdvScaleMonoController controller = targetObj.AddComponent<AdvScaleMonoController>();

			controller.Init( this, OnScaleEnd );

			controller.Scale();
		}
		else {
			OnScaleEnd();
		}
	}

	/// <summary>
	/// コマンドの終了を待つかどうか
	/// </summary>
	public bool IsWaitCommandEnd {
		get {
			if( ! IsScaleChange ) return false;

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
			if( ! IsScaleChange ) return false;

			switch( Wait ) {
			case WaitType.PageWait:
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// スケーリングが終了した
	/// </summary>
	private void OnScaleEnd() {
		m_Manager.OnScaleEnd( this );
		m_IsScaleChange = false;
	}
}
