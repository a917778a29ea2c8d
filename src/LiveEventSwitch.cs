/*
 * Keeps this object active only when its serialized m_VR_Active flag equals
 * DebugManager.GetLiveVRMode(), checked once at Start.
 */
using UnityEngine;

public class LiveEventSwitch : MonoBehaviour
{
    [SerializeField]
    public bool m_VR_Active = true;

	// Use this for initialization
	void Start ()
    {
	    if(m_VR_Active==DebugManager.GetLiveVRMode())
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
	}
	
}
