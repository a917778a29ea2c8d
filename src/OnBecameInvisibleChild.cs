/*
 * Relays this object's OnBecameInvisible to its parent by SendMessage; a parent must exist.
 */
using UnityEngine;


/// <summary>
/// 親にOnBecameInvisibleを送るためのもの
/// </summary>
public class OnBecameInvisibleChild : MonoBehaviour {

	void OnBecameInvisible(){
		Transform parent = transform.parent;
		parent.gameObject.SendMessage( "OnBecameInvisible" );
	}

}
