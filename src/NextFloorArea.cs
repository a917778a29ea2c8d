/*
 * A trigger zone that, when a Player-tagged object enters, calls the scene manager cached in Start
 * with DeathPlayer(true).
 */
using UnityEngine;

public class NextFloorArea : MonoBehaviour {

    private DungeonSceneManger m_SceneManager;

	// Use this for initialization
	void Start()
    {
        m_SceneManager = DungeonSceneManger.GetInstance();
        
	}

    //接触判定
    void OnTriggerEnter(Collider col)
    {
         if (col.gameObject.CompareTag("Player"))
        {
            // 次の階層にスキップ
            m_SceneManager.DeathPlayer(true);
        }
    }
}
