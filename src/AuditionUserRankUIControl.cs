/*
 * Fills one row of an audition ranking list from an AuditionRankData record. Rank, idol rank,
 * name, the optional friend ID and score become text. Three costume icons load in parallel
 * coroutines, and the preview button calls back into the ranking scene with the same record.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AuditionUserRankUIControl : MonoBehaviour
{
	[SerializeField]
	Text		m_Rank;
	[SerializeField]
	Text		m_IdolRank;
	[SerializeField]
	Text		m_UserName;
	[SerializeField]
	Text		m_SocialId;
	[SerializeField]
	Text		m_Score;		// 得点
	[SerializeField]
	Image		m_AccessoryIcon;
	[SerializeField]
	Image		m_UpperbodyIcon;
	[SerializeField]
	Image		m_UnderbodyIcon;
	[SerializeField]
	Button 		m_PreviewButton;

	public Text Rank { get { return m_Rank; } }
	public Text IdolRank { get { return m_IdolRank; } }
	public Text UserName { get { return m_UserName; } }
	public Text Score { get { return m_Score; } }

	public void SetUserData( AuditionRankData data, AuditionRankingUIControl scene )
	{
		// Rank is zero-padded to five digits before the suffix, so rank 42 shows as 00042; idol
		// rank 7 pads to 007.
		m_Rank.text = data.m_Rank.ToString("D5") + "位";
		m_IdolRank.text = data.m_IdolRank.ToString("D3");
		m_UserName.text = data.m_NickName;
		// The friend ID is split into three groups of three characters, so it needs at least nine
		// characters. This field is the only one checked for null.
		if (m_SocialId != null) m_SocialId.text = "フレンドID: " + data.m_SocialID.Substring(0, 3) + "-" + data.m_SocialID.Substring(3, 3) + "-" + data.m_SocialID.Substring(6, 3);
		m_Score.text = data.m_Score.ToString();

		StartCoroutine(CoLoadCostumeIconData(m_AccessoryIcon, data.m_Accessory.m_CostumeID, data.m_Accessory.m_FileName));
		StartCoroutine(CoLoadCostumeIconData(m_UpperbodyIcon, data.m_Upperbody.m_CostumeID, data.m_Upperbody.m_FileName));
		StartCoroutine(CoLoadCostumeIconData(m_UnderbodyIcon, data.m_Underbody.m_CostumeID, data.m_Underbody.m_FileName));

		m_PreviewButton.onClick.AddListener(() => { scene.OnClick_PreviewModel(data); });
	}

	private IEnumerator CoLoadCostumeIconData(Image image, int itemId, string filename)
	{
		Lib.FileWork work = null;
		work = Utility.GetLoadCostumeIconInfo(itemId, filename);
		// Polls the load once per frame and assigns the sprite only after loading has ended.
		while(work.IsLoadEnd() == false)
		{
			yield return null;
		}
		image.sprite = work.Sprite;
	}

}
