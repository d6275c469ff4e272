/*
 * Gathers the string keys the static data layer uses: resource names and relative paths for data
 * tables, scene names, skill class types, item and currency ids, and the supported language codes.
 * Values come in two kinds. Const strings are copied by the compiler into every place that reads
 * them. Static readonly strings are assigned once in the static constructor and read at run time.
 * Many path values are bare file names while others include folder segments such as "Item/" or
 * "Ranking/", so joining one with DEFAULT_STATICDATA_PATH or BINARY_STATICDATA_PATH keeps the
 * nested path.
 */
namespace StaticData
{
	/// <summary>
	/// Has only static members and is never instantiated; reading any static readonly field first
	/// runs the static constructor below, while reading a const does not touch the class at run
	/// time.
	/// </summary>
	public static class StaticdataConstants
	{
		/// <summary>
		/// SCENE_INIT and SCENE_EMPTY are const, unlike the other scene names further down, so they
		/// can appear in switch case labels and attribute arguments; making them static readonly
		/// would stop such uses compiling, and changing their text requires recompiling every
		/// assembly that reads them.
		/// </summary>
		public const string SCENE_INIT = "Init";
		public const string SCENE_EMPTY = "Empty";
		public const string SKILL_EMERGENCY_ESCAPE = "EmergencyEscape";
		/// <summary>
		/// The SKILL_CLASSTYPE keys hold single capitalized words, and SeasonClass is the only one
		/// made of two words.
		/// </summary>
		public const string SKILL_CLASSTYPE_MASTER = "Master";
		public const string SKILL_CLASSTYPE_ITEM = "Item";
		public const string SKILL_CLASSTYPE_OPAL = "Opal";
		public const string SKILL_CLASSTYPE_METEOR = "Meteor";
		public const string SKILL_CLASSTYPE_SEASONCLASS = "SeasonClass";
		public const string SKILL_MASTER_SUBEXP = "MT_SUBEXP_UP";
		public const string BUFF_STAGE_PVPEXSKILL = "PvPEXSkill";
		/// <summary>
		/// The six summon ticket ids follow the pattern Pet_Summon_&lt;grade&gt;_Ticket with an
		/// underscore between every word, while the box ids below use PetSummonBox_&lt;grade&gt;,
		/// so turning one family into the other takes more than adding or removing a suffix.
		/// </summary>
		public const string PET_SUMMON_TICKET_RARE = "Pet_Summon_Rare_Ticket";
		public const string PET_SUMMON_TICKET_LEGENDARY = "Pet_Summon_Legendary_Ticket";
		public const string PET_SUMMON_TICKET_SUPERIOR = "Pet_Summon_Superior_Ticket";
		public const string PET_SUMMON_TICKET_SUPERIOR_ATTACK = "Pet_Summon_Superior_Attack_Ticket";
		public const string PET_SUMMON_TICKET_SUPERIOR_DEFENSE = "Pet_Summon_Superior_Defense_Ticket";
		public const string PET_SUMMON_TICKET_SUPERIOR_ABILITY = "Pet_Summon_Superior_Ability_Ticket";
		/// <summary>
		/// The eight box ids cover Low, Middle, Rare, Legendary, Superior and the three Superior
		/// variants Attack, Defense and Ability.
		/// </summary>
		public const string PET_SUMMON_BOX_LOW = "PetSummonBox_Low";
		public const string PET_SUMMON_BOX_MIDDLE = "PetSummonBox_Middle";
		public const string PET_SUMMON_BOX_RARE = "PetSummonBox_Rare";
		public const string PET_SUMMON_BOX_LEGENDARY = "PetSummonBox_Legendary";
		public const string PET_SUMMON_BOX_SUPERIOR = "PetSummonBox_Superior";
		public const string PET_SUMMON_BOX_SUPERIOR_ATTACK = "PetSummonBox_Superior_Attack";
		public const string PET_SUMMON_BOX_SUPERIOR_DEFENSE = "PetSummonBox_Superior_Defense";
		public const string PET_SUMMON_BOX_SUPERIOR_ABILITY = "PetSummonBox_Superior_Ability";
		/// <summary>
		/// Each box ticket id is exactly the matching box id plus "_Ticket"; for example,
		/// PET_SUMMON_BOX_RARE + "_Ticket" equals PET_SUMMON_BOX_RARE_TICKET, so keep both lists in
		/// step when adding a grade.
		/// </summary>
		public const string PET_SUMMON_BOX_LOW_TICKET = "PetSummonBox_Low_Ticket";
		public const string PET_SUMMON_BOX_MIDDLE_TICKET = "PetSummonBox_Middle_Ticket";
		public const string PET_SUMMON_BOX_RARE_TICKET = "PetSummonBox_Rare_Ticket";
		public const string PET_SUMMON_BOX_LEGENDARY_TICKET = "PetSummonBox_Legendary_Ticket";
		public const string PET_SUMMON_BOX_SUPERIOR_TICKET = "PetSummonBox_Superior_Ticket";
		public const string PET_SUMMON_BOX_SUPERIOR_ATTACK_TICKET = "PetSummonBox_Superior_Attack_Ticket";
		public const string PET_SUMMON_BOX_SUPERIOR_DEFENSE_TICKET = "PetSummonBox_Superior_Defense_Ticket";
		public const string PET_SUMMON_BOX_SUPERIOR_ABILITY_TICKET = "PetSummonBox_Superior_Ability_Ticket";
		public const string MAO_SUPPORT_BUFF = "MaoSupportBuff";
		/// <summary>
		/// LAPIS and SOCKET_ENHANCEMENT_STONE are all upper case while the three essence ids use
		/// mixed case; C# string equality is case-sensitive by default, so each must be written
		/// exactly as here.
		/// </summary>
		public const string LAPIS = "LAPIS";
		public const string DARK_ESSENCE = "DarkEssence";
		public const string LIGHT_ESSENCE = "LightEssence";
		public const string NATURE_ESSENCE = "NatureEssence";
		public const string SOCKET_ENHANCEMENT_STONE = "SOCKET_ENHANCEMENT_STONE";
		/// <summary>
		/// From here on most keys are static readonly instead of const, so their values live only
		/// in the static constructor; assemblies reading them pick up a changed value without
		/// recompiling, but these keys cannot serve as case labels or attribute arguments.
		/// </summary>
		public static readonly string DEFAULT_STATICDATA_PATH;
		public static readonly string BINARY_STATICDATA_PATH;
		public static readonly string CLASS_LIST;
		public static readonly string ACTION_LIST;
		public static readonly string ACTION_COMMAND_LIST;
		public static readonly string ACTION_GROUP_LIST;
		public static readonly string SKILL_GROUP_LIST;
		public static readonly string SKILL_LIST;
		public static readonly string PROJECTILE_LIST;
		public static readonly string BUFF_LIST;
		public static readonly string BUFF_SHOP;
		public static readonly string NPC_LIST;
		public static readonly string HITCONTROLLERINFO_LIST;
		public static readonly string STAGE_LIST;
		public static readonly string VISUAL_EFFECT_LIST;
		public static readonly string SOUND_RUNTIME_EFFECT_LIST;
		public static readonly string ITEM_LIST;
		public static readonly string ITEMDROPRULE_LIST;
		public static readonly string MAP_OBJECT_LIST;
		public static readonly string EXP_TABLE;
		public static readonly string ACCOUNT_EXP_TABLE;
		public static readonly string QUEST_LIST;
		public static readonly string CLEAR_REWARD_LIST;
		public static readonly string DROP_REWARD_LIST;
		public static readonly string MONSTER_WAVE_LIST;
		public static readonly string SHOP_LIST;
		public static readonly string CASH_SHOP_LIST;
		public static readonly string ARENA_LIST;
		public static readonly string NPC_STATUS_LIST;
		public static readonly string RANKING_REWARD_LIST;
		public static readonly string EPISODE_LIST;
		public static readonly string TOWER_LIST;
		public static readonly string PHYSICAL_TOWER_FLOOR_LIST;
		public static readonly string MAGICAL_TOWER_FLOOR_LIST;
		public static readonly string TOWER_MAP_LIST;
		public static readonly string PET_LIST;
		public static readonly string PET_STATUS_LIST;
		public static readonly string PET_LEVEL_LIST;
		public static readonly string PET_ENHANCEMENT_DATA;
		public static readonly string METEOR_STATUS_LIST;
		public static readonly string TODAY_STAGE_INFO;
		public static readonly string RESURRECT_INFO;
		public static readonly string GUILD_TOWER_LIST;
		public static readonly string LOGIN_REWARD_LIST;
		public static readonly string WORLD_RAID_LIST;
		public static readonly string AWAKEN_MISSION_LIST;
		public static readonly string SUPER_AWAKEN_MISSION_LIST;
		public static readonly string AI_DATA_LIST;
		public static readonly string GUILD_WAR_TOWER_DATA_LIST;
		public static readonly string GUIDE_MISSION_DATA;
		public static readonly string AVATAR_COLLECTION_DATA;
		public static readonly string GENERAL_INFO_PATH;
		public static readonly string NPC_DIFFICULTY_STATUS;
		public static readonly string ITEM_PRICE_TABLE;
		public static readonly string STAGE_BUFF_NAME_LIST;
		public static readonly string DIFFICULTY_REWARD;
		public static readonly string ITEM_ENHANCEMENT;
		public static readonly string ITEM_ENHANCEMENT_SUCCESSION;
		public static readonly string SOCKET_ENHANCEMENT;
		public static readonly string GEMCRAFTING;
		public static readonly string GEMCRAFTING_STATUS;
		public static readonly string KCOIN_PRICE_TABLE;
		public static readonly string STAMINA_CONSUMPTION_EVENT_REWARD;
		/// <summary>
		/// These two are const although they sit among static readonly keys, so callers get their
		/// text copied in at compile time; their values have no folder segment, unlike
		/// STAMINA_CONSUMPTION_EVENT_REWARD above, and differ only in the Normal or Elite prefix.
		/// </summary>
		public const string NormalStaminaEventTicket = "NormalStageConsumptionEventTicket";
		public const string EliteStaminaEventTicket = "EliteStageConsumptionEventTicket";
		public static readonly string ITEM_EX_ABSORB_OPAL_ENHANCEMENT;
		public static readonly string EQUIPMENT_ENHANCEMENT_TABLE;
		public static readonly string SOCKET_ENHANCEMENT_TABLE;
		public static readonly string GEMCRAFTING_TABLE;
		public static readonly string PET_ENHANCEMENT_TABLE;
		public static readonly string ITEM_ENHANCEMENT_LIMIT;
		public static readonly string SOCKET_INVEN_DATA;
		public static readonly string ITEM_SET_EFFECT_DATA;
		public static readonly string GAMBLE_BOX_LEVEL;
		public static readonly string GAMBLE_BOX_DATA;
		public static readonly string STATUS_TABLE;
		public static readonly string ATTACK_POWER;
		public static readonly string SHOP;
		public static readonly string MONSTER_WAVE_RANKING_REWARD;
		public static readonly string MONSTER_WAVE_POINT_REWARD;
		public static readonly string ARENA_RANKING_REWARD;
		public static readonly string ARENA_POINT_REWARD;
		public static readonly string ARENA_POWER_REWARD_DATA;
		public static readonly string RIVAL_BATTLE_DATA;
		public static readonly string TEAM_ARENA_RANKING_REWARD;
		public static readonly string TEAM_ARENA_POINT_REWARD;
		public static readonly string TEAM_ARENA_ROUND_REWARD;
		public static readonly string TOWER_TRIAL_RANKING_REWARD;
		public static readonly string GUILD_TOWER_BATTE_RANKING_REWARD;
		public static readonly string WORLD_RAID_RANKING_REWARD;
		public static readonly string GUILD_WAR_RANKING_REWARD;
		public static readonly string BOSS_KILL_CAMERA;
		public static readonly string INVEN_DATA;
		public static readonly string NPC_STRIKER_DATA;
		public static readonly string TUTORIAL;
		public static readonly string ITEMIDENTIFY;
		public static readonly string ITEMEXABSORB;
		public static readonly string IN_APP_PURCHASE;
		public static readonly string METEOR_SLOT_OPEN;
		public static readonly string METEOR_PRICE_TABLE;
		public static readonly string GUILD_SHOP_DATA;
		public static readonly string GUILD_LEVEL_DATA;
		public static readonly string SEASON_CLASS_DATA;
		public static readonly string KNOW_HOW_DATA;
		public static readonly string RESET_COST_DATA;
		public static readonly string SUPER_AWAKEN_RESET_COST_DATA;
		public static readonly string ITEM_DROP_EQUIP_LIST;
		public static readonly string LOGIN_REWARD_DATA;
		public static readonly string VIP_DATA;
		public static readonly string VIP_REWARD_DATA;
		public static readonly string FORBIDDEN_WORD_CHATTING_LIST;
		public static readonly string FORBIDDEN_WORD_CHATTING_DEFAULT;
		/// <summary>
		/// Declared as an array, the only non-string key in the class, and filled in the static
		/// constructor like the strings around it.
		/// </summary>
		public static readonly string[] LANGUAGE_NAME;
		public static readonly string FONTS;
		public static readonly string GOOGLEPLAY_ACHIEVEMENT_TABLE;
		public static readonly string FRIEND_DATA;
		public static readonly string CLASS_OPEN_MISSION_DATA;
		public static readonly string CONSTANTS_DATA;
		public static readonly string MASTER_SKILL_DATA;
		public static readonly string ITEM_UPGRADE_DATA;
		public static readonly string ITEM_EX_UPGRADE_DATA;
		public static readonly string ITEM_EXSUPERIOR_UPGRADE_DATA;
		public static readonly string DEFAULT_ANIMATIONPATH;
		public static readonly string EXPEDITION_STAGE_TABLE;
		public static readonly string EXPEDITION_REWARD_EXP_TBLS;
		public static readonly string GUILD_WAR_REWARD_DATA;
		public static readonly string SOCKET_CARVING_INGREDIENT_DATA;
		public static readonly string GEM_SOCKET_UNEQUIP_PRICE;
		public static readonly string SOCKET_SELLING_PRICE;
		public static readonly string OPAL_ENHANCEMENT_PROBABILITY;
		public static readonly string OPAL_ENHANCEMENT;
		public static readonly string RETURN_LOGIN_REWARD;
		public static readonly string UPDATE_ATTEND_REWARD;
		public static readonly string ELITESTAGE_BOX_PATH;
		public static readonly string MISSION_NAVIGATION_DATA;
		public static readonly string CUSTOM_PACKAGE_DATA;
		public static readonly string CONNECTING_TIME_REWARD;
		public static readonly string PET_SET_DATA;
		public static readonly string GRADIBERSERKER;
		public static readonly string RIPPER;
		public static readonly string COMMON;
		public static readonly string ASSETBUNDLE_LIST;
		public static readonly string ARENA_MODE;
		public static readonly string ARENA_RIVALBATTLEOPPONENT;
		public static readonly string ARENA_BUFF;
		public static readonly string ARENA_OPPONENT;
		public static readonly string ARENA_TEAMOPPONENT;
		public static readonly string CHANLLENGE_MODE;
		/// <summary>
		/// Scene keys from here to SCENE_WORLDMAP are static readonly, so unlike SCENE_INIT and
		/// SCENE_EMPTY they cannot be switch case labels; three of them, SELECT_STAGE, CLEAR_SCENE
		/// and LOADING_STAGE, lack the SCENE_ prefix.
		/// </summary>
		public static readonly string SCENE_TOWERTRIAL;
		public static readonly string SCENE_RANK;
		public static readonly string SCENE_SHOP;
		public static readonly string SCENE_ENHANCE;
		public static readonly string SCENE_INVENTORY;
		public static readonly string SCENE_SKILL;
		public static readonly string SELECT_STAGE;
		public static readonly string CLEAR_SCENE;
		public static readonly string SCENE_LOBBY;
		public static readonly string LOADING_STAGE;
		public static readonly string SCENE_GAMBLE;
		public static readonly string SCENE_HALL;
		public static readonly string SCENE_MONSTERWAVE;
		public static readonly string SCENE_MANUFACTURE;
		public static readonly string SCENE_SOCKET;
		public static readonly string SCENE_PATCH;
		public static readonly string SCENE_LOADING;
		public static readonly string SCENE_ARENA;
		public static readonly string SCENE_TEAMARENA;
		public static readonly string SCENE_START;
		public static readonly string SCENE_PET;
		public static readonly string SCENE_COMBINE;
		public static readonly string SCENE_METEOR;
		public static readonly string SCENE_GUILD;
		public static readonly string SCENE_GUILDTOWER;
		public static readonly string SCENE_GUILDWAR;
		public static readonly string SCENE_GUILDWARENTRANCE;
		public static readonly string SCENE_WORLDRAID;
		public static readonly string SCENE_EXPEDITION;
		public static readonly string SCENE_WORLDMAP;
		public static readonly string GOLD;
		public static readonly string CASH;
		public static readonly string MAO_COIN;
		/// <summary>
		/// KCoin is a const with a mixed-case name, unlike the static readonly currency keys around
		/// it; its value "KCOIN" matches the upper-case style of GOLD and CASH but not MAO_COIN's
		/// "MaoCoin".
		/// </summary>
		public const string KCoin = "KCOIN";
		public static readonly string KEY_ITEM;
		public static readonly string NONE;
		public static readonly string DEFAULT_ASSET;
		/// <summary>
		/// Runs at most once, before the first access to any static field of the class, and assigns
		/// every static readonly field in the order they are declared; a field left out here would
		/// stay null.
		/// </summary>
		static StaticdataConstants()
		{
			// Both root folders end with a slash, so appending a key needs no separator:
			// DEFAULT_STATICDATA_PATH + ITEM_LIST gives "StaticData/ItemList", and with
			// ITEM_PRICE_TABLE it gives "StaticData/Item/ItemPriceTable".
			StaticdataConstants.DEFAULT_STATICDATA_PATH = "StaticData/";
			StaticdataConstants.BINARY_STATICDATA_PATH = "BinaryStaticData/";
			StaticdataConstants.CLASS_LIST = "ClassList";
			StaticdataConstants.ACTION_LIST = "ActionList";
			StaticdataConstants.ACTION_COMMAND_LIST = "ActionCommandList";
			StaticdataConstants.ACTION_GROUP_LIST = "ActionGroupList";
			StaticdataConstants.SKILL_GROUP_LIST = "SkillGroupList";
			StaticdataConstants.SKILL_LIST = "SkillList";
			StaticdataConstants.PROJECTILE_LIST = "ProjectileList";
			StaticdataConstants.BUFF_LIST = "BuffList";
			StaticdataConstants.BUFF_SHOP = "BuffShopList";
			StaticdataConstants.NPC_LIST = "NpcList";
			StaticdataConstants.HITCONTROLLERINFO_LIST = "HitControllerInfoList";
			StaticdataConstants.STAGE_LIST = "StageList";
			StaticdataConstants.VISUAL_EFFECT_LIST = "VisualEffectList";
			StaticdataConstants.SOUND_RUNTIME_EFFECT_LIST = "SoundRuntimeEffectList";
			StaticdataConstants.ITEM_LIST = "ItemList";
			// Holds "ItemDropRule", without the List suffix the constant's name carries; use the
			// value as it stands when locating the table.
			StaticdataConstants.ITEMDROPRULE_LIST = "ItemDropRule";
			StaticdataConstants.MAP_OBJECT_LIST = "MapObjectList";
			StaticdataConstants.EXP_TABLE = "ExpTable";
			StaticdataConstants.ACCOUNT_EXP_TABLE = "AccountExpTable";
			StaticdataConstants.QUEST_LIST = "QuestList";
			StaticdataConstants.CLEAR_REWARD_LIST = "ClearRewardList";
			StaticdataConstants.DROP_REWARD_LIST = "DropRewardList";
			StaticdataConstants.MONSTER_WAVE_LIST = "MonsterWaveList";
			StaticdataConstants.SHOP_LIST = "ShopList";
			StaticdataConstants.CASH_SHOP_LIST = "CashShopList";
			StaticdataConstants.ARENA_LIST = "ArenaList";
			StaticdataConstants.NPC_STATUS_LIST = "NpcStatusList";
			StaticdataConstants.RANKING_REWARD_LIST = "RankingRewardList";
			StaticdataConstants.EPISODE_LIST = "EpisodeList";
			StaticdataConstants.TOWER_LIST = "TowerList";
			// The physical and magical floor tables are two separate keys, distinct from
			// TOWER_LIST and TOWER_MAP_LIST, so each must be looked up on its own.
			StaticdataConstants.PHYSICAL_TOWER_FLOOR_LIST = "PhysicalOrdealTowerList";
			StaticdataConstants.MAGICAL_TOWER_FLOOR_LIST = "MagicalOrdealTowerList";
			StaticdataConstants.TOWER_MAP_LIST = "TowerMapList";
			StaticdataConstants.PET_LIST = "PetList";
			StaticdataConstants.PET_STATUS_LIST = "PetStatusList";
			StaticdataConstants.PET_LEVEL_LIST = "PetLevelList";
			StaticdataConstants.PET_ENHANCEMENT_DATA = "PetEnhancementList";
			StaticdataConstants.METEOR_STATUS_LIST = "MeteorStatusList";
			StaticdataConstants.TODAY_STAGE_INFO = "TodayStageInfo";
			StaticdataConstants.RESURRECT_INFO = "ResurrectInfo";
			StaticdataConstants.GUILD_TOWER_LIST = "GuildTowerList";
			StaticdataConstants.LOGIN_REWARD_LIST = "LoginRewardList";
			StaticdataConstants.WORLD_RAID_LIST = "WorldRaidList";
			StaticdataConstants.AWAKEN_MISSION_LIST = "AwakenMissionList";
			StaticdataConstants.SUPER_AWAKEN_MISSION_LIST = "SuperAwakenMissionList";
			StaticdataConstants.AI_DATA_LIST = "AiList";
			StaticdataConstants.GUILD_WAR_TOWER_DATA_LIST = "GuildWarTowerList";
			StaticdataConstants.GUIDE_MISSION_DATA = "GuideMission";
			StaticdataConstants.AVATAR_COLLECTION_DATA = "AvatarCollectionList";
			// From this key on, many values include folder segments, and NPC_DIFFICULTY_STATUS is
			// three levels deep; these are relative paths, not bare file names.
			StaticdataConstants.GENERAL_INFO_PATH = "General/GeneralInfo";
			StaticdataConstants.NPC_DIFFICULTY_STATUS = "Npc/NpcStatus/NpcDifficultyStatusRate";
			StaticdataConstants.ITEM_PRICE_TABLE = "Item/ItemPriceTable";
			StaticdataConstants.STAGE_BUFF_NAME_LIST = "Buff/StageBuffList";
			StaticdataConstants.DIFFICULTY_REWARD = "DifficultyReward";
			StaticdataConstants.ITEM_ENHANCEMENT = "Item/ItemEnhancement";
			StaticdataConstants.ITEM_ENHANCEMENT_SUCCESSION = "Item/EnhancementSuccession";
			StaticdataConstants.SOCKET_ENHANCEMENT = "Item/SocketEnhancement";
			StaticdataConstants.GEMCRAFTING = "Item/Gemcrafting";
			StaticdataConstants.GEMCRAFTING_STATUS = "Item/GemcraftingStatus";
			StaticdataConstants.KCOIN_PRICE_TABLE = "KCoinPriceTable";
			StaticdataConstants.STAMINA_CONSUMPTION_EVENT_REWARD = "Event/StaminaConsumptionEventReward";
			StaticdataConstants.ITEM_EX_ABSORB_OPAL_ENHANCEMENT = "Item/ItemExAbsorbOpalEnhancement";
			StaticdataConstants.EQUIPMENT_ENHANCEMENT_TABLE = "Item/EquipmentEnhancementTable";
			StaticdataConstants.SOCKET_ENHANCEMENT_TABLE = "Item/SocketEnhancementTable";
			StaticdataConstants.GEMCRAFTING_TABLE = "Item/GemcraftingEffects";
			// Pet data is split across folders: PET_ENHANCEMENT_TABLE is under "Item/Pet/",
			// PET_SET_DATA under "Pet/", and PET_ENHANCEMENT_DATA is a bare name.
			StaticdataConstants.PET_ENHANCEMENT_TABLE = "Item/Pet/PetEnhancementTable";
			StaticdataConstants.ITEM_ENHANCEMENT_LIMIT = "Item/ItemEnhancementLimit";
			StaticdataConstants.SOCKET_INVEN_DATA = "Item/SocketInvenData";
			StaticdataConstants.ITEM_SET_EFFECT_DATA = "Item/ItemSetEffect";
			StaticdataConstants.GAMBLE_BOX_LEVEL = "Gamble/GambleBoxLevel";
			StaticdataConstants.GAMBLE_BOX_DATA = "Gamble/GambleBoxData";
			// STATUS_TABLE, ATTACK_POWER and SHOP repeat the file name as the folder name; SHOP
			// ("Shop/Shop") differs from SHOP_LIST ("ShopList") and SCENE_SHOP ("Shop"), so pick
			// the key whose value is wanted.
			StaticdataConstants.STATUS_TABLE = "StatusTable/StatusTable";
			StaticdataConstants.ATTACK_POWER = "AttackPower/AttackPower";
			StaticdataConstants.SHOP = "Shop/Shop";
			// Ranking rewards sit under "Ranking/", while point, round and rival rewards sit under
			// "ExstageReward/" and ARENA_POWER_REWARD_DATA under "Arena/"; the constant name alone
			// does not tell which folder holds a file.
			StaticdataConstants.MONSTER_WAVE_RANKING_REWARD = "Ranking/MonsterWaveRankingReward";
			StaticdataConstants.MONSTER_WAVE_POINT_REWARD = "ExstageReward/MonsterWavePointReward";
			StaticdataConstants.ARENA_RANKING_REWARD = "Ranking/ArenaRankingReward";
			StaticdataConstants.ARENA_POINT_REWARD = "ExstageReward/ArenaPointReward";
			StaticdataConstants.ARENA_POWER_REWARD_DATA = "Arena/ArenaPowerReward";
			StaticdataConstants.RIVAL_BATTLE_DATA = "ExstageReward/RivalBattleReward";
			StaticdataConstants.TEAM_ARENA_RANKING_REWARD = "Ranking/TeamArenaRankingReward";
			StaticdataConstants.TEAM_ARENA_POINT_REWARD = "ExstageReward/TeamArenaPointReward";
			StaticdataConstants.TEAM_ARENA_ROUND_REWARD = "ExstageReward/TeamArenaRoundReward";
			StaticdataConstants.TOWER_TRIAL_RANKING_REWARD = "Ranking/TowerTrialRankingReward";
			StaticdataConstants.GUILD_TOWER_BATTE_RANKING_REWARD = "Ranking/GuildTowerBattleRankingReward";
			StaticdataConstants.WORLD_RAID_RANKING_REWARD = "Ranking/WorldRaidRankingReward";
			StaticdataConstants.GUILD_WAR_RANKING_REWARD = "Ranking/GuildWarRankingReward";
			StaticdataConstants.BOSS_KILL_CAMERA = "Stage/BossKillCamera";
			StaticdataConstants.INVEN_DATA = "Item/InvenData";
			StaticdataConstants.NPC_STRIKER_DATA = "NpcStrikerList";
			// The value "Tutorial" is also the name of the Tutorial class in this namespace.
			StaticdataConstants.TUTORIAL = "Tutorial";
			StaticdataConstants.ITEMIDENTIFY = "Item/ItemIdentify";
			StaticdataConstants.ITEMEXABSORB = "Item/ItemExAbsorbData";
			StaticdataConstants.IN_APP_PURCHASE = "InAppPurchase";
			// Meteor tables sit two levels deep under "Item/Meteor/", while METEOR_STATUS_LIST is
			// a bare name.
			StaticdataConstants.METEOR_SLOT_OPEN = "Item/Meteor/MeteorSlotOpenLevel";
			StaticdataConstants.METEOR_PRICE_TABLE = "Item/Meteor/MeteorPriceData";
			StaticdataConstants.GUILD_SHOP_DATA = "Guild/GuildShopData";
			StaticdataConstants.GUILD_LEVEL_DATA = "Guild/GuildLevelTable";
			StaticdataConstants.SEASON_CLASS_DATA = "SeasonClassData";
			StaticdataConstants.KNOW_HOW_DATA = "KnowHowData";
			// RESET_COST_DATA points into "Skill/ResetCost/", while SUPER_AWAKEN_RESET_COST_DATA
			// on the next line is a bare name with no folder.
			StaticdataConstants.RESET_COST_DATA = "Skill/ResetCost/AwakenSkillResetCost";
			StaticdataConstants.SUPER_AWAKEN_RESET_COST_DATA = "SuperAwakenSkillResetCost";
			StaticdataConstants.ITEM_DROP_EQUIP_LIST = "ItemDropEquipList";
			StaticdataConstants.LOGIN_REWARD_DATA = "Event/LoginReward";
			StaticdataConstants.VIP_DATA = "Event/VipData";
			StaticdataConstants.VIP_REWARD_DATA = "Event/VipRewardData";
			StaticdataConstants.FORBIDDEN_WORD_CHATTING_LIST = "ForbiddenWords/ForbiddenWordsChatting";
			// Equals FORBIDDEN_WORD_CHATTING_LIST plus a trailing underscore, so text appended to
			// it lengthens the same file name; appending "ko" from LANGUAGE_NAME would give
			// "ForbiddenWords/ForbiddenWordsChatting_ko".
			StaticdataConstants.FORBIDDEN_WORD_CHATTING_DEFAULT = "ForbiddenWords/ForbiddenWordsChatting_";
			// Thirteen codes in alphabetical order; readonly only stops the field from being
			// pointed at another array, so any code can still replace an element, and every reader
			// would see the change.
			StaticdataConstants.LANGUAGE_NAME = new string[]
			{
				"de",
				"en",
				"es",
				"fr",
				"it",
				"ja",
				"ko",
				"pt",
				"ru",
				"th",
				"tw",
				"vi",
				"zh"
			};
			StaticdataConstants.FONTS = "Fonts";
			StaticdataConstants.GOOGLEPLAY_ACHIEVEMENT_TABLE = "GoogleAchievementTable";
			StaticdataConstants.FRIEND_DATA = "FriendData";
			StaticdataConstants.CLASS_OPEN_MISSION_DATA = "Class/ClassOpenMission";
			StaticdataConstants.CONSTANTS_DATA = "Constants";
			StaticdataConstants.MASTER_SKILL_DATA = "Skill/SK_Master_new";
			StaticdataConstants.ITEM_UPGRADE_DATA = "Item/ItemUpgradeData";
			StaticdataConstants.ITEM_EX_UPGRADE_DATA = "Item/ItemExUpgradeData";
			// The value ends in ItemExPromoteData, which does not repeat the constant's name, so
			// search by value when tracing the file.
			StaticdataConstants.ITEM_EXSUPERIOR_UPGRADE_DATA = "Item/ItemExPromoteData";
			StaticdataConstants.DEFAULT_ANIMATIONPATH = "DefaultAnimationPath";
			StaticdataConstants.EXPEDITION_STAGE_TABLE = "Expedition/ExpeditionStageTable";
			StaticdataConstants.EXPEDITION_REWARD_EXP_TBLS = "Expedition/ExpeditionRewardExpTbls";
			StaticdataConstants.GUILD_WAR_REWARD_DATA = "Guild/GuildWarRewardData";
			StaticdataConstants.SOCKET_CARVING_INGREDIENT_DATA = "Item/SocketCarvingIngredientData";
			StaticdataConstants.GEM_SOCKET_UNEQUIP_PRICE = "Item/GemSocketUnequipPrice";
			StaticdataConstants.SOCKET_SELLING_PRICE = "Item/SocketSellingPrice";
			StaticdataConstants.OPAL_ENHANCEMENT_PROBABILITY = "Item/OpalEnhancementProb";
			StaticdataConstants.OPAL_ENHANCEMENT = "Item/OpalEnhancement";
			StaticdataConstants.RETURN_LOGIN_REWARD = "Event/ReturnLoginReward";
			// UPDATE_ATTEND_REWARD holds "Event/EventLoginReward", sharing the Event folder with
			// LOGIN_REWARD_DATA ("Event/LoginReward") and RETURN_LOGIN_REWARD, while
			// LOGIN_REWARD_LIST is the separate bare name "LoginRewardList".
			StaticdataConstants.UPDATE_ATTEND_REWARD = "Event/EventLoginReward";
			StaticdataConstants.ELITESTAGE_BOX_PATH = "EliteStageBox";
			StaticdataConstants.MISSION_NAVIGATION_DATA = "MissionNavigation";
			StaticdataConstants.CUSTOM_PACKAGE_DATA = "CustomPackage/CustomPackage";
			StaticdataConstants.CONNECTING_TIME_REWARD = "Event/ConnectingTimeReward";
			StaticdataConstants.PET_SET_DATA = "Pet/PetSetData";
			// GRADIBERSERKER, RIPPER and COMMON are plain names without folders, and COMMON is the
			// only one of the three in upper case.
			StaticdataConstants.GRADIBERSERKER = "Gradiberserker";
			StaticdataConstants.RIPPER = "Ripper";
			StaticdataConstants.COMMON = "COMMON";
			StaticdataConstants.ASSETBUNDLE_LIST = "AssetBundleList";
			StaticdataConstants.ARENA_MODE = "ArenaMode";
			StaticdataConstants.ARENA_RIVALBATTLEOPPONENT = "ArenaRivalBattleOpponent";
			StaticdataConstants.ARENA_BUFF = "ArenaBuff";
			StaticdataConstants.ARENA_OPPONENT = "ArenaOpponent";
			StaticdataConstants.ARENA_TEAMOPPONENT = "ArenaTeamOpponent";
			StaticdataConstants.CHANLLENGE_MODE = "ChallengeMode";
			// Several scene values differ from their key: SCENE_TOWERTRIAL is "SelectTowerTrial",
			// SCENE_MONSTERWAVE "SelectMonsterWave", SCENE_WORLDRAID "SelectWorldRaid" and
			// SCENE_GAMBLE "GambleBox".
			StaticdataConstants.SCENE_TOWERTRIAL = "SelectTowerTrial";
			StaticdataConstants.SCENE_RANK = "Rank";
			StaticdataConstants.SCENE_SHOP = "Shop";
			StaticdataConstants.SCENE_ENHANCE = "Enhance";
			StaticdataConstants.SCENE_INVENTORY = "Inventory";
			StaticdataConstants.SCENE_SKILL = "Skill";
			StaticdataConstants.SELECT_STAGE = "SelectStageMode";
			StaticdataConstants.CLEAR_SCENE = "Clear";
			StaticdataConstants.SCENE_LOBBY = "Lobby";
			StaticdataConstants.LOADING_STAGE = "LoadingStage";
			StaticdataConstants.SCENE_GAMBLE = "GambleBox";
			StaticdataConstants.SCENE_HALL = "Hall";
			StaticdataConstants.SCENE_MONSTERWAVE = "SelectMonsterWave";
			StaticdataConstants.SCENE_MANUFACTURE = "Manufacture";
			StaticdataConstants.SCENE_SOCKET = "Socket";
			StaticdataConstants.SCENE_PATCH = "Patch";
			StaticdataConstants.SCENE_LOADING = "Loading";
			StaticdataConstants.SCENE_ARENA = "Arena";
			// Shares the Arena stem with SCENE_ARENA but holds "Arena_02", so the two values
			// differ only by that suffix.
			StaticdataConstants.SCENE_TEAMARENA = "Arena_02";
			StaticdataConstants.SCENE_START = "Start";
			StaticdataConstants.SCENE_PET = "Pet";
			StaticdataConstants.SCENE_COMBINE = "Combine";
			// Holds "Meteor", the same string as SKILL_CLASSTYPE_METEOR, so a bare string cannot
			// show which of the two keys it came from.
			StaticdataConstants.SCENE_METEOR = "Meteor";
			StaticdataConstants.SCENE_GUILD = "Guild";
			StaticdataConstants.SCENE_GUILDTOWER = "GuildTower";
			StaticdataConstants.SCENE_GUILDWAR = "GuildWar";
			StaticdataConstants.SCENE_GUILDWARENTRANCE = "GuildWarEntrance";
			StaticdataConstants.SCENE_WORLDRAID = "SelectWorldRaid";
			StaticdataConstants.SCENE_EXPEDITION = "Expedition";
			StaticdataConstants.SCENE_WORLDMAP = "WorldMap";
			// GOLD and CASH are upper case like KEY_ITEM and NONE, while MAO_COIN is "MaoCoin";
			// case-sensitive comparisons need these exact spellings.
			StaticdataConstants.GOLD = "GOLD";
			StaticdataConstants.CASH = "CASH";
			StaticdataConstants.MAO_COIN = "MaoCoin";
			StaticdataConstants.KEY_ITEM = "KEY_ITEM";
			// NONE holds the same text as the default FloorType of OrdealTowerFloorData, so
			// comparing that field to NONE is true for any floor whose XML leaves FloorType out.
			StaticdataConstants.NONE = "NONE";
			StaticdataConstants.DEFAULT_ASSET = "DefaultAssetBundle";
		}
	}
}
