/*
 * Holds every game data table as fields on one persistent singleton and fills them from binary
 * files through an ordered list of load modules. Init registers each table in loadList with a
 * relative path, a load scheme, and either a database Init method or a lambda that stores the
 * result. InitData then walks that list one module at a time, waiting on each and reporting the
 * fraction done to an optional progress callback; InitDataEditor starts every module without
 * waiting. DB-scheme modules fill their own database objects. Simple and SimpleString modules
 * deserialize one object or string list and pass it to a lambda that stores it and, for some
 * types, runs a post-processing step. ConvertXmlToBinary goes the other way in the editor: it
 * reads each table's XML source and writes the binary files the runtime path reads, splitting the
 * action table into one file per action plus an index.
 */
namespace StaticData
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Locale;
    using UnityEngine;
    using Debug = UnityEngine.Debug;

    /// <summary>
    /// A SingletonMonoBehaviour, so other code reaches these tables through the shared instance.
    /// Each public table field holds its initializer (an empty database, a default object or null)
    /// until the module registered for it in SetLoadList has run, so callers must not read tables
    /// before InitData or InitDataEditor has done its work.
    /// </summary>
    public class StaticDataManager : SingletonMonoBehaviour<StaticDataManager>
    {
        /// <summary>
        /// The field's declared type is the plain StaticDatabase base while the instance is an
        /// OverridableStaticDatabase. Code using the field sees only the base type's members unless
        /// it casts. SetLoadList and ConvertAll both reach it through the base-type Init and
        /// InitSimple.
        /// </summary>
        public StaticDatabase<ClassData> ClassInfo = new OverridableStaticDatabase<ClassData>();

        /// <summary>
        /// The action table is an ActionStaticDatabase rather than a plain StaticDatabase. Convert
        /// recognises this type and writes it as one binary file per action, an Id-to-file index
        /// and an empty main list, instead of a single serialized file.
        /// </summary>
        public ActionStaticDatabase Action = new ActionStaticDatabase();
        public StaticDatabase<ActionGroup> actionGroup = new StaticDatabase<ActionGroup>();
        public StaticDatabase<SkillGroup> skillGroup = new StaticDatabase<SkillGroup>();
        public StaticDatabase<ActionCommandData> actionCommand = new StaticDatabase<ActionCommandData>();
        /// <summary>
        /// A dedicated database subclass for skills. SetLoadList registers its Init under
        /// typeof(SkillData), so the element type is SkillData even though the container type
        /// differs.
        /// </summary>
        public SkillDataStaticDatabase skill = new SkillDataStaticDatabase();
        public StaticDatabase<Projectile> projectile = new StaticDatabase<Projectile>();
        public StaticDatabase<BuffData> buff = new StaticDatabase<BuffData>();
        public StaticDatabase<BuffShopData> buffShop = new StaticDatabase<BuffShopData>();
        public StaticDatabase<HitControllerInfo> hitControllerInfo = new StaticDatabase<HitControllerInfo>();

        /// <summary>
        /// Stage data is the first entry added to loadList. It is therefore the first table
        /// InitData reads and the first step counted toward the progress fraction.
        /// </summary>
        public StageStaticDataStaticDatabase stageInfo = new StageStaticDataStaticDatabase();
        public StaticDatabase<MonsterWaveGroup> monsterWaveGroupInfo = new StaticDatabase<MonsterWaveGroup>();
        public StaticDatabase<NpcData> npcInfo = new StaticDatabase<NpcData>();
        public StaticDatabase<VisualEffect> visualEffectInfo = new StaticDatabase<VisualEffect>();
        public StaticDatabase<SoundRuntimeEffect> soundRuntimeEffectInfo = new StaticDatabase<SoundRuntimeEffect>();
        public StaticDatabase<ItemData> itemInfo = new StaticDatabase<ItemData>();
        public StaticDatabase<ItemDropRule> itemDropRuleInfo = new StaticDatabase<ItemDropRule>();
        /// <summary>
        /// ItemDropEquipList has no load module of its own. InitItemInfo fills it from itemInfo
        /// right after the item table's Init. It stays empty until the item module has run, and any
        /// later reload of items must also rebuild it.
        /// </summary>
        public ItemDropEquipList itemDropEquipList = new ItemDropEquipList();
        public StaticDatabase<QuestData> questInfo = new StaticDatabase<QuestData>();
        public StaticDatabase<ClearRewardInfo> clearRewardInfo = new StaticDatabase<ClearRewardInfo>();
        /// <summary>
        /// A dedicated database subclass whose load module is registered under
        /// typeof(DropRewardInfo). Like the other databases it is filled in place by its own Init
        /// rather than replaced.
        /// </summary>
        public DropRewardInfoDatabase dropRewardInfo = new DropRewardInfoDatabase();
        public StaticDatabase<MapObjectData> mapObjectInfo = new StaticDatabase<MapObjectData>();

        //----- 정적 테이블 종류들

        //--- NPC
        public StaticDatabase<NpcLevelStatusData> npcLevelStatusInfo = new StaticDatabase<NpcLevelStatusData>();
        public NpcRankStatusRateData NpcRankStatusRate;

        public StaticDatabase<EpisodeStaticData> episodeInfo = new StaticDatabase<EpisodeStaticData>();
        public StaticDatabase<TowerData> towerInfo = new StaticDatabase<TowerData>();

        /// <summary>
        /// Both tower floor databases share the OrdealTowerFloorData element type. They are
        /// separate instances loaded from separate paths, PHYSICAL_TOWER_FLOOR_LIST and
        /// MAGICAL_TOWER_FLOOR_LIST, so entries never mix between them.
        /// </summary>
        public StaticDatabase<OrdealTowerFloorData> physicalTowerFloorList = new StaticDatabase<OrdealTowerFloorData>();
        public StaticDatabase<OrdealTowerFloorData> magicalTowerFloorList = new StaticDatabase<OrdealTowerFloorData>();
        public StaticDatabase<TowerMapData> towerMapDataList = new StaticDatabase<TowerMapData>();

        public StaticDatabase<PetStatusData> petStatusData = new StaticDatabase<PetStatusData>();
        public StaticDatabase<EnhancementData> petEnhancementData = new StaticDatabase<EnhancementData>();

        /// <summary>
        /// A Simple-scheme table. It stays null until its module's lambda casts and stores the
        /// deserialized object.
        /// </summary>
        public NpcDifficultyStatusRateData NpcDifficultyStatusRate;
        public StaticDatabase<AvatarCollectionData> avatarCollectionData = new StaticDatabase<AvatarCollectionData>();
        /// <summary>
        /// Besides being assigned, this table has PostProcess called on it by its load lambda. Code
        /// that replaces it some other way must call PostProcess too to match what the loader
        /// leaves.
        /// </summary>
        public DifficultyReward difficultyRewardInfo;
        public ItemPriceTableData ItemPriceTable;
        public MeteorPriceData MeteorPriceTable;
        public StaticDatabase<MeteorStatusData> meteorStatusData = new StaticDatabase<MeteorStatusData>();

        /// <summary>
        /// Loaded through the SimpleString scheme, so it is a raw List&lt;string&gt; deserialized
        /// from its binary file, with no element type and no post-processing.
        /// </summary>
        public List<string> StageBuffNameList;

        public ItemEnhancement itemEnhancement;
        public SocketEnhancement socketEnhancement;
        public Gemcrafting gemcrafting;
        public GemcraftingStatus gemcraftingStatus;
        public ItemExAbsorbOpalEnhancement itemExAbsorbOpalEnhancement;
        /// <summary>
        /// Four fields share the ItemEnhanceTable type: equipment, pet, socket and gemcrafting.
        /// Each comes from its own path constant, so they are distinct objects even though their
        /// shapes match.
        /// </summary>
        public ItemEnhanceTable equipmentEnhanceTable;
        public ItemEnhanceTable petEnhanceTable;
        public ItemEnhanceTable socketEnhanceTable;
        public ItemEnhanceTable gemcraftingTable;
        public ItemEnhancementLimit itemEnhancementLimit;

        public GambleLevelData gambleLevelData;
        public GambleBoxData gambleBoxData;

        public StatusTable statusTableInfo;
        public AttackPower attackPowerInfo;
        public Shop shopInfo;

        /// <summary>
        /// Seven ranking reward tables share RankingRewardStaticData. Each load lambda assigns its
        /// field and then calls PostProcess on it, and ConvertAll writes them before that step.
        /// </summary>
        public RankingRewardStaticData MonsterWaveRankingRewardInfo;
        public RankingRewardStaticData ArenaRankingRewardInfo;
        public RankingRewardStaticData TeamArenaRankingRewardInfo;
        public RankingRewardStaticData TowerTrialRankingRewardInfo;
        public RankingRewardStaticData GuildTowerBattleRankingRewardInfo;
        public RankingRewardStaticData WorldRaidRankRewardInfo;
        public RankingRewardStaticData GuildWarRankingRewardInfo;

        /// <summary>
        /// Four point and round reward tables share ExstageRewardStaticData. Like the ranking
        /// tables, each one has PostProcess run by its load lambda right after assignment.
        /// </summary>
        public ExstageRewardStaticData MonsterWavePointRewardInfo;
        public ExstageRewardStaticData ArenaPointRewardInfo;
        public ExstageRewardStaticData TeamArenaPointRewardInfo;
        public ExstageRewardStaticData TeamArenaRoundRewardInfo;

        public RivalBattle RivalBattleInfo;
        /// <summary>
        /// Character and account experience share the ExpTable type. They are loaded from EXP_TABLE
        /// and ACCOUNT_EXP_TABLE respectively.
        /// </summary>
        public ExpTable expTable;
        public ExpTable accountExpTable;
        public SocketInvenData socketInvenData;
        public ItemSetEffect itemSetEffectData;
        public BossKillCameraPosition bossKillCameraPosition;
        public InvenData invenData;
        public VipStaticData vipStaticData;
        public VipStaticRewardData vipStaticRewardData;
        public NpcStrikerData npcStrikerInfo;
        public Tutorial tutorialInfo;
        public ItemIdentify itemIdentifyInfo;
        public ItemExAbsorbData itemAbsorbInfo;
        public InAppPurchase inAppPurchaseInfo;
        /// <summary>
        /// Filled by a SimpleString module whose path ends with the language current when
        /// SetLoadList ran. Every entry is then lowercased in place, so comparisons against it
        /// expect lowercased input.
        /// </summary>
        public List<string> forbiddenWordChattingInfo;
        public Fonts fontInfo;
        public GoogleAchievementTable googleAchivementInfo;
        public FriendData friendMaxInfo;
        public ClassOpenMissionData classOpenMission;
        public EnhancementSuccession enhancementSuccesionInfo;
        public MeteorSlotData meteorSlotInfo;
        public TodayStageInfo todayStageInfo;
        public ResurrectInfo resurrectInfo;
        public GuildShopData guildShopInfo;
        public GuildLevelTable guildLevelTable;
        public ArenaPowerRewardData arenaPowerRewardInfo;

        public SeasonClassData seasonClassData;
        public KnowHowData knowHowData;
        /// <summary>
        /// Both reset cost tables use SkillResetCostTable. They are read from RESET_COST_DATA and
        /// SUPER_AWAKEN_RESET_COST_DATA.
        /// </summary>
        public SkillResetCostTable resetCostTable;
        public SkillResetCostTable superAwakenResetCostTable;

        public ConstantsData constants;
        public ItemUpgradeData itemUpgradeData;
        public ItemExUpgradeData itemExUpgradeData;
        public ItemExPromoteData itemExPromoteData;
        public DefaultAnimationPath defaultAnimationPath;

        public ExpeditionStageTable expeditionStageTable;
        public ExpeditionRewardExpTbls expeditionRewardExpTbls;
        public GuildWarRewardData guildWarRewardData;
        public SocketCarvingIngredientData socketCarvingIngredientData;
        public GemSocketUnequipPrice gemSocketUnequipPriceInfo;
        public SocketSellingPrice socketSellingPriceInfo;
        public OpalEnhancementProb opalEnhancementProbInfo;
        /// <summary>
        /// Uses the same SocketEnhancement type as socketEnhancement but is loaded from
        /// OPAL_ENHANCEMENT into a separate object.
        /// </summary>
        public SocketEnhancement opalEnhancement;
        /// <summary>
        /// Two reward tables share ReturnLoginRewardData: returnLoginReward from
        /// RETURN_LOGIN_REWARD and updateAttendReward from UPDATE_ATTEND_REWARD.
        /// </summary>
        public ReturnLoginRewardData returnLoginReward;
        public ReturnLoginRewardData updateAttendReward;
        public EliteStageBoxStaticData eliteStageBox;
        public MissionNavigationData missionNavigationData;
        public GuideMissionData guideMissionData;
        public CustomPackageData customPackageData;
        public ConnectingTimeReward connectingTimeReward;
        public KCoinData kCoinData;
        public StaminaConsumptionEventData staminaConsumptionEventData;
        public PetSetData petSetData;

        public StaticDatabase<LoginRewardData> loginRewardData = new StaticDatabase<LoginRewardData>();
        public StaticDatabase<WorldRaidData> worldRaidData = new StaticDatabase<WorldRaidData>();
        public StaticDatabase<AwakenMissionData> awakenMissionData = new StaticDatabase<AwakenMissionData>();
        public StaticDatabase<AwakenMissionData> superAwakenMissionData = new StaticDatabase<AwakenMissionData>();
        public StaticDatabase<AiData> aiData = new StaticDatabase<AiData>();

        /// <summary>
        /// Starts as a default-constructed GeneralInfo so it is never null before loading. Its load
        /// lambda replaces it with the deserialized object and calls Postprocess, so values read
        /// before then are defaults.
        /// </summary>
        public GeneralInfo generalInfo = new GeneralInfo();

        /// <summary>
        /// Like generalInfo, this starts as a fresh default object. It is replaced and
        /// post-processed by its Simple module's lambda.
        /// </summary>
        public MasterSkillData masterSkill = new MasterSkillData();

        public StaticDatabase<GuildTowerData> guildTowerData = new StaticDatabase<GuildTowerData>();
        public StaticDatabase<GuildWarTowerData> guildWarTowerData = new StaticDatabase<GuildWarTowerData>();


        /// <summary>
        /// Guards against loading twice. InitData and InitDataEditor both return at once when it is
        /// true. InitData sets it only after every module has finished. InitDataEditor sets it as
        /// soon as all modules have been started.
        /// </summary>
        public bool isInitData;
        /// <summary>
        /// Set only by InitDataWithLoadingBar and left in place afterwards. InitData checks it for
        /// null before each report, so a plain InitData call loads without progress reports.
        /// </summary>
        private AssetBundleManagerInternal.OnProgress onProgress;
        
        /// <summary>
        /// Lists quest Ids by every level at which each quest can be accepted. InitQuestInfo fills
        /// it, and so does ConvertAll, with one Add per level from AcceptMinLevel to AcceptMaxLevel
        /// inclusive, so one level key receives many quests.
        /// </summary>
        public MultiSortedDictionary<int, string> questDicByAcceptLevel = new MultiSortedDictionary<int, string>();

        /// <summary>
        /// The ordered list of all load modules built by SetLoadList. Its order is the order
        /// InitData reads tables, and its Count is the denominator of the progress fraction.
        /// </summary>
        private List<StaticDataLoadModule> loadList = new List<StaticDataLoadModule>();


        /// <summary>
        /// Prepares the manager without reading any data: the load list is only described here, and
        /// the actual reading happens later in InitData or InitDataEditor.
        /// </summary>
        public override void Init()
        {
            // Keeps the whole GameObject, and so the loaded tables, alive across scene loads
            // instead of destroying it with the scene that created it.
            DontDestroyOnLoad(this.gameObject);
            SetLoadList();
        }


        /// <summary>
        /// Entry point for loading behind a loading screen. It stores the progress callback and
        /// then runs InitData to completion as a nested coroutine.
        /// </summary>
        public IEnumerator InitDataWithLoadingBar(AssetBundleManagerInternal.OnProgress progress)
        {
            this.onProgress = progress;
            // Yielding on StartCoroutine makes this coroutine finish only after InitData has
            // loaded every module, so a caller waiting on it sees fully loaded data.
            yield return StartCoroutine(this.InitData());
        }

        /// <summary>
        /// Loads one module according to its scheme. With isCoroutine true a DB load is awaited;
        /// with false it is only started. Simple and SimpleString loads are synchronous and store
        /// their result in sdl.value.
        /// </summary>
        IEnumerator InitDataInternal(StaticDataLoadModule sdl, bool isCoroutine)
        {
            string staticDataPath = StaticdataConstants.DEFAULT_STATICDATA_PATH;
            // The value that takes effect is BINARY_STATICDATA_PATH, the folder Convert writes to
            // under Resources. DEFAULT_STATICDATA_PATH is the XML source folder read during
            // conversion. Each module's relative path is appended to this prefix.
            staticDataPath = StaticdataConstants.BINARY_STATICDATA_PATH;


            // DB modules hand the full path and the mode flag to the module's Load coroutine,
            // which works with the database Init method or loader registered for it in
            // SetLoadList.
            if (sdl.scheme == StaticDataLoadModule.LoadScheme.DB)
            {
                // In coroutine mode the caller waits for the whole DB load, so InitData's progress
                // count advances only after this table is complete.
                if (isCoroutine)
                    yield return StartCoroutine(sdl.Load(staticDataPath + sdl.path, isCoroutine));
                else
                {
                    // In non-coroutine mode the load is started without waiting. Unity runs a new
                    // coroutine up to its first yield before StartCoroutine returns, so a loader
                    // that does not yield in this mode completes here, and one that does yield
                    // continues on later frames.
                    StartCoroutine(sdl.Load(staticDataPath + sdl.path, isCoroutine));


                }
            }
            else if (sdl.scheme == StaticDataLoadModule.LoadScheme.Simple)
            {
                // Simple modules deserialize one object from the module's binary file and store it
                // in sdl.value. The module's type is passed along, but the bytes decide what
                // object comes back.
                sdl.value = initSimpleStaticData(staticDataPath + sdl.path, sdl.type);
            }
            else if (sdl.scheme == StaticDataLoadModule.LoadScheme.SimpleString)
            {
                // SimpleString modules read a serialized List<string> from the binary file. No
                // element type is involved, which is why those modules are registered with a null
                // type.
                sdl.value = initStringStaticData(staticDataPath + sdl.path);
            }
        }

        /// <summary>
        /// Registers every table as a load module, in the order they will be read. DB modules pass
        /// a method taking a path and a coroutine flag and returning an IEnumerator, such as a
        /// database's Init or InitItemInfo. Simple modules pass a lambda that receives the
        /// deserialized object, casts it to the field's type and stores it. Adding a table means
        /// adding a module here and a matching step in ConvertAll so its binary file exists.
        /// </summary>
        void SetLoadList()
        {
            // Each DB entry gives the row type, the path constant relative to the binary folder,
            // the DB scheme, and the Init of the database field it fills. The database object
            // stays the same instance and is filled in place.
            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(StageStaticData), StaticdataConstants.STAGE_LIST, StaticDataLoadModule.LoadScheme.DB, stageInfo.Init));
            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(ClassData), StaticdataConstants.CLASS_LIST, StaticDataLoadModule.LoadScheme.DB, ClassInfo.Init));
            // The action database's Init receives the path of the empty main list. Convert also
            // writes an Id index next to it, and the action loader reads entries through that
            // index.
            this.loadList.Add(new DBStaticDataLoadModule(typeof(StaticData.Action), StaticdataConstants.ACTION_LIST, StaticDataLoadModule.LoadScheme.DB, this.Action.Init));
            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(ActionGroup), StaticdataConstants.ACTION_GROUP_LIST, StaticDataLoadModule.LoadScheme.DB, actionGroup.Init));
            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(SkillGroup), StaticdataConstants.SKILL_GROUP_LIST, StaticDataLoadModule.LoadScheme.DB, skillGroup.Init));
            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(ActionCommandData), StaticdataConstants.ACTION_COMMAND_LIST, StaticDataLoadModule.LoadScheme.DB, actionCommand.Init));
            // The skill table's Init belongs to the SkillDataStaticDatabase subclass, while the
            // row type registered is SkillData.
            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(SkillData), StaticdataConstants.SKILL_LIST, StaticDataLoadModule.LoadScheme.DB,
                    skill.Init));
            this.loadList.Add(new DBStaticDataLoadModule(typeof(Projectile), StaticdataConstants.PROJECTILE_LIST, StaticDataLoadModule.LoadScheme.DB, projectile.Init));
            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(BuffData), StaticdataConstants.BUFF_LIST, StaticDataLoadModule.LoadScheme.DB, buff.Init));
            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(BuffShopData), StaticdataConstants.BUFF_SHOP, StaticDataLoadModule.LoadScheme.DB, buffShop.Init));
            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(HitControllerInfo), StaticdataConstants.HITCONTROLLERINFO_LIST, StaticDataLoadModule.LoadScheme.DB,
                    hitControllerInfo.Init));
            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(NpcData), StaticdataConstants.NPC_LIST, StaticDataLoadModule.LoadScheme.DB,
                    npcInfo.Init));
            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(VisualEffect), StaticdataConstants.VISUAL_EFFECT_LIST, StaticDataLoadModule.LoadScheme.DB,
                    visualEffectInfo.Init));
            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(SoundRuntimeEffect), StaticdataConstants.SOUND_RUNTIME_EFFECT_LIST, StaticDataLoadModule.LoadScheme.DB,
                    soundRuntimeEffectInfo.Init));
            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(ItemDropRule), StaticdataConstants.ITEMDROPRULE_LIST, StaticDataLoadModule.LoadScheme.DB,
                    itemDropRuleInfo.Init));
            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(MapObjectData), StaticdataConstants.MAP_OBJECT_LIST, StaticDataLoadModule.LoadScheme.DB,
                    mapObjectInfo.Init));
            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(ClearRewardInfo), StaticdataConstants.CLEAR_REWARD_LIST, StaticDataLoadModule.LoadScheme.DB,
                    clearRewardInfo.Init));
            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(DropRewardInfo), StaticdataConstants.DROP_REWARD_LIST, StaticDataLoadModule.LoadScheme.DB,
                    dropRewardInfo.Init));
            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(MonsterWaveGroup), StaticdataConstants.MONSTER_WAVE_LIST, StaticDataLoadModule.LoadScheme.DB,
                    monsterWaveGroupInfo.Init));
            // NPC level status rows go into npcLevelStatusInfo; NpcRankStatusRate and
            // NpcDifficultyStatusRate are separate fields not filled by this module.
            this.loadList.Add(new DBStaticDataLoadModule(
                typeof(NpcLevelStatusData),
                StaticdataConstants.NPC_STATUS_LIST,
                StaticDataLoadModule.LoadScheme.DB,
                npcLevelStatusInfo.Init));
            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(EpisodeStaticData), StaticdataConstants.EPISODE_LIST, StaticDataLoadModule.LoadScheme.DB,
                    episodeInfo.Init));

            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(TowerData), StaticdataConstants.TOWER_LIST, StaticDataLoadModule.LoadScheme.DB,
                    towerInfo.Init));


            // The physical and magical floor modules share a row type but point at different paths
            // and different databases.
            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(OrdealTowerFloorData), StaticdataConstants.PHYSICAL_TOWER_FLOOR_LIST, StaticDataLoadModule.LoadScheme.DB,
                    physicalTowerFloorList.Init));
            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(OrdealTowerFloorData), StaticdataConstants.MAGICAL_TOWER_FLOOR_LIST, StaticDataLoadModule.LoadScheme.DB,
                    magicalTowerFloorList.Init));
            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(PetStatusData), StaticdataConstants.TOWER_MAP_LIST, StaticDataLoadModule.LoadScheme.DB,
                    towerMapDataList.Init));
            this.loadList.Add(new DBStaticDataLoadModule(typeof(PetStatusData), StaticdataConstants.PET_STATUS_LIST, StaticDataLoadModule.LoadScheme.DB,
                    this.petStatusData.Init));
            this.loadList.Add(new DBStaticDataLoadModule(typeof(EnhancementData), StaticdataConstants.PET_ENHANCEMENT_DATA, StaticDataLoadModule.LoadScheme.DB,
                    this.petEnhancementData.Init));

            this.loadList.Add(new DBStaticDataLoadModule(typeof(AvatarCollectionData), StaticdataConstants.AVATAR_COLLECTION_DATA, StaticDataLoadModule.LoadScheme.DB,
                    this.avatarCollectionData.Init));

            // Items are loaded through InitItemInfo instead of itemInfo.Init directly, so that
            // itemDropEquipList is rebuilt from the item table as part of the same module.
            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(ItemData), StaticdataConstants.ITEM_LIST, StaticDataLoadModule.LoadScheme.DB,
                    this.InitItemInfo));
            // Quests are loaded through InitQuestInfo, which fills questInfo and then indexes each
            // quest by acceptable level in questDicByAcceptLevel.
            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(QuestData), StaticdataConstants.QUEST_LIST, StaticDataLoadModule.LoadScheme.DB, InitQuestInfo));
            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(MeteorStatusData), StaticdataConstants.METEOR_STATUS_LIST, StaticDataLoadModule.LoadScheme.DB,
                    meteorStatusData.Init));

            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(GuildTowerData), StaticdataConstants.GUILD_TOWER_LIST, StaticDataLoadModule.LoadScheme.DB,
                    guildTowerData.Init));

            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(LoginRewardData), StaticdataConstants.LOGIN_REWARD_LIST, StaticDataLoadModule.LoadScheme.DB,
                    loginRewardData.Init));

            this.loadList.Add(
                new DBStaticDataLoadModule(
                    typeof(WorldRaidData),
                    StaticdataConstants.WORLD_RAID_LIST,
                    StaticDataLoadModule.LoadScheme.DB,
                    worldRaidData.Init));

            // Awaken and super awaken missions share AwakenMissionData but come from separate
            // paths into separate databases.
            this.loadList.Add(
                new DBStaticDataLoadModule(
                    typeof(AwakenMissionData),
                    StaticdataConstants.AWAKEN_MISSION_LIST,
                    StaticDataLoadModule.LoadScheme.DB,
                    awakenMissionData.Init));
            this.loadList.Add(
                new DBStaticDataLoadModule(
                    typeof(AwakenMissionData),
                    StaticdataConstants.SUPER_AWAKEN_MISSION_LIST,
                    StaticDataLoadModule.LoadScheme.DB,
                    superAwakenMissionData.Init));

            // AI data is a DB-scheme table like the others, filled in place through aiData.Init.
            this.loadList.Add(new DBStaticDataLoadModule(typeof(AiData), StaticdataConstants.AI_DATA_LIST, StaticDataLoadModule.LoadScheme.DB, aiData.Init));

            this.loadList.Add(
                new DBStaticDataLoadModule(typeof(GuildWarTowerData), StaticdataConstants.GUILD_WAR_TOWER_DATA_LIST, StaticDataLoadModule.LoadScheme.DB,
                    guildWarTowerData.Init));
            // First of the Simple modules. The lambda replaces generalInfo with the deserialized
            // object and runs Postprocess on it. If the bytes held another type, the cast would
            // throw InvalidCastException.
            this.loadList.Add(new StaticDataLoadModule(
                typeof(GeneralInfo), 
                StaticdataConstants.GENERAL_INFO_PATH, 
                StaticDataLoadModule.LoadScheme.Simple, 
                 obj => { generalInfo = (GeneralInfo)obj; generalInfo.Postprocess(); }));
            // Most Simple lambdas only cast and assign. Those written with a block also call a
            // post-processing method right after assignment, so the stored object has already been
            // processed by the time the module finishes.
            this.loadList.Add(new StaticDataLoadModule(
                typeof(NpcDifficultyStatusRateData), 
                StaticdataConstants.NPC_DIFFICULTY_STATUS, 
                StaticDataLoadModule.LoadScheme.Simple, 
                obj => this.NpcDifficultyStatusRate = (NpcDifficultyStatusRateData)obj));

            // Price tables for items and meteors are plain assignments with no post-processing
            // step.
            this.loadList.Add(
                new StaticDataLoadModule(typeof(ItemPriceTableData), StaticdataConstants.ITEM_PRICE_TABLE, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.ItemPriceTable = (ItemPriceTableData)obj));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(MeteorPriceData), StaticdataConstants.METEOR_PRICE_TABLE, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.MeteorPriceTable = (MeteorPriceData)obj));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(ItemEnhancement), StaticdataConstants.ITEM_ENHANCEMENT, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.itemEnhancement = (ItemEnhancement)obj));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(SocketEnhancement), StaticdataConstants.SOCKET_ENHANCEMENT, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.socketEnhancement = (SocketEnhancement)obj));


            this.loadList.Add(
                new StaticDataLoadModule(typeof(Gemcrafting), StaticdataConstants.GEMCRAFTING, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.gemcrafting = (Gemcrafting)obj));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(GemcraftingStatus), StaticdataConstants.GEMCRAFTING_STATUS, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.gemcraftingStatus = (GemcraftingStatus)obj));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(ItemExAbsorbOpalEnhancement), StaticdataConstants.ITEM_EX_ABSORB_OPAL_ENHANCEMENT, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.itemExAbsorbOpalEnhancement = (ItemExAbsorbOpalEnhancement)obj));

            // The four ItemEnhanceTable modules each assign a different field. Swapping their path
            // constants would silently swap the tables, because the cast succeeds for any of them.
            this.loadList.Add(
                new StaticDataLoadModule(typeof(ItemEnhanceTable), StaticdataConstants.EQUIPMENT_ENHANCEMENT_TABLE, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.equipmentEnhanceTable = (ItemEnhanceTable)obj));
            this.loadList.Add(
                new StaticDataLoadModule(typeof(ItemEnhanceTable), StaticdataConstants.SOCKET_ENHANCEMENT_TABLE, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.socketEnhanceTable = (ItemEnhanceTable)obj));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(ItemEnhanceTable), StaticdataConstants.GEMCRAFTING_TABLE, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.gemcraftingTable = (ItemEnhanceTable)obj));
            this.loadList.Add(
                new StaticDataLoadModule(typeof(ItemEnhanceTable), StaticdataConstants.PET_ENHANCEMENT_TABLE, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.petEnhanceTable = (ItemEnhanceTable)obj));

            // The enhancement limit table is post-processed right after assignment, like the
            // difficulty reward table below.
            this.loadList.Add(
                new StaticDataLoadModule(typeof(ItemEnhancementLimit), StaticdataConstants.ITEM_ENHANCEMENT_LIMIT, StaticDataLoadModule.LoadScheme.Simple,
                 obj => { this.itemEnhancementLimit = (ItemEnhancementLimit)obj; this.itemEnhancementLimit.PostProcess(); }));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(DifficultyReward), StaticdataConstants.DIFFICULTY_REWARD, StaticDataLoadModule.LoadScheme.Simple,
                 obj => { this.difficultyRewardInfo = (DifficultyReward)obj; this.difficultyRewardInfo.PostProcess(); }));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(GambleLevelData), StaticdataConstants.GAMBLE_BOX_LEVEL, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.gambleLevelData = (GambleLevelData)obj));
            this.loadList.Add(
                new StaticDataLoadModule(typeof(GambleBoxData), StaticdataConstants.GAMBLE_BOX_DATA, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.gambleBoxData = (GambleBoxData)obj));


            this.loadList.Add(
                new StaticDataLoadModule(typeof(StatusTable), StaticdataConstants.STATUS_TABLE, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.statusTableInfo = (StatusTable)obj));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(AttackPower), StaticdataConstants.ATTACK_POWER, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.attackPowerInfo = (AttackPower)obj));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(Shop), StaticdataConstants.SHOP, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.shopInfo = (Shop)obj));

            // Each ranking and point reward module follows the same pattern: assign the field,
            // then call PostProcess on the object just stored.
            this.loadList.Add(
                new StaticDataLoadModule(typeof(RankingRewardStaticData), StaticdataConstants.MONSTER_WAVE_RANKING_REWARD, StaticDataLoadModule.LoadScheme.Simple,
                 obj => { this.MonsterWaveRankingRewardInfo = (RankingRewardStaticData)obj; this.MonsterWaveRankingRewardInfo.PostProcess(); }));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(RankingRewardStaticData), StaticdataConstants.ARENA_RANKING_REWARD, StaticDataLoadModule.LoadScheme.Simple,
                obj => { this.ArenaRankingRewardInfo = (RankingRewardStaticData)obj; ArenaRankingRewardInfo.PostProcess(); }));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(ExstageRewardStaticData), StaticdataConstants.MONSTER_WAVE_POINT_REWARD, StaticDataLoadModule.LoadScheme.Simple,
                obj => { this.MonsterWavePointRewardInfo = (ExstageRewardStaticData)obj; MonsterWavePointRewardInfo.PostProcess(); }));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(ExstageRewardStaticData), StaticdataConstants.ARENA_POINT_REWARD, StaticDataLoadModule.LoadScheme.Simple,
                obj => { this.ArenaPointRewardInfo = (ExstageRewardStaticData)obj; ArenaPointRewardInfo.PostProcess(); }));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(RankingRewardStaticData), StaticdataConstants.TEAM_ARENA_RANKING_REWARD, StaticDataLoadModule.LoadScheme.Simple,
                 obj => { this.TeamArenaRankingRewardInfo = (RankingRewardStaticData)obj; this.TeamArenaRankingRewardInfo.PostProcess(); }));
            this.loadList.Add(
                new StaticDataLoadModule(typeof(ExstageRewardStaticData), StaticdataConstants.TEAM_ARENA_POINT_REWARD, StaticDataLoadModule.LoadScheme.Simple,
                 obj => { this.TeamArenaPointRewardInfo = (ExstageRewardStaticData)obj; this.TeamArenaPointRewardInfo.PostProcess(); }));
            this.loadList.Add(
                new StaticDataLoadModule(typeof(ExstageRewardStaticData), StaticdataConstants.TEAM_ARENA_ROUND_REWARD, StaticDataLoadModule.LoadScheme.Simple,
                 obj => { this.TeamArenaRoundRewardInfo = (ExstageRewardStaticData)obj; this.TeamArenaRoundRewardInfo.PostProcess(); }));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(RankingRewardStaticData), StaticdataConstants.TOWER_TRIAL_RANKING_REWARD, StaticDataLoadModule.LoadScheme.Simple,
                 obj => { this.TowerTrialRankingRewardInfo = (RankingRewardStaticData)obj; TowerTrialRankingRewardInfo.PostProcess(); }));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(RankingRewardStaticData), StaticdataConstants.GUILD_TOWER_BATTE_RANKING_REWARD, StaticDataLoadModule.LoadScheme.Simple,
                 obj => { this.GuildTowerBattleRankingRewardInfo = (RankingRewardStaticData)obj; GuildTowerBattleRankingRewardInfo.PostProcess(); }));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(RankingRewardStaticData), StaticdataConstants.WORLD_RAID_RANKING_REWARD, StaticDataLoadModule.LoadScheme.Simple,
                 obj => { this.WorldRaidRankRewardInfo = (RankingRewardStaticData)obj; WorldRaidRankRewardInfo.PostProcess(); }));
            
            this.loadList.Add(
                new StaticDataLoadModule(typeof(RankingRewardStaticData), StaticdataConstants.GUILD_WAR_RANKING_REWARD, StaticDataLoadModule.LoadScheme.Simple,
                 obj => { this.GuildWarRankingRewardInfo = (RankingRewardStaticData)obj; GuildWarRankingRewardInfo.PostProcess(); }));

            // Rival battle data is assigned inside a block but has no post-processing call.
            this.loadList.Add(
                new StaticDataLoadModule(typeof(RivalBattle), StaticdataConstants.RIVAL_BATTLE_DATA, StaticDataLoadModule.LoadScheme.Simple,
                 obj => { this.RivalBattleInfo = (RivalBattle)obj; }));

            // Both experience tables deserialize as ExpTable and differ only in path and target
            // field.
            this.loadList.Add(
                new StaticDataLoadModule(typeof(ExpTable), StaticdataConstants.EXP_TABLE, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.expTable = (ExpTable)obj));
            this.loadList.Add(
                new StaticDataLoadModule(typeof(ExpTable), StaticdataConstants.ACCOUNT_EXP_TABLE, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.accountExpTable = (ExpTable)obj));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(SocketInvenData), StaticdataConstants.SOCKET_INVEN_DATA, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.socketInvenData = (SocketInvenData)obj));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(ItemSetEffect), StaticdataConstants.ITEM_SET_EFFECT_DATA, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.itemSetEffectData = (ItemSetEffect)obj));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(BossKillCameraPosition), StaticdataConstants.BOSS_KILL_CAMERA, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.bossKillCameraPosition = (BossKillCameraPosition)obj));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(InvenData), StaticdataConstants.INVEN_DATA, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.invenData = (InvenData)obj));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(VipStaticData), StaticdataConstants.VIP_DATA, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.vipStaticData = (VipStaticData)obj));
            this.loadList.Add(
                new StaticDataLoadModule(typeof(VipStaticRewardData), StaticdataConstants.VIP_REWARD_DATA, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.vipStaticRewardData = (VipStaticRewardData)obj));

            // NPC striker data runs Postprocess after assignment. Item identify, in-app purchase,
            // class open mission, master skill and elite stage box data do the same, each with its
            // own method.
            this.loadList.Add(
                new StaticDataLoadModule(typeof(NpcStrikerData), StaticdataConstants.NPC_STRIKER_DATA, StaticDataLoadModule.LoadScheme.Simple,
                 obj => { this.npcStrikerInfo = (NpcStrikerData)obj; this.npcStrikerInfo.Postprocess(); }));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(Tutorial), StaticdataConstants.TUTORIAL, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.tutorialInfo = (Tutorial)obj));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(ItemIdentify), StaticdataConstants.ITEMIDENTIFY, StaticDataLoadModule.LoadScheme.Simple,
                 obj => { this.itemIdentifyInfo = (ItemIdentify)obj; this.itemIdentifyInfo.Postprocess(); }));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(ItemExAbsorbData), StaticdataConstants.ITEMEXABSORB, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.itemAbsorbInfo = (ItemExAbsorbData)obj));


            this.loadList.Add(
                new StaticDataLoadModule(typeof(InAppPurchase), StaticdataConstants.IN_APP_PURCHASE, StaticDataLoadModule.LoadScheme.Simple,
                 obj => { this.inAppPurchaseInfo = (InAppPurchase)obj; this.inAppPurchaseInfo.PostProcess(); }));


            this.loadList.Add(
                new StaticDataLoadModule(typeof(Fonts), StaticdataConstants.FONTS, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.fontInfo = (Fonts)obj));

            this.loadList.Add(
                new StaticDataLoadModule(typeof(GoogleAchievementTable), StaticdataConstants.GOOGLEPLAY_ACHIEVEMENT_TABLE, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.googleAchivementInfo = (GoogleAchievementTable)obj));
            // Friend limits are stored in friendMaxInfo with a plain assignment.
            this.loadList.Add(
              new StaticDataLoadModule(typeof(FriendData), StaticdataConstants.FRIEND_DATA, StaticDataLoadModule.LoadScheme.Simple,
                 obj => friendMaxInfo = (FriendData)obj));
            this.loadList.Add(
              new StaticDataLoadModule(typeof(ClassOpenMissionData), StaticdataConstants.CLASS_OPEN_MISSION_DATA, StaticDataLoadModule.LoadScheme.Simple,
                 obj => { classOpenMission = (ClassOpenMissionData)obj; classOpenMission.Postprocess(); }));

            this.loadList.Add(
              new StaticDataLoadModule(typeof(EnhancementSuccession), StaticdataConstants.ITEM_ENHANCEMENT_SUCCESSION, StaticDataLoadModule.LoadScheme.Simple,
                 obj => enhancementSuccesionInfo = (EnhancementSuccession)obj));

            this.loadList.Add(
              new StaticDataLoadModule(typeof(MeteorSlotData), StaticdataConstants.METEOR_SLOT_OPEN, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.meteorSlotInfo = (MeteorSlotData)obj));
            this.loadList.Add(
              new StaticDataLoadModule(typeof(TodayStageInfo), StaticdataConstants.TODAY_STAGE_INFO, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.todayStageInfo = (TodayStageInfo)obj));
            this.loadList.Add(
              new StaticDataLoadModule(typeof(ResurrectInfo), StaticdataConstants.RESURRECT_INFO, StaticDataLoadModule.LoadScheme.Simple,
                 obj => resurrectInfo = (ResurrectInfo)obj));
            this.loadList.Add(
              new StaticDataLoadModule(typeof(GuildShopData), StaticdataConstants.GUILD_SHOP_DATA, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.guildShopInfo = (GuildShopData)obj));
            this.loadList.Add(
              new StaticDataLoadModule(typeof(GuildLevelTable), StaticdataConstants.GUILD_LEVEL_DATA, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.guildLevelTable = (GuildLevelTable)obj));
            this.loadList.Add(
              new StaticDataLoadModule(typeof(ArenaPowerRewardData), StaticdataConstants.ARENA_POWER_REWARD_DATA, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.arenaPowerRewardInfo = (ArenaPowerRewardData)obj));
            
            this.loadList.Add(
              new StaticDataLoadModule(typeof(SeasonClassData), StaticdataConstants.SEASON_CLASS_DATA, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.seasonClassData = (SeasonClassData)obj));

            this.loadList.Add(
              new StaticDataLoadModule(typeof(KnowHowData), StaticdataConstants.KNOW_HOW_DATA, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.knowHowData = (KnowHowData)obj));

            // The two reset cost modules read separate paths into separate fields of the same
            // type.
            this.loadList.Add(
              new StaticDataLoadModule(typeof(SkillResetCostTable), StaticdataConstants.RESET_COST_DATA, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.resetCostTable = (SkillResetCostTable)obj));
            this.loadList.Add(
              new StaticDataLoadModule(typeof(SkillResetCostTable), StaticdataConstants.SUPER_AWAKEN_RESET_COST_DATA, StaticDataLoadModule.LoadScheme.Simple,
                 obj => this.superAwakenResetCostTable = (SkillResetCostTable)obj));
                 
            // Constants data has no post-processing; it is assigned as deserialized.
            this.loadList.Add(
              new StaticDataLoadModule(
                    typeof(ConstantsData),
                    StaticdataConstants.CONSTANTS_DATA,
                    StaticDataLoadModule.LoadScheme.Simple,
                    obj => this.constants = (ConstantsData)obj));
            // masterSkill is replaced by the loaded object, discarding the default instance
            // created by its field initializer, and then post-processed.
            this.loadList.Add(
              new StaticDataLoadModule(
                    typeof(MasterSkillData),
                    StaticdataConstants.MASTER_SKILL_DATA,
                    StaticDataLoadModule.LoadScheme.Simple,
                    obj => { this.masterSkill = (MasterSkillData)obj; this.masterSkill.Postprocess(); }));
            this.loadList.Add(
              new StaticDataLoadModule(
                    typeof(ItemUpgradeData),
                    StaticdataConstants.ITEM_UPGRADE_DATA,
                    StaticDataLoadModule.LoadScheme.Simple,
                    obj => this.itemUpgradeData = (ItemUpgradeData)obj));
            this.loadList.Add(
              new StaticDataLoadModule(
                    typeof(ItemExUpgradeData),
                    StaticdataConstants.ITEM_EX_UPGRADE_DATA,
                    StaticDataLoadModule.LoadScheme.Simple,
                    obj => this.itemExUpgradeData = (ItemExUpgradeData)obj));
            this.loadList.Add(
              new StaticDataLoadModule(
                    typeof(ItemExPromoteData),
                    StaticdataConstants.ITEM_EXSUPERIOR_UPGRADE_DATA,
                    StaticDataLoadModule.LoadScheme.Simple,
                    obj => this.itemExPromoteData = (ItemExPromoteData)obj));
            this.loadList.Add(
              new StaticDataLoadModule(
                    typeof(DefaultAnimationPath),
                    StaticdataConstants.DEFAULT_ANIMATIONPATH,
                    StaticDataLoadModule.LoadScheme.Simple,
                    obj => this.defaultAnimationPath = (DefaultAnimationPath)obj));
            this.loadList.Add(
              new StaticDataLoadModule(
                    typeof(ExpeditionStageTable),
                    StaticdataConstants.EXPEDITION_STAGE_TABLE,
                    StaticDataLoadModule.LoadScheme.Simple,
                    obj => this.expeditionStageTable = (ExpeditionStageTable)obj));
            this.loadList.Add(
              new StaticDataLoadModule(
                    typeof(ExpeditionRewardExpTbls),
                    StaticdataConstants.EXPEDITION_REWARD_EXP_TBLS,
                    StaticDataLoadModule.LoadScheme.Simple,
                    obj => this.expeditionRewardExpTbls = (ExpeditionRewardExpTbls)obj));
            this.loadList.Add(
                new StaticDataLoadModule(
                    typeof(GuildWarRewardData),
                    StaticdataConstants.GUILD_WAR_REWARD_DATA,
                    StaticDataLoadModule.LoadScheme.Simple,
                    obj => this.guildWarRewardData = (GuildWarRewardData)obj));
            this.loadList.Add(
                new StaticDataLoadModule(
                    typeof(SocketCarvingIngredientData),
                    StaticdataConstants.SOCKET_CARVING_INGREDIENT_DATA,
                    StaticDataLoadModule.LoadScheme.Simple,
                    obj => this.socketCarvingIngredientData = (SocketCarvingIngredientData)obj));
            // A SimpleString module with no type. The lambda casts the loaded list and stores it
            // unchanged.
            this.loadList.Add(
                new StaticDataLoadModule(
                    null,
                    StaticdataConstants.STAGE_BUFF_NAME_LIST,
                    StaticDataLoadModule.LoadScheme.SimpleString,
                    obj => this.StageBuffNameList = (List<string>)obj));

            // The path appends the language returned by Locale.CurrentLanguage() when SetLoadList
            // runs. For example, if the default constant is P and the language is L, the module
            // reads P followed by L plus the binary suffix. ConvertAll writes one such file per
            // name in LANGUAGE_NAME.
            this.loadList.Add(
                new StaticDataLoadModule(
                    null,
                    StaticdataConstants.FORBIDDEN_WORD_CHATTING_DEFAULT + Locale.CurrentLanguage(),
                    StaticDataLoadModule.LoadScheme.SimpleString,
                    obj =>
                    {
                        // The list is first stored and then lowercased in place, so the field
                        // holds the lowercased entries once the lambda returns.
                        this.forbiddenWordChattingInfo = (List<string>)obj;
                        for (int i = 0; i < this.forbiddenWordChattingInfo.Count; i++)
                        {
                            // Each entry is replaced by its lowercase form using the current
                            // culture. For example, "BadWord" becomes "badword". Entries that are
                            // already lowercase, as ConvertAll writes them, stay the same.
                            this.forbiddenWordChattingInfo[i] = this.forbiddenWordChattingInfo[i].ToLower();
                        }
                    }));

            this.loadList.Add(
              new StaticDataLoadModule(
                    typeof(GemSocketUnequipPrice),
                    StaticdataConstants.GEM_SOCKET_UNEQUIP_PRICE,
                    StaticDataLoadModule.LoadScheme.Simple,
                    obj => this.gemSocketUnequipPriceInfo = (GemSocketUnequipPrice)obj));

            this.loadList.Add(
              new StaticDataLoadModule(
                    typeof(SocketSellingPrice),
                    StaticdataConstants.SOCKET_SELLING_PRICE,
                    StaticDataLoadModule.LoadScheme.Simple,
                    obj => this.socketSellingPriceInfo = (SocketSellingPrice)obj));

            this.loadList.Add(
              new StaticDataLoadModule(
                    typeof(OpalEnhancementProb),
                    StaticdataConstants.OPAL_ENHANCEMENT_PROBABILITY,
                    StaticDataLoadModule.LoadScheme.Simple,
                    obj => this.opalEnhancementProbInfo = (OpalEnhancementProb)obj));
            // The opal enhancement table is read with the SocketEnhancement type into its own
            // field, separate from socketEnhancement.
            this.loadList.Add(
                new StaticDataLoadModule(
                    typeof(SocketEnhancement),
                    StaticdataConstants.OPAL_ENHANCEMENT,
                    StaticDataLoadModule.LoadScheme.Simple,
                    obj => this.opalEnhancement = (SocketEnhancement)obj));

            this.loadList.Add(
                new StaticDataLoadModule(
                    typeof(ReturnLoginRewardData),
                    StaticdataConstants.RETURN_LOGIN_REWARD,
                    StaticDataLoadModule.LoadScheme.Simple,
                    obj => this.returnLoginReward = (ReturnLoginRewardData)obj));

            // Update attendance rewards reuse the ReturnLoginRewardData type under their own path.
            this.loadList.Add(
                new StaticDataLoadModule(
                    typeof(ReturnLoginRewardData),
                    StaticdataConstants.UPDATE_ATTEND_REWARD,
                    StaticDataLoadModule.LoadScheme.Simple,
                    obj => this.updateAttendReward = (ReturnLoginRewardData)obj));

            // Elite stage box data is assigned and then post-processed before the module
            // completes.
            this.loadList.Add(
                new StaticDataLoadModule(
                    typeof(EliteStageBoxStaticData),
                    StaticdataConstants.ELITESTAGE_BOX_PATH,
                    StaticDataLoadModule.LoadScheme.Simple,
                    obj =>
                    {
                        this.eliteStageBox = (EliteStageBoxStaticData)obj; 
                        this.eliteStageBox.PostProcess();
                    }));

            this.loadList.Add(
                new StaticDataLoadModule(
                    typeof(MissionNavigationData),
                    StaticdataConstants.MISSION_NAVIGATION_DATA,
                    StaticDataLoadModule.LoadScheme.Simple,
                    obj => this.missionNavigationData = (MissionNavigationData)obj));

            this.loadList.Add(
                new StaticDataLoadModule(
                    typeof(GuideMissionData),
                    StaticdataConstants.GUIDE_MISSION_DATA,
                    StaticDataLoadModule.LoadScheme.Simple,
                    obj => this.guideMissionData = (GuideMissionData)obj));
            
            this.loadList.Add(
                new StaticDataLoadModule(
                    typeof(CustomPackageData),
                    StaticdataConstants.CUSTOM_PACKAGE_DATA,
                    StaticDataLoadModule.LoadScheme.Simple,
                    obj => this.customPackageData = (CustomPackageData)obj));

            this.loadList.Add(
                new StaticDataLoadModule(
                    typeof(ConnectingTimeReward),
                    StaticdataConstants.CONNECTING_TIME_REWARD,
                    StaticDataLoadModule.LoadScheme.Simple,
                    obj => this.connectingTimeReward = (ConnectingTimeReward)obj));

            this.loadList.Add(
                new StaticDataLoadModule(
                    typeof(KCoinData),
                    StaticdataConstants.KCOIN_PRICE_TABLE,
                    StaticDataLoadModule.LoadScheme.Simple,
                    obj => this.kCoinData = (KCoinData)obj));


            this.loadList.Add(
                new StaticDataLoadModule(
                    typeof(StaminaConsumptionEventData),
                    StaticdataConstants.STAMINA_CONSUMPTION_EVENT_REWARD,
                    StaticDataLoadModule.LoadScheme.Simple,
                    obj => this.staminaConsumptionEventData = (StaminaConsumptionEventData)obj));

            // This is the last module registered, so after it loads InitData reports a progress of
            // exactly 1.
            this.loadList.Add(
                new StaticDataLoadModule(
                    typeof(PetSetData),
                    StaticdataConstants.PET_SET_DATA,
                    StaticDataLoadModule.LoadScheme.Simple,
                    obj => this.petSetData = (PetSetData)obj));
        }


        IEnumerator InitItemInfo(string value, bool isCoroutine)
        {
            // In coroutine mode the item load is awaited in full before the drop list is built.
            if (isCoroutine)
                yield return StartCoroutine(this.itemInfo.Init(value, isCoroutine));
            else
            {
                // In non-coroutine mode the item Init is only started. The line after runs once
                // StartCoroutine returns, which happens after the started routine's first yield or
                // its end.
                StartCoroutine(this.itemInfo.Init(value, isCoroutine));
            }

            // Builds the equipment drop list from the item database just loaded.
            this.itemDropEquipList.Init(this.itemInfo);
        }

        /// <summary>
        /// Loads the quest table, then records each quest under every level at which it can be
        /// accepted, so quests available at a level can be found by level key.
        /// </summary>
        IEnumerator InitQuestInfo(string value, bool isCoroutine)
        {
            // Awaiting the quest Init in coroutine mode ensures the loop below sees every quest.
            if (isCoroutine)
                yield return StartCoroutine(questInfo.Init(value, isCoroutine));
            else
            {
                StartCoroutine(questInfo.Init(value, isCoroutine));
            }

            // For each quest, every level from AcceptMinLevel through AcceptMaxLevel inclusive
            // gets one entry. For example, min 10 and max 12 add (10, Id), (11, Id) and (12, Id).
            // When min is greater than max, the loop body never runs and the quest is not indexed
            // at all.
            foreach (QuestData quest in this.questInfo.Values)
            {
                int lv = quest.CommonCondition.AcceptMinLevel;
                while (lv <= quest.CommonCondition.AcceptMaxLevel)
                {
                    this.questDicByAcceptLevel.Add(lv, quest.Id);
                    lv++;
                }
            }
        }


        /// <summary>
        /// Loads every module in loadList in order, waiting on each one. After each module it
        /// reports the fraction completed and a localized loading text to onProgress, when a
        /// callback is set.
        /// </summary>
        public IEnumerator InitData()
        {
            // Returns at once if loading has already completed, so repeated calls do not reread or
            // duplicate data.
            if (this.isInitData)
                yield break;
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            int current = 0;

            foreach(StaticDataLoadModule sdl in loadList)
            {
                // Each module is awaited through InitDataInternal in coroutine mode, so DB loads
                // finish before the count advances.
                yield return StartCoroutine(this.InitDataInternal(sdl, true));
                // The count and fraction are taken after the module completes. For example, with
                // 100 modules, finishing the 25th reports 0.25 and finishing the last reports 1.
                current++;
                // 로딩 화면에 읽은 비율을 알린다 (InitDataWithLoadingBar로 시작했을 때).
                if (this.onProgress != null)
                    this.onProgress((float)current / loadList.Count, Locale.Localize("UI.Loading.Text"));
            }

            stopwatch.Stop();
            TimeSpan timeSpan = stopwatch.Elapsed;
            // The flag is set only after the loop, so a call that breaks off partway leaves it
            // false and a later call starts again from the first module.
            isInitData = true;
            // Yields one frame before the coroutine ends.
            yield return null;
        }

        /// <summary>
        /// Loads in non-coroutine mode, for use outside the loading-bar flow. Every module is
        /// started without waiting, and the flag is set straight away.
        /// </summary>
        public void InitDataEditor()
        {
            if (this.isInitData)
                return;

            foreach(StaticDataLoadModule sdl in loadList)
            {
                // Each module is started and not awaited. Simple and SimpleString modules finish
                // inside this call. DB modules run up to their first yield, if they have one, and
                // continue on later frames.
                this.StartCoroutine(InitDataInternal(sdl, false));
            }
            
            // Set immediately after starting the modules, so a second call returns at once even if
            // a DB load is still running.
            isInitData = true;
        }

        /// <summary>
        /// Reads one module's binary file and deserializes it. The path gets the same "_b.bytes"
        /// suffix that GetBinaryFilename adds, so it matches what Convert writes for that relative
        /// path.
        /// </summary>
        object initSimpleStaticData(string resourcePath, Type type)
        {
            // Loads the file as a TextAsset through the asset bundle manager using the full
            // binary-folder path built by InitDataInternal.
            TextAsset ta = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadStaticData<TextAsset>(resourcePath + "_b.bytes");
            // Returns the deserialized object as object. The module's lambda performs the cast to
            // the concrete type.
            return SerializerUtil.bytesToObject(ta.bytes);
        }

        /// <summary>
        /// A typed form of the loader above, used by the conversion pass. It reads the XML source
        /// (resourcePath + ".xml") that the conversion turns into the binary file.
        /// </summary>
        T initSimpleStaticData<T>(string resourcePath)
        {
            TextAsset ta = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadStaticData<TextAsset>(resourcePath + ".xml");
            return SerializerUtil.XmlToObject<T>(ta.text);
        }

        /// <summary>
        /// Same file layout as initSimpleStaticData, but casts the result to List&lt;string&gt;
        /// here. Bytes that do not deserialize to a string list throw InvalidCastException at this
        /// point.
        /// </summary>
        List<string> initStringStaticData(string resourcePath)
        {
            TextAsset ta = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadStaticData<TextAsset>(resourcePath + "_b.bytes");
            return (List<string>)SerializerUtil.bytesToObject(ta.bytes);
        }

        /// <summary>
        /// Builds the load list through Init, then re-reads every source table and writes its binary file.
        /// </summary>
        public void ConvertXmlToBinary()
        {
            this.Init();
            this.ConvertAll();
        }
        // 모든 xml 데이터를 변환
        void ConvertAll()
        {
            // InitSimple fills the database from its source before Convert serializes the whole
            // database object to its binary file.
            this.stageInfo.InitSimple(StaticdataConstants.STAGE_LIST);
            this.Convert(this.stageInfo, StaticdataConstants.STAGE_LIST);
            this.ClassInfo.InitSimple(StaticdataConstants.CLASS_LIST);
            this.Convert(this.ClassInfo, StaticdataConstants.CLASS_LIST);
            // The action database goes through Convert's per-action branch, which writes a file
            // per action, an index and an empty main list.
            this.Action.InitSimple(StaticdataConstants.ACTION_LIST);
            this.Convert(this.Action, StaticdataConstants.ACTION_LIST);
            this.actionGroup.InitSimple(StaticdataConstants.ACTION_GROUP_LIST);
            this.Convert(this.actionGroup, StaticdataConstants.ACTION_GROUP_LIST);
            this.skillGroup.InitSimple(StaticdataConstants.SKILL_GROUP_LIST);
            this.Convert(this.skillGroup, StaticdataConstants.SKILL_GROUP_LIST);
            this.actionCommand.InitSimple(StaticdataConstants.ACTION_COMMAND_LIST);
            this.Convert(this.actionCommand, StaticdataConstants.ACTION_COMMAND_LIST);
            this.skill.InitSimple(StaticdataConstants.SKILL_LIST);
            this.Convert(this.skill, StaticdataConstants.SKILL_LIST);
            this.projectile.InitSimple(StaticdataConstants.PROJECTILE_LIST);
            this.Convert(projectile, StaticdataConstants.PROJECTILE_LIST);
            this.buff.InitSimple(StaticdataConstants.BUFF_LIST);
            this.Convert(this.buff, StaticdataConstants.BUFF_LIST);
            this.buffShop.InitSimple(StaticdataConstants.BUFF_SHOP);
            this.Convert(this.buffShop, StaticdataConstants.BUFF_SHOP);
            this.hitControllerInfo.InitSimple(StaticdataConstants.HITCONTROLLERINFO_LIST);
            this.Convert(this.hitControllerInfo, StaticdataConstants.HITCONTROLLERINFO_LIST);
            this.npcInfo.InitSimple(StaticdataConstants.NPC_LIST);
            this.Convert(this.npcInfo, StaticdataConstants.NPC_LIST);
            this.visualEffectInfo.InitSimple(StaticdataConstants.VISUAL_EFFECT_LIST);
            this.Convert(this.visualEffectInfo, StaticdataConstants.VISUAL_EFFECT_LIST);
            this.soundRuntimeEffectInfo.InitSimple(StaticdataConstants.SOUND_RUNTIME_EFFECT_LIST);
            this.Convert(this.soundRuntimeEffectInfo, StaticdataConstants.SOUND_RUNTIME_EFFECT_LIST);
            this.itemDropRuleInfo.InitSimple(StaticdataConstants.ITEMDROPRULE_LIST);
            this.Convert(this.itemDropRuleInfo, StaticdataConstants.ITEMDROPRULE_LIST);
            this.mapObjectInfo.InitSimple(StaticdataConstants.MAP_OBJECT_LIST);
            this.Convert(this.mapObjectInfo, StaticdataConstants.MAP_OBJECT_LIST);
            this.clearRewardInfo.InitSimple(StaticdataConstants.CLEAR_REWARD_LIST);
            this.Convert(this.clearRewardInfo, StaticdataConstants.CLEAR_REWARD_LIST);
            this.dropRewardInfo.InitSimple(StaticdataConstants.DROP_REWARD_LIST);
            this.Convert(this.dropRewardInfo, StaticdataConstants.DROP_REWARD_LIST);
            this.monsterWaveGroupInfo.InitSimple(StaticdataConstants.MONSTER_WAVE_LIST);
            this.Convert(this.monsterWaveGroupInfo, StaticdataConstants.MONSTER_WAVE_LIST);
            this.npcLevelStatusInfo.InitSimple(StaticdataConstants.NPC_STATUS_LIST);
            this.Convert(this.npcLevelStatusInfo, StaticdataConstants.NPC_STATUS_LIST);
            this.episodeInfo.InitSimple(StaticdataConstants.EPISODE_LIST);
            this.Convert(this.episodeInfo, StaticdataConstants.EPISODE_LIST);
            this.towerInfo.InitSimple(StaticdataConstants.TOWER_LIST);
            this.Convert(this.towerInfo, StaticdataConstants.TOWER_LIST);
            this.physicalTowerFloorList.InitSimple(StaticdataConstants.PHYSICAL_TOWER_FLOOR_LIST);
            this.Convert(this.physicalTowerFloorList, StaticdataConstants.PHYSICAL_TOWER_FLOOR_LIST);
            this.magicalTowerFloorList.InitSimple(StaticdataConstants.MAGICAL_TOWER_FLOOR_LIST);
            this.Convert(this.magicalTowerFloorList, StaticdataConstants.MAGICAL_TOWER_FLOOR_LIST);
            this.towerMapDataList.InitSimple(StaticdataConstants.TOWER_MAP_LIST);
            this.Convert(this.towerMapDataList, StaticdataConstants.TOWER_MAP_LIST);
            this.petStatusData.InitSimple(StaticdataConstants.PET_STATUS_LIST);
            this.Convert(this.petStatusData, StaticdataConstants.PET_STATUS_LIST);
            this.petEnhancementData.InitSimple(StaticdataConstants.PET_ENHANCEMENT_DATA);
            this.Convert(this.petEnhancementData, StaticdataConstants.PET_ENHANCEMENT_DATA);
            this.avatarCollectionData.InitSimple(StaticdataConstants.AVATAR_COLLECTION_DATA);
            this.Convert(this.avatarCollectionData, StaticdataConstants.AVATAR_COLLECTION_DATA);
            this.itemInfo.InitSimple(StaticdataConstants.ITEM_LIST);
            this.Convert(this.itemInfo, StaticdataConstants.ITEM_LIST);
            // After the quest source is read, the level index is built in the same way as
            // InitQuestInfo: one entry per level from AcceptMinLevel to AcceptMaxLevel inclusive.
            // Only questInfo is written to disk.
            this.questInfo.InitSimple(StaticdataConstants.QUEST_LIST);
            foreach (QuestData quest in this.questInfo.Values)
            {
                for (int lv = quest.CommonCondition.AcceptMinLevel; lv <= quest.CommonCondition.AcceptMaxLevel; lv++)
                {
                    this.questDicByAcceptLevel.Add(lv, quest.Id);
                }
            }
            this.Convert(this.questInfo, StaticdataConstants.QUEST_LIST);
            this.meteorStatusData.InitSimple(StaticdataConstants.METEOR_STATUS_LIST);
            this.Convert(this.meteorStatusData, StaticdataConstants.METEOR_STATUS_LIST);
            this.guildTowerData.InitSimple(StaticdataConstants.GUILD_TOWER_LIST);
            this.Convert(this.guildTowerData, StaticdataConstants.GUILD_TOWER_LIST);
            this.loginRewardData.InitSimple(StaticdataConstants.LOGIN_REWARD_LIST);
            this.Convert(this.loginRewardData, StaticdataConstants.LOGIN_REWARD_LIST);

            this.worldRaidData.InitSimple(StaticdataConstants.WORLD_RAID_LIST);
            this.Convert(this.worldRaidData, StaticdataConstants.WORLD_RAID_LIST);

            this.awakenMissionData.InitSimple(StaticdataConstants.AWAKEN_MISSION_LIST);
            this.Convert(this.awakenMissionData, StaticdataConstants.AWAKEN_MISSION_LIST);
            
            this.superAwakenMissionData.InitSimple(StaticdataConstants.SUPER_AWAKEN_MISSION_LIST);
            this.Convert(this.superAwakenMissionData, StaticdataConstants.SUPER_AWAKEN_MISSION_LIST);
            
            this.aiData.InitSimple(StaticdataConstants.AI_DATA_LIST);
            this.Convert(this.aiData, StaticdataConstants.AI_DATA_LIST);

            this.guildWarTowerData.InitSimple(StaticdataConstants.GUILD_WAR_TOWER_DATA_LIST);
            this.Convert(this.guildWarTowerData, StaticdataConstants.GUILD_WAR_TOWER_DATA_LIST);

            
            // Simple tables are read from XML and written without their post-processing methods
            // being called. The binary files hold the unprocessed state, and the runtime load
            // lambdas run those methods after each load.
            this.generalInfo =
               this.initSimpleStaticData<GeneralInfo>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.GENERAL_INFO_PATH);
            this.Convert(this.generalInfo, StaticdataConstants.GENERAL_INFO_PATH);

            this.NpcDifficultyStatusRate =
               this.initSimpleStaticData<NpcDifficultyStatusRateData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.NPC_DIFFICULTY_STATUS);
            this.Convert(this.NpcDifficultyStatusRate, StaticdataConstants.NPC_DIFFICULTY_STATUS);

            this.ItemPriceTable =
               this.initSimpleStaticData<ItemPriceTableData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.ITEM_PRICE_TABLE);
            this.Convert(this.ItemPriceTable, StaticdataConstants.ITEM_PRICE_TABLE);

            this.MeteorPriceTable =
               this.initSimpleStaticData<MeteorPriceData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.METEOR_PRICE_TABLE);
            this.Convert(this.MeteorPriceTable, StaticdataConstants.METEOR_PRICE_TABLE);

            this.itemEnhancement =
               this.initSimpleStaticData<ItemEnhancement>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.ITEM_ENHANCEMENT);
            this.Convert(this.itemEnhancement, StaticdataConstants.ITEM_ENHANCEMENT);

            this.socketEnhancement =
               this.initSimpleStaticData<SocketEnhancement>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.SOCKET_ENHANCEMENT);
            this.Convert(this.socketEnhancement, StaticdataConstants.SOCKET_ENHANCEMENT);

            this.gemcrafting =
               this.initSimpleStaticData<Gemcrafting>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.GEMCRAFTING);
            this.Convert(this.gemcrafting, StaticdataConstants.GEMCRAFTING);

            this.gemcraftingStatus =
               this.initSimpleStaticData<GemcraftingStatus>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.GEMCRAFTING_STATUS);
            this.Convert(this.gemcraftingStatus, StaticdataConstants.GEMCRAFTING_STATUS);

            this.itemExAbsorbOpalEnhancement =
               this.initSimpleStaticData<ItemExAbsorbOpalEnhancement>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.ITEM_EX_ABSORB_OPAL_ENHANCEMENT);
            this.Convert(this.itemExAbsorbOpalEnhancement, StaticdataConstants.ITEM_EX_ABSORB_OPAL_ENHANCEMENT);

            this.equipmentEnhanceTable =
               this.initSimpleStaticData<ItemEnhanceTable>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.EQUIPMENT_ENHANCEMENT_TABLE);
            this.Convert(this.equipmentEnhanceTable, StaticdataConstants.EQUIPMENT_ENHANCEMENT_TABLE);

            this.socketEnhanceTable =
               this.initSimpleStaticData<ItemEnhanceTable>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.SOCKET_ENHANCEMENT_TABLE);
            this.Convert(this.socketEnhanceTable, StaticdataConstants.SOCKET_ENHANCEMENT_TABLE);

            this.gemcraftingTable =
               this.initSimpleStaticData<ItemEnhanceTable>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.GEMCRAFTING_TABLE);
            this.Convert(this.gemcraftingTable, StaticdataConstants.GEMCRAFTING_TABLE);

            this.petEnhanceTable =
               this.initSimpleStaticData<ItemEnhanceTable>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.PET_ENHANCEMENT_TABLE);
            this.Convert(this.petEnhanceTable, StaticdataConstants.PET_ENHANCEMENT_TABLE);

            this.itemEnhancementLimit =
               this.initSimpleStaticData<ItemEnhancementLimit>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.ITEM_ENHANCEMENT_LIMIT);
            this.Convert(this.itemEnhancementLimit, StaticdataConstants.ITEM_ENHANCEMENT_LIMIT);

            this.difficultyRewardInfo =
               this.initSimpleStaticData<DifficultyReward>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.DIFFICULTY_REWARD);
            this.Convert(this.difficultyRewardInfo, StaticdataConstants.DIFFICULTY_REWARD);

            this.gambleLevelData = 
                this.initSimpleStaticData<GambleLevelData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.GAMBLE_BOX_LEVEL);
            this.Convert(this.gambleLevelData, StaticdataConstants.GAMBLE_BOX_LEVEL);

            this.gambleBoxData =
                this.initSimpleStaticData<GambleBoxData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.GAMBLE_BOX_DATA);
            this.Convert(this.gambleBoxData, StaticdataConstants.GAMBLE_BOX_DATA);

            this.statusTableInfo =
                this.initSimpleStaticData<StatusTable>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.STATUS_TABLE);
            this.Convert(this.statusTableInfo, StaticdataConstants.STATUS_TABLE);

            this.attackPowerInfo =
                this.initSimpleStaticData<AttackPower>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.ATTACK_POWER);
            this.Convert(this.attackPowerInfo, StaticdataConstants.ATTACK_POWER);

            this.shopInfo =
                this.initSimpleStaticData<Shop>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.SHOP);
            this.Convert(this.shopInfo, StaticdataConstants.SHOP);

            this.MonsterWaveRankingRewardInfo =
                this.initSimpleStaticData<RankingRewardStaticData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.MONSTER_WAVE_RANKING_REWARD);
            this.Convert(this.MonsterWaveRankingRewardInfo, StaticdataConstants.MONSTER_WAVE_RANKING_REWARD);

            this.ArenaRankingRewardInfo =
                this.initSimpleStaticData<RankingRewardStaticData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.ARENA_RANKING_REWARD);
            this.Convert(this.ArenaRankingRewardInfo, StaticdataConstants.ARENA_RANKING_REWARD);

            this.MonsterWavePointRewardInfo =
                this.initSimpleStaticData<ExstageRewardStaticData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.MONSTER_WAVE_POINT_REWARD);
            this.Convert(this.MonsterWavePointRewardInfo, StaticdataConstants.MONSTER_WAVE_POINT_REWARD);

            this.ArenaPointRewardInfo =
                this.initSimpleStaticData<ExstageRewardStaticData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.ARENA_POINT_REWARD);
            this.Convert(this.ArenaPointRewardInfo, StaticdataConstants.ARENA_POINT_REWARD);

            this.TeamArenaRankingRewardInfo =
                this.initSimpleStaticData<RankingRewardStaticData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.TEAM_ARENA_RANKING_REWARD);
            this.Convert(this.TeamArenaRankingRewardInfo, StaticdataConstants.TEAM_ARENA_RANKING_REWARD);
            this.TeamArenaPointRewardInfo =
                this.initSimpleStaticData<ExstageRewardStaticData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.TEAM_ARENA_POINT_REWARD);
            this.Convert(this.TeamArenaPointRewardInfo, StaticdataConstants.TEAM_ARENA_POINT_REWARD);
            this.TeamArenaRoundRewardInfo =
                this.initSimpleStaticData<ExstageRewardStaticData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.TEAM_ARENA_ROUND_REWARD);
            this.Convert(this.TeamArenaRoundRewardInfo, StaticdataConstants.TEAM_ARENA_ROUND_REWARD);

            this.TowerTrialRankingRewardInfo =
                this.initSimpleStaticData<RankingRewardStaticData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.TOWER_TRIAL_RANKING_REWARD);
            this.Convert(this.TowerTrialRankingRewardInfo, StaticdataConstants.TOWER_TRIAL_RANKING_REWARD);

            this.GuildTowerBattleRankingRewardInfo =
                this.initSimpleStaticData<RankingRewardStaticData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.GUILD_TOWER_BATTE_RANKING_REWARD);
            this.Convert(this.GuildTowerBattleRankingRewardInfo, StaticdataConstants.GUILD_TOWER_BATTE_RANKING_REWARD);

            this.WorldRaidRankRewardInfo =
                this.initSimpleStaticData<RankingRewardStaticData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.WORLD_RAID_RANKING_REWARD);
            this.Convert(this.WorldRaidRankRewardInfo, StaticdataConstants.WORLD_RAID_RANKING_REWARD);
            
            this.GuildWarRankingRewardInfo =
                this.initSimpleStaticData<RankingRewardStaticData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.GUILD_WAR_RANKING_REWARD);
            this.Convert(this.GuildWarRankingRewardInfo, StaticdataConstants.GUILD_WAR_RANKING_REWARD);

            this.RivalBattleInfo =
                this.initSimpleStaticData<RivalBattle>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.RIVAL_BATTLE_DATA);
            this.Convert(this.RivalBattleInfo, StaticdataConstants.RIVAL_BATTLE_DATA);

            this.expTable =
               this.initSimpleStaticData<ExpTable>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.EXP_TABLE);
            this.Convert(this.expTable, StaticdataConstants.EXP_TABLE);

            this.accountExpTable =
               this.initSimpleStaticData<ExpTable>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.ACCOUNT_EXP_TABLE);
            this.Convert(this.accountExpTable, StaticdataConstants.ACCOUNT_EXP_TABLE);

            this.socketInvenData =
               this.initSimpleStaticData<SocketInvenData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.SOCKET_INVEN_DATA);
            this.Convert(this.socketInvenData, StaticdataConstants.SOCKET_INVEN_DATA);

            this.itemSetEffectData =
               this.initSimpleStaticData<ItemSetEffect>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.ITEM_SET_EFFECT_DATA);
            this.Convert(this.itemSetEffectData, StaticdataConstants.ITEM_SET_EFFECT_DATA);

            this.bossKillCameraPosition =
               this.initSimpleStaticData<BossKillCameraPosition>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.BOSS_KILL_CAMERA);
            this.Convert(this.bossKillCameraPosition, StaticdataConstants.BOSS_KILL_CAMERA);

            this.invenData =
                  this.initSimpleStaticData<InvenData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.INVEN_DATA);
            this.Convert(this.invenData, StaticdataConstants.INVEN_DATA);

            this.vipStaticData =
                this.initSimpleStaticData<VipStaticData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.VIP_DATA);
            this.Convert(this.vipStaticData, StaticdataConstants.VIP_DATA);

            this.vipStaticRewardData =
                this.initSimpleStaticData<VipStaticRewardData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.VIP_REWARD_DATA);
            this.Convert(this.vipStaticRewardData, StaticdataConstants.VIP_REWARD_DATA);

            this.npcStrikerInfo =
                this.initSimpleStaticData<NpcStrikerData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.NPC_STRIKER_DATA);
            this.Convert(this.npcStrikerInfo, StaticdataConstants.NPC_STRIKER_DATA);

            this.tutorialInfo =
                this.initSimpleStaticData<Tutorial>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.TUTORIAL);
            this.Convert(this.tutorialInfo, StaticdataConstants.TUTORIAL);

            this.itemIdentifyInfo =
                this.initSimpleStaticData<ItemIdentify>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.ITEMIDENTIFY);
            this.Convert(this.itemIdentifyInfo, StaticdataConstants.ITEMIDENTIFY);

            this.itemAbsorbInfo =
                this.initSimpleStaticData<ItemExAbsorbData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.ITEMEXABSORB);
            this.Convert(this.itemAbsorbInfo, StaticdataConstants.ITEMEXABSORB);

            this.inAppPurchaseInfo =
                this.initSimpleStaticData<InAppPurchase>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.IN_APP_PURCHASE);
            this.Convert(this.inAppPurchaseInfo, StaticdataConstants.IN_APP_PURCHASE);

            this.fontInfo =
                this.initSimpleStaticData<Fonts>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.FONTS);
            this.Convert(this.fontInfo, StaticdataConstants.FONTS);

            this.googleAchivementInfo =
                this.initSimpleStaticData<GoogleAchievementTable>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.GOOGLEPLAY_ACHIEVEMENT_TABLE);
            this.Convert(this.googleAchivementInfo, StaticdataConstants.GOOGLEPLAY_ACHIEVEMENT_TABLE);

            this.friendMaxInfo =
                this.initSimpleStaticData<FriendData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.FRIEND_DATA);
            this.Convert(this.friendMaxInfo, StaticdataConstants.FRIEND_DATA);

            this.classOpenMission =
                this.initSimpleStaticData<ClassOpenMissionData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.CLASS_OPEN_MISSION_DATA);
            this.Convert(this.classOpenMission, StaticdataConstants.CLASS_OPEN_MISSION_DATA);

            this.enhancementSuccesionInfo =
                this.initSimpleStaticData<EnhancementSuccession>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.ITEM_ENHANCEMENT_SUCCESSION);
            this.Convert(this.enhancementSuccesionInfo, StaticdataConstants.ITEM_ENHANCEMENT_SUCCESSION);

            this.meteorSlotInfo =
                this.initSimpleStaticData<MeteorSlotData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.METEOR_SLOT_OPEN);
            this.Convert(this.meteorSlotInfo, StaticdataConstants.METEOR_SLOT_OPEN);

            this.todayStageInfo =
                this.initSimpleStaticData<TodayStageInfo>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.TODAY_STAGE_INFO);
            this.Convert(this.todayStageInfo, StaticdataConstants.TODAY_STAGE_INFO);

            this.resurrectInfo =
               this.initSimpleStaticData<ResurrectInfo>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.RESURRECT_INFO);
            this.Convert(this.resurrectInfo, StaticdataConstants.RESURRECT_INFO);

            this.guildShopInfo =
                this.initSimpleStaticData<GuildShopData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.GUILD_SHOP_DATA);
            this.Convert(this.guildShopInfo, StaticdataConstants.GUILD_SHOP_DATA);

            this.guildLevelTable =
                this.initSimpleStaticData<GuildLevelTable>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.GUILD_LEVEL_DATA);
            this.Convert(this.guildLevelTable, StaticdataConstants.GUILD_LEVEL_DATA);

            this.arenaPowerRewardInfo =
                this.initSimpleStaticData<ArenaPowerRewardData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.ARENA_POWER_REWARD_DATA);
            this.Convert(this.arenaPowerRewardInfo, StaticdataConstants.ARENA_POWER_REWARD_DATA);

            this.seasonClassData =
                this.initSimpleStaticData<SeasonClassData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.SEASON_CLASS_DATA);
            this.Convert(this.seasonClassData, StaticdataConstants.SEASON_CLASS_DATA);

            this.knowHowData =
                this.initSimpleStaticData<KnowHowData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.KNOW_HOW_DATA);
            this.Convert(this.knowHowData, StaticdataConstants.KNOW_HOW_DATA);

           this.resetCostTable =
                this.initSimpleStaticData<SkillResetCostTable>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.RESET_COST_DATA);
            this.Convert(this.resetCostTable, StaticdataConstants.RESET_COST_DATA);

            this.superAwakenResetCostTable =
                this.initSimpleStaticData<SkillResetCostTable>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.SUPER_AWAKEN_RESET_COST_DATA);
            this.Convert(this.superAwakenResetCostTable, StaticdataConstants.SUPER_AWAKEN_RESET_COST_DATA);

            this.constants =
                  this.initSimpleStaticData<ConstantsData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.CONSTANTS_DATA);
            this.Convert(this.constants, StaticdataConstants.CONSTANTS_DATA);

            this.masterSkill =
                this.initSimpleStaticData<MasterSkillData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.MASTER_SKILL_DATA);
            this.Convert(this.masterSkill, StaticdataConstants.MASTER_SKILL_DATA);

            this.itemUpgradeData =
                this.initSimpleStaticData<ItemUpgradeData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.ITEM_UPGRADE_DATA);
            this.Convert(this.itemUpgradeData, StaticdataConstants.ITEM_UPGRADE_DATA);
            
            this.itemExUpgradeData =
              this.initSimpleStaticData<ItemExUpgradeData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.ITEM_EX_UPGRADE_DATA);
            this.Convert(this.itemExUpgradeData, StaticdataConstants.ITEM_EX_UPGRADE_DATA);
            
            this.itemExPromoteData =
              this.initSimpleStaticData<ItemExPromoteData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.ITEM_EXSUPERIOR_UPGRADE_DATA);
            this.Convert(this.itemExPromoteData, StaticdataConstants.ITEM_EXSUPERIOR_UPGRADE_DATA);

            this.defaultAnimationPath =
                this.initSimpleStaticData<DefaultAnimationPath>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.DEFAULT_ANIMATIONPATH);
            this.Convert(this.defaultAnimationPath, StaticdataConstants.DEFAULT_ANIMATIONPATH);

            this.expeditionStageTable =
                this.initSimpleStaticData<ExpeditionStageTable>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.EXPEDITION_STAGE_TABLE);
            this.Convert(this.expeditionStageTable, StaticdataConstants.EXPEDITION_STAGE_TABLE);

            this.expeditionRewardExpTbls =
                this.initSimpleStaticData<ExpeditionRewardExpTbls>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.EXPEDITION_REWARD_EXP_TBLS);
            this.Convert(this.expeditionRewardExpTbls, StaticdataConstants.EXPEDITION_REWARD_EXP_TBLS);

            this.guildWarRewardData =
                this.initSimpleStaticData<GuildWarRewardData>(
                    StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.GUILD_WAR_REWARD_DATA);
            this.Convert(this.guildWarRewardData, StaticdataConstants.GUILD_WAR_REWARD_DATA);

            this.socketCarvingIngredientData =
                this.initSimpleStaticData<SocketCarvingIngredientData>(
                    StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.SOCKET_CARVING_INGREDIENT_DATA);
            this.Convert(this.socketCarvingIngredientData, StaticdataConstants.SOCKET_CARVING_INGREDIENT_DATA);

            // The stage buff name list is read as a typed List<string> from XML and written with
            // the same relative path that its SimpleString load module uses.
            this.StageBuffNameList =
                this.initSimpleStaticData<List<string>>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.STAGE_BUFF_NAME_LIST);
            this.Convert(this.StageBuffNameList, StaticdataConstants.STAGE_BUFF_NAME_LIST);

            // Writes one forbidden word file per name in LANGUAGE_NAME, using the default constant
            // plus the language as the relative path. After the loop the field holds the list for
            // the last language processed.
            foreach (string language in StaticdataConstants.LANGUAGE_NAME)
            {
                this.forbiddenWordChattingInfo =
                    this.initSimpleStaticData<List<string>>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.FORBIDDEN_WORD_CHATTING_DEFAULT + language);
                // Lowercases each entry before writing, so every language's binary file already
                // stores lowercase words.
                for (int i = 0; i < this.forbiddenWordChattingInfo.Count; i++)
                {
                    this.forbiddenWordChattingInfo[i] = this.forbiddenWordChattingInfo[i].ToLower();
                }

                this.Convert(this.forbiddenWordChattingInfo, StaticdataConstants.FORBIDDEN_WORD_CHATTING_DEFAULT + language);
            }

            this.socketSellingPriceInfo =
                this.initSimpleStaticData<SocketSellingPrice>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.SOCKET_SELLING_PRICE);
            this.Convert(this.socketSellingPriceInfo, StaticdataConstants.SOCKET_SELLING_PRICE);

            this.gemSocketUnequipPriceInfo =
               this.initSimpleStaticData<GemSocketUnequipPrice>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.GEM_SOCKET_UNEQUIP_PRICE);
            this.Convert(this.gemSocketUnequipPriceInfo, StaticdataConstants.GEM_SOCKET_UNEQUIP_PRICE);


            this.opalEnhancementProbInfo =
                this.initSimpleStaticData<OpalEnhancementProb>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.OPAL_ENHANCEMENT_PROBABILITY);
            this.Convert(this.opalEnhancementProbInfo, StaticdataConstants.OPAL_ENHANCEMENT_PROBABILITY);

            this.opalEnhancement =
                this.initSimpleStaticData<SocketEnhancement>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.OPAL_ENHANCEMENT);
            this.Convert(this.opalEnhancement, StaticdataConstants.OPAL_ENHANCEMENT);

            this.returnLoginReward =
                this.initSimpleStaticData<ReturnLoginRewardData>(
                    StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.RETURN_LOGIN_REWARD);
            this.Convert(this.returnLoginReward, StaticdataConstants.RETURN_LOGIN_REWARD);

            this.updateAttendReward =
                this.initSimpleStaticData<ReturnLoginRewardData>(
                    StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.UPDATE_ATTEND_REWARD);
            this.Convert(this.updateAttendReward, StaticdataConstants.UPDATE_ATTEND_REWARD);

            this.eliteStageBox =
                this.initSimpleStaticData<EliteStageBoxStaticData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.ELITESTAGE_BOX_PATH);
            this.Convert(this.eliteStageBox, StaticdataConstants.ELITESTAGE_BOX_PATH);

            this.missionNavigationData =
                this.initSimpleStaticData<MissionNavigationData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.MISSION_NAVIGATION_DATA);
            this.Convert(this.missionNavigationData, StaticdataConstants.MISSION_NAVIGATION_DATA);
            
            this.guideMissionData =
              this.initSimpleStaticData<GuideMissionData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.GUIDE_MISSION_DATA);
            this.Convert(this.guideMissionData, StaticdataConstants.GUIDE_MISSION_DATA);

            this.customPackageData =
              this.initSimpleStaticData<CustomPackageData>(StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.CUSTOM_PACKAGE_DATA);
            this.Convert(this.customPackageData, StaticdataConstants.CUSTOM_PACKAGE_DATA);

            this.connectingTimeReward =
                this.initSimpleStaticData<ConnectingTimeReward>(
                    StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.CONNECTING_TIME_REWARD);
            this.Convert(this.connectingTimeReward, StaticdataConstants.CONNECTING_TIME_REWARD);

            this.kCoinData =
                this.initSimpleStaticData<KCoinData>(
                    StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.KCOIN_PRICE_TABLE);
            this.Convert(this.kCoinData, StaticdataConstants.KCOIN_PRICE_TABLE);


            this.staminaConsumptionEventData =
                this.initSimpleStaticData<StaminaConsumptionEventData>(
                    StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.STAMINA_CONSUMPTION_EVENT_REWARD);
            this.Convert(this.staminaConsumptionEventData, StaticdataConstants.STAMINA_CONSUMPTION_EVENT_REWARD);

            this.petSetData =
                this.initSimpleStaticData<PetSetData>(
                    StaticdataConstants.DEFAULT_STATICDATA_PATH + StaticdataConstants.PET_SET_DATA);
            this.Convert(this.petSetData, StaticdataConstants.PET_SET_DATA);
        }

        // 에디터의 Resources 폴더(Application.dataPath/Resources)에 런타임이 읽는 바이너리 파일을 쓴다.
        void Convert(object target, string path)
        {
            // Builds the absolute target from the editor's asset folder, the Resources folder, the
            // binary folder and the relative path, then adds "_b.bytes" through GetBinaryFilename.
            string filename = GetBinaryFilename(Application.dataPath + "/Resources/" + StaticdataConstants.BINARY_STATICDATA_PATH + path);
            // Creates every missing folder on the way to the file. It does nothing if they already
            // exist, so nested relative paths and per-action subfolders can be written.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filename));

            // Only an ActionStaticDatabase takes the split branch. Any other object, including a
            // single Action passed in by the recursive call below, is written as one file.
            ActionStaticDatabase actions = target as ActionStaticDatabase;
            if (actions == null)
            {
                SerializerUtil.WriteBinaryFile(target, filename);
                return;
            }

            // 액션 리스트는 하나씩 따로 쓰고 색인(Id → 파일)을 남긴다. ActionStaticDatabase는 빈 목록을 읽고 색인으로 필요할 때 로드한다.
            Dictionary<string, string> index = new Dictionary<string, string>();
            // Each action is written by a recursive call with the relative path extended by the
            // action's Id. For example, relative path X and Id A write X/A_b.bytes under the
            // binary folder.
            foreach (StaticData.Action action in actions.Values)
            {
                this.Convert(action, path + "/" + action.Id);
                // The index value is the relative path with suffix, without the Resources and
                // binary folder prefix. For example, Id A maps to "X/A_b.bytes". Dictionary.Add
                // throws ArgumentException if two actions share an Id, which stops the conversion.
                index.Add(action.Id, GetBinaryFilename(path + "/" + action.Id));
            }
            // The main file for the action table is written as an empty Action array, so loading
            // it yields no entries by itself.
            SerializerUtil.WriteBinaryFile(new StaticData.Action[0], filename);
            // Derives the index filename by cutting at the last "_b.bytes" and appending
            // "_index.bytes". For example, ".../X_b.bytes" becomes ".../X_index.bytes".
            SerializerUtil.WriteBinaryFile(index, filename.Substring(0, filename.LastIndexOf("_b.bytes")) + "_index.bytes");
        }

        /// <summary>
        /// Appends the "_b.bytes" suffix. For example, "Data/Item" becomes "Data/Item_b.bytes". The
        /// runtime loaders append the same suffix inline, and Convert's index naming looks for it,
        /// so changing it here alone would leave them out of step.
        /// </summary>
        public static string GetBinaryFilename(string path)
        {
            return path + "_b.bytes";
        }
    }
}
