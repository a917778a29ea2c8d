/*
 * Starts 10 units above its parent and registers skill 20420 on its Bullet, then drifts down and
 * to the right with jitter while a looping effect follows it. Destroying it also destroys the
 * effect.
 */
using UnityEngine;

public class SkillObject_Rumba_Fall : MonoBehaviour {

	private Vector3 oldPos;
	private GameObject m_EffectObject;

	void Start () {
		transform.position = new Vector3(transform.parent.position.x,
			transform.parent.position.y + 10,
			transform.parent.position.z);

		oldPos = transform.position;

		Bullet bullet = GetComponent<Bullet>();
		bullet.AddSkillId(20420, 0, 0);

		// A play count of -1 loops the effect, so auto-destroy is off and OnDestroy removes it
		// instead.
		m_EffectObject = DungeonEffectManager.GetInstance().PlayGui2DEffect(
			GameId.EffectId.Dungeon_SkillEffect_03,
			transform.position, SSEffect.UpdateMode.Normal, -1);

		GameObject canvasParent = GameObject.Find("Canvas-ObjectEffect_Ball");
		UITraceObject trace = m_EffectObject.AddComponent<UITraceObject>();
		
		trace.Init(DungeonSceneManger.GetInstance().MainCamera, gameObject, canvasParent.GetComponent<Canvas>().worldCamera);

		m_EffectObject.transform.eulerAngles = new Vector3(0, 0, 45);
		m_EffectObject.transform.localScale = new Vector3(0.013f, 0.013f, 0.013f);
		SSEffect effect = m_EffectObject.GetComponent<SSEffect>();
		effect.SetAutoDestroyFlag(false);
	}

	// Update is called once per frame
	void Update () {
		if(Time.timeScale == 0) {
			return;
		}
		if(DungeonSceneManger.GetInstance().GameEndFlag){
			return;
		}
		// Moves per frame, not per second. After 10 frames the base point is 1 unit right and 1
		// unit down, and the shown position adds up to 0.1 of random offset on x and y.
		float xx = oldPos.x + 0.1f;
		float yy = oldPos.y - 0.1f;
		float zz = oldPos.z;
		oldPos = new Vector3(xx, yy, zz);
		xx += Random.Range(-0.1f, 0.1f);
		yy += Random.Range(-0.1f, 0.1f);
		zz += Random.Range(-0.1f, 0.1f);
		transform.position = new Vector3(xx, yy, transform.position.z);
	}

	/**
	 * 破棄
	 */
	void OnDestroy() {
		if(m_EffectObject != null) {
			Destroy(m_EffectObject);
		}
	}
}
