/*
 * Paged tutorial viewer: Init takes a key, and a coroutine loads a JSON script for that key, then
 * each listed page sprite, from asset bundles or from Resources when local data is on. It then
 * shows the first page, opens with an animation and accepts Next, Back and Close clicks, while
 * ChangeImage keeps button visibility in line with the page index. Close animates out and sets the
 * End state that callers poll with IsEnd.
 */
using Lib; using System.Collections; using System.Collections.Generic; using UnityEngine; using UnityEngine.UI; public class TutorialManager:MonoBehaviour{
/// <summary>
/// m_State moves None, InitWait, Operate, End; Update does no work in any state.
/// </summary>
private State m_State;
[SerializeField]
private string m_KeyName;
[SerializeField]
private List<Sprite> m_PageImageList;
[SerializeField]
private Image m_ImageObject;
[SerializeField]
private GameObject m_BackButton;
[SerializeField]
private GameObject m_NextButton;
[SerializeField]
private Text m_Text;
[SerializeField]
[DisableAttribute]
private int m_PageIndex;
/// <summary>
/// Set from DebugManager.UseLocalData in CoInit; chooses Resources paths over asset bundles.
/// </summary>
private bool m_UseLocalDataFlag;
public void Init(string keyName){m_KeyName=keyName;StartCoroutine(CoInit());}
/// <summary>
/// With local data off the bundle is "tutorial", with it on "tutorial/&lt;key&gt;"; keys in the
/// list below override both with "picture_tutorial/&lt;key&gt;". The script must be a JSON array of
/// objects holding a FileName string. A load error logs and exits, leaving the state at InitWait so
/// IsEnd stays false. One page or fewer hides m_Text.
/// </summary>
private IEnumerator CoInit(){m_State=State.InitWait;m_UseLocalDataFlag=DebugManager.UseLocalData();string assetBundleName=string.Format("tutorial/{0}",m_KeyName);if(!m_UseLocalDataFlag){assetBundleName="tutorial";}if(m_KeyName.Equals("audition_01")||m_KeyName.Equals("change_01")||m_KeyName.Equals("contents_01")||m_KeyName.Equals("dungeon_01")||m_KeyName.Equals("dungeon_02")||m_KeyName.Equals("dungeon_03")||m_KeyName.Equals("dungeon_04")||m_KeyName.Equals("dungeon_05")||m_KeyName.Equals("dungeon_06")||m_KeyName.Equals("dungeon_07")||m_KeyName.Equals("dungeon_08")||m_KeyName.Equals("dungeon_09")||m_KeyName.Equals("dungeon_10")||m_KeyName.Equals("dungeon_11")||m_KeyName.Equals("dungeon_select_01")||m_KeyName.Equals("gacha_01")||m_KeyName.Equals("gshop_01")||m_KeyName.Equals("home_01")||m_KeyName.Equals("home_02")||m_KeyName.Equals("live_01")||m_KeyName.Equals("menu_01")||m_KeyName.Equals("friend_01")||m_KeyName.Equals("vipshop_01")){assetBundleName=string.Format("picture_tutorial/{0}",m_KeyName);}string scriptFileName=string.Format("tutorial_script_{0}",m_KeyName);FileWork work=null;if(!m_UseLocalDataFlag){work=FileManager.Load(assetBundleName,scriptFileName,AssetFileType.Text,AssetFileStrageType.WWW,LoadPriority.Default);}else{string filePath=assetBundleName+"/"+scriptFileName;work=FileManager.Load(filePath,AssetFileType.Text,AssetFileStrageType.Resources,LoadPriority.Default);}while(!work.IsLoadEnd()){yield return null;}if(work.IsLoadError()){Debug.LogError("スクリプトファイルが見つかりません : "+work.FileName);yield break;}IList list=MiniJSON.Json.Deserialize(work.Text) as IList;int num=list.Count;int index=0;while(index<num){IDictionary data=(IDictionary)list[index];string fileName=(string)data["FileName"];FileWork fileWork;if(!m_UseLocalDataFlag){fileWork=FileManager.Load(assetBundleName,fileName,AssetFileType.Sprite,AssetFileStrageType.WWW,LoadPriority.Default);}else{string filePath=assetBundleName+"/"+fileName;fileWork=FileManager.Load(filePath,AssetFileType.Sprite,AssetFileStrageType.Resources,LoadPriority.Default);}while(!fileWork.IsLoadEnd()){if(fileWork.IsLoadError()){Debug.LogError("ファイルが見つかりません : "+fileWork.FileName);yield break;}yield return null;}m_PageImageList.Add(fileWork.Sprite);index++;}if(m_PageImageList.Count<=1){m_Text.gameObject.SetActive(false);}ChangeImage(0);GetComponent<UIAnimeManager>().Open(0.05f,true);yield return StartCoroutine(WaitForSecondsUnscaleTime.Wait(0.05f));m_State=State.Operate;}
/// <summary>
/// The scale is zeroed after the close animation's wait, hiding the panel without destroying it.
/// </summary>
private IEnumerator CoEndAction(){GetComponent<UIAnimeManager>().Close(0.05f,false,true);yield return StartCoroutine(WaitForSecondsUnscaleTime.Wait(0.05f));transform.localScale=new Vector3(0f,0f,0f);m_State=State.End;}
public bool IsEnd(){return m_State == State.End;}private void Update(){switch(m_State){
case State.None:break;
case State.InitWait:break;
case State.Operate:break;
case State.End:break;
}}private void ChangeImage(int index){m_PageIndex=index;m_ImageObject.sprite=m_PageImageList[index];if(m_PageIndex<=0){m_BackButton.SetActive(false);}if(m_PageIndex<m_PageImageList.Count-1){m_NextButton.SetActive(true);}if(m_PageIndex==m_PageImageList.Count-1){m_NextButton.SetActive(false);}if(0<m_PageIndex){m_BackButton.SetActive(true);}if(m_Text.gameObject.activeInHierarchy){m_Text.text=string.Empty;}}
/// <summary>
/// No bounds check here; the ends are guarded by ChangeImage hiding Back at index 0 and Next at the
/// last index, e.g. with three pages both show at index 1 and Next hides at 2.
/// </summary>
public void OnClick_Next(){m_PageIndex++;ChangeImage(m_PageIndex);AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName,SoundDataName.System_SE_144,-1,1f,false);}
public void OnClick_Back(){m_PageIndex--;ChangeImage(m_PageIndex);AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName,SoundDataName.System_SE_144,-1,1f,false);}
public void OnClick_Close(){AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName,SoundDataName.System_SE_144,-1,1f,false);StartCoroutine(CoEndAction());}
private enum State{
None,
InitWait,
Operate,
End}}
