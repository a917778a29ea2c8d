/*
 * Confirmation dialog for leaving an audition: Init stores the scene and wires both buttons once;
 * confirm calls the scene's AuditionExit before destroying itself, and cancel only destroys.
 */
using UnityEngine; using UnityEngine.UI; public class AuditionExitConfirmUIControl:MonoBehaviour{
[SerializeField]
[Header("ボタン")]
private Button m_ConfirmButton;
[SerializeField]
private Button m_CancelButton;
[Header("その他")]
[SerializeField]
private HomeScene_Audition m_SceneData;
/// <summary>
/// Confirm reads m_SceneData, so Init must have run with a scene first.
/// </summary>
public void Init(HomeScene_Audition scene){if(m_SceneData != null){return ;}m_SceneData=scene;m_ConfirmButton.onClick.AddListener(OnClick_Confirm);m_CancelButton.onClick.AddListener(OnClick_Cancel);}public void OnClick_Confirm(){m_SceneData.AuditionExit();Destroy(gameObject);}public void OnClick_Cancel(){Destroy(gameObject);}}
