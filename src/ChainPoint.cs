using UnityEngine;

/// <summary>
/// 揺れ物のボーン(1点).
/// One bone of a swaying chain (hair, skirt, ribbon). ChainManager steps every point of a chain
/// after the animation has run: the tip of the bone (where m_ChildTransform sits) moves by its own
/// inertia, is pulled back to its rest direction by the stiffness, slowed by the drag and pushed
/// by m_SpringForce (gravity and wind, used up every step). The bone is then turned towards the
/// tip. The force fields are public because ChainManager sets them by name from its curves.
/// </summary>
[DisallowMultipleComponent]
public class ChainPoint : MonoBehaviour
{
	/// <summary>次のボーン. 無ければこの点は動かない(先端).</summary>
	public Transform m_ChildTransform;

	/// <summary>true の場合 ChainManager のカーブから力のパラメータを受け取る.</summary>
	public bool m_IsUsingManagerForceParameter = true;

	/// <summary>元の向きに戻る力.</summary>
	public float m_StiffnessForce = 0.01f;

	/// <summary>動きの減衰.</summary>
	public float m_DragForce = 0.4f;

	/// <summary>風を受ける量.</summary>
	public float m_WindRate = 1.0f;

	/// <summary>この更新で加わる力(重力・風). 更新ごとに0に戻る.</summary>
	public Vector3 m_SpringForce = Vector3.zero;

	/// <summary>ChainManager の DynamicRatio がこの値を超えている間だけ揺れる(ルートの値を使う).</summary>
	public float m_Threshold = 0.0f;

	/// <summary>先端の当たり判定の半径.</summary>
	public float m_Radius = 0.02f;

	/// <summary>当たり判定. ChainUtility.MergeCollider が衣装全体のものを設定する.</summary>
	public ChainCollider[] m_Colliders = new ChainCollider[0];

	private Quaternion m_LocalRotation;
	private Vector3 m_BoneAxis = new Vector3(0.0f, -1.0f, 0.0f);
	private float m_SpringLength = 0.0f;
	private Vector3 m_CurrTipPos;
	private Vector3 m_PrevTipPos;

	void Awake()
	{
		m_LocalRotation = transform.localRotation;

		if (m_ChildTransform != null && m_ChildTransform.localPosition != Vector3.zero)
		{
			m_BoneAxis = m_ChildTransform.localPosition.normalized;
		}

		UpdateSpringLength();

		m_CurrTipPos = GetRestTipPos();
		m_PrevTipPos = m_CurrTipPos;
	}

	/// <summary>
	/// Measures the bone length again, for when the model has been scaled.
	/// </summary>
	public void UpdateSpringLength()
	{
		if (m_ChildTransform == null)
		{
			m_SpringLength = 0.0f;
			return;
		}

		m_SpringLength = Vector3.Distance(transform.position, m_ChildTransform.position);
	}

	/// <summary>
	/// One step. dynamicRatio blends between the animated pose (0) and the simulated one (1).
	/// The forces are given per 1/60 second and scaled by deltaTime.
	/// </summary>
	public void ManualUpdate(float dynamicRatio, float deltaTime)
	{
		Vector3 springForce = m_SpringForce;
		m_SpringForce = Vector3.zero;

		if (m_ChildTransform == null || deltaTime <= 0.0f)
		{
			return;
		}

		// アニメーションの姿勢から計算する
		transform.localRotation = m_LocalRotation;

		float rate = deltaTime * 60.0f;
		Vector3 rootPos = transform.position;
		Vector3 restDir = transform.rotation * m_BoneAxis;

		Vector3 nextTipPos = m_CurrTipPos
			+ (m_CurrTipPos - m_PrevTipPos) * (1.0f - m_DragForce)
			+ (restDir * m_StiffnessForce + springForce) * rate;

		// 長さを保つ
		nextTipPos = rootPos + (nextTipPos - rootPos).normalized * m_SpringLength;

		// 当たり判定から押し出す
		for (int i = 0; i < m_Colliders.Length; i++)
		{
			ChainCollider col = m_Colliders[i];
			if (col == null)
			{
				continue;
			}

			float radius = col.Radius + m_Radius;
			Vector3 diff = nextTipPos - col.transform.position;
			if (diff.sqrMagnitude < radius * radius)
			{
				nextTipPos = col.transform.position + diff.normalized * radius;
				nextTipPos = rootPos + (nextTipPos - rootPos).normalized * m_SpringLength;
			}
		}

		m_PrevTipPos = m_CurrTipPos;
		m_CurrTipPos = nextTipPos;

		// 先端に向ける
		Quaternion aimRotation = Quaternion.FromToRotation(restDir, m_CurrTipPos - rootPos) * transform.rotation;
		transform.rotation = Quaternion.Lerp(transform.rotation, aimRotation, dynamicRatio);
	}

	private Vector3 GetRestTipPos()
	{
		return transform.position + transform.rotation * m_BoneAxis * m_SpringLength;
	}
}
