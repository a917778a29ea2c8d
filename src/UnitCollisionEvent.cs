/*
 * Forwards this unit's collision enter and exit to the dungeon scene manager. Trigger entries are
 * forwarded only when both objects carry a UnitStatus of type Enemy.
 */
using UnityEngine;

public class UnitCollisionEvent : MonoBehaviour {
    void OnCollisionEnter(Collision col) {

		DungeonSceneManger.GetInstance().UnitCollisionEvent(gameObject, col);
    }
    void OnCollisionExit(Collision col) {

		DungeonSceneManger.GetInstance().UnitCollisionExit(gameObject, col);		
    }
	void OnTriggerEnter (Collider col) {
		UnitStatus self = GetComponent<UnitStatus>();
		if (self == null) {
			return;
		}
		UnitStatus other = col.gameObject.GetComponent<UnitStatus>();
		if (other == null) {
			return;
		}
		if (self.Type == UnitStatus.UnitType.Enemy
			&& other.Type == UnitStatus.UnitType.Enemy) {
			DungeonSceneManger.GetInstance().UnitTriggerEvent(gameObject, col);
		}	
	}
}
