/*
 * Drives the combine screen through clicks against the test server and checks each kind of
 * combine: the materials leave the inventory, the new or changed item matches between server and
 * client, and gold, karat, lapis or Mao coins fall by exactly what the screen showed or the static
 * tables give. Every test logs in character 1, then opens the screen from the lobby button, or,
 * for the Ex Superior tab, by loading the scene with a level-70 character. New items are found by
 * taking the server inventory ids before the combine and looking for the id missing from that list
 * afterwards. Costs read from popup labels are compared with the static-data formulas, so a change
 * on either side fails here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KritikaMobile.Network.Model;
using Lobby.Inventory;
using StaticData;
using UnityEngine;
using Xunit;
using Grade = StaticData.ItemData.ItemGrade;

namespace GameClient.Tests
{
    // 로비의 조합 버튼이 여는 화면 (씬 Combine, UICombineManager): 등급 버튼을 누르면 재료 창이 뜨고, 채우기와 조합 버튼을 누른다.
    public class CombineTests : ItemScreenTest
    {
        /// <summary>
        /// Set only by OpenCombine or OpenExSuperiorTab; Select reads through it, so a test must
        /// open the screen before touching Select.
        /// </summary>
        UICombineManager screen;

        /// <summary>
        /// Expects a character to be logged in already, since every caller runs LogInAndSelect
        /// first; it takes the UICombineManager singleton only once IsInit is true.
        /// </summary>
        void OpenCombine()
        {
            OpenFromLobby("Button_Combine", () => UICombineManager.IsInit);
            screen = UICombineManager.Instance;
        }

        // 익스 슈페리어 탭은 70 레벨에 열린다: 70 레벨 캐릭터로 로비의 조합 버튼이 하는 대로 (SceneLoader) 화면을 연다
        void OpenExSuperiorTab()
        {
            ServerCharacter("1").level = Constants.OPEN_COMBINE_EXSUPERIOR_LEVEL;
            LogInAndSelect("1");
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_COMBINE, null, true, false, null);
            // Fails with the given reason if IsInit does not turn true within the allowed count;
            // the extra Frames lets the screen finish its first update before the lock is read.
            RunUntil(() => UICombineManager.IsInit, 10, "the combine screen");
            Frames();
            screen = UICombineManager.Instance;
            Assert.False(screen.buttonExsuperiorLock.activeSelf);
            // The tab is opened by sending OnClick to its object, and Frames gives it a frame to
            // swap panels before any button is pressed.
            screen.tabs[(int)UICombineManager.TabMenuType.EXSUPERIOR].SendMessage("OnClick");
            Frames();
        }

        /// <summary>
        /// Read on each use, so it always follows the screen currently stored in the screen field.
        /// </summary>
        PopupCombineSelectGrade Select => screen.PopupCombineSelectGrade;

        // 재료 창의 조합 버튼에 보인 골드 (또는 그 이름의 값)
        static int ShownGold(GameObject button, string name = "Label_Gold") => int.Parse(button.GetComponentsInChildren<UILabel>().First(label => label.name == name).text.Replace(",", ""));

        /// <summary>
        /// Collects ids of unequipped items (equipPart -1) of one grade whose part is enhanceable,
        /// which leaves out gems and the worn gear; the tests use it as the list of materials the
        /// screen may consume.
        /// </summary>
        static List<long> Ids(Grade grade) => ServerInventory().Where(m => m.equipPart == -1 && StaticDataManager.Instance.itemInfo[m.itemId].Grade == grade
            && ItemData.IsEnhanceable(StaticDataManager.Instance.itemInfo[m.itemId].EquipInfo.Part)).Select(m => m.id).ToList();

        // 승급 탭의 하급 버튼: 채우기 버튼이 하급 장비 여섯으로 칸을 채우고, 조합 버튼을 누르면 그 골드를 내고 여섯이 중급 하나가 된다.
        // 결과 창은 누르면 닫힌다 (보인 지 1 초 뒤). 같은 화면의 다음 조합도 결과를 보이고, 연출 도중에 누르면 결과를 곧 보이며 다시 누르면 닫힌다.
        [Fact]
        public void CombiningSixLowItemsMakesOneMiddleItemForTheShownGold()
        {
            string[] low = { "Work_WEAPON_Low", "Work_HEAD_Low", "Work_UPPER_Low", "Work_LOWER_Low", "Work_HAND_Low", "Work_FOOT_Low" };
            for (int i = 0; i < low.Length; i++) GiveServerItem(2001 + i, low[i]);
            LogInAndSelect("1");
            OpenCombine();
            // Gold is read after the screen opens, so the later subtraction measures only the
            // combine.
            int gold = PlayerManager.Instance.gold;
            List<long> materials = Ids(Grade.Low);
            List<long> before = ServerInventory().Select(m => m.id).ToList();
            PopupCombineResult result = screen.PopupCombineResult;

            Press("Button_0");   // 하급
            Assert.True(Select.gameObject.activeSelf);
            Press("Button_FillSlot");
            // The price comes from the label on the gold button after filling, then is checked
            // against GetCombinationGoldCost for six Low items in UPGRADE mode.
            int price = ShownGold(Select.buttonGold);
            Assert.Equal(InventoryManager.Instance.GetCombinationGoldCost(Grade.Low, 6, InventoryManager.CombineType.UPGRADE), price);
            Press("Button_CombineGold");
            // Waits out the combine animation before reading the server inventory and the result
            // popup.
            Seconds(3);

            // Single fails if the combine made no item or more than one, so this also proves
            // exactly one new id appeared.
            InventoryModel made = ServerInventory().Single(m => !before.Contains(m.id));
            Assert.Equal(Grade.Middle, StaticDataManager.Instance.itemInfo[made.itemId].Grade);
            Assert.Equal(12, materials.Count);
            // Of the 12 candidates, exactly six must be gone from both the server and the client,
            // which shows the fill button chose one full set and left the rest.
            Assert.Equal(6, materials.Count(id => Served(id) == null && Item(id) == null));
            Assert.Equal(made.itemId, Item(made.id).itemData.Id);
            Assert.Equal((gold - price, gold - price), (PlayerManager.Instance.gold, ServerCharacter("1").gold));
            Assert.True(result.gameObject.activeSelf);
            Assert.Equal(made.id, result.itemSlot.itemSlotInfo.UniqueId);
            // The one-second wait is what lets the following click close the result rather than be
            // ignored.
            Seconds(1);
            Click(result);
            Assert.False(result.gameObject.activeSelf);
            Assert.False(screen.isCombineResultOpen);

            before = ServerInventory().Select(m => m.id).ToList();
            Press("Button_0");
            Press("Button_FillSlot");
            Press("Button_CombineGold");
            // Right after pressing combine, the result item panel is still hidden because the
            // animation is running; the click on the next line skips it.
            Assert.False(result.resultItemPanel.activeSelf);
            Click(result);   // 연출 도중
            // Read without a wait: once the animation is skipped, the new item must already be on
            // the server.
            made = ServerInventory().Single(m => !before.Contains(m.id));
            Assert.True(result.resultItemPanel.activeSelf);
            Assert.Equal(made.id, result.itemSlot.itemSlotInfo.UniqueId);
            // After the second combine, all 12 low candidates are consumed.
            Assert.All(materials, id => Assert.Null(Served(id)));
            // Two combines at the same grade cost twice the single price on both client and
            // server.
            Assert.Equal((gold - 2 * price, gold - 2 * price), (PlayerManager.Instance.gold, ServerCharacter("1").gold));
            Seconds(1);
            Click(result);
            Assert.False(result.gameObject.activeSelf);
        }
    
        // 캐시 조합: 채우기 버튼이 상급 재료 하나를 넣고 남은 칸을 캐시로 채운다. 캐시 버튼을 누르고 확인하면 보인 골드와 캐시를 내고 희귀 하나가 나온다.
        [Fact]
        public void CombiningWithKaratPaysTheShownGoldAndTheKaratOfTheEmptySlots()
        {
            LogInAndSelect("1");
            OpenCombine();
            int gold = PlayerManager.Instance.gold, cash = AccountManager.Instance.Cash;
            List<long> materials = Ids(Grade.High);
            List<long> before = ServerInventory().Select(m => m.id).ToList();

            Press("Button_2");   // 상급
            Press("Button_FillSlot");
            // Gold and karat are read from two labels on the same gold-and-cash button, Label_Gold
            // and Label_Cash.
            int price = ShownGold(Select.buttonGoldCash), karat = ShownGold(Select.buttonGoldCash, "Label_Cash");
            Assert.Equal(InventoryManager.Instance.GetCombinationGoldCost(Grade.High, 6, InventoryManager.CombineType.UPGRADE), price);
            Assert.Equal((6 - materials.Count) * StaticDataManager.Instance.constants.CombineMaterialCashList[(int)Grade.High], karat);
            Press("Button_CombineCash");
            // The confirm message must carry the same karat figure the button showed.
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Combine.RequestCash"), karat), Shown().message);
            Click(Shown().twoButtonReversed.transform.Find("Button_Yes"));   // 캐시를 묻는 상자는 예/아니오가 뒤바뀐 버튼 줄이다
            Seconds(3);

            InventoryModel made = ServerInventory().Single(m => !before.Contains(m.id));
            // Combining at High yields a Rare item.
            Assert.Equal(Grade.Rare, StaticDataManager.Instance.itemInfo[made.itemId].Grade);
            Assert.All(materials, id => Assert.Null(Served(id)));
            Assert.Equal((gold - price, gold - price), (PlayerManager.Instance.gold, ServerCharacter("1").gold));
            // Karat drops on both the client account and the server account model.
            Assert.Equal((cash - karat, cash - karat), (AccountManager.Instance.Cash, Server.accountModel.cash));
            Assert.Equal(made.id, screen.PopupCombineResult.itemSlot.itemSlotInfo.UniqueId);
        }

        // 한꺼번에 조합: 하급 열둘이면 조합 두 번. 확인하면 두 번의 골드를 내고 중급 둘이 나와 결과 상자에 보인다.
        [Fact]
        public void CombiningAllLowItemsMakesOneMiddleItemPerSixForTheirGold()
        {
            string[] low = { "Work_WEAPON_Low", "Work_HEAD_Low", "Work_UPPER_Low", "Work_LOWER_Low", "Work_HAND_Low", "Work_FOOT_Low" };
            for (int i = 0; i < low.Length; i++) GiveServerItem(2001 + i, low[i]);
            LogInAndSelect("1");
            OpenCombine();
            int gold = PlayerManager.Instance.gold;
            List<long> materials = Ids(Grade.Low);
            List<long> before = ServerInventory().Select(m => m.id).ToList();
            // Here the price comes only from the table, because this flow goes straight from the
            // grade button to CombineAll without showing the gold label.
            int price = InventoryManager.Instance.GetCombinationGoldCost(Grade.Low, 6, InventoryManager.CombineType.UPGRADE);

            Press("Button_0");
            Press("Button_CombineAll");
            Yes();
            // Twice the wait used for a single combine, since two combines run in a row.
            Seconds(6);

            List<InventoryModel> made = ServerInventory().Where(m => !before.Contains(m.id)).ToList();
            Assert.Equal(12, materials.Count);
            // Twelve low materials make two Middle items, one per six.
            Assert.Equal(2, made.Count);
            Assert.All(made, m => Assert.Equal(Grade.Middle, StaticDataManager.Instance.itemInfo[m.itemId].Grade));
            Assert.All(materials, id => Assert.Null(Served(id)));
            Assert.All(materials, id => Assert.Null(Item(id)));
            Assert.Equal((gold - 2 * price, gold - 2 * price), (PlayerManager.Instance.gold, ServerCharacter("1").gold));
            GambleRandomBoxAniController box = screen.PopupCombineAllResult;
            Assert.True(box.gameObject.activeSelf);
            // Both sides are sorted, so only the set of item ids in the first two result-box
            // entries must match the new server items, not their order.
            Assert.Equal(made.Select(m => m.itemId).OrderBy(id => id), box.getItems.Take(2).Select(got => got.GetComponent<GambleGetItemContents>().itemSlot.itemSlotInfo.itemData.Id).OrderBy(id => id));
            Click(box.transform.Find("Button_Close"));   // 결과 상자를 닫는다
            Assert.False(box.gameObject.activeSelf);
        }
    
        // 부위 변경 탭의 슈페리어 무작위 조합: 슈페리어 여섯을 골라 조합하면 다른 슈페리어가 나오고, 결과 창의 재조합 버튼을 누르고
        // 확인하면 그 회차의 마오 코인을 내고 또 다른 슈페리어로 바뀐다.
        [Fact]
        public void ReCombiningARandomSuperiorResultSwapsItForTheRoundsMaoCoins()
        {
            GiveServerItem(2001, "Work_HEAD_Superior");
            LogInAndSelect("1");
            OpenCombine();
            screen.tabs[(int)UICombineManager.TabMenuType.CHANGE_PART].SendMessage("OnClick");
            Frames();
            Press("Button_4");   // 슈페리어
            // Chooses the random mode of the superior part-change combine before any materials are
            // picked.
            Press("RANDOM");
            foreach (long id in new long[] { 1101, 1102, 1103, 1104, 1105, 2001 })
                Press(Select.combineItemList, id);
            Press("Button_CombineLapis");
            Seconds(3);
            PopupCombineResult result = screen.PopupCombineResult;
            // The first result's id is kept so the test can check that re-combining replaces it
            // rather than editing it.
            long first = result.itemSlot.itemSlotInfo.UniqueId;
            Assert.Equal(Grade.Superior, Item(first).itemData.Grade);
            Assert.True(result.maoCoinGroup.activeSelf);
            int coins = InventoryManager.Instance.GetAccountTicketCount(StaticdataConstants.MAO_COIN);
            // The expected coin price is the ItemReCombine row for Superior at round 1, the first
            // re-combine of this result.
            int price = StaticDataManager.Instance.constants.maoCoin.maoCoinSectionList.Find(row => row.Type == ConstantsData.MaoCoinType.ItemReCombine && row.Grade == Grade.Superior && row.Round == 1).Count;
            Assert.Equal(price.ToString(), result.labelNeedMaoCoin.text);

            Press("Button_ReCombine");
            Yes();
            Seconds(3);

            long second = result.itemSlot.itemSlotInfo.UniqueId;
            Assert.NotEqual(first, second);
            // The first result must be gone from both the server and the client after the
            // re-combine.
            Assert.Null(Served(first));
            Assert.Null(Item(first));
            Assert.Equal(Grade.Superior, StaticDataManager.Instance.itemInfo[Served(second).itemId].Grade);
            Assert.Equal(Served(second).itemId, Item(second).itemData.Id);
            Assert.Equal(coins - price, InventoryManager.Instance.GetAccountTicketCount(StaticdataConstants.MAO_COIN));
            // On the server, Mao coins are counted in the account's petTicketList entry for
            // MAO_COIN.
            Assert.Equal(coins - price, Server.accountModel.petTicketList.Find(m => m.itemId == StaticdataConstants.MAO_COIN).count);
            // Each re-combine uses up one of the popup's remaining re-combines.
            Assert.Equal(PopupCombineResult.maxRemainReCombineCount - 1, result.remainReCombineCount);
        }
    
        // 익스 슈페리어 조합: 20 강화 슈페리어 무기를 대상으로, 슈페리어 무기 셋을 재료로 고르면 그 부위와 장착 레벨의 값이 보이고,
        // 조합 버튼을 누르고 확인하면 그 골드와 라피스를 내고 대상과 재료가 익스 슈페리어 무기 하나가 된다.
        [Fact]
        public void CombiningExSuperiorTurnsAnEnhancedSuperiorAndThreeMaterialsIntoAnExSuperior()
        {
            GiveServerItem(2001, "Work_WEAPON_Superior");
            // Two more superior weapons; together with 1102 they are the three materials for
            // target 1101.
            GiveServerItem(2002, "Work_WEAPON_Superior");
            OpenExSuperiorTab();
            int gold = PlayerManager.Instance.gold, lapis = Held(StaticdataConstants.LAPIS);
            List<long> before = ServerInventory().Select(m => m.id).ToList();
            // The requirement table is filtered by Ex Superior grade, level 70 and WEAPON, then
            // matched to the target's LimitLevel to get the expected gold and lapis.
            ItemExUpgradeData.Requirement row = StaticDataManager.Instance.itemExUpgradeData.GetRequirementItems(Grade.ExSuperior, 70, ItemData.Equip.PartType.WEAPON).Find(r => r.level == Item(1101).LimitLevel);

            Press("Button_0");   // 익스 슈페리어 조합
            // Before a target is picked, the list offers only the enhanced superior 1101 as a
            // target.
            Assert.Equal(new long[] { 1101 }, Shown(Select.combineItemList).Select(slot => slot.UniqueId));   // 20 강화 슈페리어만
            foreach (long id in new long[] { 1101, 1102, 2001, 2002 })   // 대상, 재료 셋
                Press(Select.combineItemList, id);
            Assert.Equal(row.gold, ShownGold(Select.buttonGoldLapis));
            Press("Button_CombineLapis");
            // The Ex Superior combine asks for one confirmation before the request goes out.
            Yes();
            Seconds(3);

            InventoryModel made = ServerInventory().Single(m => !before.Contains(m.id));
            Assert.Equal("Work_WEAPON_ExSuperior", made.itemId);
            Assert.All(new long[] { 1101, 1102, 2001, 2002 }, id => Assert.Null(Served(id)));
            Assert.All(new long[] { 1101, 1102, 2001, 2002 }, id => Assert.Null(Item(id)));
            Assert.Equal((gold - row.gold, gold - row.gold), (PlayerManager.Instance.gold, ServerCharacter("1").gold));
            // Lapis falls by the Lapis field of the same requirement row that gave the gold.
            Assert.Equal(lapis - row.Lapis, Held(StaticdataConstants.LAPIS));
            Assert.Equal(made.id, screen.PopupCombineResult.itemSlot.itemSlotInfo.UniqueId);
        }

        // 초월: 20 강화 익스 슈페리어를 대상으로 같은 부위의 익스 슈페리어를 재료로 고르면, 올라갈 초월 단계의 값을 내고 초월 단계가 하나 오른다.
        [Fact]
        public void PromotingAnExSuperiorRaisesItsExLevelForTheNextLevelsPrice()
        {
            // Raising 1106 to the absorb level makes it eligible as the promotion target.
            Served(1106).enhanceLevel = Constants.COMBINE_EXSUPERIOR_ABSORB_LEVEL;   // Work_WEAPON_ExSuperior
            GiveServerItem(2001, "Work_WEAPON_ExSuperior");
            OpenExSuperiorTab();
            int gold = PlayerManager.Instance.gold, lapis = Held(StaticdataConstants.LAPIS);
            int price, lapisPrice;
            // Fetches the gold and lapis cost of promoting to ex level 1 for a weapon.
            StaticDataManager.Instance.itemExPromoteData.GetUpgradeInfo(1, ItemData.Equip.PartType.WEAPON, out price, out lapisPrice);

            Press("Button_2");   // 초월
            Press(Select.combineItemList, 1106);
            // Once 1106 is chosen as target, only the same-part Ex Superior 2001 is offered as
            // material.
            Assert.Equal(new long[] { 2001 }, Shown(Select.combineItemList).Select(slot => slot.UniqueId));
            Press(Select.combineItemList, 2001);
            Assert.Equal(price, ShownGold(Select.buttonGoldLapis));
            Press("Button_CombineLapis");
            // Unlike the Ex Superior combine, no Yes() is called before the wait.
            Seconds(3);

            Assert.Equal(1, Item(1106).exLevel);
            Assert.Equal(2, Served(1106).count);   // 초월 단계는 개수 - 1
            Assert.Null(Served(2001));
            Assert.Null(Item(2001));
            Assert.Equal((gold - price, gold - price), (PlayerManager.Instance.gold, ServerCharacter("1").gold));
            Assert.Equal(lapis - lapisPrice, Held(StaticdataConstants.LAPIS));
            // Promotion changes 1106 itself, so the result popup shows the target's own id rather
            // than a new one.
            Assert.Equal(1106, screen.PopupCombineResult.itemSlot.itemSlotInfo.UniqueId);
        }

        // 보석 흡수: 익스 슈페리어에 10 강화 이상의 보석과 40 강화 이상의 오팔을 고르면, 오팔 단계의 값을 내고 그 보석 종류와 오팔 단계가
        // 장비의 흡수 정보가 된다 (전에 흡수한 것을 바꾼다고 한 번 더 묻는다).
        [Fact]
        public void AbsorbingAGemAndAnOpalReplacesTheExSuperiorsAbsorbedStatus()
        {
            Served(1106).enhanceLevel = Constants.COMBINE_EXSUPERIOR_ABSORB_LEVEL;
            GiveServerItem(2001, "Work_Socket_EMERALD_Low", Constants.COMBINE_EXSUPERIOR_SOCKETLEVEL);
            // The gem sits at the socket level constant and the opal two steps above the opal
            // level constant, so both meet the stated minimums.
            GiveServerItem(2002, "Work_Socket_OPAL_Low", Constants.COMBINE_EXSUPERIOR_OPALLEVEL + 2);
            // Gold is raised so the absorb price cannot be refused for lack of gold.
            ServerCharacter("1").gold = 1000000;
            OpenExSuperiorTab();
            int gold = PlayerManager.Instance.gold, lapis = Held(StaticdataConstants.LAPIS);
            float value;
            int price, lapisPrice;
            // Looks up the absorb cost keyed by the opal's level and the gem's category; price and
            // lapisPrice are the amounts checked below.
            StaticDataManager.Instance.itemAbsorbInfo.GetAbsorbInfo(Constants.COMBINE_EXSUPERIOR_OPALLEVEL + 2, ItemData.Equip.CategoryType.SOCKET_EMERALD, out value, out price, out lapisPrice);

            Press("Button_1");   // 보석 흡수
            foreach (long id in new long[] { 1106, 2001, 2002 })   // 대상, 보석, 오팔
                Press(Select.combineItemList, id);
            Assert.Equal(price, ShownGold(Select.buttonGoldLapis));
            Press("Button_CombineLapis");
            Yes();   // 전에 흡수한 것이 있다
            // The second Yes confirms the absorb itself, after the first answered the replacement
            // question.
            Yes();
            Seconds(3);

            // The stored absorb entry takes the gem's category name and the opal's level as its
            // value.
            Assert.Equal(("SOCKET_EMERALD", Constants.COMBINE_EXSUPERIOR_OPALLEVEL + 2), (Served(1106).absorbInfo.Single().equipmentCategory, Served(1106).absorbInfo.Single().value));
            Assert.Equal(Constants.COMBINE_EXSUPERIOR_OPALLEVEL + 2, Item(1106).absorbInfo.Single().value);
            Assert.Null(Served(2001));
            Assert.Null(Served(2002));
            // Gem is checked for both consumed ids, including the opal.
            Assert.Null(Gem(2001));
            Assert.Null(Gem(2002));
            Assert.Equal((gold - price, gold - price), (PlayerManager.Instance.gold, ServerCharacter("1").gold));
            Assert.Equal(lapis - lapisPrice, Held(StaticdataConstants.LAPIS));
            Assert.Equal(1106, screen.PopupCombineResult.itemSlot.itemSlotInfo.UniqueId);
        }
    
        // 화면이 막는 것: 70 레벨에 여는 전설 승급 (잠금 위의 버튼이 알린다), 골드가 모자란 조합, 한 번 분량도 안 되는 한꺼번에 조합,
        // 칸을 다 채우지 않은 부위 고르기 조합 (라피스 안내 버튼이 안내를 열고, 안내는 누르면 닫힌다). 서버로는 아무것도 가지 않는다.
        [Fact]
        public void TheCombineScreenRefusesShortGoldAndTooFewMaterials()
        {
            ServerCharacter("1").gold = 10;
            LogInAndSelect("1");
            OpenCombine();
            string before = LitJson.JsonMapper.ToJson(ServerInventory());
            List<string> refused = new List<string>();

            Assert.True(screen.lockUpgradeLegendary.activeSelf);   // 30 레벨
            Press("Button_NotEnoughLevel");
            Assert.Equal(UICombineManager.PopupType.NotEnoughLevel, screen.popupType);
            refused.Add(Answered());
            Press("Button_0");   // 하급
            Press("Button_FillSlot");
            Press("Button_CombineGold");
            refused.Add(Answered());
            Press("Button_GoLobby");   // 재료 창을 닫는다
            // High has only the equipped weapon, which Ids excludes, so CombineAll has less than
            // one set to use.
            Press("Button_2");   // 상급: 장착한 무기뿐이다
            Press("Button_CombineAll");
            refused.Add(Answered());
            Press("Button_GoLobby");
            screen.tabs[(int)UICombineManager.TabMenuType.CHANGE_PART].SendMessage("OnClick");
            Frames();
            Press("Button_4");   // 슈페리어
            Press("WEAPON");
            Press(Select.combineItemList, 1102);
            Press("Button_LapisInfo");
            Assert.True(Select.helpLapis.activeSelf);
            Click(Select.helpLapis.transform);
            Assert.False(Select.helpLapis.activeSelf);
            Press("Button_CombineLapis");
            refused.Add(Answered());

            Assert.Equal(new[] { Locale.Locale.Localize("UI.Skill.ErrorMessage.NotEnoughCash"), "UI.SelectStage.NotEnoughRequestGold", "UI.Combine.NotEnoughItemCountAll", "UI.Combine.NotEnoughItemCount" }, refused);
            Assert.Equal(before, LitJson.JsonMapper.ToJson(ServerInventory()));
            // Server gold must still be exactly the starting ten.
            Assert.Equal(10, ServerCharacter("1").gold);
            Assert.False(screen.PopupCombineResult.gameObject.activeSelf);
        }
    
        // 부위 변경 탭의 슈페리어 최고 레벨 조합: 대상과 재료 둘을 고르고 조합 버튼을 누르면 최고 레벨 조합 창이 뜨고, 골드 이월 버튼을
        // 누르면 보인 골드와 이월 재료를 내고 대상이 한 단계 높은 아이템 (UpgradeVersionItem) 이 되며 강화 수치를 지닌다.
        [Fact]
        public void UpgradingASuperiorToTheMaxLevelKeepsItsEnhanceForTheShownGoldAndSuccessionMaterials()
        {
            GiveServerItem(2001, "Work_WEAPON_Superior");
            // Gold is raised so the succession gold, table gold plus succession cost, can be paid.
            ServerCharacter("1").gold = 10000000;
            LogInAndSelect("1");
            OpenCombine();
            int lapis = Held(StaticdataConstants.LAPIS), materials = Held(Constants.ITEM_SUCCESSION_MATERIAL);
            List<long> before = ServerInventory().Select(m => m.id).ToList();
            ItemUpgradeGradeData row = StaticDataManager.Instance.itemUpgradeData.GetUpgradeData(Constants.MAX_CHARACTER_LEVEL - 5, Grade.Superior);
            // The succession cost is computed from target 1101 to its UpgradeVersionItem; its Gold
            // and GoldMaterial enter the expected price and material drop.
            SlotData.EnhanceSuccessionCostInfo cost = Item(1101).GetEnhanceSuccessionCost(Item(1101).UpgradeVersionItem);

            screen.tabs[(int)UICombineManager.TabMenuType.CHANGE_PART].SendMessage("OnClick");
            Frames();
            Press("Button_4");   // 슈페리어
            Press("MAX_LEVEL");
            foreach (long id in new long[] { 1101, 1102, 2001 })   // 대상 (+20), 재료 둘
                Press(Select.combineItemList, id);
            Press("Button_CombineLapis");
            PopupCombineMaxLevel maxLevel = screen.PopupCombineMaxLevel;
            // Closing and reopening the max-level popup checks that the combine button brings it
            // back.
            Click(maxLevel.transform.Find("Button_Close"));   // 닫고 다시 연다
            Assert.False(maxLevel.gameObject.activeSelf);
            Press("Button_CombineLapis");
            Assert.True(maxLevel.gameObject.activeSelf);
            int price = int.Parse(maxLevel.labelSuccessionGoldValue.text);
            // The shown succession gold is the table gold plus the succession cost's gold, for
            // example 1,000 + 500 shown as 1500.
            Assert.Equal(row.gold + cost.Gold, price);
            // Gold is read just before paying, because this test raised it earlier and the price
            // is taken from the popup.
            int gold = PlayerManager.Instance.gold;
            Press("Button_SuccessionGold");
            Seconds(3);

            InventoryModel made = ServerInventory().Single(m => !before.Contains(m.id));
            // The new item is the upgrade version, Work_WEAPON_Superior2, and it carries the
            // target's +20 enhance.
            Assert.Equal(("Work_WEAPON_Superior2", 20), (made.itemId, made.enhanceLevel));
            Assert.Equal(20, Item(made.id).enhanceLevel);
            Assert.All(new long[] { 1101, 1102, 2001 }, id => Assert.Null(Served(id)));
            Assert.All(new long[] { 1101, 1102, 2001 }, id => Assert.Null(Item(id)));
            Assert.Equal((gold - price, gold - price), (PlayerManager.Instance.gold, ServerCharacter("1").gold));
            Assert.Equal(lapis - row.lapis, Held(StaticdataConstants.LAPIS));
            // The succession material falls by the cost's GoldMaterial, the material side of the
            // gold-succession option.
            Assert.Equal(materials - cost.GoldMaterial, Held(Constants.ITEM_SUCCESSION_MATERIAL));
            Assert.Equal(made.id, screen.PopupCombineResult.itemSlot.itemSlotInfo.UniqueId);
        }
    }
}
