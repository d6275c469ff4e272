using System;
using System.Collections.Generic;
using StaticData;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// Level-up package product and its reward info ids.
    /// </summary>
    public class LevelUpPackageInfoModel
    {
        public int product;
        public int normalRewardInfo;
        public int specialRewardInfo;
    }

    /// <summary>
    /// Power-up package product, type and info id.
    /// </summary>
    public class PowerUpPackageInfoModel
    {
        public int product ;
        public string type ;
        public int powerUpPackageInfo;
    }

    /// <summary>
    /// Power-up package product and reward info.
    /// </summary>
    public class PowerUpPackageItemModel
    {
        public int product;
        public int rewardInfo;
    }

    /// <summary>
    /// 캐릭터 정보 (로그인, 캐릭터 선택, 보상 지급 후 갱신된 캐릭터)
    /// </summary>
    [Serializable]
    public class CharacterModel
    {
        public string id;                                   //캐릭터 식별자
        public string name;                                 //캐릭터 이름
        public ClassData.ClassType classType;               //직업 타입
        public int order;                                   //캐릭터 순서
        public int level;                                   //레벨
        public int exp;                                     //현재 레벨의 경험치
        public int totalExp;                                //누적 경험치
        public int gold;                                    //골드
        public int cash;                                    //캐시 (어카운트 캐시)
        public int power;                                   //전투력
        public int stamina;                                 //스태미나
        public int staminaMax;                              //최대 스태미나
        public long nextStaminaUpdateTime;                  //다음 스태미나 충전 시간
        public int monsterWaveCount;                        //몬스터 웨이브 입장권
        public int rivalBattleCount;                        //라이벌전 입장권
        public List<InventoryModel> inventory = new List<InventoryModel>();     //인벤토리
        public int inventorySlotSize;                       //인벤토리 슬롯 수
        public int inventorySocketSlotSize;                 //보석 인벤토리 슬롯 수
        public int socketCount;                             //보석 개수
        public List<string> itemSlots = new List<string>(); //물약 슬롯
        public List<CharInfo.Skill> skillList = new List<CharInfo.Skill>();    //스킬
        public List<string> skillSlots = new List<string>();                    //현재 스킬 슬롯
        public List<List<string>> skillSlotLists;           //슬롯 세트별 스킬 목록
        public int lastSkillSlot;                           //마지막 스킬 슬롯 세트
        public List<StageLicenseModel> stageLicense = new List<StageLicenseModel>();    //스테이지 라이센스
        public List<MwLicenseModel> mwLicense;              //몬스터 웨이브 기록 (웨이브 그룹별 최고 기록)
        public List<Mail> mailList = new List<Mail>();      //메일
        public int meteorSet;                               //메테오 세팅 값
        public GuildMember guildMember;                     //길드 정보
        public List<GuildTowerModel> guildTowerList;        //길드타워
        public List<SeasonClassInfoModel> seasonClassList;  //시즌 클래스
    }
}
