/*
 * Rotates this object by the device gyroscope relative to a calibrated start attitude, and each
 * frame switches between split left/right cameras and one full camera according to a debug
 * setting. Calibration waits until the attitude stays in one of two ranges for a set time. After
 * that, each frame sets the local rotation to the reading relative to the start. When the view
 * stays turned past a limit, the anchor object is tweened to face that way and its player is
 * raised; when it returns, both are tweened back once.
 */
using UnityEngine;

public class VRCameraControl : MonoBehaviour {
    [SerializeField]
    private GameObject m_CameraLeft;
    [SerializeField]
    private GameObject m_CameraRight;
    [SerializeField]
    private GameObject m_CameraFull;

    private float m_InitCnt = -1.0f;

    public bool GyroInit {
        get {
            return isInit;
        }
    }

    public float GyroInitCnt {
        get {
            return m_InitCnt;
        }
    }

    private bool        isInit;
    private Quaternion  start_gyro; // ジャイロセンサー移動初期値
    private Quaternion  gyro;
    private Quaternion  newQuaternin;
    private Quaternion m_TargetQuaternin;
    private int ViewCount       = 30;
    private int ViewCountMove   = 60;
    private int m_StopCount;
    private int m_MoveCount;
    private bool m_Compliance;
    private bool m_Once;
    private float RotationYLimit    = 0.1f;
    private float RotationXLimit    = 0.2f;
    private float per               = 1.0f;
    private GameObject m_Rotateobj;
    private GameObject obj;
    private Vector3 m_DefaultPos;
    private bool m_OnceFlag;
    private float m_TargetAngle;
    private float gyro_count;
    
	// Use this for initialization
	void Start () {
        m_Rotateobj = new GameObject();
        // The anchor is looked up by name and its position is read immediately, so it must exist
        // when Start runs. The default position negates its local y and z.
        obj = GameObject.Find("AnchorObject(Clone)");
        m_DefaultPos = new Vector3(0.0f, -obj.transform.localPosition.y,-obj.transform.localPosition.z );
    }
	
	// Update is called once per frame
	void Update () {
        if (!DebugManager.GetLiveVRModeFullScreen())
        {
            m_CameraFull.SetActive(false);
            m_CameraLeft.SetActive(true);
            m_CameraRight.SetActive(true);
        }
        else
        {
            m_CameraLeft.SetActive(false);
            m_CameraRight.SetActive(false);
            m_CameraFull.SetActive(true);
        }
        Input.gyro.enabled = true;
        if (Input.gyro.enabled) {

            if (!isInit) {

                start_gyro = Input.gyro.attitude;

                // ジャイロを取得していない時
                if (start_gyro.x == 0.0f && start_gyro.y == 0.0f && start_gyro.z == 0.0f && start_gyro.w == 0.0f) {
                    return;
                }

                if (start_gyro.z >= 0.4f && start_gyro.y >= 0.4f) {//端末が地面と水平な場合
                    // Adds the fixed time step once per rendered frame. Because the count starts
                    // at -1, the first calibration needs one extra unit of accumulated time: with
                    // a step of 0.02 that is 50 more frames.
                    m_InitCnt += Time.fixedDeltaTime;
                }else if (start_gyro.z <= 0.4f && start_gyro.x <= -0.4f) {//xズレ対応
                    m_InitCnt += Time.fixedDeltaTime;
                } else {
                    m_InitCnt = 0.0f;
                    return;
                }

                if (m_InitCnt >= GameId.Defines.m_VRLiveGyroWiatTime) {
                    // 回転方向を逆に
                    // ジャイロ初期値
                    start_gyro = Quaternion.Euler(0.0f, 0.0f, 0.0f) * new Quaternion(-start_gyro.x, -start_gyro.y, start_gyro.z, start_gyro.w);
                    isInit = true;
                }
                return;
            }

            // ジャイロセンサーの現在値　座標変換
            gyro = Input.gyro.attitude;
            gyro = Quaternion.Euler(0.0f, 0.0f, 0.0f) * new Quaternion(-gyro.x, -gyro.y, gyro.z, gyro.w);
            
            // 現在値 と初期値を比較して、新しい回転値を作る
            newQuaternin = Quaternion.Inverse(start_gyro) * gyro;
            float newx = newQuaternin.x;
            float newy = newQuaternin.y;
            float newz = newQuaternin.z;
            float neww = newQuaternin.w;

            this.transform.localRotation = new Quaternion(newx, newy, newz, neww);

            if (obj != null) {
                if (obj.GetComponent<VRAnchorControl>().NoFollowing) {
                    return;
                }
            }

            // Tests the quaternion's y component, not an angle: ±0.2 is about 23 degrees of pure
            // yaw, since sin(11.5°) ≈ 0.2.
            if (newy <= RotationXLimit && newy >= -RotationXLimit) {
                m_Compliance = false;
                m_MoveCount = 0;
            } else {
                m_MoveCount++;
                m_Once = false;
            }

            // Following starts after 120 consecutive frames outside the limit.
            if (m_MoveCount >= 120) {
                m_Compliance = true;
            }

            // Raise amount is |newy| × 0.7, so newy = -0.3 gives 0.21.
            float newAnchorY = newy * 0.7f;
            if (newAnchorY < 0.0f) {
                newAnchorY = -newy * 0.7f;
            }
            if (obj != null) {


                if (m_Compliance == true) {
                    float changeAngle = m_TargetAngle - this.transform.eulerAngles.y;
                    // The anchor is re-aimed only when the yaw differs from the last target by 10
                    // degrees or more. This prevents restarting the tweens every frame.
                    if (changeAngle <= -10.0f || changeAngle >= 10.0f) {
                        m_TargetAngle = this.transform.eulerAngles.y;
                        iTween.RotateTo(obj, iTween.Hash("x", 0, "y", this.transform.eulerAngles.y - 180.0f, "z", 0, "time", 2.0f, "islocal", true));
                        iTween.MoveTo(obj.GetComponent<VRAnchorControl>().Player, iTween.Hash("position", new Vector3(0.0f, m_DefaultPos.y + newAnchorY, m_DefaultPos.z), "time", 1.0f, "easeType", iTween.EaseType.easeInQuad, "islocal", true));
                    }
                    obj.GetComponent<VRAnchorControl>().MoveFlag = true;
                } else {
                    // m_Once allows only one return tween per return into range; it is cleared
                    // whenever the view leaves the range.
                    if (m_Once == false) {
                        per = 1.0f;
                        iTween.RotateTo(obj, iTween.Hash("x", 0, "y", 0, "z", 0, "islocal", true));
                        iTween.MoveTo(obj.GetComponent<VRAnchorControl>().Player, iTween.Hash("position", new Vector3(0.0f, m_DefaultPos.y, m_DefaultPos.z), "time", 1.0f, "easeType", iTween.EaseType.easeInQuad, "islocal", true));
                        m_Once = true;
                        obj.GetComponent<VRAnchorControl>().MoveFlag = false;
                    }
                }
            }

        }
    }
    void FixedUpdate()
    {
    }
}
