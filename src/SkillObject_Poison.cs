/*
 * On start, plays the configured effect, makes it follow this object on the effect canvas, and
 * registers the skill id on its Bullet. The sphere collider then turns off after 0.7 seconds.
 */
using UnityEngine;

public class SkillObject_Poison : MonoBehaviour {

	float trigerOffTime = 0.7f;

	void Start() {
		MapGenerator map = MapGenerator.GetInstance();
		int effectNo = gameObject.GetComponent<UnitObjectData>().m_EffectNo;
		GameObject obj = DungeonEffectManager.GetInstance().PlayGui2DEffect((GameId.EffectId)effectNo, this.transform.position, SSEffect.UpdateMode.Normal, 0);
		GameObject canvasParent = GameObject.Find("Canvas-ObjectEffect_Ball");
		UITraceObject trace = obj.AddComponent<UITraceObject>();
		
		trace.Init(DungeonSceneManger.GetInstance().MainCamera, gameObject, canvasParent.GetComponent<Canvas>().worldCamera);
		
		SSEffect effect = obj.GetComponent<SSEffect>();
		effect.SetAutoDestroyFlag(true);
		
		int skillId = GetComponent<UnitObjectData>().m_SkillNo;
		GetComponent<Bullet>().AddSkillId(skillId, 0, 0);	
	}

	// Update is called once per frame
	void Update () {

		// Counted in scaled time. After the collider is switched off, the timer is set very high
		// so that this branch in effect runs once.
		trigerOffTime -= Time.deltaTime;
		if(trigerOffTime < 0) {
			SphereCollider c = gameObject.GetComponent<SphereCollider>();
			c.enabled = false;
			trigerOffTime = 999999;
		}
	}
}
