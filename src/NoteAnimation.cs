using UnityEngine;
using System.Collections;

/// <summary>
/// ノーツの成功演出
/// A hit note grows and then goes back to the note pool, where LiveGameManager takes it again.
/// </summary>
public class NoteAnimation : MonoBehaviour
{
	[SerializeField]
	private float	m_Time = 0.2f;			// 演出時間(秒)
	[SerializeField]
	private float	m_Scale = 2.0f;			// 演出終了時の拡大率

	/// <summary>
	/// 成功演出を再生して、終わったらプールへ戻す
	/// </summary>
	public void Sucsses(GameObject pool)
	{
		StopAllCoroutines();
		StartCoroutine(CoSucsses(pool));
	}

	private IEnumerator CoSucsses(GameObject pool)
	{
		Vector3 start = transform.localScale;
		Vector3 end = start * m_Scale;
		float time = 0.0f;
		// Scaled time, so the effect halts while the live is paused.
		while (time < m_Time)
		{
			time += Time.deltaTime;
			transform.localScale = Vector3.Lerp(start, end, time / m_Time);
			yield return null;
		}

		// The pool is inactive, so the note disappears here. Its scale is reset when it is reused.
		transform.SetParent(pool.transform, false);
	}
}
