using System.Collections.Generic;
using KritikaMobile.Network.Model;
using StaticData;
using Xunit;
using Status = StaticData.ClassData.Status;
using Tab = StaticData.ItemData.InventoryTabType;

namespace GameClient.Tests
{
    // 캐릭터의 스테이터스 (StatusModule 과 그 하위 모듈) 가 레벨, 장비, 보석, 펫, 버프로 정해지고, 장착하면 규칙대로 바뀌는지.
    public class StatusTests : OfflineGameTest
    {
        static PlayerManager Player => PlayerManager.Instance;
        static StaticDataManager Data => StaticDataManager.Instance;

        static int PowerOf(Status status)
        {
            CharInfo info = Player.currentCharacterInfo;
            return GameUtilManager.Instance.statusModule.GetPower(status, info.skillContainer.skillList, info.classType, InventoryManager.Instance.skillModifier);
        }

        // 장비와 보석의 스테이터스 (ItemEnhancer): 아이템의 스테이터스에 부위의 강화 표에서 그 단계의 배율 (1 + 표의 값) 을 곱한다.
        static Status Enhanced(string itemId, int enhanceLevel)
        {
            ItemData item = Data.itemInfo[itemId];
            return ItemEnhancer.GetEnhancedStatus(item.EquipInfo.Part, item.EquipInfo.Status, enhanceLevel);
        }

        void Equip(long uniqueId, Tab tab)
        {
            InventoryManager.Instance.Equip(uniqueId, tab);
            Frames();
        }

        [Fact]
        public void EquippingArmourAddsItsStatusAndRaisesThePower()
        {
            LogInAndSelect("1");
            Status before = Player.PlayerStatus;
            int powerBefore = (int)Player.currentCharacterInfo.power;

            Equip(1008, Tab.EQUIPMENT_TAB);   // Work_UPPER_Middle, 강화 0

            Status after = Player.PlayerStatus;
            Status item = Enhanced("Work_UPPER_Middle", 0);
            Assert.Equal(before.Armor + item.Armor, after.Armor, 3);
            Assert.Equal(before.HealthPoint + item.HealthPoint, after.HealthPoint, 3);
            Assert.Equal(before.AttackPower, after.AttackPower, 3);
            Assert.Equal(PowerOf(after), (int)Player.currentCharacterInfo.power);
            Assert.True(Player.currentCharacterInfo.power > powerBefore);
        }

        // 계정의 것 (아바타 수집 수, 가진 펫 세트) 은 어느 캐릭터에게나 더해진다. 펫 세트는 다 가진 세트만: 높은 등급 세트는 펫 하나가 없다.
        static Status AccountBonus()
        {
            Status bonus = new Status();
            bonus += Data.avatarCollectionData["AVATAR_WEAPON"].CollectionStatusList[0].Status;
            bonus += Data.avatarCollectionData["AVATAR_BODY"].CollectionStatusList[0].Status;
            bonus += Data.avatarCollectionData["AVATAR_ACCESSORY"].CollectionStatusList[0].Status;
            bonus += Data.petSetData.PetSetDataList.Find(set => set.Id == "WorkPetSet_Low").SetStatus;
            return bonus;
        }

        // 장착한 것이 없으면 스테이터스 표의 레벨 줄에 계정의 것을 더한 값이다. 배운 패시브 스킬과 마스터 스킬은 그 레벨의 증가 스테이터스를 더하고,
        // 배운 액티브 스킬의 공격력 계수와 장착한 메테오의 스킬 보정 (SkillModifier) 은 전투력의 평균 스킬 계수에 들어간다.
        [Fact]
        public void TheStatusIsTheLevelsRowPlusTheAccountsCollectionsAndLearnedSkillsAndAMeteorSkillRaisesTheSkillsRateInThePower()
        {
            LogInAndSelect("2");   // Ripper, 20 레벨, 장착한 것 없음

            Status status = Player.PlayerStatus;
            Status row = GameUtilManager.Instance.statusModule.GetDefaultStatus(20);   // 스테이터스 표의 20 레벨 줄
            Status bonus = AccountBonus();
            Assert.Equal(row.AttackPower + bonus.AttackPower, status.AttackPower, 3);
            Assert.Equal(row.Armor + bonus.Armor, status.Armor, 3);
            Assert.Equal(row.HealthPoint + bonus.HealthPoint, status.HealthPoint, 3);
            Assert.Equal(row.Mana, status.Mana, 3);
            Assert.Equal(row.CriticalChance + bonus.CriticalChance, status.CriticalChance, 3);

            // 스킬을 배운 계정으로 다시 로그인해 (계정을 다시 읽어) 2 번을 고른다
            ServerCharacter("2").skillList = new List<CharInfo.Skill> { new CharInfo.Skill("Ripper_Skill01", 2), new CharInfo.Skill("Ripper_Passive01", 2) };
            Server.accountModel.level = 3;
            Server.accountModel.skillList = new List<CharInfo.Skill> { new CharInfo.Skill("MT_HP_UP", 2) };
            Server.accountModel.meteorList.Find(m => m.id == 1032).itemSkillId = new List<string> { "Meteor_Ripper_Skill01_APR" };
            LogIn();
            SelectCharacter("2");

            status = Player.PlayerStatus;
            // Ripper_Passive01 2 레벨: 공격력 +20, 체력 +100. MT_HP_UP 2 레벨: 체력 +10 × 2
            Assert.Equal(row.AttackPower + bonus.AttackPower + 20f, status.AttackPower, 3);
            Assert.Equal(row.HealthPoint + bonus.HealthPoint + 100f + 20f, status.HealthPoint, 3);
            // Ripper 의 액티브 스킬은 Ripper_Skill01 하나: 2 레벨의 계수 1.7
            StatusModule.PowerFactor factor = new StatusModule.PowerFactor { totalPhysicalAttackRate = 1.7f, totalPhysicalSkillCount = 1 };
            Assert.Equal(GameUtilManager.Instance.statusModule.GetPower(status, factor), Player.GetPower());

            InventoryManager.Instance.EquipMeteor(1032, 2);   // 스킬 Meteor_Ripper_Skill01_APR 0 레벨: Ripper_Skill01 계수 +0.5
            Frames();

            Assert.Equal(0.5f, InventoryManager.Instance.skillModifier.GetModifier("Ripper_Skill01"), 3);
            status = Player.PlayerStatus;
            factor.totalPhysicalAttackRate = 1.7f + 0.5f;
            Assert.Equal(GameUtilManager.Instance.statusModule.GetPower(status, factor), Player.GetPower());
            factor.totalPhysicalAttackRate = 1.7f;
            Assert.True(Player.GetPower() > GameUtilManager.Instance.statusModule.GetPower(status, factor));
        }

        [Fact]
        public void ReplacingAWeaponSwapsItsEnhancedStatus()
        {
            LogInAndSelect("1");
            Equip(1012, Tab.EQUIPMENT_TAB);   // Work_WEAPON_Rare +6
            Status at6 = Player.PlayerStatus;

            Equip(1013, Tab.EQUIPMENT_TAB);   // 같은 무기 +2

            Status at2 = Player.PlayerStatus;
            Assert.Equal(Enhanced("Work_WEAPON_Rare", 6).AttackPower - Enhanced("Work_WEAPON_Rare", 2).AttackPower, at6.AttackPower - at2.AttackPower, 3);
            Assert.False(InventoryManager.Instance.GetItemData(Tab.EQUIPMENT_TAB, 1012).IsEquipped);
            Assert.Equal(-1, ServerCharacter("1").inventory.Find(m => m.id == 1012).equipPart);
        }

        [Fact]
        public void AnEquippedPetAddsItsIdentifiedStatusAndItsPrimeShare()
        {
            LogInAndSelect("1");
            Status withRarePet = Player.PlayerStatus;   // Work_Pet_Rare_1: 공격력 40, 체력 120, 프라임 3

            Equip(1029, Tab.PET_TAB);   // Work_Pet_Middle_1: 공격력 20, 체력 60, 프라임 1

            Status withMiddlePet = Player.PlayerStatus;
            Assert.Equal((40f + 40f * 0.03f) - (20f + 20f * 0.01f), withRarePet.AttackPower - withMiddlePet.AttackPower, 3);
            Assert.Equal((120f + 120f * 0.03f) - (60f + 60f * 0.01f), withRarePet.HealthPoint - withMiddlePet.HealthPoint, 3);
        }

        [Fact]
        public void AGemAddsItsStatusOnlyOnceASocketSlotIsOpened()
        {
            LogInAndSelect("1");
            Status before = Player.PlayerStatus;

            Equip(1015, Tab.SOCKET_TAB);   // Work_Socket_RUBY_Low: 열린 보석 칸이 없다
            Assert.False(InventoryManager.Instance.GetSocket(1015).IsEquipped);
            Assert.Equal(before.AttackPower, Player.PlayerStatus.AttackPower, 3);

            InventoryManager.Instance.RequestOpenSocket();
            Frames();
            Equip(1015, Tab.SOCKET_TAB);

            Status gem = Enhanced("Work_Socket_RUBY_Low", 0);
            Assert.True(InventoryManager.Instance.GetSocket(1015).IsEquipped);
            Assert.Equal(before.AttackPower + gem.AttackPower, Player.PlayerStatus.AttackPower, 3);
        }

        [Fact]
        public void AChosenStageBuffRaisesThePowerByItsBonuses()
        {
            LogInAndSelect("1");
            Status status = Player.PlayerStatus;

            int buffed = Player.GetBuffedPower(new List<string> { "StageBuff_Test" });

            // StageBuff_AttackUp 1 레벨: 공격력 +50 과 +10%, 방어 +20
            status.AttackPower += 50f + status.AttackPower * 0.1f;
            status.Armor += 20f;
            Assert.Equal(PowerOf(status), buffed);
        }

        [Fact]
        public void ANormalMeteorInTheCurrentSetAddsItsLevelsMainStatusAndItsIdentifiedLines()
        {
            // 메테오 화면 (UIMeteorManager.RequestEquipMeteor) 은 주 스테이터스가 같은 일반 메테오를 둘 끼우지 않는다:
            // 일반 메테오는 모두 공격력이고 1 번 캐릭터는 1043 을 끼웠으니, 아무것도 끼우지 않은 2 번 캐릭터의 첫 빈 칸 (2 번) 에.
            LogInAndSelect("2");
            Status before = Player.PlayerStatus;

            InventoryManager.Instance.EquipMeteor(1032, 2);   // Work_Meteor_Normal_Low 0 레벨, 감정 공격력 12
            Frames();

            Assert.Contains(InventoryManager.Instance.GetMeteorEquipments(), meteor => meteor.UniqueId == 1032);
            float main = Data.meteorStatusData["Normal_Low"].MeteorLevelDataList[0].Status.AttackPower;
            Assert.Equal(before.AttackPower + main + 12f, Player.PlayerStatus.AttackPower, 3);
            InventoryModel served = Server.accountModel.meteorList.Find(m => m.id == 1032);
            Assert.Equal("2", served.equipCharacterId);
            Assert.Equal(2, served.equipSlot % 10);
        }
    }
}
