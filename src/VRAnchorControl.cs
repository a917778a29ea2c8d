/*
 * Holds flags and objects shared with VRCameraControl and turns the light toward the player each
 * frame. VRCameraControl reads NoFollowing to skip moving the anchor and writes MoveFlag while it
 * follows.
 */
using UnityEngine;

public class VRAnchorControl : MonoBehaviour {
    private bool m_MoveFlag;
    private bool m_NoFollowing;

    private GameObject m_Player;
    private GameObject m_Light;

    public bool MoveFlag {
        get {
            return m_MoveFlag;
        }
        set {
            m_MoveFlag = value;
        }
    }

    public bool NoFollowing {
        get {
            return m_NoFollowing;
        }
        set {
            m_NoFollowing = value;
        }
    }

    public GameObject Player {
        get {
            return m_Player;
        }
        set {
            m_Player = value;
        }
    }

    public GameObject Light {
        get {
            return m_Light;
        }
        set {
            m_Light = value;
        }
    }

    // Use this for initialization
    void Start () {
        m_MoveFlag = false;
    }
	
	// Update is called once per frame
	void Update () {
        // Only Player is checked, so Light must be assigned whenever Player is.
        if (m_Player != null) {
            m_Light.transform.LookAt(m_Player.transform);
        }
	}
}
