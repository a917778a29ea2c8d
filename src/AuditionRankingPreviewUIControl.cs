/*
 * Shows one audition ranking entry: Init's coroutine fills the name and friend ID, loads the model
 * from three costume parts, then binds the entry's voice file; closing releases the sound only if
 * this panel bound it.
 */
using Lib; using System.Collections; using System.Collections.Generic; using UnityEngine; using UnityEngine.UI; public class AuditionRankingPreviewUIControl:MonoBehaviour{
[SerializeField]
private PlayerModelManager m_Model;
[SerializeField]
private Text m_ManagerName;
[SerializeField]
private Text m_SocialId;
[SerializeField]
private Button m_CloseButton;
[SerializeField]
private Button m_PlayVoiceButton;
[SerializeField]
private VoiceData m_VoiceData;
[SerializeField]
private bool m_BindThisProcess;
public void Init(AuditionRankData data){StartCoroutine(CoInit(data));}
/// <summary>
/// The friend ID is split into three groups of three, e.g. "123456789" becomes "フレンドID:
/// 123-456-789", so it needs at least nine characters. Parts are keyed by costume ID, and Add
/// throws if two parts share one.
/// </summary>
private IEnumerator CoInit(AuditionRankData data){Dictionary<int,string> modelData=new Dictionary<int,string>();m_ManagerName.text=data.m_NickName;if(m_SocialId != null){m_SocialId.text="フレンドID: "+data.m_SocialID.Substring(0, 3)+"-"+data.m_SocialID.Substring(3, 3)+"-"+data.m_SocialID.Substring(6, 3);}modelData.Add(data.m_Upperbody.m_CostumeID,data.m_Upperbody.m_FileName);modelData.Add(data.m_Underbody.m_CostumeID,data.m_Underbody.m_FileName);modelData.Add(data.m_Accessory.m_CostumeID,data.m_Accessory.m_FileName);m_Model.Init(modelData);while(m_Model.Loading){yield return null;}MonoAnimControlManager.GetInstance().Entry(m_Model.gameObject,m_Model,false);m_CloseButton.onClick.AddListener(OnClick_Close);m_VoiceData=data.m_VoiceData;yield return StartCoroutine(CoBindVoiceItem());yield return null;}private void OnDestroy(){StopAllCoroutines();}
public void OnClick_PlayVoice(){MonoAnimControlManager.GetInstance().OnClick_Unit_AuditionRanking(m_VoiceData);}
/// <summary>
/// Binds the cpk only when not already bound and records that in m_BindThisProcess; the play button
/// gets its listener only after binding.
/// </summary>
private IEnumerator CoBindVoiceItem(){string cpkPath=SoundDataName.SoundInstallPath+m_VoiceData.m_CpkName+".cpk";if(!AudioManager.CheckBindFile(cpkPath)){AudioManager.BindFile(cpkPath);while(AudioManager.IsBinding()){yield return null;}AudioManager.AddCueSheet(m_VoiceData.m_SheetName);m_BindThisProcess=true;}m_PlayVoiceButton.onClick.AddListener(OnClick_PlayVoice);}
public void OnClick_Close(){if(m_BindThisProcess){AudioManager.RemoveCueSheet(m_VoiceData.m_SheetName);string filePath=SoundDataName.SoundInstallPath+m_VoiceData.m_CpkName+".cpk";AudioManager.UnBindFile(filePath);}AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName,SoundDataName.System_SE_144,-1,1f,false);Destroy(gameObject);}}
