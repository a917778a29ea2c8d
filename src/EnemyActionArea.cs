/*
 * Starts an enemy's actions when a collider tagged Enemy enters this trigger.
 */
using UnityEngine;

public class EnemyActionArea : MonoBehaviour
{
	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.CompareTag("Enemy"))
		{
			col.gameObject.GetComponent<Enemy>().StartAction();
		}
	}
}
