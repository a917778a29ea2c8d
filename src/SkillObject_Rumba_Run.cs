/*
 * Snaps to its parent and switches the parent's run animation from the normal blend to the ride
 * blend. On destroy it reverts the blend unless its data says to keep it.
 */
using UnityEngine;

public class SkillObject_Rumba_Run : MonoBehaviour {
	
	void Start () {
		transform.position = new Vector3(transform.parent.position.x,
			transform.parent.position.y,
			transform.parent.position.z);
		transform.localScale = new Vector3(1,1,1);
		// Resets the local rotation to Quaternion.identity.
		transform.localRotation = Quaternion.identity;

		UnitAnimation anime = transform.parent.gameObject.GetComponent<UnitAnimation>();
		anime.SetFloat("NormalRunValue", 0);
		anime.SetFloat("RideRunValue", 1);
	}

	void Update () {

	}

	void OnDestroy() {

		UnitAnimation anime = transform.parent.gameObject.GetComponent<UnitAnimation>();
		UnitObjectData ud = this.gameObject.GetComponent<UnitObjectData>();
		if ((ud != null) && (ud.m_NotDestroyChangeAnimeFlag)) {
			// 何もしない
		}
		else {
			anime.SetFloat("NormalRunValue", 1);
			anime.SetFloat("RideRunValue", 0);
		}
		// The link is removed even when the blend is kept.
		anime.RemoveLinkObject(this.gameObject);
	}
}
