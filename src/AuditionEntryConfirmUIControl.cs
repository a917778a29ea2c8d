/*
 * Confirmation dialog for entering an audition: callers fill the exposed title and cost texts,
 * Init wires both buttons, and either button just destroys the dialog.
 */
using UnityEngine; using UnityEngine.UI; public class AuditionEntryConfirmUIControl:MonoBehaviour{
[Header("選択するUIの情報")]
[SerializeField]
private Text m_AuditionTitle;
[SerializeField]
private Text m_AuditionCost;
[Header("ボタン")]
[SerializeField]
private Button m_ConfirmButton;
[SerializeField]
private Button m_CancelButton;
[Header("その他")]
[SerializeField]
private HomeScene_Audition m_SceneData;
/// <summary>
/// Init returns early once a scene is held, so listeners are added at most once per instance.
/// </summary>
public Text AuditionTitle{get{return m_AuditionTitle;}}public Text AuditionCost{get{return m_AuditionCost;}}public void Init(HomeScene_Audition scene){if(m_SceneData != null){return ;}m_SceneData=scene;m_ConfirmButton.onClick.AddListener(OnClick_Confirm);m_CancelButton.onClick.AddListener(OnClick_Cancel);}public void OnClick_Confirm(){Destroy(gameObject);}public void OnClick_Cancel(){Destroy(gameObject);}}
