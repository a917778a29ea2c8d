using UnityEngine;

/// <summary>
/// 通信結果の共通フォーマット
/// Every API answer is unpacked into this shape: the status block first, then the payload of the
/// endpoint. m_Data is only meaningful when m_Status.m_Code is 200.
/// </summary>
public class ConnectionResult<T>
{
	public StatusData	m_Status;		// 通信ステータス
	public T			m_Data;			// 受信データ
}
