// Game server stand-in: the gacha, the shops (point shop, G shop, VIP shop), receipts and contents.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Server
	{
		string ItemName(int id)
		{
			var c = Costume(id) ?? Item(id);
			return c == null ? id.ToString() : S(c.Value, "name");
		}

		/// <summary>The pool of a gacha tab (1 normal, 2 eleven draws, 3 step-up) or of the event (4 or its event id).</summary>
		List<Tuple<int, int>> Pool(int type)
		{
			var g = Cat("gacha");
			var pool = type >= 1 && type <= 3 ? g.GetProperty("normal") : g.GetProperty("event").GetProperty("pool");
			return pool.EnumerateArray().Select(p => Tuple.Create(I(p, "id"), I(p, "w"))).ToList();
		}

		/// <summary>A user's data as the game's UserData (a MonoBehaviour): a map under both its field and its property names.</summary>
		Dictionary<string, object> UserDataShape(User u, bool paramsChanged)
		{
			var d = new Dictionary<string, object>();
			Action<string, object> put = (name, v) => { d["m_" + name] = v; d[name] = v; };
			put("Head", CostumeData(u, u.Equip[0])); put("UpperBody", CostumeData(u, u.Equip[1]));
			put("UnderBody", CostumeData(u, u.Equip[2])); put("Accessory", CostumeData(u, u.Equip[3]));
			put("InGameMoney", u.Money); put("PaidPoint", u.PaidPoint); put("FreePoint", u.FreePoint);
			string[] names = { "Appeal", "Dance", "Acting", "Singer" };
			for (int i = 0; i < 4; i++) put(names[i], paramsChanged ? u.Params[i] : -1);
			return d;
		}

		GachaDrawData Draw(User u, List<Tuple<int, int>> pool)
		{
			int roll = Roll(u, "gacha", pool.Sum(p => p.Item2)), id = pool.Last().Item1;
			foreach (var p in pool) { if (roll < p.Item2) { id = p.Item1; break; } roll -= p.Item2; }
			var c = Costume(id) ?? Item(id);
			int before = Costume(id) != null ? Level(u, id) : u.Count("item." + id);
			Give(u, Costume(id) != null ? 0 : I(c.Value, "type"), id, 1, S(c.Value, "name"), S(c.Value, "file"));
			return new GachaDrawData { m_ItemID = id, m_ItemName = S(c.Value, "name"), m_FileName = S(c.Value, "file"), m_Rarity = I(c.Value, "rarity"), m_NumItem = before, m_NumGetItem = 1 };
		}

		StepRewardData[] StepRewards(User u)
		{
			return Cat("gacha").GetProperty("steps").EnumerateArray().Select(e =>
			{
				var s = Make<StepRewardData>(e);
				s.m_LevelMax = s.m_ItemType == 0 && Level(u, s.m_ItemID) >= 99;
				return s;
			}).ToArray();
		}

		GachaPreviewData[] Previews(User u)
		{
			return Cat("gacha").GetProperty("preview").EnumerateArray().Select(p =>
			{
				var parts = Ints(p.GetProperty("parts"));
				return new GachaPreviewData { m_Head = CostumeData(u, parts[0]), m_UpperBody = CostumeData(u, parts[1]), m_UnderBody = CostumeData(u, parts[2]),
					m_Accessory = CostumeData(u, parts[3]), m_ActiveSkillInfo = SkillInfo(parts[1]), m_PassiveSkillInfo = SkillInfo(parts[3]),
					m_AttackLineSkillInfo = SkillInfo(parts[2]), m_Rarity = I(p, "rarity"), m_Status = I(p, "status"), m_SetName = S(p, "name"), m_EndTime = S(p, "end") };
			}).ToArray();
		}

		/// <summary>A pack of EVOLUTA for real money, by its store order name.</summary>
		ShopItemData RealMoneyPack(string order) { return List("shop").Select(Make<ShopItemData>).FirstOrDefault(x => x.m_OrderName == order && x.m_PayType == 0); }

		/// <summary>Whether a buy for yen goes over this month's cap by age (the pay limit, 400): none from the last bracket up.</summary>
		bool OverPayLimit(User u, int yen)
		{
			DateTime birth;
			int age = 0;
			if (u.Birthday != null && DateTime.TryParse(u.Birthday, CultureInfo.InvariantCulture, DateTimeStyles.None, out birth))
			{
				age = Clock().Year - birth.Year;
				if (Clock() < birth.AddYears(age)) age--;
			}
			foreach (var l in List("payLimit")) if (age < I(l, "under")) return u.Count(Month()) + yen > I(l, "yen");
			return false;
		}
		string Month() { return "yen." + Clock().ToString("yyyyMM", CultureInfo.InvariantCulture); }
		string Today() { return Clock().ToString("yyyyMMdd", CultureInfo.InvariantCulture); }

		/// <summary>
		/// A costume of the G shop or the VIP shop: the entry, with the costume's name, file and skill, and its
		/// stats now (-1 when not owned) and at the level a buy gives.
		/// </summary>
		T ShopCostume<T>(User u, JsonElement e) where T : class
		{
			int id = I(e, "m_ItemId"), level = Level(u, id);
			var c = Costume(id).Value;
			var skill = Skill(I(c, "skill"));
			var d = Make<T>(e);
			foreach (var f in new Dictionary<string, object> { ["m_ItemName"] = S(c, "name"), ["m_FileName"] = S(c, "file"), ["m_Level"] = level + 1,
				["m_BaseHP"] = level == 0 ? -1 : Stat(c, "hp", level), ["m_BaseATK"] = level == 0 ? -1 : Stat(c, "atk", level), ["m_BaseDEF"] = level == 0 ? -1 : Stat(c, "def", level),
				["m_UpgradeHP"] = Stat(c, "hp", level + 1), ["m_UpgradeATK"] = Stat(c, "atk", level + 1), ["m_UpgradeDEF"] = Stat(c, "def", level + 1),
				["m_SkillId"] = I(c, "skill"), ["m_SkillName"] = skill == null ? "" : S(skill.Value, "m_Name"), ["m_SkillDesc"] = skill == null ? "" : S(skill.Value, "m_HelpText") })
				typeof(T).GetField(f.Key).SetValue(d, f.Value);
			return d;
		}

		VoiceData Voice(int id)
		{
			var v = Find(Cat("voices"), "m_Id", id);
			return v == null ? null : Make<VoiceData>(v.Value);
		}
		/// <summary>The voices the user has: the free ones and those got.</summary>
		VoiceData[] Voices(User u)
		{
			return List("voices").Where(v => v.GetProperty("free").GetBoolean() || u.Done.Contains("voice." + I(v, "m_Id"))).Select(Make<VoiceData>).ToArray();
		}

		void RegisterShop()
		{
			// ---- gacha ----
			Auth("gacha/draw.php", (r, u) =>
			{
				var g = Cat("gacha");
				var ev = g.GetProperty("event");
				int type = r.Int("gacha_type"), use = r.Int("point_type"), step = u.Count("stepDraws") % 5;
				bool paid = use == (int)GameId.DrawGachaUseType.Evoluta;
				if (!paid && use != (int)GameId.DrawGachaUseType.Mangan) return Fail(400, "unknown point type");
				int cost, count = 1;
				switch (type)
				{
					case GameId.Defines.m_GACHA_TYPE_NORMAL:
						cost = paid ? (u.PaidYen < 2000 ? 1 : GameId.Defines.m_GACHA_REQUIRED_NORMAL_EVOLUTA) : GameId.Defines.m_GACHA_REQUIRED_NORMAL_MANGAN; break;
					case GameId.Defines.m_GACHA_TYPE_CONTINITY:
						cost = paid ? GameId.Defines.m_GACHA_REQUIRED_CONTINITY_EVOLUTA : GameId.Defines.m_GACHA_REQUIRED_CONTINITY_MANGAN;
						count = GameId.Defines.m_GACHA_CONTINITY_NUM; break;
					case GameId.Defines.m_GACHA_TYPE_STEPUP:
						cost = g.GetProperty("stepCost")[step].GetInt32(); count = g.GetProperty("stepDraws")[step].GetInt32(); break;
					default:
						if (type != I(ev, "m_EventID")) return Fail(404, "no such gacha");
						cost = I(ev, "m_EventEvolutaNum"); break;
				}
				if (!paid && type != GameId.Defines.m_GACHA_TYPE_NORMAL && type != GameId.Defines.m_GACHA_TYPE_CONTINITY) return Fail(400, "paid points only");
				if ((paid ? u.PaidPoint : u.FreePoint) < cost) return Fail(410, "not enough points");
				if (paid) { u.PaidPoint -= cost; u.VipExp += cost; } else u.FreePoint -= cost;
				var pool = Pool(type);
				var drawn = Enumerable.Range(0, count).Select(i => Draw(u, pool)).ToArray();
				if (type == GameId.Defines.m_GACHA_TYPE_STEPUP)
				{
					var s = StepRewards(u)[step];
					Present(u, s.m_ItemType, s.m_ItemID, s.m_ItemNum, s.m_ItemName, s.m_FileName, "ステップアップガチャ STEP" + (step + 1) + " 報酬");
					u.Add("stepDraws");
				}
				else if (type != GameId.Defines.m_GACHA_TYPE_NORMAL && type != GameId.Defines.m_GACHA_TYPE_CONTINITY) u.Add("eventDraws");
				u.Add("mission.gacha");
				return Ok(new GachaData { m_GachaDrawData = drawn, m_VipRank = VipRank(u), m_VipExp = u.VipExp, m_NextVipExp = NextVipExp(u), m_Step = u.Count("stepDraws") });
			});

			Auth("gacha/gachaDropList.php", (r, u) => Ok(Pool(1).Concat(Pool(4)).Select(p => ItemName(p.Item1)).Distinct()
				.Select(n => new GachaDropItemName { m_ItemName = n }).ToArray()));
			Auth("gacha/gachaPreviewInfo.php", (r, u) => Ok(Previews(u)));
			Auth("gacha/getEventGacha.php", (r, u) =>
			{
				var e = Make<EventGachaData>(Cat("gacha").GetProperty("event"));
				e.m_EventDrawNum = u.Count("eventDraws");
				return Ok(e);
			});
			Auth("gacha/getStepGachaData.php", (r, u) => Ok(new StepGachaData { m_VipRank = VipRank(u), m_NowVipExp = u.VipExp, m_NextVipExp = NextVipExp(u),
				m_GachaStep = u.Count("stepDraws"), m_SwitchDate = S(Cat("vipshop"), "m_RankResetDate"), m_StepRewardData = StepRewards(u) }));

			// ---- point shop (EVOLUTA for real money, items for EVOLUTA) ----
			Auth("shop/getShopList.php", (r, u) => Ok(List("shop").Select(Make<ShopItemData>).ToArray()));
			Auth("shop/buyItem.php", (r, u) =>
			{
				var s = List("shop").Select(Make<ShopItemData>).FirstOrDefault(x => x.m_ItemId == r.Int("item_id") && x.m_PayType == 1);
				if (s == null) return Fail(404, "no such item");
				// A shortage is a 200 whose status text is not "Success".
				if (u.PaidPoint < s.m_PriceNum) return Ok((byte)0, Status(200, "not enough EVOLUTA", "NotEnough"));
				var item = List("items").FirstOrDefault(x => S(x, "file") == s.m_IconFileName);
				if (s.m_IconFileName == GameId.Defines.m_AddFriendCapacityItemName && u.AddFriendCapacity >= GameId.Defines.m_ShopAddFriendItem_Max)
					return Fail(458, "buy limit");
				u.PaidPoint -= s.m_PriceNum;
				Give(u, 1, I(item, "id"), s.m_ItemNum, s.m_ItemName, s.m_IconFileName);
				return Ok((byte)0);
			});
			Auth("shop/checkCanBuyPoint.php", (r, u) =>
			{
				var s = RealMoneyPack(r.Str("order_name"));
				if (s == null) return Fail(404, "no such pack");
				return OverPayLimit(u, s.m_PriceNum) ? Fail(400, "over the monthly pay limit") : Ok((byte)0);
			});
			// The debug shop's direct grant of a pack is refused: EVOLUTA packs come only with a paid receipt.
			Auth("shop/buyEvoluta.php", (r, u) => List("shop").Any(x => I(x, "m_ItemId") == r.Int("item_id") && I(x, "m_PayType") == 0)
				? Status(403, "purchases go through the store and verify/") : Status(404, "no such pack"));

			// ---- G shop ----
			Auth("shop/getGShopList.php", (r, u) =>
			{
				var g = Cat("gshop");
				return Ok(new GShopData {
					m_CostumeItemList = g.GetProperty("costumes").EnumerateArray().Select(e => ShopCostume<GShopCostumeData>(u, e)).ToArray(),
					m_ConsumeItemList = g.GetProperty("consume").EnumerateArray().Select(e =>
					{
						var d = Make<GShopConsumeItemData>(e);
						d.m_BuyNum = u.Count("gshop." + d.m_Id + "." + Today());
						d.m_SoldOut = d.m_BuyNum >= d.m_Stock;
						return d;
					}).ToArray(),
					m_BgmItemList = g.GetProperty("bgm").EnumerateArray().Select(e =>
					{
						var d = Make<GShopConsumeItemData>(e);
						d.m_ItemAmmount = u.Done.Contains("bgm." + I(e, "bgm")) ? 1 : 0;
						d.m_SoldOut = d.m_ItemAmmount > 0;
						return d;
					}).ToArray() });
			});
			Auth("shop/buyGShopItem.php", (r, u) =>
			{
				var g = Cat("gshop");
				int id = r.Int("item_id");
				var costume = Find(g.GetProperty("costumes"), "m_Id", id);
				var consume = Find(g.GetProperty("consume"), "m_Id", id);
				var bgm = Find(g.GetProperty("bgm"), "m_Id", id);
				var e = costume ?? consume ?? bgm;
				if (e == null) return Fail(404, "no such item");
				if (u.Money < I(e.Value, "m_Price")) return Fail(410, "not enough G");
				if (consume != null)
				{
					// Training raises a parameter of the audition under way.
					if (u.AuditionId < 0 || u.PendingResult != null) return Fail(422, "no audition");
					if (u.Count("gshop." + id + "." + Today()) >= I(e.Value, "m_Stock")) return Fail(458, "daily limit");
					int p = Array.IndexOf(new[] { "appeal", "dance", "acting", "song" }, S(e.Value, "m_FileName"));
					u.Params[p] += I(e.Value, "m_ItemAmmount");
					u.Add("gshop." + id + "." + Today());
				}
				else if (costume != null) GiveCostume(u, I(e.Value, "m_ItemId"));
				else if (!u.Done.Add("bgm." + I(e.Value, "bgm"))) return Fail(458, "already bought");
				u.Money -= I(e.Value, "m_Price");
				return Ok(UserDataShape(u, consume != null));
			});

			// ---- VIP shop ----
			// The list of the VIP rank asked (the shop's rank tab, from 1); an item open to every rank (0) is in the first.
			Auth("shop/getVIPShopList.php", (r, u) =>
			{
				var v = Cat("vipshop");
				Func<JsonElement, bool> asked = e => Math.Max(1, I(e, "m_VipRank")) == r.Int("vip_rank", 1);
				return Ok(new VIPShopData {
					m_RankResetDate = S(v, "m_RankResetDate"),
					m_CostumeItemList = v.GetProperty("costumes").EnumerateArray().Where(asked).Select(e =>
					{
						var d = ShopCostume<VIPShopCostumeData>(u, e);
						d.m_BuyNum = u.Count("vip." + d.m_Id); d.m_SoldOut = d.m_BuyNum >= d.m_Stock;
						return d;
					}).ToArray(),
					m_OtherItemList = v.GetProperty("other").EnumerateArray().Where(asked).Select(e =>
					{
						var d = Make<VIPShopConsumeItemData>(e);
						var it = Item(d.m_ItemId).Value;
						d.m_ItemName = S(it, "name"); d.m_FileName = S(it, "file");
						d.m_BuyNum = u.Count("vip." + d.m_Id); d.m_SoldOut = d.m_BuyNum >= d.m_Stock;
						return d;
					}).ToArray() });
			});
			Auth("shop/buyVIPShopItem.php", (r, u) =>
			{
				var v = Cat("vipshop");
				int id = r.Int("item_id");
				var e = Find(v.GetProperty("costumes"), "m_Id", id) ?? Find(v.GetProperty("other"), "m_Id", id);
				if (e == null) return Fail(404, "no such item");
				int price = I(e.Value, "m_Price"), payType = I(e.Value, "m_PayType"), itemId = I(e.Value, "m_ItemId");
				if (VipRank(u) < I(e.Value, "m_VipRank")) return Fail(403, "VIP rank too low");
				if (u.Count("vip." + id) >= I(e.Value, "m_Stock")) return Fail(458, "sold out");
				if ((payType == 0 ? u.PaidPoint : u.FreePoint) < price) return Fail(410, "not enough points");
				if (payType == 0) u.PaidPoint -= price; else u.FreePoint -= price;
				u.Add("vip." + id);
				var it = Costume(itemId) ?? Item(itemId);
				Give(u, I(e.Value, "m_ItemType"), itemId, Math.Max(1, I(e.Value, "m_ItemNum")), S(it.Value, "name"), S(it.Value, "file"));
				return Ok(UserDataShape(u, false));
			});

			// ---- contents ----
			Auth("contents/getContentsList.php", (r, u) =>
			{
				int type = r.Int("item_type");
				if (type == (int)GameId.ItemType.Voice)
					return Ok(new VoiceListInfo { m_CollectionMaxNum = Cat("collectionMax").GetInt32(), m_EquipVoiceId = u.EquipVoice,
						m_VoiceList = Voices(u) });
				return Ok(List("contents").Where(c => I(c, "type") == type).Select(c =>
				{
					var d = Make<ContentsData>(c);
					d.m_Lock = d.m_Price > 0 && !u.Done.Contains("content." + d.m_ContentId);
					return d;
				}).ToArray());
			});
			Auth("contents/buyContents.php", (r, u) =>
			{
				var c = Find(Cat("contents"), "m_ContentId", r.Int("item_id"));
				if (c == null) return Fail(404, "no such content");
				if (u.Done.Contains("content." + r.Int("item_id"))) return Ok((byte)0);
				if (u.PaidPoint < I(c.Value, "m_Price")) return Fail(410, "not enough EVOLUTA");
				u.PaidPoint -= I(c.Value, "m_Price");
				u.Done.Add("content." + r.Int("item_id"));
				return Ok((byte)0);
			});
			Auth("contents/setCollection.php", (r, u) =>
			{
				var v = Find(Cat("voices"), "m_Id", r.Int("voice_id"));
				if (v == null || !(v.Value.GetProperty("free").GetBoolean() || u.Done.Contains("voice." + r.Int("voice_id")))) return Fail(404, "voice not owned");
				u.EquipVoice = r.Int("voice_id");
				return Ok((byte)0);
			});
		}

		/// <summary>
		/// verify/&lt;platform&gt;.php: the raw body is a packed VerifyFormat. The pack named by the
		/// receipt's productId is granted once per order, and only when the billing stand-in (in this
		/// process: a server run alone sees no paid purchase) reports that receipt as paid.
		/// </summary>
		object Verify(Request r)
		{
			VerifyFormat v;
			JsonElement receipt;
			try { v = new MsgPack.ObjectPacker().Unpack<VerifyFormat>(r.Body); receipt = JsonDocument.Parse(v.m_JSON ?? "").RootElement; }
			catch (Exception) { return Fail(400, "bad receipt"); }
			var u = ByToken(v.m_UserToken);
			if (u == null) return Fail(401, "unknown token");
			string product = S(receipt, "productId"), order = S(receipt, "orderId");
			var s = RealMoneyPack(product);
			if (s == null) return Fail(404, "no such pack");
			if (!Soomla.Store.StoreInventory.IsPaid(v.m_JSON, v.m_Signature)) return Fail(402, "not paid");
			if (!u.Done.Add("receipt." + order)) return Fail(409, "receipt used");
			if (OverPayLimit(u, s.m_PriceNum)) return Fail(400, "over the monthly pay limit");
			u.Add(Month(), s.m_PriceNum);
			u.PaidYen += s.m_PriceNum;
			Give(u, 2, 6001, s.m_ItemNum, s.m_ItemName, "evoluta");
			return Ok((byte)0);
		}
	}
}
