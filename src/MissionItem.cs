/*
 * Fills one mission row: progress text with a width-scaled gauge, a small reward icon, and a
 * category frame sprite loaded from a prefab. SetNum picks between the normal look and the cleared
 * look. SetCategoryImage has to run as a coroutine because it waits for the file load to end
 * before it assigns the sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MissionItem : MonoBehaviour
{
    [SerializeField]
    private Text m_Num = null;
    public Text Num
    {
        get { return m_Num; }
    }
    [SerializeField]
    private Text m_MissionName = null;
    public Text Name
    {
        get { return m_MissionName; }
    }
    [SerializeField]
    private Text m_RewardName = null;
    public Text RewardName
    {
        get { return m_RewardName; }
    }
    [SerializeField]
    private GameObject m_RewardIcomSmall = null;

    [SerializeField]
    private Text m_MissionCategory = null;
    public Text Category
    {
        get { return m_MissionCategory; }
    }
    [SerializeField]
    private GameObject m_GaugeNomal = null;
    [SerializeField]
    private GameObject m_GaugeAchivement = null;
	[SerializeField]
	private Image m_RewardIcon = null;
	public Image RewardIcon{
		get{ return m_RewardIcon ;}
	}
	[SerializeField]
	private Image m_MissionBaseFrame = null;
	[SerializeField]
	private GameObject m_AchivementIcon = null;
	[SerializeField]
	private string m_AchivementText = "クリア！" ;

	// ミッションの進捗数をセット
    public void SetNum(int now, int num)
    {
        Num.text = now + "/" + num;

        RectTransform rt = m_GaugeNomal.GetComponent<RectTransform>();

        // The ratio scales the gauge's current width; e.g. now 3 and num 4 show "3/4" and multiply
        // the width by 0.75.
        float percent = (float)now / (float)num;

        // At or past the target (e.g. now 5 and num 4 give 1.25), the ratio is capped at 1. The
        // achievement gauge and icon are shown, the normal gauge is hidden, and the count text
        // becomes m_AchivementText. The normal gauge's width is still set afterwards.
        if (percent >= 1.0f)
        {
            percent = 1.0f;
            m_GaugeNomal.SetActive(false);
            m_GaugeAchivement.SetActive(true);
			m_AchivementIcon.SetActive (true);
			Num.text = m_AchivementText ;
        }
        if (percent < 0.0f)
        {
            percent = 0.0f;
        }
        //幅指定で伸ばす
        rt.sizeDelta = new Vector2(rt.sizeDelta.x * percent, rt.sizeDelta.y);
    }
	// 報酬の表示用
    public void SetRewardIconSmall(Sprite sprite, bool active = true)
    {
        // A null sprite keeps the icon's current sprite, while visibility still follows active.
        if (sprite != null)
        {
            m_RewardIcomSmall.GetComponent<Image>().sprite = sprite;
        }

        if (active)
        {
            m_RewardIcomSmall.SetActive(true);
        }
        else
        {
            m_RewardIcomSmall.SetActive(false);
        }
    }

	public IEnumerator SetCategoryImage(GameId.MissionCategory category){
		bool useLocalDataFlag = DebugManager.UseLocalData ();
		Lib.FileWork work = null;

		string assetBundleName = "ui/mission";
		// For a category value X, the prefab name is MissionBaseFrame_X, read from ui/mission.
		string loadFileName = string.Format ("MissionBaseFrame_{0}",category.ToString());

		// Without local data, the prefab comes from the asset bundle over WWW; with it, from
		// Resources under the joined path.
		if (!useLocalDataFlag)
		{
			// FileWorkオブジェクトの生成
			work = Lib.FileManager.Load(assetBundleName, loadFileName, Lib.AssetFileType.Prefab, Lib.AssetFileStrageType.WWW, Lib.LoadPriority.Default);
		}
		else
		{
			string filePath = assetBundleName + "/" + loadFileName;
			work = Lib.FileManager.Load (filePath, Lib.AssetFileType.Prefab, Lib.AssetFileStrageType.Resources, Lib.LoadPriority.Default);
		}
		// Polls once per frame until the load ends, then copies the Image sprite of the loaded
		// prefab onto the base frame.
		while (!work.IsLoadEnd ())
		{
			yield return null;
		}
		m_MissionBaseFrame.sprite = work.Prefab.GetComponent<Image> ().sprite;

	}
}
