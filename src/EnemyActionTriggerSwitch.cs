/*
 * Sets the listed Animator bools to true while at least one kinematic rigidbody collider is inside
 * the trigger. They go back to false when the last one leaves.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyActionTriggerSwitch : MonoBehaviour
{
	[SerializeField]
	Animator m_Animator = null;

	[SerializeField]
	List<string> m_KeyName = new List<string>();

	[SerializeField]
	List<Collider> m_List = new List<Collider>();

	void OnTriggerEnter(Collider col)
	{
		var rigidBody = col.GetComponent<Rigidbody>();

		if(rigidBody == null)
		{
			return;
		}

		if(rigidBody.isKinematic == false)
		{
			return;
		}

		// Only the first entry into an empty set turns the keys on.
		if(m_List.Count == 0)
		{
			for (int i = 0; i < m_KeyName.Count; i++)
			{
				m_Animator.SetBool(m_KeyName[i], true);
			}
		}

		m_List.Add(col);
	}

	void OnTriggerExit(Collider col)
	{
		var rigidBody = col.GetComponent<Rigidbody>();

		if (rigidBody == null)
		{
			return;
		}


		// Removing a collider that is not in the list changes nothing, but the count check still
		// runs.
		m_List.Remove(col);

		if (m_List.Count == 0)
		{
			for (int i = 0; i < m_KeyName.Count; i++)
			{
				m_Animator.SetBool(m_KeyName[i], false);
			}
		}
	}
}
