/*
 * Sets the PlayEnd bool on this object's Animator, if there is one, when OnCallPlayEnd is called.
 */
using UnityEngine;

public class GachaEvent : MonoBehaviour 
{
	void OnCallPlayEnd()
	{
		Animator animator = GetComponent<Animator>();
		if( animator != null )
		{
			animator.SetBool("PlayEnd",true);
		}
	}
}
