/*
 * Keeps guilds for the mock account's own characters in MockModeRecords and answers each guild
 * route from them. Do finds the route under the account and character prefix, resolves the calling
 * character, and hands off to Answer. Answer either sends its own response and returns null, or
 * returns an error for Do to send. Managing members, shop purchases and supplies go to Manage, Buy
 * and Supply, which follow the same contract. Membership is stored on each character's
 * guildMember; guild member counts are recomputed from it each time a response is built. Guild ids
 * and guild member ids both come from the one counter, guildSeq.
 */
using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using System;
using System.Collections;
using System.Collections.Generic;

namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Answers the guild routes offline (GuildController's Guild/*, Guild/Info, the guild shop and
	/// Guild/Supply). The guilds are those the account's characters created (MockModeRecords.guilds);
	/// a character's membership or pending request is its CharacterModel.guildMember. Refusals
	/// answer GuildController.GUILD_ERROR_BASE + UIGuildManager.ErrorType.
	/// </summary>
	public class MockGuildHandler
	{
		public delegate bool MatchUrl(string url, string path);

		public const int CREATE_PRICE = 5000000;    // UIGuildManager.createGuildPrice
		public const int CREATE_LEVEL = 30;         // UIGuildManager.createGuildLevel
		public const int ATTEND_AP = 100;           // 출석 한 번에 길드가 얻는 활동 포인트
		/// <summary>
		/// Limits how many accepted members can hold the manager grade at once; setmanager checks
		/// it only when promoting someone.
		/// </summary>
		public const int MAX_MANAGER = 3;
		/// <summary>
		/// Recommendations are cut to this many after filtering.
		/// </summary>
		public const int RECOMMEND_COUNT = 10;

		private static MockModeRecords Records
		{
			get { return MockDatabase.Instance.modeRecords; }
		}

		// 길드원 별 길드 상점 구매 기록 (상품 → 구매 시각)
		private static Dictionary<string, Dictionary<string, string>> Orders(CharacterModel me)
		{
			// The outer key is the guild id as text, so purchases made in one guild do not count
			// against another. Inner values are UTC yyyyMMddHHmmss stamps written by Buy.
			return Records.Get(me.id).guildShopOrders;
		}

		public static bool Do(string url, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			string[] routes = { "guild/my", "guild/dailyap", "guild/recommend", "guild/search", "guild/request", "guild/request/cancel",
				"guild/request/list", "guild/checkname", "guild/create", "guild/leave", "guild/disband", "guild/autoaccept", "guild/message",
				"guild/attend", "guild/accept", "guild/decline", "guild/changemaster", "guild/setmanager", "guild/ban", "guild/info",
				"guild/product/list", "guild/product/buy", "guild/supply" };
			// Routes are tried in list order; the first one matchUrl accepts handles the request.
			foreach (string route in routes)
			{
				string pattern = "account/{0}/character/{1}/" + route;
				if (!matchUrl(url, pattern))
				{
					continue;
				}
				CharacterModel me = MockModeRecords.FindCharacter(pattern, url);
				if (me == null)
				{
					onError(Error(UIGuildManager.ErrorType.NotFound));
					return true;
				}
				// A null result means Answer has already sent the response itself.
				GeneralErrorModel error = Answer(route, me, param, onResponse);
				if (error != null)
				{
					onError(error);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// A guild member as the server sends it: its values, not the class's constants (the client cannot set those).
		/// </summary>
		public static void WriteMember(GuildMember member, JsonWriter writer)
		{
			writer.WriteObjectStart();
			// Writes each public instance field under its own name, using reflection, so static
			// fields are left out.
			foreach (System.Reflection.FieldInfo field in typeof(GuildMember).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
			{
				writer.WritePropertyName(field.Name);
				JsonMapper.ToJson(field.GetValue(member), writer);
			}
			writer.WriteObjectEnd();
		}

		public static GeneralErrorModel Error(UIGuildManager.ErrorType type)
		{
			// The client reads the error type back as the code minus GUILD_ERROR_BASE.
			return MockModeRecords.Error(GuildController.GUILD_ERROR_BASE + (int)type, type.ToString());
		}

		private static string Text(Hashtable param, string key)
		{
			return param[key] == null ? null : param[key].ToString();
		}

		public static Guild FindGuild(long guildId)
		{
			return Records.guilds.Find(obj => obj.guildId == guildId);
		}

		/// <summary>
		/// The guild the character belongs to (accepted member), or null.
		/// </summary>
		public static Guild MyGuild(CharacterModel me)
		{
			// Null for a character that is only requesting to join, and for one whose guild was
			// disbanded.
			return (me.guildMember != null && me.guildMember.status == GuildMember.StatusType.ACCEPT) ? FindGuild(me.guildMember.guildId) : null;
		}

		public static List<CharacterModel> Members(long guildId, GuildMember.StatusType status)
		{
			// Only the mock account's characters can be members, so member counts are counted
			// among them alone.
			return MockDatabase.Instance.accountModel.characters.FindAll(obj => obj.guildMember != null && obj.guildMember.guildId == guildId && obj.guildMember.status == status);
		}

		private static List<GuildMember> MemberModels(long guildId, GuildMember.StatusType status)
		{
			return Members(guildId, status).ConvertAll(obj => obj.guildMember);
		}

		private static int MaxMember(Guild guild)
		{
			List<GuildLevelData> levels = StaticDataManager.Instance.guildLevelTable == null ? null : StaticDataManager.Instance.guildLevelTable.guildLevelDataList;
			// The guild level picks a table row, with level 1 at row 0, kept within the table: a
			// guild above the last level uses the last row. With no table, the limit is 30.
			return (levels == null || levels.Count == 0) ? 30 : levels[Math.Max(0, Math.Min(levels.Count - 1, guild.level - 1))].MaxMemberCount;
		}

		private static GuildMember NewMember(CharacterModel character, Guild guild, GuildMember.StatusType status, int grade)
		{
			GuildMember member = new GuildMember();
			member.guildId = guild.guildId;
			// Draws from the same counter as guild ids, so no two members or guilds share a
			// number.
			member.guildMemberId = ++Records.guildSeq;
			member.characterId = character.id;
			member.name = character.name;
			member.guildName = guild.guildName;
			member.classType = character.classType;
			member.level = character.level;
			member.power = character.power;
			member.grade = grade;
			member.status = status;
			member.createdTime = MockModeRecords.NowUnixTime;
			member.lastAccessTime = MockModeRecords.NowUnixTime;
			// A member's guild store points mirror the character's GSP item count.
			member.guildStorePoint = MockModeRecords.ItemCount(character, Constants.ITEM_GSP);
			return member;
		}

		private static void Refresh(Guild guild)
		{
			guild.memberCount = Members(guild.guildId, GuildMember.StatusType.ACCEPT).Count;
		}

		private static GuildResponseModel Response(Guild guild, List<GuildMember> members)
		{
			GuildResponseModel model = new GuildResponseModel();
			model.guildList = new List<Guild>();
			if (guild != null)
			{
				// Recounting here keeps memberCount current in every response that carries a
				// guild.
				Refresh(guild);
				model.guildList.Add(guild);
			}
			model.guildMemberList = members ?? new List<GuildMember>();
			model.guildMemberCount = guild == null ? 0 : guild.memberCount;
			return model;
		}

		/// <summary>
		/// A guild name follows the character name rules (length, letters, forbidden words) and is not taken.
		/// </summary>
		private static GeneralErrorModel CheckName(string name)
		{
			if (MockHallNetworkHandler.CheckNameForm(name) != null) return Error(UIGuildManager.ErrorType.InvalidGuildName);
			// Names that differ only in letter case count as taken, so "Alpha" blocks "alpha".
			if (Records.guilds.Exists(obj => string.Equals(obj.guildName, name, StringComparison.OrdinalIgnoreCase))) return Error(UIGuildManager.ErrorType.DuplicateGuildName);
			return null;
		}

		/// <summary>
		/// The guild's activity points (up to its level's GuildMaxAP) and experience; full experience raises the level
		/// (GuildLevelTable: MaxExp of the level, -1 at the top).
		/// </summary>
		public static void GainPoints(Guild guild, int ap)
		{
			List<GuildLevelData> levels = StaticDataManager.Instance.guildLevelTable.guildLevelDataList;
			guild.exp += ap;
			// Level 1 with MaxExp 1000 and exp 950, plus 100 AP, gives exp 1050: the guild reaches
			// level 2 with 50 exp left. The loop stops at the last table level, or at a MaxExp of
			// -1.
			while (guild.level < levels.Count && levels[guild.level - 1].MaxExp >= 0 && guild.exp >= levels[guild.level - 1].MaxExp)
			{
				guild.exp -= levels[guild.level - 1].MaxExp;
				guild.level++;
			}
			// The cap comes from the level reached after levelling up.
			guild.activityPoint = Math.Min(guild.activityPoint + ap, levels[guild.level - 1].GuildMaxAP);
		}

		private static bool IsAdmin(CharacterModel me)
		{
			// Needs an accepted membership with a grade at or above GUILDMEMBER_GRADE_MANAGER.
			return MyGuild(me) != null && me.guildMember.grade >= GuildMember.GUILDMEMBER_GRADE_MANAGER;
		}

		private static GeneralErrorModel Answer(string route, CharacterModel me, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			// Worked out before any change, so routes that clear me.guildMember can still answer
			// with the guild that was left.
			Guild myGuild = MyGuild(me);
			GuildResponseModel model;
			switch (route)
			{
				case "guild/my":
					// A membership in a guild that no longer exists is dropped, and the client is
					// told LEAVE.
					if (me.guildMember != null && FindGuild(me.guildMember.guildId) == null)
					{
						me.guildMember = null;  // 해체된 길드
					}
					if (me.guildMember == null)
					{
						model = Response(null, null);
						model.status = GuildMember.StatusType.LEAVE;
					}
					else if (me.guildMember.status == GuildMember.StatusType.ACCEPT)
					{
						// Updates the member's copy of level and power on each visit, so other
						// members see current values.
						me.guildMember.level = me.level;
						me.guildMember.power = me.power;
						me.guildMember.lastAccessTime = MockModeRecords.NowUnixTime;
						model = Response(myGuild, MemberModels(myGuild.guildId, GuildMember.StatusType.ACCEPT));
						model.status = GuildMember.StatusType.ACCEPT;
					}
					else
					{
						// 가입 신청 중: 신청한 길드를 보여준다.
						model = Response(FindGuild(me.guildMember.guildId), null);
						// A pending request is reported as UNKNOWN, with the requested guild but
						// no members.
						model.status = GuildMember.StatusType.UNKNOWN;
					}
					break;

				case "guild/dailyap":
					model = Response(myGuild, null);
					model.guildDailyAP = new GuildDailyAP();
					model.guildDailyAP.dailyAP = Constants.GUILD_MEMBER_DAILY_MAX_AP;
					break;

				case "guild/recommend":
					// Leaves out the character's own guild, and recounts the rest so the
					// member-count filters see current numbers.
					List<Guild> guilds = Records.guilds.FindAll(obj => myGuild == null || obj.guildId != myGuild.guildId);
					guilds.ForEach(Refresh);
					// A missing option reads as 0; any option not listed keeps every guild.
					switch ((GuildRecommandOption)(param["option"] == null ? 0 : Convert.ToInt32(param["option"])))
					{
						case GuildRecommandOption.MemberCount0109: guilds = guilds.FindAll(obj => obj.memberCount <= 9); break;
						case GuildRecommandOption.MemberCount1025: guilds = guilds.FindAll(obj => obj.memberCount >= 10 && obj.memberCount <= 25); break;
						case GuildRecommandOption.MemberCountMany: guilds = guilds.FindAll(obj => obj.memberCount > 25); break;
						case GuildRecommandOption.Level1029: guilds = guilds.FindAll(obj => obj.level >= 10 && obj.level <= 29); break;
						case GuildRecommandOption.Level3050: guilds = guilds.FindAll(obj => obj.level >= 30 && obj.level <= 50); break;
						case GuildRecommandOption.LevelHigh: guilds = guilds.FindAll(obj => obj.level > 50); break;
						case GuildRecommandOption.AutoAccept: guilds = guilds.FindAll(obj => obj.autoAccept); break;
					}
					if (guilds.Count > RECOMMEND_COUNT) guilds.RemoveRange(RECOMMEND_COUNT, guilds.Count - RECOMMEND_COUNT);
					model = Response(null, null);
					model.guildList = guilds;
					break;

				case "guild/search":
				{
					string name = Text(param, "guildName");
					// Unlike CheckName, the search needs the exact name, letter case included.
					Guild found = Records.guilds.Find(obj => obj.guildName == name);
					if (found == null) return Error(UIGuildManager.ErrorType.NotFound);
					model = Response(found, null);
					break;
				}

				case "guild/info":
				{
					// An unknown or missing id gives an empty guild list rather than an error.
					long guildId = param["guildId"] == null ? -1 : Convert.ToInt64(param["guildId"]);
					model = Response(FindGuild(guildId), null);
					break;
				}

				case "guild/request":
				{
					// A membership in a disbanded guild does not block a new request.
					if (me.guildMember != null && FindGuild(me.guildMember.guildId) != null)
					{
						return Error(me.guildMember.status == GuildMember.StatusType.ACCEPT ? UIGuildManager.ErrorType.AlreadyGuildMemberExist : UIGuildManager.ErrorType.GuildMemberRequest);
					}
					Guild target = FindGuild(param["guildId"] == null ? -1 : Convert.ToInt64(param["guildId"]));
					if (target == null) return Error(UIGuildManager.ErrorType.NotFound);
					Refresh(target);
					if (target.memberCount >= MaxMember(target)) return Error(UIGuildManager.ErrorType.GuildMemberMax);
					// A guild with auto accept takes the character in at once; otherwise the
					// request waits for accept or decline.
					me.guildMember = NewMember(me, target, target.autoAccept ? GuildMember.StatusType.ACCEPT : GuildMember.StatusType.REQUEST, GuildMember.GUILDMEMBER_GRADE_COMMON);
					model = Response(target, new List<GuildMember> { me.guildMember });
					break;
				}

				case "guild/request/cancel":
					if (me.guildMember == null || me.guildMember.status != GuildMember.StatusType.REQUEST) return Error(UIGuildManager.ErrorType.InvalidState);
					me.guildMember = null;
					model = Response(null, null);
					break;

				case "guild/request/list":
					if (!IsAdmin(me)) return Error(UIGuildManager.ErrorType.NotAllow);
					model = Response(myGuild, MemberModels(myGuild.guildId, GuildMember.StatusType.REQUEST));
					break;

				case "guild/checkname":
				{
					GeneralErrorModel nameError = CheckName(Text(param, "guildName"));
					if (nameError != null) return nameError;
					model = Response(null, null);
					break;
				}

				case "guild/create":
				{
					string name = Text(param, "guildName");
					// Checks run in order: membership, level, name, then gold. Gold is taken only
					// when all of them pass, so 6,000,000 becomes 1,000,000.
					if (me.guildMember != null && FindGuild(me.guildMember.guildId) != null) return Error(UIGuildManager.ErrorType.AlreadyGuildMemberExist);
					if (me.level < CREATE_LEVEL) return Error(UIGuildManager.ErrorType.NotEnoughCharacterLevel);
					GeneralErrorModel nameError = CheckName(name);
					if (nameError != null) return nameError;
					if (me.gold < CREATE_PRICE) return Error(UIGuildManager.ErrorType.NotEnoughGold);
					me.gold -= CREATE_PRICE;
					Guild guild = new Guild();
					guild.guildId = ++Records.guildSeq;
					guild.guildName = name;
					guild.masterName = me.name;
					guild.createdTime = MockModeRecords.NowUnixTime;
					guild.level = 1;
					guild.message = string.Empty;
					guild.messagePromo = string.Empty;
					Records.guilds.Add(guild);
					me.guildMember = NewMember(me, guild, GuildMember.StatusType.ACCEPT, GuildMember.GUILDMEMBER_GRADE_MASTER);
					model = Response(guild, new List<GuildMember> { me.guildMember });
					model.characterGold = me.gold;
					break;
				}

				case "guild/leave":
					if (myGuild == null) return Error(UIGuildManager.ErrorType.InvalidState);
					// The master cannot leave; the role must be handed over or the guild disbanded
					// first.
					if (me.guildMember.grade == GuildMember.GUILDMEMBER_GRADE_MASTER) return Error(UIGuildManager.ErrorType.NotAllow);
					me.guildMember = null;
					// The guild is recounted after leaving, so the answer's count no longer
					// includes this character.
					model = Response(myGuild, null);
					break;

				case "guild/disband":
					if (myGuild == null || me.guildMember.grade != GuildMember.GUILDMEMBER_GRADE_MASTER) return Error(UIGuildManager.ErrorType.NotAllow);
					// Disbanding works only when the master is the sole accepted member. Pending
					// requests are then cleared, and the guild's towers are removed with it.
					if (Members(myGuild.guildId, GuildMember.StatusType.ACCEPT).Count > 1) return Error(UIGuildManager.ErrorType.NotEmpty);
					foreach (CharacterModel requester in Members(myGuild.guildId, GuildMember.StatusType.REQUEST)) requester.guildMember = null;
					Records.guilds.Remove(myGuild);
					Records.guildTowers.Remove(myGuild.guildId);
					me.guildMember = null;
					model = Response(null, null);
					break;

				case "guild/autoaccept":
					if (!IsAdmin(me)) return Error(UIGuildManager.ErrorType.NotAllow);
					// A missing autoAccept value turns auto accept off.
					myGuild.autoAccept = param["autoAccept"] != null && Convert.ToBoolean(param["autoAccept"]);
					model = Response(myGuild, null);
					break;

				case "guild/message":
					if (!IsAdmin(me)) return Error(UIGuildManager.ErrorType.NotAllow);
					// Only the messages that are given get replaced.
					if (param["message"] != null) myGuild.message = param["message"].ToString();
					if (param["messagePromo"] != null) myGuild.messagePromo = param["messagePromo"].ToString();
					model = Response(myGuild, null);
					break;

				case "guild/attend":
				{
					if (myGuild == null) return Error(UIGuildManager.ErrorType.InvalidState);
					// attendTime counts milliseconds since the Unix epoch, and the reset hour is
					// checked in local time. With a reset hour of 5, attending at 03:00 allows
					// another attendance from 05:00 that day; attending at 10:00 allows the next
					// one from 05:00 the next day. An attendTime of 0 never blocks.
					DateTime lastAttend = MockModeRecords.UnixEpoch.AddMilliseconds(me.guildMember.attendTime).ToLocalTime();
					DateTime reset = lastAttend.Date.AddHours(GuildMember.ATTENDANCE_RESET_TIME);
					if (reset <= lastAttend) reset = reset.AddDays(1);
					if (me.guildMember.attendTime > 0 && DateTime.Now < reset) return Error(UIGuildManager.ErrorType.AlreadyCheckedAttendance);
					// 출석은 하루 한 번이라 새 날의 첫 활동 포인트다.
					me.guildMember.attendTime = MockModeRecords.NowUnixTime;
					me.guildMember.activityPoint += ATTEND_AP;
					// Sets the daily points rather than adding to them, since the attendance
					// starts the day's count.
					me.guildMember.dailyActivityPoint = Math.Min(ATTEND_AP, Constants.GUILD_MEMBER_DAILY_MAX_AP);
					me.guildMember.dailyActivityPointTime = me.guildMember.attendTime;
					GainPoints(myGuild, ATTEND_AP);
					model = Response(myGuild, null);
					model.apDelta = ATTEND_AP;
					break;
				}

				case "guild/accept":
				case "guild/decline":
				case "guild/changemaster":
				case "guild/setmanager":
				case "guild/ban":
					return Manage(route, me, myGuild, param, onResponse);

				case "guild/product/list":
				{
					if (myGuild == null) return Error(UIGuildManager.ErrorType.InvalidState);
					GuildShopListModel list = new GuildShopListModel();
					list.guildMemeberOrderList = new List<GuildMemberOrderModel>();
					Dictionary<string, string> orders;
					// With no purchases in this guild, the list comes back empty.
					if (Orders(me).TryGetValue(myGuild.guildId.ToString(), out orders))
					{
						foreach (KeyValuePair<string, string> order in orders)
						{
							GuildMemberOrderModel row = new GuildMemberOrderModel();
							row.productId = order.Key;
							row.purchasedDate = order.Value;
							list.guildMemeberOrderList.Add(row);
						}
					}
					onResponse(JsonMapper.ToJson(list));
					// Returns null because this route has already sent its own answer.
					return null;
				}

				case "guild/product/buy":
					return Buy(me, myGuild, param, onResponse);

				case "guild/supply":
					return Supply(me, myGuild, param, onResponse);

				default:
					return Error(UIGuildManager.ErrorType.Fail);
			}
			onResponse(JsonMapper.ToJson(model));
			return null;
		}

		/// <summary>
		/// The master's and managers' (grade COMMANDER) member management.
		/// </summary>
		private static GeneralErrorModel Manage(string route, CharacterModel me, Guild myGuild, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			if (!IsAdmin(me)) return Error(UIGuildManager.ErrorType.NotAllow);
			CharacterModel target = MockModeRecords.FindCharacter(Text(param, "characterId"));
			// The target only has to belong to the caller's guild in some way, whether as a member
			// or as a requester; each case then checks the status it needs.
			if (target == null || target.guildMember == null || target.guildMember.guildId != myGuild.guildId) return Error(UIGuildManager.ErrorType.NotFound);
			bool isMaster = me.guildMember.grade == GuildMember.GUILDMEMBER_GRADE_MASTER;

			switch (route)
			{
				case "guild/accept":
					if (target.guildMember.status != GuildMember.StatusType.REQUEST) return Error(UIGuildManager.ErrorType.InvalidState);
					if (Members(myGuild.guildId, GuildMember.StatusType.ACCEPT).Count >= MaxMember(myGuild)) return Error(UIGuildManager.ErrorType.GuildMemberMax);
					target.guildMember.status = GuildMember.StatusType.ACCEPT;
					// The join time is reset to the moment the request is accepted.
					target.guildMember.createdTime = MockModeRecords.NowUnixTime;
					break;
				case "guild/decline":
					if (target.guildMember.status != GuildMember.StatusType.REQUEST) return Error(UIGuildManager.ErrorType.InvalidState);
					target.guildMember = null;
					onResponse(JsonMapper.ToJson(Response(myGuild, null)));
					return null;
				case "guild/changemaster":
					if (!isMaster || target.guildMember.status != GuildMember.StatusType.ACCEPT || target.id == me.id) return Error(UIGuildManager.ErrorType.NotAllow);
					target.guildMember.grade = GuildMember.GUILDMEMBER_GRADE_MASTER;
					// Handing over demotes the old master straight to common grade.
					me.guildMember.grade = GuildMember.GUILDMEMBER_GRADE_COMMON;
					myGuild.masterName = target.name;
					break;
				case "guild/setmanager":
					if (!isMaster || target.guildMember.status != GuildMember.StatusType.ACCEPT || target.id == me.id) return Error(UIGuildManager.ErrorType.NotAllow);
					bool manager = param["isManager"] != null && Convert.ToBoolean(param["isManager"]);
					// The cap is checked only when a non-manager is being promoted, so changing an
					// existing manager's authority is always allowed.
					if (manager && target.guildMember.grade != GuildMember.GUILDMEMBER_GRADE_MANAGER
						&& Members(myGuild.guildId, GuildMember.StatusType.ACCEPT).FindAll(obj => obj.guildMember.grade == GuildMember.GUILDMEMBER_GRADE_MANAGER).Count >= MAX_MANAGER)
					{
						return Error(UIGuildManager.ErrorType.GuildManagerMax);
					}
					target.guildMember.grade = manager ? GuildMember.GUILDMEMBER_GRADE_MANAGER : GuildMember.GUILDMEMBER_GRADE_COMMON;
					// Demoting a manager also resets authority to 0.
					target.guildMember.authority = manager && param["authority"] != null ? Convert.ToInt32(param["authority"]) : 0;
					break;
				case "guild/ban":
					// Only accepted members of a lower grade than the caller can be banned.
					if (target.guildMember.status != GuildMember.StatusType.ACCEPT || target.guildMember.grade >= me.guildMember.grade) return Error(UIGuildManager.ErrorType.NotAllow);
					// The response is built before the membership is cleared, so it still carries
					// the guild and the banned name.
					GuildResponseModel banned = Response(myGuild, null);
					banned.banCharacterName = target.name;
					target.guildMember = null;
					onResponse(JsonMapper.ToJson(banned));
					return null;
			}
			onResponse(JsonMapper.ToJson(Response(myGuild, new List<GuildMember> { target.guildMember })));
			return null;
		}

		/// <summary>
		/// Guild shop purchase: count units (1 to 3, each Count of the item) for the product's GSP (once) and
		/// AdditionalCashList[count - 1] cash; the product comes back after CoolTimeHour.
		/// </summary>
		private static GeneralErrorModel Buy(CharacterModel me, Guild myGuild, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			if (myGuild == null) return Error(UIGuildManager.ErrorType.InvalidState);
			string productId = Text(param, "ProductId");
			// Count is at least 1; a missing Count buys one unit.
			int count = param["Count"] == null ? 1 : Math.Max(1, Convert.ToInt32(param["Count"]));
			GuildShopProduct product = StaticDataManager.Instance.guildShopInfo == null ? null : StaticDataManager.Instance.guildShopInfo.ProductList.Find(obj => obj.Id == productId);
			if (product == null) return Error(UIGuildManager.ErrorType.NotFound);
			if (myGuild.level < product.RequiredGuildLevel) return Error(UIGuildManager.ErrorType.NotAllow);

			Dictionary<string, string> orders;
			if (!Orders(me).TryGetValue(myGuild.guildId.ToString(), out orders))
			{
				orders = new Dictionary<string, string>();
				Orders(me).Add(myGuild.guildId.ToString(), orders);
			}
			string last;
			// With CoolTimeHour 24, a product bought at noon is refused until noon the next day.
			if (orders.TryGetValue(product.Id, out last) && DateTime.ParseExact(last, "yyyyMMddHHmmss", null).AddHours(product.CoolTimeHour) > DateTime.UtcNow)
			{
				return Error(UIGuildManager.ErrorType.InvalidState);
			}

			AccountModel account = MockDatabase.Instance.accountModel;
			// With AdditionalCashList [0, 50, 100], buying 2 costs 50 cash; a count past the end
			// of the list costs 0.
			int cash = (product.AdditionalCashList.Count >= count) ? Math.Max(0, product.AdditionalCashList[count - 1]) : 0;
			// 추가 캐시 9999 는 그 수로는 살 수 없다는 뜻이고, 세 개 사기는 VIP 등급이 있어야 한다 (GuildShopBuyButton, GuildShopManager).
			if (cash == 9999 || (count == 3 && account.vipLevel < Constants.GUILDSHOP_TRIPLE_VIP_LIMIT)) return Error(UIGuildManager.ErrorType.NotAllow);
			// Cash is checked before GSP is spent and taken only after GSP is spent, so a failed
			// GSP payment leaves the cash untouched.
			if (account.cash < cash) return Error(UIGuildManager.ErrorType.Fail);
			if (!MockModeRecords.UseItem(me, Constants.ITEM_GSP, product.Gsp)) return Error(UIGuildManager.ErrorType.Fail);
			account.cash -= cash;

			GuildShopBuyModel model = new GuildShopBuyModel();
			model.buyItemList = new List<InventoryModel>();
			// Each unit either rolls the product's drop rule or adds Count of its item, and a drop
			// rule takes precedence over an item.
			for (int i = 0; i < count; ++i)
			{
				if (!string.IsNullOrEmpty(product.DropRuleId))
				{
					int gold;
					foreach (ItemModel item in MockModeRecords.RollDrop(me, product.DropRuleId, out gold))
					{
						// Reports the character's whole stack of each dropped item, not the amount
						// rolled.
						model.buyItemList.Add(MockModeRecords.FindItem(me, item.itemId));
					}
				}
				else if (!string.IsNullOrEmpty(product.ItemId))
				{
					InventoryModel item = MockModeRecords.AddItem(me, product.ItemId, Math.Max(1, product.Count));
					// The enhance level can only go up, so a stack already enhanced beyond the
					// product keeps its level.
					item.enhanceLevel = Math.Max(item.enhanceLevel, product.EnhanceLevel);
					// Several units that land in the same stack are listed only once.
					if (!model.buyItemList.Contains(item)) model.buyItemList.Add(item);
				}
			}
			// The cooldown starts at the moment of this purchase.
			orders[product.Id] = DateTime.UtcNow.ToString("yyyyMMddHHmmss");

			// GSP is read again after spending, so the member record matches the inventory.
			me.guildMember.guildStorePoint = MockModeRecords.ItemCount(me, Constants.ITEM_GSP);
			model.gsp = me.guildMember.guildStorePoint;
			MockItemNetworkHandler.FillAccountValues(model, me);
			model.arenaCount = MockModeRecords.ItemCount(me, Constants.ITEM_ARENA_TICKET_STRING);
			model.teamArenaCount = MockModeRecords.ItemCount(me, Constants.ITEM_TEAM_ARENA_TICKET_STRING);
			model.avatarWeaponCount = account.avatarWeaponCount;
			model.avatarBodyCount = account.avatarBodyCount;
			model.avatarWingCount = account.avatarWingCount;
			onResponse(JsonMapper.ToJson(model));
			return null;
		}

		/// <summary>
		/// Gives "amount" guild supplies (-1: all the character has) to the guild.
		/// </summary>
		private static GeneralErrorModel Supply(CharacterModel me, Guild myGuild, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			if (myGuild == null) return Error(UIGuildManager.ErrorType.InvalidState);
			InventoryModel stack = MockModeRecords.FindItem(me, Constants.ITEM_GUILD_SUPPLIES);
			int held = stack == null ? 0 : stack.count;
			int amount = param["amount"] == null ? -1 : Convert.ToInt32(param["amount"]);
			// A missing or negative amount gives everything the character holds; holding none then
			// fails.
			if (amount < 0) amount = held;
			if (amount <= 0 || !MockModeRecords.UseItem(me, Constants.ITEM_GUILD_SUPPLIES, amount)) return Error(UIGuildManager.ErrorType.Fail);

			// The same amount is added both to the member's supplies and to the guild total.
			me.guildMember.supplies += amount;
			myGuild.guildSupplies += amount;

			GuildSupplyResponseModel model = new GuildSupplyResponseModel();
			model.success = true;
			model.guild = myGuild;
			model.guildMember = me.guildMember;
			// 남은 보급품 (다 냈으면 수 0 인 그 칸)
			model.modifiedItemList = new List<InventoryModel> { stack };
			onResponse(JsonMapper.ToJson(model));
			return null;
		}
	}
}
