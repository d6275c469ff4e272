/*
 * Holds client-wide fixed values: version numbers, caps and defaults for tickets and stamina, item
 * id strings, feature unlock levels, costs, shader property names and PlayerPrefs keys. It also
 * holds a static-data load module that hands loading to a supplied coroutine. Const fields are
 * copied into calling code when that code is compiled, while static readonly fields are read at
 * run time, so changing a const means rebuilding every assembly that uses it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace StaticData
{
	/// <summary>
	/// Has no methods; every field is set once when the type is first touched, and all but two are
	/// readonly or const.
	/// </summary>
	public static class Constants
	{
		// 버전을 확인하여 서버에서 정보를 불러오기 위한 버전 상수들.

		// 클라이언트 버전.
		public static readonly string VERSION = "2.39.2"; 

		// android 번들 버전.
		public static readonly int BUNDLE_VERSION = 79;

		// iOS 번들 버전과 안드로이드 번들버전을 구분하기 위한 값.
		public static readonly bool IS_IOS_ASSETBUNDLE = false;

		// 지원하는 최대 레벨 (게임컨텐츠 리미트)
		public static readonly int MAX_CHARACTER_LEVEL = 70;

		/// <summary>
		/// Set five levels above MAX_CHARACTER_LEVEL (75 against 70); the hour count that follows
		/// equals three days.
		/// </summary>
		public static readonly int MAX_LEVELUP_PACKAGE_LEVEL = 75;
		public static readonly int LEVELUP_PACKAGE_REMAIN_HOUR = 72;
		
		public static readonly int SHOW_PROMOTION_LEVEL = 14;

		/// <summary>
		/// The three ticket caps share 9999, the largest four-digit value, and the stamina cap of
		/// 100 is twice DEFAULT_STAMINA_MAX.
		/// </summary>
		public static readonly int MAX_MONSTER_WAVE_TICKET = 9999;
		public static readonly int MAX_ARENA_TICKET = 9999;
		public static readonly int MAX_TEAM_ARENA_TICKET = 9999;
		public static readonly int MAX_STAMINA = 100;

		/// <summary>
		/// DEFAULT_REWARD_MONTH is kept as a string, not a number, so anything compared with it has
		/// to be compared as text.
		/// </summary>
		public static readonly int DEFAULT_STAMINA_MAX = 50;
		public static readonly int DEFAULT_MONSTERWAVE_MAX = 20;
		public static readonly int DEFAULT_ARENA_MAX = 20;
		public static readonly int DEFAULT_TEAM_ARENA_MAX = 10;
		public static readonly string DEFAULT_REWARD_MONTH = "0";
	
		//이건 변하지 않습니다. 
		public static readonly float MAX_ARENA_TIME = 45.0f;
		/// <summary>
		/// The monster wave limit of 90 is double the arena limit of 45 and three times the guild
		/// war limit of 30.
		/// </summary>
		public static readonly float MAX_MONSTER_WAVE_TIME = 90.0f;
		public static readonly float MAX_GUILD_TOWER_TIME = 60.0f;
        public static readonly float MAX_GUILD_WAR_TIME = 30.0f;


	    public static readonly int GUILD_MEMBER_DAILY_MAX_AP = 3000;    // 길드원 1명이 하루에 획득할 수 있는 길드 AP


        /// <summary>
        /// Guild tower and guild war share a count limit of 2.
        /// </summary>
        public static readonly int GUILD_TOWER_COUNT_MAX = 2;
        public static readonly int GUILD_TOWER_BATTLE_DEFAULT_GSP = 50;

        public static readonly int GUILD_WAR_COUNT_MAX = 2;
        public static readonly int GUILD_WAR_ATTACKER_MAX = 24;
        public static readonly int GUILD_WAR_WINGSP = 1000;
        public static readonly int GUILD_WAR_WINP0INT = 10;

		/// <summary>
		/// These two are not readonly, unlike their neighbors, so any code can reassign them at run
		/// time; both start at 60.
		/// </summary>
		public static int MONSTERWAVE_SWEEP_DURATION_IN_MIN = 60;
		public static int MAOSUPPORT_DURATION_IN_MIN = 60;

		/// <summary>
		/// The awakened dash id is the plain dash id with the "_Awaken" suffix added.
		/// </summary>
		public static readonly int DASH_SKILL_INDEX = 90;
		public static readonly int EMERGENCYESCAPE_SKILL_INDEX = 80;

		public static readonly string DASH_SKILL_ID = "Dash";
		public static readonly string DASH_SKILL_AWAKEN_ID = "Dash_Awaken";

		// 스킬 레벨 0 = 미습득, 추가 레벨 0 = 스킬 강화 보정 없음
		public static readonly int SKILL_LEVEL_0 = 0;
		public static readonly int INITIAL_ADDITIONAL_LEVEL_0 = 0;

		/// <summary>
		/// SUPER_AWAKEN contains AWAKEN and also ends with it, so a Contains or EndsWith test for
		/// AWAKEN matches both values.
		/// </summary>
		public static readonly string AWAKEN = "Awaken";
		public static readonly string SUPER_AWAKEN = "SuperAwaken";
		
		// item name
		public static readonly string ITEM_NONE_STRING = "NONE";
		/// <summary>
		/// All three pack ids start with "GOLD_PACK", and all four gold ids start with "GOLD", so a
		/// StartsWith test on the shorter text matches every longer one.
		/// </summary>
		public static readonly string ITEM_GOLD_STRING = "GOLD";
		public static readonly string ITEM_GOLD_PACK_STRING =  "GOLD_PACK";
		public static readonly string ITEM_GOLD_PACK_1K_STRING =  "GOLD_PACK_1K";
		public static readonly string ITEM_GOLD_PACK_1M_STRING =  "GOLD_PACK_1M";
		public static readonly string ITEM_MONSTERWAVE_TICKET_STRING = "MONSTER_WAVE_TICKET";
		public static readonly string ITEM_ARENA_TICKET_STRING = "ARENA_TICKET";
		public static readonly string ITEM_TEAM_ARENA_TICKET_STRING = "TEAM_ARENA_TICKET";
		public static readonly string ITEM_STAMINA_STRING = "STAMINA";
		public static readonly string ITEM_TOWER_TRIAL_TICKET_STRING = "TOWER_TRIAL_TICKET";		// having same value with forced item id
		/// <summary>
		/// Holds the same text as ITEM_GUILD_SHOP_POINT, so either name matches the same item id.
		/// </summary>
		public static readonly string ITEM_GSP = "GSP";
        public static readonly string ITEM_ARENA_REVENGE_COIN_STRING = "ARENA_REVENGE_COIN";
        public static readonly string ITEM_ARENA_REVENGE_TICKET_STRING = "ARENA_REVENGE_TICKET";

		/// <summary>
		/// Each FORCED id is its plain counterpart plus "_FORCED", except for the tower trial pair,
		/// whose two fields are equal, so forced and plain tower trial tickets can't be told apart
		/// by id.
		/// </summary>
		public static readonly string ITEM_MONSTERWAVE_TICKET_FORCED_STRING = "MONSTER_WAVE_TICKET_FORCED";
		public static readonly string ITEM_ARENA_TICKET_FORCED_STRING = "ARENA_TICKET_FORCED";
		public static readonly string ITEM_TEAM_ARENA_TICKET_FORCED_STRING = "TEAM_ARENA_TICKET_FORCED";
		public static readonly string ITEM_STAMINA_FORCED_STRING = "STAMINA_FORCED";
		public static readonly string ITEM_TOWER_TRIAL_TICKET_FORCED_STRING = "TOWER_TRIAL_TICKET";// having same value with item id

		// 제조재료 타입
		public static readonly string ITEM_WEAPONINGREDIENT_STRING	= "WeaponIngredient";
		/// <summary>
		/// Ingredient type names are mixed-case, unlike the upper-case ids above, and string
		/// comparison is case-sensitive by default; each hero variant puts "Hero" in front of its
		/// plain name.
		/// </summary>
		public static readonly string ITEM_ARMORINGREDIENT_STRING		= "ArmorIngredient";
		public static readonly string ITEM_ACCESSORYINGREDIENT_STRING	= "AccessoryIngredient";
		public static readonly string ITEM_HERO_WEAPONINGREDIENT_STRING		= "HeroWeaponIngredient";
		public static readonly string ITEM_HERO_ARMORINGREDIENT_STRING	= "HeroArmorIngredient";
		public static readonly string ITEM_HERO_ACCESSORYINGREDIENT_STRING		= "HeroAccessoryIngredient";

		// 로또 관련
		public static readonly string ITEM_BRONZE_GAMBLEBOX_KEY_STRING = "Bronze_GambleBox_Key";
		/// <summary>
		/// The socket keys put "Socket_" in front of the bronze, silver and golden key ids; there
		/// is no socket platinum key.
		/// </summary>
		public static readonly string ITEM_SILVER_GAMBLEBOX_KEY_STRING = "Silver_GambleBox_Key";
		public static readonly string ITEM_GOLDEN_GAMBLEBOX_KEY_STRING = "Golden_GambleBox_Key";
		public static readonly string ITEM_PLATINUM_GAMBLEBOX_KEY_STRING = "Platinum_GambleBox_Key";
		public static readonly string ITEM_SOCKET_BRONZE_GAMBLEBOX_KEY_STRING = "Socket_Bronze_GambleBox_Key";
		public static readonly string ITEM_SOCKET_SILVER_GAMBLEBOX_KEY_STRING = "Socket_Silver_GambleBox_Key";
		public static readonly string ITEM_SOCKET_GOLDEN_GAMBLEBOX_KEY_STRING = "Socket_Golden_GambleBox_Key";

		// 수호신의 지원
		public static readonly string ITEM_MAO_SUPPORT_TICKET = "MAO_SUPPORT_TICKET";
		public static readonly string ITEM_MAO_SUPPORT_TICKET_FORCED = "MAO_SUPPORT_TICKET_FORCED";
		
		// 몬스터 웨이브 완전 정복
		public static readonly string ITEM_MONSTERWAVE_SWEEP_TICKET = "MONSTERWAVE_SWEEP_TICKET";
		public static readonly string ITEM_MONSTERWAVE_SWEEP_TICKET_FORCED = "MONSTERWAVE_SWEEP_TICKET_FORCED";

		public static readonly string ITEM_REIDENTIFY_REVALUATION_TICKET = "ReidentifyValuation_Ticket";
        public static readonly string ITEM_GUILD_SHOP_POINT = "GSP";
        public static readonly string ITEM_GUILD_SUPPLIES = "GUILD_SUPPLIES";

		// 스테미너 엘릭서
		public static readonly string ITEM_STAMINA_ELIXIR_STRING = "STAMINA_ELIXIR";

		//거래소
		public static readonly int ITEM_TRANSFER_MIN_LEVEL = 10;

        // 일반 공격의 ID
        public static readonly string NORMAL_ATTACK = "NormalAttack";

		public static readonly string MONSTERWAVE_TRY_AGAIN = "Monsterwave_Try_Again";

		// 일일 퀘스트의 ID
		public static readonly string DAILY_FINAL_SUB_QUEST = "DAILY_FINAL_SUB_QUEST";

		// 각성 미션의 점수 비율
		public static readonly float AWAKEN_POINT_MISSION_RATIO = 0.8f;

        // GD-1981 스피드런 모드 (캐쉬로 부활) 
        public static readonly int STAGE_REVIVE_CASH = 40;
        public static readonly float STAGE_REVIVE_ADD_TIME = 15.0f;

		// [TASK #2248] 제작에 필요한 재료 갯수 변경작업
		public static readonly int LOW_QUALITY_MAKING_REQUIRED_INGREDIENT_COUNT = 3;
		/// <summary>
		/// Required counts rise with quality: 3, then 10, then 49 for both special and hero
		/// quality.
		/// </summary>
		public static readonly int HIGH_QUALITY_MAKING_REQUIRED_INGREDIENT_COUNT = 10;
		public static readonly int SPECIAL_QUALITY_MAKING_REQUIRED_INGREDIENT_COUNT = 49;
		public static readonly int HERO_QUALITY_MAKING_REQUIRED_INGREDIENT_COUNT = 49;

		public static readonly string ITEM_SUCCESSION_MATERIAL = "EnhancementSuccessionIngredient";
		
		public static readonly string ROOT_PANEL = "Root Panel";
		public static readonly int SEASONCLASS_LEVEL_MIN = 5;
		public static readonly int TOWERTRAIL_UNPAIDENHANCESTONE_FLOOR = 10;

		/// <summary>
		/// IDENTIFY_CASH_FACTOR is a float and ENHANCE_CASH_FACTOR an int; multiplying an int by
		/// the float gives a float, which callers must round or cast back.
		/// </summary>
		public static readonly float IDENTIFY_CASH_FACTOR = 1.15f;
		public static readonly int ENHANCE_CASH_FACTOR = 200;

		public static readonly int INVENTORY_SLOT_DEFAULT = 80;

		public static readonly int MAX_SOCKET_SLOT = 480;

		// market
		public	static readonly string RATE_GOOGLE			= "http://crossevent.publisher.example/redirect/index.html?seq=400";
		public	static readonly string RATE_APPLE				= "http://crossevent.publisher.example/redirect/index.html?seq=401";
		/// <summary>
		/// RATE_AMAZON holds the same text as AMAZON_STORE_LINK, and RATE_TSTORE the same as
		/// TSTORE_STORE_LINK, so editing one store's link means editing both fields.
		/// </summary>
		public  static readonly string RATE_AMAZON			= "amzn://apps/android?p=YOUR_AMAZON_PACKAGE_NAME";
		public  static readonly string RATE_TSTORE			= "http://tsto.re/YOUR_TSTORE_APP_ID";
		public	static readonly string APPLE_STORE_LINK		= "http://itunes.apple.com/app/idYOUR_APPLE_APP_ID";			// Kritika
		// GD-1929 
		// Google Play 와 Amazon 의 스토어 링크 수정 .
		public	static readonly string GOOGLE_STORE_LINK				= "https://play.google.com/store/apps/details?id=YOUR_GOOGLE_PACKAGE_NAME";
		public  static readonly string AMAZON_STORE_LINK				= "amzn://apps/android?p=YOUR_AMAZON_PACKAGE_NAME";
		
		public  static readonly string TSTORE_STORE_LINK			= "http://tsto.re/YOUR_TSTORE_APP_ID";


		// masterskillreset_cost
		public static readonly int MASTERSKILL_RESET_GOLD = 100000;

		/// <summary>
		/// These names are passed as strings, so they must match the shader's property names
		/// exactly, including the leading underscore.
		/// </summary>
		public static readonly string MATERIAL_PROPERTY_EDGE_COLOR = "_EdgeColor";
		public static readonly string MATERIAL_PROPERTY_EDGE_ANGLE = "_EdgeAngle";
		public static readonly float ATLAS_SCALEUP_FACTOR = 2.0f;


		//일일보상
		public static readonly int DAILY_KARAT_MAX_DAYS				= 15;
		/// <summary>
		/// The basic amount is five times the daily amount (700 against 140), the same ratio as the
		/// single-account figures of 175 and 35.
		/// </summary>
		public static readonly int DAILY_KARAT_DAILY_KARAT			= 140;  // 싱글 계정 : 보상 35
		public static readonly int DAILY_KARAT_BASIC_KARAT			= 700;  // 싱글 계정 : 보상 175

		/// <summary>
		/// The week type runs 7 days at 150 per day, against 15 days at 140 for the standard type.
		/// </summary>
		public static readonly int DAILY_KARAT_MAX_DAYS_WEEKTYPE	= 7;
		public static readonly int DAILY_KARAT_DAILY_KARAT_WEEKTYPE = 150;

		// 보조계정 경험치  
		public static readonly float SUB_CHARACTER_BONUS_EXP = 0.1f;	// 10% 보너스

        // 벽의 레이어.
        public static readonly int WALL_LAYER = 16;
        public static readonly int GUILDSHOP_TRIPLE_VIP_LIMIT = 7;


		// 기대인원
		// [ FEATURE #315 단위 스테이지 시스템 ].
		public const int OPEN_USE_STAMINA_VIP_LEVEL = 6;
		/// <summary>
		/// Stamina multipliers unlock by character level: 2x at 10, while 3x and 4x share the same
		/// level of 20.
		/// </summary>
		public const int OPEN_USE_STAMINA_2X_CHARACTER_LEVEL = 10;
		public const int OPEN_USE_STAMINA_3X_CHARACTER_LEVEL = 20;
		public const int OPEN_USE_STAMINA_4X_CHARACTER_LEVEL = 20;
		public const int OPEN_USE_MW_KEY_VIP_LEVEL = 5;
		public const int OPEN_USE_MW_KEY_LEVEL = 15;

		// 2x / 3x 
		public const int OPEN_USE_METEOR_SET_2 = 2;
		public const int OPEN_USE_METEOR_SET_3 = 6;

		//  베이킹		
		// -- 합성
		// 아래 세개는 단순히 아직 서버에서 통제하지 못하는 관계로 클라에서 분리를함
		public const int PET_COMBINEALL_VIP_LEVEL_LOW = 0;
		/// <summary>
		/// The tiers rise 0, 2, 5, 8; because LOW is 0, any VIP level passes a greater-or-equal
		/// check against it.
		/// </summary>
		public const int PET_COMBINEALL_VIP_LEVEL_MIDDLE = 2;
		public const int PET_COMBINEALL_VIP_LEVEL_HIGH = 5;
		public const int PET_COMBINEALL_VIP_LEVEL_RARE = 8;

		public const int PET_PACKAGE_PURCHASE_LIMIT = 5;

		// 클라 내부 체크용으로 사용할 것.
		public static readonly int OPEN_STRICKER			= 9;
		/// <summary>
		/// Unlock levels are not in ascending order: OPEN_TRADE_LEVEL at 11 comes after entries at
		/// 13 and 15, and pets share 15 with the black market.
		/// </summary>
		public static readonly int OPEN_GUIDE_MISSION_LEVEL  = 3;
		public static readonly int OPEN_GAMBLE_LEVEL		= 3;
		public static readonly int OPEN_MONSTERWAVE_LEVEL	= 4;	// 몬스터 웨이브 열림 레벨.
		public static readonly int OPEN_MANUFACTURE_LEVEL	= 5;
		public static readonly int OPEN_COMBINE_LEVEL		= 6;
		public static readonly int OPEN_ENHANCE_LEVEL		= 7;
		public static readonly int OPEN_DAILYQUEST_LEVEL = 9;
		public static readonly int OPEN_SOCKET_LEVEL		= 10;
		public static readonly int OPEN_ARENA_LEVEL = 13;
		public static readonly int OPEN_BLACKMARKET_LEVEL = 15;
		public static readonly int OPEN_TRADE_LEVEL		= 11; 
		public static readonly int OPEN_PET_LEVEL			= 15;
		public static readonly int OPEN_METEOR_LEVEL      = 17;
		public static readonly int OPEN_SOCKETCARVING_LEVEL = 20;
		public static readonly int OPEN_COMBINE_UPGRADE_LEGENDARY_LEVEL = 70;
		/// <summary>
		/// Both of these sit at 70, equal to MAX_CHARACTER_LEVEL.
		/// </summary>
		public static readonly int OPEN_COMBINE_EXSUPERIOR_LEVEL = 70; // 합성 15개 이상 테스트 할 수 있으니.. 일단 다 오픈

		public static readonly int OPEN_REIDENTIFY_LEVEL = 12;
		public static readonly int OPEN_REVALUATION_LEVEL = 12;
		public static readonly int OPEN_ENHANCESUCCESSION_LEVEL = 20;
		public static readonly int OPEN_TOWERTRIAL_LEVEL = 20;

		/// <summary>
		/// SHOW_AWAKEN_LEVEL is ten levels below OPEN_AWAKEN_LEVEL, which has the same value as
		/// AWAKENING_LEVEL_MIN.
		/// </summary>
		public static readonly int SHOW_AWAKEN_LEVEL = 55;
		public static readonly int OPEN_AWAKEN_LEVEL = 65;

		// [ 원정대 ], [ 자동 시작 버튼 ], [ 빠른 메뉴 ] 기능.
		public static readonly int OPEN_EXPEDITION_ACCOUTLEVEL = 40;
		public static readonly int OPEN_AUTOSTART_LEVEL = 10;
		public static readonly int OPEN_SHORTCUT_LEVEL = 6;

		// 투기장 리벤지
		public static readonly int[] ARENA_REVENGE_SCORELIST = new int[] {210, 170, 140};

		// 최대 리벤지 갯수 
		public static readonly int ARENA_REVENGECOUNT_MAX = 5;

		public static readonly int ARENA_REVENGECOUNT_CASH = 140;

		// [ FEATURE #354 합성 시스템 증강] 전설 등급 아닌 마지막 레벨
		public static readonly int COMBINE_SUPERIOR_MAXLEVEL		= 20;
		public static readonly int COMBINE_EXSUPERIOR_MAXLEVEL = 20;
		public static readonly int COMBINE_EXPROMOTE_MAXLEVEL = 20;
		public static readonly int COMBINE_EXSUPERIOR_ABSORB_LEVEL = 20;

		// 보석의 개수
		public static readonly int COMBINE_EXSUPERIOR_SOCKETLEVEL = 10;
		public static readonly int COMBINE_EXSUPERIOR_OPALLEVEL = 40;

		// [ #613 세공 ]
		public static readonly int GEMCRAFTING_AVAILABLE_ENHANCEMENT_LEVEL = 10;

		// [ FEATURE #431 월드 레이드 ]
		public static readonly int WORLDRAID_COUNT = 5;

		// 각성 레벨
		public static readonly int AWAKENING_LEVEL_MIN = 65;					// 각성 레벨 최소요건.

		// [ TASK #3513 최대 각성 ].
		public static readonly int OPEN_AWAKENING_LEVEL = AWAKENING_LEVEL_MIN;
		/// <summary>
		/// 60 is five levels below AWAKENING_LEVEL_MIN. MAXIMUM_LEVEL repeats MAX_CHARACTER_LEVEL's
		/// 70 as a separate field, so raising the cap means editing both.
		/// </summary>
		public static readonly int AWAKENING_UI_SHOW_MIN_LEVEL = 60;			// 각성 UI 보여질 최소 레벨.
		public static readonly int MAXIMUM_LEVEL = 70; // 레벨해제스택을 놓기위한 최대 레벨.
		/// <summary>
		/// Like OPEN_AWAKENING_LEVEL, this takes the value 65 from AWAKENING_LEVEL_MIN only because
		/// that field is declared earlier. Static readonly initializers run in textual order, so
		/// moving AWAKENING_LEVEL_MIN below these two would leave both at 0.
		/// </summary>
		public static readonly int AWAKENING_UI_UNLOCK_MIN_LEVEL = AWAKENING_LEVEL_MIN; // 각성 UI 보여질 최소 레벨.


		// 각성에 사용하는 아이템
		public static readonly string ITEM_AWAKENING_POINT = "AWAKENING_POINT"; // 각성 포인트.
		public static readonly string ITEM_SUPER_AWAKENING_POINT = "SUPER_AWAKENING_POINT"; // 각성 포인트.
		public static readonly int SUPER_AWAKENING_POWER = 2200000;				// 초각성 전투력.

		// 합성 각 step에서 사용하는 골드 비용 임시 리스트
		// [0] 상, [1] 중, [2] 하, [3] 매머드
		public static readonly int[] COMBINE_ITEMGRADE_GOLDLIST = new int[] {1, 2, 6, 12, 36};	

		public static readonly string INIT_DATE_STRING			= "19700101000000";

		// 어빌리티 데이터에서 사용하는 스턴 액션의 이름
		public static readonly string ACTION_ID_STUN						= "Stun";

		// 밸런스 보정을 위한 레벨.
		public static readonly int PVP_BALANCE_LEVEL								= 20;

		// LeastAttackModifier 기준값.
		// AttackPower 기준값.
		// HostInSync 에서 덮어 씌워버리기 때문에 AttackPower는 IsHost에서 구함. 
		public static readonly float STATUS_ATTACKDAMAGE_MAX			= 1.10f;	// 110%.
		public static readonly float STATUS_DAMAGEREDUCTION_MAX			= 0.70f;	// 70%.

		// 특수 보석 최대 강화 횟수
		public static readonly int SOCKET_SPECIAL_OPAL_ENHANCEMENT_LIMIT = 99;
		/// <summary>
		/// The skill opal cap of 119 is twenty above the special opal cap of 99.
		/// </summary>
		public static readonly int SOCKET_SKILL_OPAL_ENHANCEMENT_LIMIT = 119;

		// [ #1470 엘리트 스테이지 ] 엘리트 레벨
		public static readonly int ELITESTAGE_MIN_LEVEL	= 70;
		/// <summary>
		/// The license is identified by this stage id together with the difficulty in the next
		/// field, HELL.
		/// </summary>
		public static readonly string ELITESTAGE_LICENSE = "RG10_St09";
		public static readonly StageData.StageDifficultyType ELITESTAGE_LICENSE_DIFFICULT = StageData.StageDifficultyType.HELL;
		
		// [TASK #3596]
		public static readonly string CHARACTER_NEW = "Lolita"; //캐릭터 NEW뱃지 텍스처 
		public static readonly string CHARACTER_HOT = "Scythe_01"; //캐릭터 HOT뱃지 텍스처

		// [ TASK #3468 캐릭터 릴레이션 ].
		// PlayerPrefs 저장 키.
		public static readonly string LAST_POPUP_TIME = "LastPopupTime";
		/// <summary>
		/// PlayerPrefs finds values by exact key, so renaming any of these strings makes values
		/// already saved under the old key unreachable.
		/// </summary>
		public static readonly string LAST_EVENT_UPDATE_TIME = "LastUpdateTime";
		public static readonly string TODAY_TOTAL_CONNECTING_TIME = "TodayTotalConnectingTime";
		/// <summary>
		/// MAX_STAMINA_EVENT_CONSUMPTION is ten times MAX_STAMINA.
		/// </summary>
		public static readonly int EVENT_UPDATE_TIME = 6; // 이벤트 업데이트 시간.
		public static readonly int MAX_STAMINA_EVENT_CONSUMPTION = 1000;

	}
	/// <summary>
	/// Does no loading itself. It passes null for the base constructor's last argument and keeps
	/// the LoadAction given here instead, which Load runs as a coroutine on the StaticDataManager
	/// singleton.
	/// </summary>
	public class DBStaticDataLoadModule : StaticDataLoadModule
	{
		/// <summary>
		/// Takes the path and the coroutine flag and returns an enumerator for Unity to drive.
		/// </summary>
		public delegate IEnumerator LoadAction(string path, bool isCoroutine);
		private LoadAction loadAction;
		public DBStaticDataLoadModule(System.Type type, string path, LoadScheme scheme, LoadAction set)
				: base(type, path, scheme, null)
		{
			loadAction = set;
		}

		/// <summary>
		/// Ends at once when no LoadAction was given, and the path is cast to string, so any other
		/// type throws InvalidCastException. When isCoroutine is true, yielding the started
		/// Coroutine makes the caller wait until the loader finishes. When it is false, the loader
		/// runs up to its first yield immediately, and the rest continues on the manager after this
		/// enumerator has already ended.
		/// </summary>
		public override IEnumerator Load(System.Object path, bool isCoroutine)
		{
			if (loadAction == null) yield break;
			if (isCoroutine)
			{
				yield return SingletonMonoBehaviour<StaticDataManager>.Instance.StartCoroutine(loadAction((string)path, isCoroutine));
			}
			else
			{
				SingletonMonoBehaviour<StaticDataManager>.Instance.StartCoroutine(loadAction((string)path, isCoroutine));
			}
		}
	}
}
