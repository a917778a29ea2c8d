// Game server stand-in: the in-memory state (users and friendships) and the catalogue read from
// catalogue.json. Everything is kept in memory for the life of the server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace GameServer
{
	/// <summary>One player account and everything the server keeps for it.</summary>
	public sealed class User
	{
		public int Id;
		public string UserId, Password, Token, NickName, SocialId, InheritCode, Birthday, NicknameNextUpdate;   // Birthday "0000-00-00": answered, not set
		public int Stamina, FreePoint, PaidPoint, Money, Exp, VipExp, StaminaTickets, ReviveTickets, AddFriendCapacity;
		public DateTime LastUseStamina, LastPlay;
		public int[] Equip = { 1001, 2001, 3001, -1 };                          // head, upper, under, accessory
		public Dictionary<int, int[]> Costumes = new Dictionary<int, int[]>();  // id -> { level, order got }
		public List<ItemData> History = new List<ItemData>();
		public List<PresentData> Presents = new List<PresentData>();
		public Dictionary<int, string> PresentNames = new Dictionary<int, string>();
		public TutorialTypeData Tutorial = new TutorialTypeData();
		public int AuditionId = -1, AuditionRuns;
		public int[] Params = new int[4], AuditionCostume;                      // appeal, dance, acting, singer
		public AuditionResult PendingResult;
		public bool Resume, LoginBonusPending, ShareRewardTaken;
		public int DungeonId, DungeonFloor, LoginDays, EquipVoice = 1, PaidYen;
		public string LastLoginDay;
		public Dictionary<int, int> BestFloor = new Dictionary<int, int>();
		public HashSet<string> Done = new HashSet<string>();                    // one-time things: bought contents, rewards, serials, receipts
		public Dictionary<string, int> Counts = new Dictionary<string, int>();  // draws, mission counters, daily buys
		public int[] LiveCostume, Rental;                                        // Rental: { costume id, level } in the dungeon
		public bool LiveVR;

		public int Count(string key) { int n; return Counts.TryGetValue(key, out n) ? n : 0; }
		public int Add(string key, int n = 1) { return Counts[key] = Count(key) + n; }
	}

	/// <summary>A friend request (Accepted false) or a friendship, from the user who sent it.</summary>
	public sealed class Friendship { public int Id; public User From, To; public bool Accepted; public string Sent; }

	public partial class Server
	{
		public readonly List<User> Users = new List<User>();
		public readonly List<Friendship> Friends = new List<Friendship>();
		readonly JsonElement m_Catalogue;
		int m_NextFriendId = 1;

		static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { IncludeFields = true };

		static DateTime Clock() { return DateTime.Now; }
		JsonElement Cat(string name) { return m_Catalogue.GetProperty(name); }
		IEnumerable<JsonElement> List(string name) { return Cat(name).EnumerateArray(); }
		/// <summary>The entry of a catalogue list whose field key is id, or null.</summary>
		static JsonElement? Find(JsonElement list, string key, int id)
		{
			foreach (var e in list.EnumerateArray()) if (I(e, key) == id) return e;
			return null;
		}
		static int I(JsonElement e, string name) { JsonElement v; return e.TryGetProperty(name, out v) ? v.GetInt32() : 0; }
		static string S(JsonElement e, string name) { JsonElement v; return e.TryGetProperty(name, out v) ? v.GetString() : ""; }
		static int[] Ints(JsonElement e) { return e.EnumerateArray().Select(x => x.GetInt32()).ToArray(); }

		/// <summary>
		/// Makes a game class from a catalogue entry: each property sets the field of that name,
		/// public or not (SkillInfo and SkillBaseData keep theirs private). Unknown names are skipped.
		/// </summary>
		public static T Make<T>(JsonElement e) where T : class
		{
			var o = (T)Activator.CreateInstance(typeof(T), true);
			foreach (var p in e.EnumerateObject())
			{
				var f = typeof(T).GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null) f.SetValue(o, p.Value.Deserialize(f.FieldType, s_Json));
			}
			return o;
		}

		/// <summary>A catalogue value as plain values that pack as they are.</summary>
		static object Plain(JsonElement e)
		{
			int i;
			switch (e.ValueKind)
			{
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt32(out i) ? (object)i : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				case JsonValueKind.Array: return e.EnumerateArray().Select(Plain).ToArray();
				case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Plain(p.Value));
				default: return null;
			}
		}

		static string Date(DateTime t) { return t.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
		string Now() { return Date(Clock()); }

		static string Hash(string s)
		{
			return BitConverter.ToString(SHA256.HashData(Encoding.UTF8.GetBytes(s))).Replace("-", "").ToLowerInvariant();
		}

		/// <summary>A number in [0, n) fixed by the user, what it is for and how often it was asked.</summary>
		static int Roll(User u, string what, int n)
		{
			return (int)(Convert.ToUInt32(Hash(u.UserId + "/" + what + "/" + u.Add("roll." + what)).Substring(0, 8), 16) % (uint)n);
		}

		// ---- users ----

		/// <summary>A rival's social id: nine digits fixed by the rival's name, as a user has.</summary>
		static string RivalSocialId(string name) { return (Convert.ToUInt32(Hash("rival/" + name).Substring(0, 8), 16) % 900000000u + 100000000u).ToString(); }

		User ByToken(string token) { return string.IsNullOrEmpty(token) ? null : Users.FirstOrDefault(u => u.Token == token); }

		User NewUser(string nickname)
		{
			var n = Cat("newUser");
			var u = new User { Id = Users.Count + 1, NickName = nickname };
			u.UserId = (10000000 + u.Id).ToString();   // eight digits, as the transfer window asks
			u.Password = Hash("password/" + u.UserId).Substring(0, 16);
			u.Token = Hash("token/" + u.UserId + "/0").Substring(0, 32);
			// Nine digits, distinct for each id.
			u.SocialId = ((u.Id * 7919L + 104729L) % 900000000L + 100000000L).ToString();
			u.Stamina = I(n, "stamina"); u.FreePoint = I(n, "freePoint"); u.PaidPoint = I(n, "paidPoint"); u.Money = I(n, "money");
			u.StaminaTickets = I(n, "staminaTickets"); u.ReviveTickets = I(n, "reviveTickets");
			u.LastUseStamina = u.LastPlay = Clock();
			foreach (int c in Ints(n.GetProperty("costumes"))) GiveCostume(u, c);
			Users.Add(u);
			return u;
		}

		static int RankOf(JsonElement table, int exp)
		{
			int rank = 1;
			foreach (var t in table.EnumerateArray().Skip(1)) { if (exp >= t.GetInt32()) rank++; else break; }
			return rank;
		}
		int IdolRank(User u) { return RankOf(Cat("idolRankExp"), u.Exp); }
		int VipRank(User u) { return RankOf(Cat("vipRankExp"), u.VipExp) - 1; }
		int NextVipExp(User u)
		{
			var t = Ints(Cat("vipRankExp"));
			return t.FirstOrDefault(x => x > u.VipExp, t.Last());
		}
		int StaminaMax(User u) { return 20 + 2 * (IdolRank(u) - 1); }
		int FriendCapacity(User u) { return Cat("friendCapacity").GetInt32() + u.AddFriendCapacity; }
		/// <summary>The costume shown for a player: the accessory, or the head when there is none.</summary>
		static int Shown(User u) { return u.Equip[3] < 0 ? u.Equip[0] : u.Equip[3]; }

		/// <summary>Stamina comes back one point every staminaMinutes, up to the maximum.</summary>
		void Regen(User u)
		{
			int max = StaminaMax(u), step = Cat("staminaMinutes").GetInt32();
			if (u.Stamina >= max) { u.LastUseStamina = Clock(); return; }
			int gained = (int)((Clock() - u.LastUseStamina).TotalMinutes / step);
			if (gained <= 0) return;
			u.Stamina = Math.Min(max, u.Stamina + gained);
			u.LastUseStamina = u.LastUseStamina.AddMinutes(gained * step);
		}

		// ---- costumes and items ----

		JsonElement? Costume(int id) { return Find(Cat("costumes"), "id", id); }
		JsonElement? Item(int id) { return Find(Cat("items"), "id", id); }
		static int Part(int id) { return id / 1000 - 1; }   // 0 head, 1 upper, 2 under, 3 accessory
		int Level(User u, int id) { int[] c; return u.Costumes.TryGetValue(id, out c) ? c[0] : 0; }
		/// <summary>A stat grows by a tenth for each level past the first.</summary>
		static int Stat(JsonElement c, string name, int level) { return I(c, name) * (9 + Math.Max(1, level)) / 10; }

		/// <summary>Gives a costume, or levels it up when it is owned already. Returns the level before.</summary>
		int GiveCostume(User u, int id)
		{
			int before = Level(u, id);
			u.Costumes[id] = new[] { Math.Min(before + 1, 99), before > 0 ? u.Costumes[id][1] : u.Costumes.Count + 1 };
			return before;
		}

		/// <summary>A costume with its stats at the given level (default: the user's, at least 1).</summary>
		CostumeData CostumeData(User u, int id, int level = 0)
		{
			var d = new CostumeData();
			d.ResetParams();
			d.m_CostumeID = id;
			var c = Costume(id);
			if (c == null) return d;
			if (level <= 0) level = Math.Max(1, Level(u, id));
			d.m_FileName = S(c.Value, "file"); d.m_ItemName = S(c.Value, "name"); d.m_Rarity = I(c.Value, "rarity");
			d.m_HP = Stat(c.Value, "hp", level); d.m_ATK = Stat(c.Value, "atk", level); d.m_DEF = Stat(c.Value, "def", level);
			return d;
		}

		CostumeModelInfo Model(int id)
		{
			var c = Costume(id);
			return new CostumeModelInfo { m_CostumeID = id, m_FileName = c == null ? "" : S(c.Value, "file") };
		}

		JsonElement? Skill(int id) { return Find(Cat("skills"), "m_SkillID", id); }
		int SkillOf(int costumeId) { var c = Costume(costumeId); return c == null ? 0 : I(c.Value, "skill"); }
		SkillInfo SkillInfo(int costumeId)
		{
			var s = Skill(SkillOf(costumeId));
			if (s == null) return Make<SkillInfo>(JsonDocument.Parse("{\"m_SkillID\":0,\"m_Name\":\"\",\"m_HelpText\":\"\",\"m_IconName\":\"\"}").RootElement);
			var info = Make<SkillInfo>(s.Value);
			typeof(SkillInfo).GetField("m_MovementType", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(info, I(s.Value, "m_MovementTypeID"));
			return info;
		}

		/// <summary>The costume detail (a MonoBehaviour in the game): sent as a map with its field names.</summary>
		Dictionary<string, object> CostumeDetail(User u, int id, int level = 0)
		{
			var d = CostumeData(u, id, level);
			int[] owned;
			u.Costumes.TryGetValue(id, out owned);
			return new Dictionary<string, object> {
				["m_ItemID"] = id, ["m_PartType"] = Part(id), ["m_FileName"] = d.m_FileName, ["m_ItemName"] = d.m_ItemName,
				["m_Level"] = level > 0 ? level : Math.Max(1, Level(u, id)), ["m_Rarity"] = d.m_Rarity, ["m_HP"] = d.m_HP, ["m_ATK"] = d.m_ATK,
				["m_DEF"] = d.m_DEF, ["m_SkillInfo"] = SkillInfo(id), ["m_UnixAcquisitionDate"] = owned == null ? 0 : owned[1], ["m_Date"] = "" };
		}

		/// <summary>Adds an item of any kind to the user. Costumes level up, currencies add up.</summary>
		void Give(User u, int type, int id, int num, string name, string file)
		{
			if (type == (int)GameId.ItemType.Costume || (id >= 1000 && id <= 4999)) { for (int i = 0; i < Math.Max(1, num); i++) GiveCostume(u, id); }
			else switch (file)
			{
				case "evoluta": u.PaidPoint += num; break;
				case "mangan": u.FreePoint += num; break;
				case "money": u.Money = Math.Min(GameId.Defines.m_GOLD_MAX, u.Money + num); break;
				case GameId.Defines.m_StaminaTiketName: u.StaminaTickets += num; break;
				case GameId.Defines.m_ReviveTicketName: u.ReviveTickets += num; break;
				case GameId.Defines.m_AddFriendCapacityItemName: u.AddFriendCapacity += num; break;
				default: u.Add("item." + id, num); break;
			}
			u.History.Insert(0, new ItemData { m_ItemID = id, m_ItemName = name, m_ItemType = type, m_FileName = file, m_ItemNum = num, m_GetDate = Now() });
		}

		/// <summary>Puts an item in the present box (received later with present/getPresent.php).</summary>
		void Present(User u, int type, int id, int num, string name, string file, string message)
		{
			int next = u.Add("presentId");
			u.Presents.Add(new PresentData { m_PresentID = next, m_ItemType = type, m_ItemID = id, m_NumItem = num, m_FileName = file,
				m_Message = message, m_ReceivedDate = Date(Clock().AddDays(30)) });
			u.PresentNames[next] = name;
		}
	}
}
