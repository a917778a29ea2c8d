/*
 * Trigger volume that calls DeathPlayer(true) on the scene's DungeonSceneManger whenever a
 * collider tagged Player enters it.
 */
using UnityEngine;

/// <summary>
/// 死亡判定を取るための今
/// </summary>
public class DeadArea : MonoBehaviour{

    private DungeonSceneManger m_SceneManager;

    public DeadArea()
    {

    }

    private void Start()
    {
        m_SceneManager = GameObject.FindObjectOfType<DungeonSceneManger>();
    }

    private void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.CompareTag("Player"))
        {
            m_SceneManager.DeathPlayer(true);
        }
    }

}
