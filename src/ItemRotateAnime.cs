/*
 * Spins the object 2 degrees about world Y every physics step.
 */
using UnityEngine;

/// <summary>
/// アイテムが回るクラス
/// </summary>
public class ItemRotateAnime : MonoBehaviour
{
	void Start ()
	{
	}

	private void FixedUpdate()
	{
		// アイテムを回す
		transform.eulerAngles += new Vector3( 0, 2f, 0 );
	}
}
