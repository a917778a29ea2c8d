// Game server stand-in: accounts (user/, system/, debug/), presents and friends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>1 to 8 characters, no control characters or spaces only (421 otherwise).</summary>
		static bool ValidName(string name)
		{
			return !string.IsNullOrWhiteSpace(name) && name.Length <= 8 && !name.Any(c => char.IsControl(c) || char.IsSurrogate(c));
		}
		/// <summary>The letters of an inheritance code: katakana, in the transfer window's range.</summary>
		const string Kana = "アイウエオカキクケコサシスセソタチツテトナニヌネノハヒフヘホマミムメモヤユヨラリルレロワヲン";
		bool NameTaken(string name, User self = null) { return Users.Any(u => u != self && u.NickName == name); }

		LoginData LoginData(User u)
		{
			return new LoginData {
				m_UserID = u.UserId, m_Password = u.Password, m_Token = u.Token, m_NickName = u.NickName, m_SocialID = u.SocialId,
				m_InheritCode = u.InheritCode ?? "", m_Head_data = Model(u.Equip[0]), m_Upperbody_data = Model(u.Equip[1]),
				m_Underbody_data = Model(u.Equip[2]), m_Accessory_data = Model(u.Equip[3]), m_HomeEndTutorial = u.Tutorial.m_Home,
				m_Resume = u.Resume, m_FinishedAudition = u.PendingResult != null, m_InputBirthday = u.Birthday == null,
				m_NicknameNextUpdate = u.NicknameNextUpdate ?? "", m_Tutorial = u.Tutorial };
		}

		/// <summary>A new session token: the old one stops working.</summary>
		void NewToken(User u) { u.Token = Hash("token/" + u.UserId + "/" + u.Add("tokens")).Substring(0, 32); }

		EquipData Equip(User u)
		{
			return new EquipData { m_Head = CostumeData(u, u.Equip[0]), m_UpperBody = CostumeData(u, u.Equip[1]), m_UnderBody = CostumeData(u, u.Equip[2]),
				m_Accessory = CostumeData(u, u.Equip[3]), m_ActiveSkillInfo = SkillInfo(u.Equip[1]), m_PassiveSkillInfo = SkillInfo(u.Equip[3]),
				m_AttackLineSkillInfo = SkillInfo(u.Equip[2]) };
		}

		/// <summary>A mission's achievement is counted from the user's counters; a new one puts its reward in the presents.</summary>
		HomeScene_DailyMission.MissionData[] Missions(User u)
		{
			var list = new List<HomeScene_DailyMission.MissionData>();
			foreach (var e in List("missions"))
			{
				var m = Make<HomeScene_DailyMission.MissionData>(e);
				m.m_NumNow = Math.Min(m.m_Num, u.Count("mission." + S(e, "kind")));
				m.m_Achivement = m.m_NumNow >= m.m_Num;
				if (m.m_Achivement && u.Done.Add("mission." + m.m_ID))
					Present(u, m.m_RewardType, m.m_RewardID, m.m_RewardNum, m.m_RewardName, m.m_RewardFileName, "ミッション達成報酬: " + m.m_Name);
				list.Add(m);
			}
			return list.ToArray();
		}

		UserInfo UserInfo(User u, bool full)
		{
			var missions = Missions(u);   // first: a mission just achieved adds a present
			var bonus = Cat("loginBonus");
			var days = bonus.GetProperty("days").EnumerateArray().ToArray();
			var a = u.AuditionId < 0 ? (JsonElement?)null : Audition(u.AuditionId);
			var info = new UserInfo {
				m_Stamina = u.Stamina, m_StaminaMax = StaminaMax(u), m_FreePoint = u.FreePoint, m_PaidPoint = u.PaidPoint, m_InGameMoney = u.Money,
				m_LastUseStamina = Date(u.LastUseStamina), m_NumPresent = u.Presents.Count, m_UnCheckFriendInviteNum = Friends.Count(f => f.To == u && !f.Accepted),
				m_IdolRank = IdolRank(u), m_EXP = u.Exp, m_VipRank = VipRank(u), m_NextVipExp = NextVipExp(u),
				m_TotalFriendCapacity = FriendCapacity(u), m_AddFriendCapacity = u.AddFriendCapacity, m_AuditionID = u.AuditionId,
				m_Appeal = u.Params[0], m_Dance = u.Params[1], m_Acting = u.Params[2], m_Singer = u.Params[3],
				m_CheckAuditionResult = u.PendingResult != null,
				m_UnixAuditionLeftTime = a == null ? 0 : Math.Max(0, I(a.Value, "runs") - u.AuditionRuns) * 3600,
				m_RecoverStaminaTiketNum = u.StaminaTickets, m_ReviveTiketNum = u.ReviveTickets,
				m_VoiceList = Voices(u), m_Information = new UserInformation[0],
				m_LoginRewardFileName = days.Select(d => S(d, "file")).ToArray(), m_LoginRewardName = days.Select(d => S(d, "name")).ToArray(),
				m_LoginRewardNum = days.Select(d => I(d, "num")).ToArray(), m_LoginRewardID = days.Select(d => I(d, "id")).ToArray(),
				m_LoginRewardType = days.Select(d => I(d, "type")).ToArray(), m_LoginRewardEnable = full && u.LoginBonusPending,
				m_LoginDays = u.LoginDays, m_LoginRewardBegin = S(bonus, "begin"), m_LoginRewardEnd = S(bonus, "end"),
				m_TotalMissionId = missions.Sum(m => m.m_ID), m_GetShareReward = !u.ShareRewardTaken, m_NormalGachaSale = u.PaidYen < 2000 };
			if (full) u.LoginBonusPending = false;
			return info;
		}

		/// <summary>The first login of a day counts a login day and puts that day's bonus in the presents.</summary>
		void DailyLogin(User u)
		{
			string today = Clock().ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			if (u.LastLoginDay == today) return;
			u.LastLoginDay = today;
			var days = Cat("loginBonus").GetProperty("days").EnumerateArray().ToArray();
			var d = days[u.LoginDays % days.Length];
			u.LoginDays++;
			u.LoginBonusPending = true;
			u.Add("mission.login");
			Present(u, I(d, "type"), I(d, "id"), I(d, "num"), S(d, "name"), S(d, "file"), "ログインボーナス " + u.LoginDays + "日目");
		}

		/// <summary>
		/// A request carries the day it was sent; a friend, the audition that friend has entered ("" for none).
		/// The last play is counted in days since that user's last login.
		/// </summary>
		FriendData FriendData(Friendship f, User other)
		{
			var a = other.AuditionId < 0 ? null : Audition(other.AuditionId);
			return new FriendData { m_FriendDataMasterID = f.Id, m_NickName = other.NickName, m_IdolRank = IdolRank(other), m_SocialID = other.SocialId,
				m_Message = !f.Accepted ? f.Sent : a == null ? "" : S(a.Value, "m_AuditionName"),
				m_LastPlayDays = ((int)(Clock().Date - other.LastPlay.Date).TotalDays).ToString(), m_Accessory = Model(Shown(other)), m_AccessoryLevel = Level(other, other.Equip[3]),
				m_Upperbody = Model(other.Equip[1]), m_UpperbodyLevel = Level(other, other.Equip[1]), m_Underbody = Model(other.Equip[2]),
				m_UnderbodyLevel = Level(other, other.Equip[2]), m_VoiceData = Voice(other.EquipVoice) };
		}
		IEnumerable<User> FriendsOf(User u)
		{
			return Friends.Where(f => f.Accepted && (f.From == u || f.To == u)).Select(f => f.From == u ? f.To : f.From);
		}

		void RegisterUser()
		{
			Open("version/getFileVersionList.php", FileVersions);

			Open("system/getServerStatus.php", r =>
			{
				bool old = r.Int("client_api_ver") < GameId.Defines.m_APIVersionCode;
				return Ok(new ServerStatus { m_ResourceVer = Cat("resourceVersion").GetInt32(), m_OpenNotice = old, m_OpenStorePage = old,
					m_Message = old ? "新しいバージョンがあります。ストアから更新してください。" : "" });
			});

			Open("user/checkDuplicateNickname.php", r =>
			{
				string name = r.Str("name");
				if (!ValidName(name)) return Fail(421, "invalid nickname");
				return NameTaken(name) ? Fail(420, "nickname used") : Ok((byte)0);
			});

			Open("user/createUser.php", r =>
			{
				string name = r.Str("nickname");
				if (!ValidName(name)) return Fail(421, "invalid nickname");
				if (NameTaken(name)) return Fail(420, "nickname used");
				return Ok(LoginData(NewUser(name)));
			});

			Auth("user/login.php", (r, u) =>
			{
				// A banned user (catalogue "banned": user ids) is refused with a negative code, the code of the ban.
				if (List("banned").Any(b => b.GetString() == u.UserId)) return Fail(-u.Id, "banned");
				u.LastPlay = Clock();
				// The device's own tutorial progress is kept too.
				u.Tutorial.m_Dungeon |= r.Int("tutorial_dungeon") != 0;
				u.Tutorial.m_IdolRankUp |= r.Int("tutorial_idolrankup") != 0;
				u.Tutorial.m_Live |= r.Int("tutorial_live") != 0;
				u.Tutorial.m_DungeonFloor01_10 = Math.Max(u.Tutorial.m_DungeonFloor01_10, r.Int("tutorial_dungeon_floor"));
				DailyLogin(u);
				return Ok(LoginData(u));
			});

			Open("user/inheritUser.php", r =>
			{
				var u = Users.FirstOrDefault(x => x.UserId == r.Str("user_id"));
				if (u == null || u.InheritCode == null || u.InheritCode != r.Str("inherit_code")) return Fail(450, "inherit failed");
				u.InheritCode = null;   // a code works once
				NewToken(u);
				return Ok(LoginData(u));
			});

			Open("debug/pullAccount.php", r =>
			{
				var u = Users.FirstOrDefault(x => x.Id == r.Int("id") || x.UserId == r.Str("id"));
				if (u == null) return Fail(404, "no such user");
				NewToken(u);
				return Ok(LoginData(u));
			});

			Auth("user/updateInheritCode.php", (r, u) =>
			{
				// fifteen katakana, as the transfer window asks
				string h = Hash("inherit/" + u.UserId + "/" + u.Add("inherit"));
				u.InheritCode = new string(Enumerable.Range(0, 15).Select(i => Kana[Convert.ToInt32(h.Substring(i * 4, 4), 16) % Kana.Length]).ToArray());
				return Ok(u.InheritCode);
			});

			Auth("user/inputBirthday.php", (r, u) =>
			{
				DateTime d;
				if (r.Str("birthday") == "0000-00-00") { u.Birthday = "0000-00-00"; return Ok((byte)0); }   // the window's "not set"
				if (!DateTime.TryParseExact(r.Str("birthday") ?? "", "yyyy-M-d", CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
					|| d > Clock() || d.Year < 1900) return Fail(424, "invalid birthday");
				u.Birthday = d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
				return Ok((byte)0);
			});

			Auth("user/updateNickname.php", (r, u) =>
			{
				string name = r.Str("name");
				if (!ValidName(name) || NameTaken(name, u)) return Fail(421, "invalid nickname");
				if (!string.IsNullOrEmpty(u.NicknameNextUpdate) && string.CompareOrdinal(Clock().ToString("yyyy-MM-dd"), u.NicknameNextUpdate) < 0)
					return Fail(421, "not yet");
				u.NickName = name;
				u.NicknameNextUpdate = Clock().AddDays(7).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
				return Ok(LoginData(u));
			});

			Auth("user/getEquipCostume.php", (r, u) => Ok(Equip(u)));
			Auth("costume/getCostumeInfo.php", (r, u) => Ok(Equip(u)));

			Auth("user/endTutorial.php", (r, u) =>
			{
				int type = r.Int("tutorial_type", -1);
				if (type == (int)GameId.TutorialType.DungeonFloor01_10) return Ok(u.Tutorial.m_DungeonFloor01_10++ == 0);
				string name = type == (int)GameId.TutorialType.Preset ? "m_CostumePreset" : "m_" + (GameId.TutorialType)type;
				var f = typeof(TutorialTypeData).GetField(name);
				if (f == null || f.FieldType != typeof(bool)) return Fail(400, "unknown tutorial");
				bool first = !(bool)f.GetValue(u.Tutorial);
				f.SetValue(u.Tutorial, true);
				return Ok(first);
			});

			Auth("user/recoverStamina.php", (r, u) =>
			{
				int use = r.Int("useType");
				if (u.Stamina >= StaminaMax(u)) return Fail(409, "stamina is full");
				if (use == 1 && u.PaidPoint >= 1) u.PaidPoint--;
				else if (use == 2 && u.StaminaTickets >= 1) u.StaminaTickets--;
				else return Fail(410, "not enough");
				u.Stamina = Math.Max(u.Stamina, StaminaMax(u));
				u.LastUseStamina = Clock();
				return Ok((byte)0);
			});

			// EventBannerData as a map: its m_Banner (a Sprite) is the client's own.
			Open("user/getEventBannerData.php", r => Ok(List("banners").Select(Plain).ToArray()));
			Open("user/getInfomationData.php", r => Ok(List("infomation").Select(Make<InfomationData>).ToArray()));
			Auth("user/userInfo.php", (r, u) =>
			{
				var info = UserInfo(u, r.Int("get_info") == 1);
				if (r.Int("get_info") != 1) return Ok(info);
				// The full one brings the catalogue's notices, each once to a player: as a map, as the notice (UserInformation) is a MonoBehaviour in the game.
				var map = typeof(UserInfo).GetFields().ToDictionary(f => f.Name, f => f.GetValue(info));
				map["m_Information"] = List("notices").Where(n => u.Done.Add("notice." + S(n, "m_Title"))).Select(Plain).ToArray();
				return Ok(map);
			});
			Auth("user/systemMenuSync.php", (r, u) => Ok(UserInfo(u, false)));
			Auth("user/getMissionData.php", (r, u) => Ok(Missions(u)));

			Auth("user/getInventory.php", (r, u) =>
			{
				var have = new List<ItemData>();
				foreach (var it in List("items"))
				{
					string file = S(it, "file");
					int n = file == GameId.Defines.m_StaminaTiketName ? u.StaminaTickets : file == GameId.Defines.m_ReviveTicketName ? u.ReviveTickets
						: file == GameId.Defines.m_AddFriendCapacityItemName ? u.AddFriendCapacity : I(it, "type") == 1 ? u.Count("item." + I(it, "id")) : 0;
					if (n > 0) have.Add(new ItemData { m_ItemID = I(it, "id"), m_ItemName = S(it, "name"), m_ItemType = I(it, "type"), m_FileName = file, m_ItemNum = n, m_GetDate = "" });
				}
				return Ok(have.ToArray());
			});
			Auth("user/getItemHistory.php", (r, u) => Ok(u.History.Take(50).ToArray()));

			Auth("user/getIdolRanking.php", (r, u) =>
			{
				var all = Users.Select(x => new IdolRankData { m_UserName = x.NickName, m_SocialID = x.SocialId, m_ExpPoint = x.Exp, m_IdolRank = IdolRank(x), m_Player = x == u })
					.Concat(List("rivals").Select(x => new IdolRankData { m_UserName = S(x, "name"), m_SocialID = RivalSocialId(S(x, "name")), m_ExpPoint = I(x, "exp"), m_IdolRank = RankOf(Cat("idolRankExp"), I(x, "exp")) }))
					.OrderByDescending(x => x.m_ExpPoint).ThenBy(x => x.m_UserName, StringComparer.Ordinal).ToList();
				for (int i = 0; i < all.Count; i++) all[i].m_Rank = i + 1;
				int me = all.FindIndex(x => x.m_Player);
				var friends = FriendsOf(u).Select(x => x.NickName).ToList();
				return Ok(new IdolRankInfo { m_TopRankList = all.Take(10).ToArray(), m_NearRankList = all.Skip(Math.Max(0, me - 2)).Take(5).ToArray(),
					m_FriendRankList = all.Where(x => x.m_Player || friends.Contains(x.m_UserName)).ToArray() });
			});

			Auth("user/activateSerialCode.php", (r, u) =>
			{
				string code = (r.Str("code") ?? "").ToUpperInvariant();
				var s = List("serials").FirstOrDefault(x => S(x, "code") == code);
				if (s.ValueKind != JsonValueKind.Object || !u.Done.Add("serial." + code)) return Status(404, "", "Failed");
				Present(u, I(s, "type"), I(s, "id"), I(s, "num"), S(s, "name"), S(s, "file"), "シリアルコード");
				return Status(200, S(s, "message"));
			});

			// ---- presents ----
			Auth("present/presentInfo.php", (r, u) => Ok(u.Presents.ToArray()));
			Auth("present/getPresentNum.php", (r, u) => Ok(u.Presents.Count));
			Auth("present/getPresent.php", (r, u) =>
			{
				var p = u.Presents.FirstOrDefault(x => x.m_PresentID == r.Int("present_id"));
				if (p == null) return Fail(404, "no such present");
				u.Presents.Remove(p);
				string name;
				u.PresentNames.TryGetValue(p.m_PresentID, out name);
				if (p.m_ItemType == (int)GameId.ItemType.ADV)
				{
					u.Done.Add("adv." + p.m_FileName);
					return Ok(new[] { new ADVData { m_Filename = p.m_FileName, m_Itemname = name, m_Itemnum = p.m_NumItem } });
				}
				Give(u, p.m_ItemType, p.m_ItemID, p.m_NumItem, name ?? "", p.m_FileName);
				return Ok(new ADVData[0]);
			});

			// ---- friends ----
			Auth("friend/getFriendList.php", (r, u) =>
			{
				bool invites = r.Int("friend_list_type") == 1;
				return Ok(Friends.Where(f => invites ? f.To == u && !f.Accepted : f.Accepted && (f.From == u || f.To == u))
					.Select(f => FriendData(f, f.From == u ? f.To : f.From)).ToArray());
			});
			Auth("friend/inputFriendCode.php", (r, u) =>
			{
				string code = (r.Str("friend_invite_code") ?? "").Replace("-", "");
				if (code == u.SocialId) return Fail(452, "own code");
				var other = Users.FirstOrDefault(x => x.SocialId == code);
				if (other == null) return Fail(457, "not found");
				var f = Friends.FirstOrDefault(x => (x.From == u && x.To == other) || (x.From == other && x.To == u));
				if (f != null) return f.Accepted ? Fail(453, "already friends") : Fail(454, "already requested");
				Friends.Add(new Friendship { Id = m_NextFriendId++, From = u, To = other, Sent = Clock().ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) });
				return Ok((byte)0);
			});
			Open("friend/acceptFriendInvite.php", r =>
			{
				var f = Friends.FirstOrDefault(x => x.Id == r.Int("friend_data_id") && !x.Accepted);
				if (f == null) return Fail(451, "request gone");
				if (FriendsOf(f.From).Count() >= FriendCapacity(f.From)) return Fail(455, "friend is full");
				if (FriendsOf(f.To).Count() >= FriendCapacity(f.To)) return Fail(456, "you are full");
				f.Accepted = true;
				return Ok((byte)0);
			});
			// Turns down a request, or ends a friendship.
			Open("friend/rejectFriendInvite.php", r => Friends.RemoveAll(x => x.Id == r.Int("friend_data_id")) == 0 ? Fail(451, "request gone") : Ok((byte)0));
		}
	}
}
