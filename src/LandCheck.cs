/*
 * Tracks the colliders tagged Land that currently overlap this trigger. The first contact sets the
 * landing flag and the loss of the last one clears it, and each change notifies the registered
 * callbacks. Triggers are ignored until Init, which also registers LandDeathCallback with
 * DungeonSceneManger; OnDestroy removes it again. JumpAction clears the flag while contacts may
 * remain, and Update then restores landing after DELAYTIME of continued contact.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 着地判定
/// </summary>
public class LandCheck : MonoBehaviour
{
	public delegate void LandingCallback(LandCheck landCheck);

	/// <summary>
	/// 着地していたらtrue
	/// </summary>
	[Tooltip( "着地していればtrue" )]
	[SerializeField]
	private bool m_LandingFlag = false;

	[SerializeField]
	private bool m_InitFlag = false;

	private const float DELAYTIME = 0.1f;

	private float	m_DelayTime = DELAYTIME;

	[SerializeField]
	private List<Collider>	m_LandList = new List<Collider>();

	// 着地系のコールバックファンクションを登録しておくリスト.
	List< LandingCallback >	m_LandingCallback = new List< LandingCallback >();

	public bool LandingFlag
	{
		get{ return m_LandingFlag; }
	}


	// TriggerEnter
	public void OnTriggerEnter(Collider col)
	{
		if (m_InitFlag == false)
		{
			return;
		}

		// メッシュにタグ"Land"で判定
		if (col.gameObject.CompareTag("Land") == false)
		{
			return;
		}

		// Duplicates are not filtered, so a collider that enters twice is listed twice and needs
		// two exits before landing ends.
		m_LandList.Add(col);

		// 着地と判定
		if (m_LandList.Count == 1)
		{
			m_LandingFlag = true;

			// コールバック処理呼び出し.
			for (int i = 0; i < m_LandingCallback.Count; i++)
			{
				m_LandingCallback[i](this);
			}
		}
	}

	// TriggerExit
	public void OnTriggerExit(Collider col)
	{
		if (m_InitFlag == false)
		{
			return;
		}

		// メッシュにタグ"Land"で判定
		if (col.gameObject.CompareTag("Land") == false && col.gameObject.CompareTag("Wall") == false)
		{
			return;
		}

		// Wall-tagged colliders pass the filter but are never added on enter, so Remove finds
		// nothing for them.
		m_LandList.Remove(col);

		// 離れたと判定
		if (m_LandList.Count == 0)
		{
			m_LandingFlag = false;

			// コールバック処理呼び出し.
			for (int i = 0; i < m_LandingCallback.Count; i++)
			{
				m_LandingCallback[i](this);
			}
		}
	}

	// 着地系のコールバックファンクションを登録.
	public void AddLandingCallback(LandingCallback func)
	{
		m_LandingCallback.Add(func);
	}

	public void RemoveLandingCallback(LandingCallback func)
	{
		m_LandingCallback.Remove(func);
	}

	public void JumpAction()
	{
		m_LandingFlag = false;
		m_DelayTime = DELAYTIME;
	}

	/// <summary>
	/// 攻撃しても地面から離れない処理.
	/// </summary>
	/// <param name="ob">Ob.</param>
	public void LandDeathCallback(GameObject ob)
	{
		// Runs the exit logic for every collider under the dying object, so contacts with it are
		// dropped and landing can end.
		Collider[] cols = ob.GetComponentsInChildren<Collider>();

		for (int i = 0; i < cols.Length; i++)
		{
			OnTriggerExit(cols[i]);
		}
	}

	private void Update()
	{
		// This state arises after JumpAction: the contacts are still listed but the flag is off,
		// so landing is restored once 0.1 s of contact has passed.
		if (m_LandingFlag == false && m_LandList.Count > 0)
		{
			m_DelayTime -= Time.deltaTime;

			// 着地と判定
			if (m_DelayTime <= 0.0f)
			{
				m_LandingFlag = true;

				// コールバック処理呼び出し.
				for (int i = 0; i < m_LandingCallback.Count; i++)
				{
					m_LandingCallback[i](this);
				}

				// The timer stays at zero until JumpAction resets it to DELAYTIME before the next
				// delayed landing.
				m_DelayTime = 0.0f;
			}
		}
	}

	public void Restart()
	{
		// Clears all contacts without notifying the callbacks.
		m_LandingFlag = false;
		m_LandList.Clear();
	}

	// 初期化
	public void Init()
	{
		m_InitFlag = true;
		DungeonSceneManger.GetInstance().AddDeathLandCallback(LandDeathCallback);
	}

	// 終了時処理
	private void OnDestroy()
	{
		DungeonSceneManger sceneManager = DungeonSceneManger.GetInstance();
		if (sceneManager != null)
		{
			sceneManager.RemoveDeathLandCallback(LandDeathCallback);
		}	
	}
}
