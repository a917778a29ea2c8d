/*
 * Plays a touch effect where the left mouse button is pressed, using a pool of three effect
 * objects taken in turn. Init builds the pool paused and parked under the stack parent. Each press
 * moves the next object under the effect view and plays it, and the end callback parks it again.
 */
using UnityEngine;

/**
 * タッチ時のエフェクトの管理
 */
public class TouchEffectManager : MonoBehaviour, ISetupSystemData {

	private enum Etc {
		EffectMax = 3,
	}
	
	
	[SerializeField]
	private GameObject							m_EffectView;
	[SerializeField]
	private GameObject							m_StackParent;
	
	[SerializeField] private GameObject			m_TouchEffectPrefab;
	
	[SerializeField]
	private Script_SpriteStudio_ManagerDraw	m_ManagerDraw;
	[SerializeField]
	private Camera								m_Camera;
	
	private int									m_EffectIndex;
	
	/// <summary>
	/// Slots are reused round-robin, so a fourth press within one effect's lifetime restarts the
	/// first effect.
	/// </summary>
	private GameObject[]						m_EffectArray = new GameObject[(int)Etc.EffectMax];
	
	
//----- メンバー関数 -----//
	
	/**
	 * 初期化
	 */
	public void Init() {
		

		for (int i = 0; i < (int)Etc.EffectMax; ++i) {
			m_EffectArray[i] = GameObject.Instantiate(m_TouchEffectPrefab) as GameObject;
			m_EffectArray[i].GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw = m_ManagerDraw;
			// エフェクトはポーズ状態
			SSEffect effect = m_EffectArray[i].GetComponent<SSEffect>();
			effect.Pause(true);
			// UnscaledTimeモードで再生
			effect.Play(0, SSEffect.UpdateMode.UnscaledTime, 0);
			// 終了しても消さない
			effect.SetAutoDestroyFlag(false);
			
			m_EffectArray[i].transform.SetParent(m_StackParent.transform, false);
			DontDestroyOnLoad(m_EffectArray[i]);
		}
	}
	
	/**
	 * Init完了
	 */
	public bool IsInitEnd() {
		// Init does all its work synchronously, so there is nothing to wait for.
		return true;
	}
	
	/**
	 * 更新
	 */
	public void Update() {

		if (Input.GetKeyDown(KeyCode.Mouse0)) {
			
			// Z軸付加がかかるかも知れない
			Vector3 pos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1);
			
			GameObject ob = m_EffectArray[m_EffectIndex];
			
			++m_EffectIndex;
			if ((int)Etc.EffectMax <= m_EffectIndex) {
				m_EffectIndex = 0;
			}
			
			pos = m_Camera.ScreenToWorldPoint(pos);

			// エフェクトの再生位置をカメラに少し近づけておく
			pos.z += 0.01f;
			ob.transform.localPosition = pos;
			
			// With worldPositionStays false, the position set above is kept as a local position
			// under the effect view.
			ob.transform.SetParent(m_EffectView.transform, false);
			
			
			ob.GetComponent<SSEffect>().Pause(false);
			ob.GetComponent<SSEffect>().Play(0, SSEffect.UpdateMode.UnscaledTime, 0);
			ob.GetComponent<SSEffect>().SetEndCallback(EndCallback);
		}
	}
	
	/**
	 * エフェクト終了
	 */
	public bool EndCallback(GameObject ob) {
		ob.transform.SetParent(m_StackParent.transform, false);
		
		return true;
	}
	
	public bool EndCallback(Script_SpriteStudio_Root InstanceRoot, GameObject ob) {
		return EndCallback(ob);
	}
}
