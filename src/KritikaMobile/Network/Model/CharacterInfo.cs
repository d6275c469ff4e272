using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// Combat stats for a sub character.
    /// </summary>
    public class SubCharacterInfoModel
    {
        public int attackPower;
        public int armor;
        public int criticalChance;
    }
    
    /// <summary>
    /// Class name and level for a season.
    /// </summary>
    public class SeasonClassInfoModel
    {
        public string className;
        public int level;
    }

    /// <summary>
    /// 다른 캐릭터의 상세 정보 (랭킹, 친구, 아레나 상대, 길드전 상대). 장비와 스킬로 능력치를 계산한다.
    /// </summary>
    [Serializable]
    public class CharacterInfoModel
    {
        public string name;                                         //캐릭터 이름
        public int level;                                           //레벨
        public int accountLevel;                                    //마스터 레벨
        public StaticData.ClassData.ClassType classType;            //직업 타입
        public int order;                                           //캐릭터 순서 (메인 캐릭터 판별)
        public List<Common.Equipment> equipments;                   //장착 장비
        public List<CharInfo.Skill> skillList;                      //스킬
        public List<CharInfo.Skill> accountSkillList;               //마스터 스킬
        public List<string> skillSlotList;                          //스킬 슬롯
        public List<SubCharacterInfoModel> subCharacterList;        //서브 캐릭터
        public int avatarWeaponCount;                               //아바타 무기 수집 개수
        public int avatarBodyCount;                                 //아바타 의상 수집 개수
        public int avatarWingCount;                                 //아바타 날개 수집 개수
        public GuildMember guildMember;                             //길드 정보
        public List<GuildTowerModel> guildTowerList;                //길드타워
        public List<SeasonClassInfoModel> seasonClassList;          //시즌 클래스
        public int meteorSet;                                       //메테오 세팅 값
        public List<InventoryModel> petInventoryModelList;          //펫

        /// <summary>
        /// Skills the equipped items give, worked out from equipments.
        /// </summary>
        public List<StaticData.ItemData.ItemSkill> itemSkillList
        {
            get
            {
                if (equipments == null)
                {
                    return new List<StaticData.ItemData.ItemSkill>();
                }
                return SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetItemSkillList(equipments);
            }
        }
    }
}
