/*
 * Writes one ranking entry's rank, idol rank, name, friend ID and experience into a row's Text
 * fields, zero-padding the numbers.
 */
using UnityEngine;
using UnityEngine.UI;

public class IdolUserRankUIControl : MonoBehaviour 
{
	[SerializeField]
	private Text m_Rank;
	[SerializeField]
	private Text m_IdolRank;
	[SerializeField]
	private Text m_UserName;
	[SerializeField]
	private Text m_SocialId;
	[SerializeField]
	private Text m_Exp;

	public Text Rank { get { return m_Rank;}}
	public Text IdolRank { get { return m_IdolRank;}}
	public Text UserName { get { return m_UserName;}}
	public Text Exp { get { return m_Exp;}}

	/// <summary>
	/// Only the rank and friend-ID fields may be left unassigned; the idol-rank, name and
	/// experience fields must be set.
	/// </summary>
	public void SetUserData(int rank, int idolRank, string userName, string socialId, int exp)
	{
		if(m_Rank != null)
		{
			// "D5" pads to at least five digits, so 42 shows as "00042"; longer numbers are not
			// cut.
			m_Rank.text = rank.ToString("D5");
		}
		m_IdolRank.text = idolRank.ToString("D3");
		m_UserName.text = userName;
		
		if (m_SocialId != null)
		{
			// The ID needs at least nine characters: "123456789" becomes "123-456-789", and a
			// shorter or null ID throws before experience is written.
			m_SocialId.text = "フレンドID: " + socialId.Substring(0,3) + "-" + socialId.Substring(3,3) + "-" + socialId.Substring(6,3);
		}
		m_Exp.text = exp.ToString("D5");
	}
}
