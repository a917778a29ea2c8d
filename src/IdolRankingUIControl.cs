/*
 * Fetches an idol ranking from the API server once, fills three podium slots, and rebuilds a
 * scrollable list of rows for the selected tab (top, near or friend). Init wires the close and tab
 * buttons and starts CoLoadRankingData. That coroutine fills the cached lists and then calls
 * OnLoadRankingData with Near, which sets the tab highlight flags and starts CoCreateRankingData
 * to rebuild the rows. The three lists are shared state: only the load coroutine adds to them, and
 * each rebuild reads them. In offline mode no request is sent, and placeholder podium data and
 * blank rows are shown instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using MsgPack;
using Lib;

public class IdolRankingUIControl : MonoBehaviour 
{
	[SerializeField]
	private IdolUserRankUIControl m_FirstInfo;
	[SerializeField]
	private IdolUserRankUIControl m_SecondInfo;
	[SerializeField]
	private IdolUserRankUIControl m_ThirdInfo;
	
	[SerializeField]
	private GameObject m_RankListParent;
	
	[SerializeField]
	private GameObject m_UserRankPrefab;
	[SerializeField]
	private GameObject m_PlayerRankPrefab;
	
	[SerializeField]
	private Button m_CloseButton;
	
	[SerializeField]
	private Button m_TopButton;
	[SerializeField]
	private Button m_FriendButton;
	[SerializeField]
	private Button m_NearButton;
	
	[SerializeField]
	private ImageSwap m_TopButtonFlag;
	[SerializeField]
	private ImageSwap m_FriendButtonFlag;
	[SerializeField]
	private ImageSwap m_NearButtonFlag;
	
	[SerializeField]
	private List<IdolRankData> m_TopList = new List<IdolRankData>();
	[SerializeField]
	private List<IdolRankData> m_FriendList = new List<IdolRankData>();
	[SerializeField]
	private List<IdolRankData> m_NearList = new List<IdolRankData>();
	
	/// <summary>
	/// These values travel as ints through OnLoadRankingData and are stored as ints when
	/// serialized, so reordering them changes which tab a saved value selects; Top3 has no branch
	/// in either switch.
	/// </summary>
	public enum RequestType
	{
		Top3,
		Top,
		Near,
		Friend
	}
	
	/// <summary>
	/// Defaults to Near, the same tab the load coroutine selects first, so the tab-change sound in
	/// OnLoadRankingData does not play on the initial load unless the inspector value differs.
	/// </summary>
	[SerializeField]
	private RequestType m_Request = RequestType.Near;
	
	/// <summary>
	/// Added back after the player-row ratio is subtracted in CoCreateRankingData. For example,
	/// with the player at index 5 of 11 rows, 1 - 4/11 + 0.0014 gives about 0.638.
	/// </summary>
	[SerializeField]
	private float m_Offset = 0.0014f;
	
	/// <summary>
	/// Must run before any list is filled, because CoLoadRankingData relies on m_TopList starting
	/// empty so that list index i matches the response index i.
	/// </summary>
	public void Init()
	{
		m_CloseButton.onClick.AddListener(Exit);
		
		m_TopList.Clear();
		m_NearList.Clear();
		
		m_TopButton.onClick.AddListener(()=>
		{
			OnLoadRankingData((int)RequestType.Top);
		});
		
		m_NearButton.onClick.AddListener(()=>
		{
			OnLoadRankingData((int)RequestType.Near);
		});
		
		m_FriendButton.onClick.AddListener(()=>
		{
			OnLoadRankingData((int)RequestType.Friend);
		});
		
		StartCoroutine( CoLoadRankingData() );
	}
	
	public void OnLoadRankingData(int requestType)
	{
		// The selection sound plays only when the requested tab differs from the current one, so
		// clicking the active tab again rebuilds the rows silently.
		if( (int)m_Request != requestType )
		{
			AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144, -1, 1.0f);
		}
		
		m_Request = (RequestType)requestType;
		
		// Exactly one of the three flags is set true for each handled tab; Top3 matches no case
		// and leaves the flags unchanged.
		switch(m_Request)
		{
			case RequestType.Top:
				m_NearButtonFlag.SetSwapCondition(false);
				m_TopButtonFlag.SetSwapCondition(true);
				m_FriendButtonFlag.SetSwapCondition(false);
				break;
			case RequestType.Near:
				m_NearButtonFlag.SetSwapCondition(true);
				m_TopButtonFlag.SetSwapCondition(false);
				m_FriendButtonFlag.SetSwapCondition(false);
				break;
			case RequestType.Friend:
				m_NearButtonFlag.SetSwapCondition(false);
				m_TopButtonFlag.SetSwapCondition(false);
				m_FriendButtonFlag.SetSwapCondition(true);
				break;
		}
		
		// Each call starts a fresh rebuild coroutine with StartCoroutine.
		StartCoroutine( CoCreateRankingData() );
	}
	
	public IEnumerator CoCreateRankingData()
	{
		m_RankListParent.transform.DestroyChildren();
		
		// In a Unity ScrollRect, 1 is the top of the content, so the Top tab, or a list with no
		// player row, scrolls to the top.
		float scrollPos = 1.0f;
		
		if(DebugManager.OfflineMode() == false)
		{
			switch(m_Request)
			{
				case RequestType.Top:
					for(int i = 0; i < m_TopList.Count; ++i)
					{
						IdolUserRankUIControl userRank;
						
						// Entries flagged as the player use the separate player prefab so that row
						// looks different from the others.
						if (m_TopList[i].m_Player)
						{
							userRank = Instantiate(m_PlayerRankPrefab).GetComponent<IdolUserRankUIControl>();
						}
						else
						{
							userRank = Instantiate(m_UserRankPrefab).GetComponent<IdolUserRankUIControl>();
						}

						userRank.SetUserData(
							m_TopList[i].m_Rank,
							m_TopList[i].m_IdolRank,
							m_TopList[i].m_UserName,
							m_TopList[i].m_SocialID,
							m_TopList[i].m_ExpPoint
						);
						// worldPositionStays is false, so the row keeps the prefab's local layout
						// values under the list parent instead of being moved to keep its world
						// position.
						userRank.gameObject.transform.SetParent(m_RankListParent.transform, false);
					}
					
					break;
				case RequestType.Near:
					for(int i = 0; i < m_NearList.Count; ++i)
					{
						IdolUserRankUIControl userRank;
						
						if (m_NearList[i].m_Player)
						{
							userRank = Instantiate(m_PlayerRankPrefab).GetComponent<IdolUserRankUIControl>();
							
							// The coroutine waits one frame after creating the player row, so that
							// row and every row after it are filled and parented in the next
							// frame.
							yield return null;
							
							// The scroll target moves down in proportion to the player's index.
							// For example, at i = 3 of 20 rows: 1 - 2/20 + 0.0014 = 0.9014. At i =
							// 0 the ratio is negative, so the value ends above 1.
							scrollPos -= ((float)(i - 1) / (float)(m_NearList.Count)) - m_Offset;
						}
						else
						{
							userRank = Instantiate(m_UserRankPrefab).GetComponent<IdolUserRankUIControl>();
						}

						userRank.SetUserData(
							m_NearList[i].m_Rank,
							m_NearList[i].m_IdolRank,
							m_NearList[i].m_UserName,
							m_NearList[i].m_SocialID,
							m_NearList[i].m_ExpPoint
						);
						userRank.gameObject.transform.SetParent(m_RankListParent.transform, false);
					}
					
					break;
				case RequestType.Friend:
					for(int i = 0; i < m_FriendList.Count; ++i)
					{
						IdolUserRankUIControl userRank;
						
						if (m_FriendList[i].m_Player)
						{
							userRank = Instantiate(m_PlayerRankPrefab).GetComponent<IdolUserRankUIControl>();
							
							yield return null;
							
							scrollPos -= ((float)(i - 1) / (float)(m_FriendList.Count)) - m_Offset;
						}
						else
						{
							userRank = Instantiate(m_UserRankPrefab).GetComponent<IdolUserRankUIControl>();
						}

						userRank.SetUserData(
							m_FriendList[i].m_Rank,
							m_FriendList[i].m_IdolRank,
							m_FriendList[i].m_UserName,
							m_FriendList[i].m_SocialID,
							m_FriendList[i].m_ExpPoint
						);
						userRank.gameObject.transform.SetParent(m_RankListParent.transform, false);
					}
					
					break;
			}
		}
		else
		{
			// Offline mode shows fixed placeholder podium entries and ignores the cached lists and
			// the selected tab.
			m_FirstInfo.SetUserData(1, 99, "aaaa", "qwer1234", 9999);
			m_SecondInfo.SetUserData(2, 50, "bbbb", "asdf1234", 5000);
			m_ThirdInfo.SetUserData(3, 10, "cccc", "zxcv1234", 1000);
			
			m_RankListParent.transform.DestroyChildren();
			GameObject uesrData = Instantiate( m_PlayerRankPrefab );
			uesrData.transform.SetParent(m_RankListParent.transform, false);
			
			// Offline filler rows are instantiated without SetUserData, so they show whatever text
			// the prefab holds.
			for( int j = 0; j < 100; ++j)
			{
				IdolUserRankUIControl userRank = Instantiate( m_UserRankPrefab ).GetComponent<IdolUserRankUIControl>();
				userRank.transform.SetParent(m_RankListParent.transform, false);
			}
		}
		
		// Waits one frame so the position is applied after the rows added above, rather than in
		// the same frame they were created.
		yield return null;
		
		// Requires a ScrollRect on the parent of m_RankListParent; if there is none, GetComponent
		// returns null and this line throws.
		m_RankListParent.transform.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = scrollPos;
	}
	
	/// <summary>
	/// Every error path ends with yield break before the final OnLoadRankingData call, so a failed
	/// load leaves the list unbuilt and the tabs unhighlighted.
	/// </summary>
	private IEnumerator CoLoadRankingData()
	{
		if(DebugManager.OfflineMode() == false)
		{
			ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

			WWWForm postData = new WWWForm();
			// Authentication is the token stored in PlayerPrefs under "token"; the request sends
			// no other field.
			postData.AddField("token", PlayerPrefs.GetString("token"));

			// Waits for the request coroutine to finish; the response is then read back through
			// GetResult.
			yield return StartCoroutine( connectionManager.Request(DataPath.APIServerAddress + "user/getIdolRanking.php",
																   postData, true) );
			if( connectionManager.IsConnectionFailed )
			{
				yield break;
			}

			var packer = new ObjectPacker();
			ConnectionResult<IdolRankInfo> result = null;
			// The body is decoded as MessagePack. A FormatException means the bytes were not a
			// valid stream, so the raw text is logged and error E119 is shown.
			try {
				result = packer.Unpack<ConnectionResult<IdolRankInfo>>(connectionManager.GetResult().bytes);
			} catch (System.FormatException) {		// not byte stream
				Debug.LogError(connectionManager.GetResult().text);
				StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E119, false));
				yield break;
			}
			// The "U" suffix separates a body that decoded to null from the FormatException case,
			// which shows plain E119.
			if( result == null )    {
				Debug.LogError(connectionManager.GetResult().text);
				StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E119 + "U", false));
				yield break;
			}

			// Any status other than 200 shows "E" plus the server code; for example, 500 appends
			// "E500" to the message.
			if( result.m_Status.m_Code != 200 )
			{
				Debug.LogError(connectionManager.GetResult().text);
				StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
				yield break;
			}
			
			// These lists collect the indices of all entries ranked 1, 2 and 3, so tied entries
			// can share a podium place.
			List<int> tempFirstRankList = new List<int>();
			List<int> tempSecondRankList = new List<int>();
			List<int> tempThirdRankList = new List<int>();
			
			for(int i = 0; i < result.m_Data.m_TopRankList.Length; ++i)
			{
				m_TopList.Add( result.m_Data.m_TopRankList[i] );
				
				// m_TopList[i] is the entry just added only because the list started empty;
				// entries left over from an earlier load would shift every index.
				switch(m_TopList[i].m_Rank)
				{
					case 1:
						tempFirstRankList.Add(i);
						break;
					case 2:
						tempSecondRankList.Add(i);
						break;
					case 3:
						tempThirdRankList.Add(i);
						break;
					default:
						break;
				}
			}
			
			for(int i = 0; i < result.m_Data.m_NearRankList.Length; ++i)
			{
				m_NearList.Add( result.m_Data.m_NearRankList[i] );
			}
			
			for(int i = 0; i < result.m_Data.m_FriendRankList.Length; ++i)
			{
				m_FriendList.Add( result.m_Data.m_FriendRankList[i] );
			}
			
			// One tied entry is picked at random; for example, rank-1 entries at indices 0 and 4
			// give Random.Range(0,2), which returns 0 or 1. With no rank-1 entry, the slot keeps
			// its previous contents.
			if(tempFirstRankList.Count != 0)
			{
				int index = tempFirstRankList[UnityEngine.Random.Range(0,tempFirstRankList.Count)];
				
				m_FirstInfo.SetUserData(
					m_TopList[index].m_Rank,
					m_TopList[index].m_IdolRank,
					m_TopList[index].m_UserName,
					m_TopList[index].m_SocialID,
					m_TopList[index].m_ExpPoint
				);
			}
			
			if(tempSecondRankList.Count != 0)
			{
				int index = tempSecondRankList[UnityEngine.Random.Range(0,tempSecondRankList.Count)];
				
				m_SecondInfo.SetUserData(
					m_TopList[index].m_Rank,
					m_TopList[index].m_IdolRank,
					m_TopList[index].m_UserName,
					m_TopList[index].m_SocialID,
					m_TopList[index].m_ExpPoint
				);
			}
			
			if(tempThirdRankList.Count != 0)
			{
				int index = tempThirdRankList[UnityEngine.Random.Range(0,tempThirdRankList.Count)];
				
				m_ThirdInfo.SetUserData(
					m_TopList[index].m_Rank,
					m_TopList[index].m_IdolRank,
					m_TopList[index].m_UserName,
					m_TopList[index].m_SocialID,
					m_TopList[index].m_ExpPoint
				);
			}
		}
		
		// Reached after a successful load and in offline mode, where it shows the Near tab through
		// the offline branch of CoCreateRankingData.
		OnLoadRankingData((int)RequestType.Near);
	}
	
	public void Exit()
	{
		// Destroy removes the whole ranking object, including its rows and any coroutines running
		// on this component.
		AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144, -1, 1.0f);
		
		Destroy(gameObject);
	}
}
