// Game server stand-in: costumes, auditions, dungeons and lives.
//
// An audition runs for its catalogue's "runs" dungeon results after the entry; the result that ends
// it ranks the user's four parameters (those of the audition's judges) against the catalogue's rivals
// and the other entrants, and waits, unchecked, for audition/auditionResult.php.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Server
	{
		JsonElement? Audition(int id) { return Find(Cat("auditions"), "m_AuditionID", id); }
		JsonElement? Dungeon(int id) { return Find(Cat("dungeons"), "m_DungeonID", id); }

		/// <summary>The score an audition gives: the parameters its judges look at.</summary>
		static int Score(JsonElement a, int[] p)
		{
			return a.GetProperty("m_Judges").EnumerateArray().Sum(j => p[Math.Max(1, Math.Min(4, I(j, "m_JudgeType"))) - 1]);
		}

		/// <summary>Everyone in an audition (rivals, entrants, the user), best first.</summary>
		List<AuditionRankData> Ranking(JsonElement a, User me)
		{
			int id = I(a, "m_AuditionID"), accept = I(a, "acceptRank");
			var rows = a.GetProperty("rivals").EnumerateArray().Select((s, i) => new AuditionRankData { m_Score = s.GetInt32(), m_NickName = "ライバル" + (char)('A' + i), m_SocialID = RivalSocialId("ライバル" + (char)('A' + i)), m_IdolRank = 1,
					m_Accessory = Model(GameId.Defines.m_DEFAULT_COSTUME_ID), m_Upperbody = Model(2002), m_Underbody = Model(3002), m_VoiceData = Voice(1) })
				.Concat(Users.Where(u => u.AuditionId == id || u == me).Select(u => new AuditionRankData { m_Score = Score(a, u.Params), m_NickName = u.NickName,
					m_SocialID = u.SocialId, m_IdolRank = IdolRank(u), m_Player = u == me, m_Accessory = Model(Shown(u)),
					m_Upperbody = Model(u.Equip[1]), m_Underbody = Model(u.Equip[2]), m_VoiceData = Voice(u.EquipVoice) }))
				.OrderByDescending(x => x.m_Score).ThenBy(x => x.m_Player ? 0 : 1).ToList();
			for (int i = 0; i < rows.Count; i++) { rows[i].m_Rank = i + 1; rows[i].m_Accept = i < accept; }
			return rows;
		}

		AuditionData AuditionData(User u, JsonElement a)
		{
			var d = Make<AuditionData>(a);
			int limit = I(a, "m_CanEntryNum");
			d.m_Entry = u.AuditionId == d.m_AuditionID;
			if (limit >= 0) d.m_CanEntryNum = Math.Max(0, limit - Users.Count(x => x.AuditionId == d.m_AuditionID));
			d.m_CanEntry = u.AuditionId < 0 && u.PendingResult == null && d.m_CanEntryNum != 0;
			d.m_FriendNum = FriendsOf(u).Count(f => f.AuditionId == d.m_AuditionID);
			return d;
		}

		/// <summary>Ends the user's audition: the result waits until the user has seen it.</summary>
		void FinishAudition(User u, JsonElement a)
		{
			var rows = Ranking(a, u);
			var me = rows.First(x => x.m_Player);
			int[] reject = Ints(a.GetProperty("reject"));
			bool accepted = me.m_Accept && Enumerable.Range(0, 4).All(i => u.Params[i] >= reject[i]);
			int passed = rows.Count(x => !x.m_Player && x.m_Rank > me.m_Rank);
			int gain = (accepted ? 100 : 20) * (10 + passed) / 10;
			int before = IdolRank(u), baseExp = u.Exp;
			int after = RankOf(Cat("idolRankExp"), baseExp + gain);
			var table = Ints(Cat("idolRankExp"));
			// The gauge counts up from the rank and total before the gain. It drops the first rank sent and adds the one after
			// the last, so the ranks start one below the rank before: each is sent with the experience that ends it.
			var ranks = Enumerable.Range(before - 1, after - before + 2).ToArray();
			u.PendingResult = new AuditionResult {
				m_AuditionId = I(a, "m_AuditionID"), m_AuditionTitle = S(a, "m_AuditionName"), m_AuditionSubTitle = S(a, "m_SubTitle"), m_Accepted = accepted,
				m_Rank = me.m_Rank, m_AcceptNum = I(a, "acceptRank"), m_RivalPassedNum = passed, m_IdolRank = before, m_BaseExp = baseExp, m_GetExp = gain,
				m_TotalExp = baseExp, m_RankData = ranks.Select(r => new IntValue { Value = r }).ToArray(),
				m_ExpData = ranks.Select(r => new IntValue { Value = r < table.Length ? table[r] : table.Last() }).ToArray(),
				m_Appeal = u.Params[0], m_Dance = u.Params[1], m_Acting = u.Params[2], m_Singer = u.Params[3], m_GetShareReward = !u.ShareRewardTaken,
				m_FirstPlaceInfo = rows[0], m_PlayerInfo = me,
				m_AuditionADVData = accepted ? new[] { new ADVData { m_Filename = S(a, "resultAdv"), m_Itemname = "", m_Itemnum = 0 } } : new ADVData[0],
				m_RankupADVData = Enumerable.Range(before + 1, Math.Max(0, after - before)).Select(r => new ADVData { m_Filename = string.Format(Cat("rankupAdv").GetString(), r), m_Itemname = "", m_Itemnum = 0 }).ToArray() };
		}

		/// <summary>A rental row; level 0: each part at its owner's level.</summary>
		Dictionary<string, object> Rental(User u, int friendDataId, string nickName, int idolRank, string socialId, int acc, int upper, int under, int level)
		{
			var parts = new[] { acc, upper, under }.Select(id => CostumeDetail(u, id, level)).ToArray();
			return new Dictionary<string, object> { ["m_FriendDataMasterID"] = friendDataId, ["m_NickName"] = nickName, ["m_IdolRank"] = idolRank, ["m_SocialID"] = socialId,
				["m_LastPlayDays"] = "0", ["m_Accessory"] = parts[0], ["m_AccessoryLevel"] = parts[0]["m_Level"], ["m_Upperbody"] = parts[1],
				["m_UpperbodyLevel"] = parts[1]["m_Level"], ["m_Underbody"] = parts[2], ["m_UnderbodyLevel"] = parts[2]["m_Level"] };
		}

		/// <summary>The costume worn for one part in the dungeon: a rented one replaces the user's own.</summary>
		CostumeData DungeonPart(User u, int part)
		{
			return u.Rental != null && Part(u.Rental[0]) == part ? CostumeData(u, u.Rental[0], u.Rental[1]) : CostumeData(u, u.Equip[part]);
		}

		static int[] CostumeIds(Request r)
		{
			return new[] { r.Int("head_id", -1), r.Int("upperbody_id", -1), r.Int("underbody_id", -1), r.Int("accessory_id", -1) };
		}
		/// <summary>A costume set is valid when each part is owned and in its slot (the accessory may be -1).</summary>
		static bool Owns(User u, int[] ids)
		{
			return Enumerable.Range(0, 4).All(i => (i == 3 && ids[i] == -1) || (Part(ids[i]) == i && u.Costumes.ContainsKey(ids[i])));
		}

		void RegisterPlay()
		{
			// ---- costumes ----
			Auth("costume/getCostumeList.php", (r, u) => Ok(u.Costumes.Keys.OrderBy(id => id).Select(id => CostumeDetail(u, id)).ToArray()));
			Auth("costume/setCostume.php", (r, u) =>
			{
				var ids = CostumeIds(r);
				if (ids[3] != -1) ids[0] = GameId.Defines.m_DEFAULT_COSTUME_ID;   // an accessory goes with the default head
				if (!Owns(u, ids)) return Fail(404, "costume not owned");
				u.Equip = ids;
				return Ok(UserDataShape(u, false));
			});

			// ---- auditions ----
			Auth("audition/auditionInfo.php", (r, u) => Ok(List("auditions").Select(a => AuditionData(u, a)).ToArray()));
			Auth("audition/auditionDetail.php", (r, u) =>
			{
				var a = Audition(r.Int("audition_id"));
				return a == null ? Fail(404, "no such audition") : Ok(AuditionData(u, a.Value));
			});
			Auth("audition/auditionEntry.php", (r, u) =>
			{
				var a = Audition(r.Int("audition_id"));
				if (a == null) return Fail(404, "no such audition");
				var d = AuditionData(u, a.Value);
				if (u.AuditionId >= 0 || u.PendingResult != null) return Fail(428, "already in an audition");
				if (d.m_CanEntryNum == 0) return Fail((int)AuditionEntryResult.Participant, "audition full");
				if (u.Money < d.m_Cost) return Fail((int)AuditionEntryResult.Already, "not enough G");
				var ids = CostumeIds(r);
				if (!Owns(u, ids)) return Fail(404, "costume not owned");
				u.Money -= d.m_Cost;
				u.AuditionId = d.m_AuditionID; u.AuditionRuns = 0; u.Params = new int[4]; u.AuditionCostume = ids;
				u.Add("mission.audition");
				Present(u, d.m_RewardItemType, d.m_RewardItemID, d.m_RewardItemNum, ItemName(d.m_RewardItemID), d.m_RewardFileName, "オーディション参加報酬");
				return Ok(new[] { new ADVData { m_Filename = S(a.Value, "entryAdv"), m_Itemname = ItemName(d.m_RewardItemID), m_Itemnum = d.m_RewardItemNum } });
			});
			Auth("audition/changeCostume.php", (r, u) =>
			{
				if (u.AuditionId != r.Int("audition_id") || u.PendingResult != null) return Fail(428, "not in this audition");
				var ids = CostumeIds(r);
				if (!Owns(u, ids)) return Fail(404, "costume not owned");
				u.AuditionCostume = ids;
				return Ok((byte)0);
			});
			Auth("audition/auditionExit.php", (r, u) =>
			{
				if (u.AuditionId != r.Int("audition_id") || u.PendingResult != null) return Fail((int)AuditionExitResult.Not, "not in this audition");
				u.AuditionId = -1; u.Params = new int[4]; u.Resume = false;
				return Ok((byte)0);
			});
			Auth("audition/getAuditionCostume.php", (r, u) =>
			{
				var ids = u.AuditionId == r.Int("auditionId") && u.AuditionCostume != null ? u.AuditionCostume : u.Equip;
				return Ok(new Dictionary<string, object> { ["m_Head"] = Model(ids[0]), ["m_Upperbody"] = Model(ids[1]), ["m_Underbody"] = Model(ids[2]), ["m_Accessory"] = Model(ids[3]) });
			});
			Auth("audition/auditionResult.php", (r, u) =>
			{
				var res = u.PendingResult;
				if (res == null || (r.Int("audition_id") >= 0 && r.Int("audition_id") != res.m_AuditionId)) return Fail(428, "no audition result");
				if (r.Int("checked") == 1)
				{
					// Seen: the experience and the rank reward are given and the audition is over.
					var a = Audition(res.m_AuditionId).Value;
					u.Exp = Math.Min(GameId.Defines.m_EXP_MAX, res.m_TotalExp + res.m_GetExp);
					string[] place = { "First", "Second", "Third" };
					if (res.m_Accepted && res.m_Rank <= 3)
					{
						string p = "m_" + place[res.m_Rank - 1] + "Reward";
						Present(u, I(a, p + "ItemType"), I(a, p + "ItemID"), I(a, p + "ItemNum"), S(a, p + "ItemName"), S(a, p + "FileName"), res.m_AuditionTitle + " " + res.m_Rank + "位");
					}
					u.PendingResult = null; u.AuditionId = -1; u.Params = new int[4];
				}
				return Ok(res);
			});
			Auth("audition/getAuditionRanking.php", (r, u) =>
			{
				var a = Audition(r.Int("audition_id"));
				if (a == null || u.AuditionId != r.Int("audition_id") || u.PendingResult != null) return Fail(422, "audition over");
				var rows = Ranking(a.Value, u);
				int me = rows.FindIndex(x => x.m_Player), accept = I(a.Value, "acceptRank");
				int[] reject = Ints(a.Value.GetProperty("reject"));
				var friends = FriendsOf(u).Select(f => f.SocialId).ToList();
				return Ok(new AuditionRankingInfo { m_AuditionTitle = S(a.Value, "m_AuditionName"), m_AuditionSubTitle = S(a.Value, "m_SubTitle"),
					m_RejectAppeal = reject[0], m_RejectDance = reject[1], m_RejectActing = reject[2], m_RejectSinger = reject[3], m_AcceptLimitRank = accept,
					m_BeginDate = S(a.Value, "begin"), m_EndDate = S(a.Value, "m_EndTime"), m_LastCalculate = Now(),
					m_TopData = rows.Take(10).ToArray(), m_NearData = rows.Skip(Math.Max(0, me - 2)).Take(5).ToArray(),
					m_BorderData = rows.Skip(Math.Max(0, accept - 2)).Take(4).ToArray(), m_FriendData = rows.Where(x => x.m_Player || friends.Contains(x.m_SocialID)).ToArray() });
			});
			Auth("audition/getShareReward.php", (r, u) =>
			{
				if (u.ShareRewardTaken) return Fail(409, "already taken");
				u.ShareRewardTaken = true;
				Present(u, 2, 6002, 5, "マンガン", "mangan", "シェア報酬");
				return Ok((byte)0);
			});

			// ---- dungeons ----
			Auth("dungeon/getDungeonList.php", (r, u) =>
			{
				var dungeons = List("dungeons").Select(d =>
				{
					var m = d.EnumerateObject().Where(p => p.Name.StartsWith("m_")).ToDictionary(p => p.Name, p => Plain(p.Value));
					int best = u.BestFloor.TryGetValue(I(d, "m_DungeonID"), out best) ? best : 0;
					// the next floor (select type 0, free): the best floor plus one, what enterDungeon enters; then the catalogue's floors reached
					m["m_StageData"] = new[] { new Dictionary<string, object> { ["m_SelectType"] = 0, ["m_Floor"] = best + 1, ["m_Cost"] = 0 } }
						.Concat(d.GetProperty("stages").EnumerateArray().Where(s => I(s, "m_Floor") <= best + 1)
						.Select(s => new Dictionary<string, object> { ["m_SelectType"] = I(s, "m_SelectType"), ["m_Floor"] = I(s, "m_Floor"), ["m_Cost"] = I(s, "m_Cost") })).ToArray();
					return m;
				}).ToArray();
				var rentals = new List<Dictionary<string, object>> { Rental(u, -1, u.NickName, IdolRank(u), u.SocialId, Shown(u), u.Equip[1], u.Equip[2], 0) };
				foreach (var e in List("rentals"))
					rentals.Add(Rental(u, 0, S(e, "m_NickName"), I(e, "m_IdolRank"), S(e, "m_SocialID"), I(e, "acc"), I(e, "upper"), I(e, "under"), I(e, "level")));
				foreach (var f in Friends.Where(f => f.Accepted && (f.From == u || f.To == u)))
				{
					var o = f.From == u ? f.To : f.From;
					rentals.Add(Rental(o, f.Id, o.NickName, IdolRank(o), o.SocialId, Shown(o), o.Equip[1], o.Equip[2], 0));
				}
				return Ok(new Dictionary<string, object> { ["m_DungeonData"] = dungeons, ["m_BGMData"] = Bgms(u), ["m_RentalCostumeData"] = rentals.ToArray() });
			});
			Auth("dungeon/enterDungeon.php", (r, u) =>
			{
				var d = Dungeon(r.Int("dungeon_id"));
				if (d == null) return Fail(404, "no such dungeon");
				if (u.AuditionId < 0) return Fail(428, "not in an audition");
				var a = Audition(u.AuditionId).Value;
				if (u.PendingResult != null) return Fail(422, "audition over");
				int best, floor = r.Int("entry_floor", 1);
				u.BestFloor.TryGetValue(I(d.Value, "m_DungeonID"), out best);
				var stage = d.Value.GetProperty("stages").EnumerateArray().FirstOrDefault(s => I(s, "m_Floor") == floor);
				if (r.Int("select_type") == 1) floor = best + 1;
				else if (stage.ValueKind != JsonValueKind.Object || floor > best + 1) return Fail(404, "floor not open");
				int stamina = I(d.Value, "m_RequiredStamina") + (floor - 1) / Math.Max(1, I(d.Value, "m_StaminaUpFloor")) * I(d.Value, "m_AddStamina");
				int cost = r.Int("select_type") == 1 || stage.ValueKind != JsonValueKind.Object ? 0 : I(stage, "m_Cost");
				if (u.Stamina < stamina) return Fail(426, "not enough stamina");
				if (u.Money < cost) return Fail(410, "not enough G");
				if (u.Stamina >= StaminaMax(u)) u.LastUseStamina = Clock();
				u.Stamina -= stamina; u.Money -= cost;
				u.DungeonId = I(d.Value, "m_DungeonID"); u.DungeonFloor = floor; u.Resume = true;
				u.Rental = r.Int("rental_costume_id", -1) > 0 ? new[] { r.Int("rental_costume_id"), Math.Max(1, r.Int("rental_costume_level", 1)) } : null;
				return Ok(new DungeonEntry { m_AuditionTitle = S(a, "m_AuditionName"), m_IngameMoney = u.Money });
			});
			Auth("dungeon/getDungeonData.php", (r, u) =>
			{
				// a new player (home tutorial not done) plays the tutorial dungeon without entering one
				var d = u.Resume ? Dungeon(u.DungeonId) : u.Tutorial.m_Home ? null : Cat("tutorialDungeon");
				if (d == null) return Fail(404, "not in a dungeon");
				var parts = Enumerable.Range(0, 4).Select(i => DungeonPart(u, i)).ToArray();
				// the stats count the accessory, or the head when none is worn, as the entry window shows them (a rented one of the two in its place)
				int rented = u.Rental == null ? -1 : Part(u.Rental[0]), shown = rented == 0 || rented == 3 ? rented : u.Equip[3] < 0 ? 0 : 3;
				var counted = parts.Where((p, i) => i != 3 - shown).ToArray();
				int[] skills = { SkillOf(parts[1].m_CostumeID), SkillOf(parts[3].m_CostumeID), SkillOf(parts[2].m_CostumeID) };
				var reward = d.Value.GetProperty("reward");
				var bgm = Bgms(u).FirstOrDefault(b => b.m_Id == r.Int("bgm_id")) ?? Bgms(u)[0];
				var a = Audition(u.AuditionId);
				return Ok(new DungeonData { m_Head = parts[0], m_Upperbody = parts[1], m_Underbody = parts[2], m_Accessory = parts[3],
					m_ATK = counted.Sum(p => p.m_ATK), m_DEF = counted.Sum(p => p.m_DEF), m_HP = counted.Sum(p => p.m_HP),
					m_ActiveSkillID = skills[0], m_PassiveSkillID = skills[1], m_AttackLineID = skills[2], m_CostumeSetSkillID = 0,
					m_SkillBaseList = skills.Where(s => s > 0).Distinct().Select(s => Make<SkillBaseData>(Skill(s).Value)).ToArray(),
					m_SkillCoditionList = List("conditions").Select(Make<SkillCoditionData>).ToArray(),
					m_MapFile = S(d.Value, "map"), m_Floor = u.Resume ? u.DungeonFloor : I(d.Value, "floor"), m_TotalFriendCapacity = FriendCapacity(u), m_AddFriendCapacity = u.AddFriendCapacity,
					m_StaimaTicketNum = u.StaminaTickets, m_ReviveTicketNum = u.ReviveTickets, m_PaidPointNum = u.PaidPoint,
					m_RewardItemID = I(reward, "id"), m_RewardItemType = I(reward, "type"), m_RewardItemName = S(reward, "name"), m_RewardItemNum = I(reward, "num"),
					m_RewardItemFileName = S(reward, "file"), m_GotRewrd = u.Done.Contains("dungeonReward." + u.DungeonId), m_BGMData = bgm,
					m_AuditionTitle = a == null ? "" : S(a.Value, "m_AuditionName"), m_DungeonBonusData = List("dungeonBonus").Select(Make<DungeonBonusData>).ToArray() });
			});
			Open("dungeon/getEnemyData.php", r =>
			{
				List<short> ids;
				try { ids = new MsgPack.ObjectPacker().Unpack<List<short>>(r.Body); } catch (FormatException) { return Fail(400, "bad enemy list"); }
				var enemies = ids.Distinct().Select(id =>
				{
					var e = Find(Cat("enemies"), "m_Id", id);
					var x = Make<EnemyData>(e ?? Cat("enemyTemplate"));
					x.m_Id = id;
					foreach (var f in typeof(EnemyData).GetFields().Where(f => f.FieldType == typeof(string) && f.GetValue(x) == null)) f.SetValue(x, "");   // an unused drop slot is ""
					return x;
				}).ToArray();
				var skills = enemies.SelectMany(e => new[] { e.m_Skill_1, e.m_Skill_2, e.m_Skill_3 }).Where(s => s > 0 && Skill(s) != null).Distinct();
				return Ok(new EnemyDataInfo { m_EnemyData = enemies, m_SkillData = skills.Select(s => Make<SkillBaseData>(Skill(s).Value)).ToArray(),
					m_ConditionData = List("conditions").Select(Make<SkillCoditionData>).ToArray() });
			});
			Auth("dungeon/resultDungeon.php", (r, u) =>
			{
				if (!u.Resume) return Fail(404, "not in a dungeon");
				u.Resume = false;
				u.Money = Math.Min(GameId.Defines.m_GOLD_MAX, u.Money + Math.Max(0, Math.Min(GameId.Defines.m_GETGOLD_MAX, r.Int("ingame_money"))));
				var adv = new ADVData { m_Filename = "", m_Itemname = "", m_Itemnum = 0 };
				var d = Dungeon(u.DungeonId).Value;
				if (r.Int("clear") == 1)
				{
					int best;
					u.BestFloor.TryGetValue(u.DungeonId, out best);
					u.BestFloor[u.DungeonId] = Math.Max(best, u.DungeonFloor);
					u.Add("mission.dungeon");
					if (u.Done.Add("dungeonReward." + u.DungeonId))
					{
						var rw = d.GetProperty("reward");
						Give(u, I(rw, "type"), I(rw, "id"), I(rw, "num"), S(rw, "name"), S(rw, "file"));
					}
					JsonElement story;
					if (d.GetProperty("clearAdv").TryGetProperty(u.DungeonFloor.ToString(), out story) && u.Done.Add("adv." + story.GetString()))
						adv.m_Filename = story.GetString();
				}
				var a = Audition(u.AuditionId);
				bool finished = false;
				if (a != null && u.PendingResult == null)
				{
					string[] fields = { "appeal", "dance", "acting", "singer" };
					for (int i = 0; i < 4; i++) u.Params[i] = Math.Min(GameId.Defines.m_BOOSTPARAM_MAX, u.Params[i] + Math.Max(0, Math.Min(GameId.Defines.m_DUNGEON_EXP_MAX, r.Int(fields[i]))));
					if (++u.AuditionRuns >= I(a.Value, "runs")) { FinishAudition(u, a.Value); finished = true; }
				}
				int rank = u.PendingResult != null ? u.PendingResult.m_Rank : a == null ? 0 : Ranking(a.Value, u).First(x => x.m_Player).m_Rank;
				return Ok(new DungeonResult { m_ClearADVData = adv, m_FinishedAudition = finished, m_Rank = rank });
			});
			Auth("dungeon/useReviveTicket.php", (r, u) =>
			{
				int use = r.Int("useType");
				if (use == 1 && u.PaidPoint >= 1) u.PaidPoint--;
				else if (use == 2 && u.ReviveTickets >= 1) u.ReviveTickets--;
				else return Fail(410, "not enough");
				return Ok((byte)0);
			});
			Auth("dungeon/deleteResumeData.php", (r, u) => { u.Resume = false; return Ok((byte)0); });

			// ---- lives ----
			Auth("live/getLiveInfo.php", (r, u) => Ok(new LiveData { m_BGMList = Bgms(u), m_StageList = LiveStages() }));
			Auth("live/getLiveEditItem.php", (r, u) => Ok(Cat("live").GetProperty("edit").EnumerateArray().Where(e => I(e, "category") == r.Int("category")).Select(Make<LiveStageData>).ToArray()));
			Auth("live/setHistoryLiveData.php", (r, u) =>
			{
				var ids = new[] { r.Int("LiveHeadId", -1), r.Int("LiveUpperBodyId", -1), r.Int("LiveUnderBodyId", -1), r.Int("LiveAccessoryId", -1) };
				if (!Owns(u, ids)) return Fail(404, "costume not owned");
				u.LiveCostume = ids;
				u.LiveVR = r.Int("VRMode") != 0;
				return Ok(LiveStages());
			});
			Auth("musicgame/getCostumeStatus.php", (r, u) =>
			{
				var ids = u.LiveCostume ?? u.Equip;
				var parts = ids.Select(id => CostumeData(u, id)).ToArray();
				return Ok(new LiveGameData { m_Hp = parts.Sum(p => p.m_HP), m_Atk = parts.Sum(p => p.m_ATK), m_Def = parts.Sum(p => p.m_DEF) });
			});
		}

		/// <summary>The songs the user has: those not locked, and those bought in the G shop.</summary>
		BGMData[] Bgms(User u)
		{
			return List("bgm").Where(b => !(b.TryGetProperty("locked", out var l) && l.GetBoolean()) || u.Done.Contains("bgm." + I(b, "m_Id"))).Select(Make<BGMData>).ToArray();
		}
		LiveStageData[] LiveStages() { return Cat("live").GetProperty("stages").EnumerateArray().Select(Make<LiveStageData>).ToArray(); }
	}
}
