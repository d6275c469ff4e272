/*
 * Runs the meteor tab of the inventory. It filters equipped and unequipped meteors and sends
 * identify, level-up, combine, evolution, equip, sell and lock requests through NetworkManager.
 * Each server reply is then applied to the local inventory and UI. Enhance, Combine and Evolution
 * read two shared selections, a target meteor and a material meteor, which their SlotData
 * overloads set before calling the parameterless forms. Success handlers parse the JSON reply into
 * MeteorResponseModel, first dropping deleted ids and refreshing changed entries, then updating
 * equipment, currency and scene UI. Enhancement previews and ingredient lists walk a per-level
 * experience table keyed by category and grade.
 */
using System;
using System.Collections.Generic;

using LitJson;
using UnityEngine;

using KritikaMobile.Network;
using KritikaMobile.Network.Model;

using StaticData;
using static StaticData.ItemData.Equip;
using static StaticData.ItemData;

namespace Lobby.Inventory
{
    public class MeteorInventoryController : AbstractInventoryController
    {
        /// <summary>
        /// Bit flags, so sets can be combined with | and tested with &amp;; ALL sets every bit
        /// except the sign bit, so it contains each single set.
        /// </summary>
        [Flags]
        public enum MeteorSet {
            NONE    = 0,
            SET1    = 1  << 0,
            SET2    = 1  << 1,
            SET3    = 1  << 2,
            ALL     = int.MaxValue
        }

        /// <summary>
        /// The target of enhance, combine and evolution requests. unequippedMeteorList excludes it
        /// from material candidates, so it must be non-null before that list is built without
        /// includeSelectedMeteor.
        /// </summary>
        private SlotData selectedMeteor = null;
        /// <summary>
        /// The meteor consumed by a combine or evolution, and the pattern (grade, category, level)
        /// that an enhance-all uses to pick further ingredients.
        /// </summary>
        private SlotData selectedMaterialMeteor = null;

        /// <summary>
        /// Binds this controller to the meteor tab in the base class, which owns the inven and
        /// equipments dictionaries used below.
        /// </summary>
        public MeteorInventoryController() : base(InventoryTabType.METEOR_TAB) { }

        public SlotData SelectedMeteor { get { return selectedMeteor; } set { selectedMeteor = value; } }

        public SlotData SelectedMaterialMeteor { get { return selectedMaterialMeteor; } set { selectedMaterialMeteor = value; } }


        /// <summary>
        /// Appends, without clearing the list, the meteors that are equipped on the current
        /// character and belong to its active meteor set. Nothing is added when no character is
        /// loaded.
        /// </summary>
        public override void GetEquipments(ref List<SlotData> list)
        {
            if (equipments == null) { return; }

            foreach (var data in equipments.Values) {
                if ((data.MeteorEquippedCharacterId != null) &&
                    (PlayerManager.Instance.currentCharacterInfo != null) &&
                    (data.MeteorEquippedCharacterId.Equals(PlayerManager.Instance.currentCharacterInfo.id)) &&
                    (data.IsMeteorCurrentSet)
                ) {
                    list.Add(data);
                }
            }
        }

        /// <summary>
        /// Same filter for any character, with the set taken from charInfo.meteorSet instead of the
        /// current-set flag, so another character's layout can be listed.
        /// </summary>
        public void GetEquipments(ref List<SlotData> list, CharInfo charInfo)
        {
            if (equipments == null) { return; }

            foreach (var data in equipments.Values) {
                if ((data.MeteorEquippedCharacterId != null) &&
                    (charInfo.id != null) &&
                    (data.MeteorEquippedCharacterId.Equals(charInfo.id)) &&
                    (data.IsMeteorSet(charInfo.meteorSet))
                ) {
                    list.Add(data);
                }
            }
        }

        /// <summary>
        /// Returns null when no target is selected. Otherwise it returns every unequipped meteor
        /// other than the target whose grade compares at or below the target's grade, so
        /// higher-grade meteors are never offered as material.
        /// </summary>
        public List<SlotData> GetEnhanceMaterialList()
        {
            List<SlotData> result = new List<SlotData>();

            if (selectedMeteor == null) { return null; }

            List<SlotData> unequippedMeteors = unequippedMeteorList();

            foreach (SlotData data in unequippedMeteors) {
                if (data.itemData.Grade.CompareTo(selectedMeteor.itemData.Grade) <= 0) {
                    result.Add(data);
                }
            }

            return result;
        }

        /// <summary>
        /// Lists ids of unequipped meteors with the same grade and category as data. As a side
        /// effect it makes data the selected target. includeSelectedMeteor keeps data itself in the
        /// result, and excludeLockItem drops locked meteors. The two branches below reduce to: add
        /// unless excludeLockItem is set and the meteor is locked.
        /// </summary>
        public List<long> GetUnequippedGradeList(SlotData data, bool includeSelectedMeteor=false, bool excludeLockItem=false)
        {
            List<long> result = new List<long>();
            if (data == null) { return null; }

            selectedMeteor = data;

            List<SlotData> unequippedMeteors = unequippedMeteorList(includeSelectedMeteor);

            foreach (SlotData meteor in unequippedMeteors) {
                if ((meteor.itemData.Grade.CompareTo(data.itemData.Grade) == 0) &&
                    (meteor.itemData.EquipInfo.Category == data.itemData.EquipInfo.Category)
                ) {
                    if (excludeLockItem && !meteor.isLock) {
                        result.Add(meteor.UniqueId);
                    } else if (!excludeLockItem) {
                        result.Add(meteor.UniqueId);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Does nothing unless both target and material are selected, because getIngredientList
        /// reads both. The reply is handled by OnMeteorEnhance and failures by OnErrorEnhance.
        /// </summary>
        public void Enhance(bool isEnhanceAll)
        {
            if (isMeteorOrMaterialNull()) { return; }

            NetworkManager.Instance.RequestAuto(
                "Meteor/LevelUp",
                MessageData.Data(
                    "BaseId", selectedMeteor.UniqueId,
                    "IngredientIdList", getIngredientList(isEnhanceAll)
                ),
                response => { OnMeteorEnhance(response); },
                OnErrorEnhance
            );
        }

        /// <summary>
        /// Only ids already in the local inventory are sent. PaymentType is passed through to the
        /// server unchanged.
        /// </summary>
        public void IdentifyMeteor(long uniqueId, string PaymentType)
        {
            if (!inven.ContainsKey(uniqueId))
            {
                return;
            }

            NetworkManager.Instance.RequestAuto(
                "Meteor/Identify",
                MessageData.Data(
                "BaseId", uniqueId,
                "PaymentType", PaymentType
                ),
                OnIdentifyItem,
                OnErrorIdentify
            );
        }


        /// <summary>
        /// Copies cash, reidentify ticket and coin counts from the reply before refreshing the
        /// inventory. The UI gets a new SlotData built from each returned model, not the inventory
        /// instance, and one analytics event is sent per identified meteor.
        /// </summary>
        private void OnIdentifyItem(string response)
        {
            MeteorResponseModel result = JsonMapper.ToObject<MeteorResponseModel>(response);

            AccountManager.Instance.Cash = result.Cash;

            InventoryManager.Instance.SetAccountTicketCount(StaticData.Constants.ITEM_REIDENTIFY_REVALUATION_TICKET, result.TicketCount);
            InventoryManager.Instance.SetAccountTicketCount(StaticData.StaticdataConstants.MAO_COIN, result.MaoCoinCount);

            updateInventory(response);

            foreach (InventoryModel model in result.MeteorList)
            {
                SlotData data = new SlotData(model);
                UIMeteorManager.Instance.OnResponseIdentify(data);

                GoogleAnalytics.Instance.analytics.TrackEventWithPageview(
                   "/Meteor/Identify",
                   "Meteor",
                   "Identify",
                   model.itemId,
                   1
               );
            }
        }
        
        private bool OnErrorIdentify(GeneralErrorModel error)
        {
            return false;
        }

        /// <summary>
        /// Stores both selections and then reuses the guarded request, so they remain selected
        /// after the call.
        /// </summary>
        public void Enhance(SlotData target, SlotData material, bool isEnhanceAll)
        {
            selectedMeteor = target;
            selectedMaterialMeteor = material;

            Enhance(isEnhanceAll);
        }

        /// <summary>
        /// Deletions and updates are applied first, so the inven lookup below sees the refreshed
        /// target. Only the first returned meteor found in the inventory is passed to the meteor
        /// scene UI, and only while that scene is loaded.
        /// </summary>
        private void OnMeteorEnhance(string response)
        {
            deleteAndUpdateInventory(response);

            MeteorResponseModel result = JsonMapper.ToObject<MeteorResponseModel>(response);

            if (Application.loadedLevelName == StaticdataConstants.SCENE_METEOR) {
                foreach (var model in result.MeteorList) {
                    if (inven.ContainsKey(model.id)) {
                        UIMeteorManager.Instance.OnResponseEnhance(inven[model.id]);
                        break;
                    }
                }
            }

            // The daily quest update runs once per deleted id, so each consumed material counts as
            // one level-up event.
            foreach (var data in result.DeletedMeteorIdList) {
                PlayerManager.Instance.UpdateDailyQuestList(Stage.Quest.UIStruct.ConditionType.LevelupMeteor);
            }

            StaticDataManager.Instance.StartCoroutine(SystemManager.Instance.ShowSystemMessage());
        }

        /// <summary>
        /// Predicts the level and leftover exp after an enhance without sending a request. expSum
        /// is the exp still needed to reach max level. For example, with a 5-entry level table,
        /// target level 1 and NextLevelExp of 200, 300 and 400 at entries 1 to 3, the loop sums
        /// those three to 900.
        /// </summary>
        public void GetExpectedEnhanceResult(SlotData target, SlotData material, bool all, ref int level, ref int exp)
        {
            int expSum = 0;
            int expBonus = (int)target.exp;
            string targetMeteorDataId = getMeteorStatusDataId(target);

            for (int i = 0; i < StaticDataManager.Instance.meteorStatusData[targetMeteorDataId].MeteorLevelDataList.Count - 1 - target.level; i++) {
                expSum += StaticDataManager.Instance.meteorStatusData[targetMeteorDataId].MeteorLevelDataList[target.level + i].NextLevelExp;
            }

            // For enhance-all the target becomes the selection so it is excluded from candidates.
            // Matching unlocked materials are then added until the pool covers expSum, which
            // mirrors getIngredientList so the preview matches the request.
            if (all) {
                selectedMeteor = target;

                List<SlotData> unequippedMeteors = unequippedMeteorList();

                foreach (SlotData unique in unequippedMeteors) {
                    if (
                        (unique.itemData.Grade == material.itemData.Grade) &&
                        (unique.itemData.EquipInfo.Category == material.itemData.EquipInfo.Category) &&
                        (unique.level == material.level) &&
                        !unique.isLock      // 잠금 해지 되어 있다면
                    ) {
                        expBonus += StaticDataManager.Instance.meteorStatusData[getMeteorStatusDataId(unique)].MeteorLevelDataList[unique.level].MaterialExp;

                        if (expBonus >= expSum) { break; }
                    }
                }
            } else {
                expBonus += StaticDataManager.Instance.meteorStatusData[getMeteorStatusDataId(material)].MeteorLevelDataList[material.level].MaterialExp;
            }

            // Spends the pooled exp level by level. For example, target level 1 with exp 50 plus
            // 250 material exp gives 300: level 1 costs 200, leaving 100 at level 2, where 300 is
            // needed, so the result is level 2 with exp 100.
            level = target.level;

            while (level < StaticDataManager.Instance.meteorStatusData[targetMeteorDataId].MeteorLevelDataList.Count - 1) {
                int nextLevelExp = StaticDataManager.Instance.meteorStatusData[targetMeteorDataId].MeteorLevelDataList[level].NextLevelExp;

                if (nextLevelExp > expBonus) {
                    exp = expBonus;
                    return;
                } else {
                    expBonus -= nextLevelExp;
                    ++level;
                }
            }

            // Reaching the last table entry means the loop ran out of levels, so the leftover exp
            // is reported as 0 instead of an overflow amount.
            if (level == StaticDataManager.Instance.meteorStatusData[targetMeteorDataId].MeteorLevelDataList.Count - 1) {
                exp = 0;    // 만렙 찍었을 경우 다음 레벨까지 잔여 경험치는 0 으로 표기
            }
        }

        /// <summary>
        /// Builds the IngredientIdList for Meteor/LevelUp from the current selections. A single
        /// enhance sends only the material. Enhance-all collects unlocked, unequipped meteors
        /// matching the material's grade, category and level, stopping once the target's current
        /// exp plus their MaterialExp reaches the exp needed for max level.
        /// </summary>
        public List<long> getIngredientList(bool isEnhanceAll)
        {
            List<long> result = new List<long>();

            if (isEnhanceAll) {
				int nextLevelSum = 0;
                int exp = 0;
                string selectedMeteorDataId = getMeteorStatusDataId(selectedMeteor);

                // Same sum as in GetExpectedEnhanceResult: the NextLevelExp of every entry from
                // the target's level to the second-to-last entry.
                for (int i = 0; i < StaticDataManager.Instance.meteorStatusData[selectedMeteorDataId].MeteorLevelDataList.Count - 1 - selectedMeteor.level; i++) {
                    nextLevelSum += StaticDataManager.Instance.meteorStatusData[selectedMeteorDataId].MeteorLevelDataList[selectedMeteor.level + i].NextLevelExp;
                }

                exp = selectedMeteor.exp;

                List<SlotData> unequippedMeteors = unequippedMeteorList();

                foreach (SlotData unique in unequippedMeteors) {
                    if (
                        (unique.itemData.Grade == selectedMaterialMeteor.itemData.Grade) &&
                        (unique.itemData.EquipInfo.Category == selectedMaterialMeteor.itemData.EquipInfo.Category) &&
                        (unique.level == selectedMaterialMeteor.level) &&
                        !unique.isLock      // 잠금 해지 되어 있다면
                    ) {
                        result.Add(unique.UniqueId);

                        exp += StaticDataManager.Instance.meteorStatusData[getMeteorStatusDataId(unique)].MeteorLevelDataList[unique.level].MaterialExp;

                        if (exp >= nextLevelSum) { break; }
                    }
                }

                // 올려야 할 메테오가 인벤토리에 존재하지 않을 경우 올려야 할 메테오 넣기
                if (!result.Contains(selectedMaterialMeteor.UniqueId)) {
                    // Keeps the count unchanged while making sure the chosen material is sent. For
                    // example, if the loop collected [A, B] but not the material M (it may be
                    // locked or have no match), the result becomes [B, M].
                    if (!result.IsNullOrEmpty()) { result.RemoveAt(0); }
                    result.Add(selectedMaterialMeteor.UniqueId);
                }
            } else {
                result.Add(selectedMaterialMeteor.UniqueId);
            }

            return result;
        }

        /// <summary>
        /// Builds the meteorStatusData key as a category prefix plus the grade's string form. A
        /// special meteor whose grade prints as 3 gives "Special_3". Every category other than
        /// normal and special falls to the Evolution prefix.
        /// </summary>
        private string getMeteorStatusDataId(SlotData meteor)
        {
            string result;

            switch (meteor.itemData.EquipInfo.Category) {
            case CategoryType.METEOR_NORMAL:
                result = "Normal_" + meteor.itemData.Grade;
                break;
            case CategoryType.METEOR_SPECIAL:
                result = "Special_" + meteor.itemData.Grade;
                break;
            default:
                result = "Evolution_" + meteor.itemData.Grade;
                break;
            }

            return result;
        }

        /// <summary>
        /// Every non-equipped meteor in the inventory, minus the current target unless
        /// includeSelectedMeteor is true. In that default case selectedMeteor must be set, since
        /// its UniqueId is read on each iteration.
        /// </summary>
        private List<SlotData> unequippedMeteorList(bool includeSelectedMeteor=false)
        {
            List<SlotData> result = new List<SlotData>();

            foreach (SlotData data in inven.Values) {
                if (data.IsEquipped) { continue; }

                if (!includeSelectedMeteor) {
                    if (data.UniqueId != selectedMeteor.UniqueId) {
                        result.Add(data);
                    }
                } else {
                    result.Add(data);
                }
            }

            return result;
        }

        /// <summary>
        /// Sends the current character's active meteor set, so the equip applies to that set only.
        /// </summary>
        public void Equip(long uniqueId, int slotIndex)
        {
            NetworkManager.Instance.RequestAuto(
                "Meteor/Equip",
                MessageData.Data(
                    "EquipId", uniqueId,
                    "EquipSlot", slotIndex,
                    "MeteorSet", PlayerManager.Instance.currentCharacterInfo.meteorSet
                ),
                response => { OnEquip(response); },
                OnError_Equip
            );
        }

        /// <summary>
        /// The inventory is refreshed first so find resolves meteors that were just added. A
        /// positive set with a positive slot adds or replaces the entry in equipments. Set 0
        /// removes it. Other combinations leave equipments unchanged.
        /// </summary>
        private void OnEquip(string response)
        {
            updateInventory(response);

            MeteorResponseModel result = JsonMapper.ToObject<MeteorResponseModel>(response);

            foreach (InventoryModel model in result.MeteorList) {
                SlotData slotData = find(model.id);

                if ((model.meteorSet > 0) && (slotData != null)) {
                    if (model.equipSlot > 0) {
                        if (!equipments.ContainsKey(slotData.UniqueId)) {
                            equipments.Add(slotData.UniqueId, slotData);
                        } else {
                            equipments[slotData.UniqueId] = slotData;
                        }

                        // NOTE 아이템 장착시 로비 설정에서 필터에 필요함
                        slotData.Part = PartType.METEOR;
                    }
                } else if (model.meteorSet == 0) {
                    if (equipments.ContainsKey(slotData.UniqueId)) {
                        equipments.Remove(slotData.UniqueId);
                    }

                    slotData.Part = PartType.NONE;
                }

                // Runs once per returned meteor, as does the scene notification below, which fires
                // only while the meteor scene is loaded.
                PlayerManager.Instance.UpdateGuideMission();

                if (Application.loadedLevelName == StaticdataConstants.SCENE_METEOR) {
                    UIMeteorManager.Instance.OnResponseEquip(slotData);
                }
            }

            // After all entries are applied, skill modifiers are recomputed and the player status
            // flag is raised so combat power is refreshed.
            InventoryManager.Instance.UpdateSkillModifier();
            PlayerManager.Instance.updatePlayerStatus = true; //캐릭터 전투력 갱신(시스템메세지 예외처리 해결)
        }

        /// <summary>
        /// Guarded like Enhance. The reply is handled by OnCombine and failures by the shared
        /// OnError.
        /// </summary>
        public void Combine()
        {
            if (isMeteorOrMaterialNull()) { return; }

            NetworkManager.Instance.RequestAuto(
                "Meteor/Combine",
                MessageData.Data(
                    "BaseId", selectedMeteor.UniqueId,
                    "IngredientId", selectedMaterialMeteor.UniqueId
                ),
                response => { OnCombine(response); },
                OnError
            );
        }

        public void Combine(SlotData target, SlotData material)
        {
            selectedMeteor = target;
            selectedMaterialMeteor = material;

            Combine();
        }

        /// <summary>
        /// Each returned meteor is passed to the UI via find, which yields null for an id not in
        /// the inventory. Gold is set to the server's total rather than adjusted locally.
        /// </summary>
        private void OnCombine(string response)
        {
            deleteAndUpdateInventory(response);

            MeteorResponseModel result = JsonMapper.ToObject<MeteorResponseModel>(response);

            foreach (InventoryModel model in result.MeteorList) {
                UIMeteorManager.Instance.OnResponseCombine(find(model.id));
            }

            PlayerManager.Instance.gold = result.Gold;
        }
        
        /// <summary>
        /// Same request shape as Combine, sent to the evolution endpoint.
        /// </summary>
        public void Evolution()
        {
            if (isMeteorOrMaterialNull()) { return; }

            NetworkManager.Instance.RequestAuto(
                "Meteor/Evolution",
                MessageData.Data(
                    "BaseId", selectedMeteor.UniqueId,
                    "IngredientId", selectedMaterialMeteor.UniqueId
                ),
                response => { OnEvolution(response); },
                OnError
            );
        }

        public void Evolution(SlotData target, SlotData material)
        {
            selectedMeteor = target;
            selectedMaterialMeteor = material;

            Evolution();
        }

        /// <summary>
        /// Mirrors OnCombine: apply deletions and updates, notify the UI per returned meteor, then
        /// take gold from the reply.
        /// </summary>
        private void OnEvolution(string response)
        {
            deleteAndUpdateInventory(response);

            MeteorResponseModel result = JsonMapper.ToObject<MeteorResponseModel>(response);

            foreach (InventoryModel model in result.MeteorList) {
                UIMeteorManager.Instance.OnResponseEvolution(find(model.id));
            }

            PlayerManager.Instance.gold = result.Gold;
        }

        /// <summary>
        /// The Type flag comes from the first id only: 1 when its KCoin count string is not "0",
        /// else 0. Callers must pass at least one id, because index 0 is read.
        /// </summary>
        public void Sell(List<long> sellMeteorList)
        {
            NetworkManager.Instance.RequestAuto(
                "Meteor/Sell",
                MessageData.Data(
                    "IngredientIdList", sellMeteorList,
                    "Type", InventoryManager.Instance.getKCoinCount(sellMeteorList[0]) != "0" ? 1 : 0  // kcoin : 1
                ),
                OnMeteorSell,
                OnError
            );
        }

        /// <summary>
        /// The old KCOIN count is read before the new one is stored, so the message shows the gain.
        /// For example, 10 before and 15 in the reply gives 5. A kCoin of -1 means the sale paid
        /// gold, which goes to the current character.
        /// </summary>
        private void OnMeteorSell(string response)
        {
            deleteAndUpdateInventory(response);
            DeleteItemAfter();

            MeteorResponseModel result = JsonMapper.ToObject<MeteorResponseModel>(response);

            int kCoinCount = InventoryManager.Instance.GetCharacterKeyOrTicketCount("KCOIN");

            if (result.kCoin == -1) {
                PlayerManager.Instance.currentCharacterInfo.gold = result.Gold;
            } else {
                InventoryManager.Instance.SetCharacterKeyOrTicketCount("KCOIN", result.kCoin);

                string msg = string.Format(
                    Locale.Locale.Localize("UI.UISystemMessage.AcquiredItem"),
                    Locale.Locale.Localize("UI.Common.KCOIN.Name"),
                    result.kCoin - kCoinCount
                );

                UISystemMessage.UI_OnSetMessage("Root Panel", msg);
            }
        }

        /// <summary>
        /// The lambda reads data.isLock when the reply arrives, before OnLock calls
        /// updateInventory, so OnLock gets the lock state from before this response was applied.
        /// </summary>
        public void Lock(SlotData data, bool isLock)
        {
            if (data == null) { return; }

            NetworkManager.Instance.RequestAuto(
                "Meteor/Lock",
                MessageData.Data(
                    "BaseId", data.UniqueId,
                    "IsLock", isLock
                ),
                response => { OnLock(response, data.isLock); },
                OnError
            );
        }

        private void OnLock(string response, bool prevLock)
        {
            updateInventory(response);

            updateMeteorLock(response, prevLock);
        }

        /// <summary>
        /// Looks only at the first returned meteor. When its lock state differs from prevLock, it
        /// shows the lock or unlock message and sets the flag on the inventory entry. It then
        /// refreshes every ItemSlot in the scene showing that id.
        /// </summary>
        private void updateMeteorLock(string response, bool prevLock)
        {
            MeteorResponseModel result = JsonMapper.ToObject<MeteorResponseModel>(response);

            if (result.MeteorList.Count > 0) {
                InventoryModel model = result.MeteorList[0];
                if (model.isLock != prevLock) {
                    UISystemMessage.UI_OnSetMessage(
                        "Root Panel",
                        Locale.Locale.Localize(model.isLock ? "UI.Meteor.LockMessage1" : "UI.Meteor.LockMessage2")
                    );

                    SlotData meteor = find(model.id);
                    meteor.isLock = model.isLock;

                    ItemSlot[] itemSlots = UnityEngine.Object.FindObjectsOfType<ItemSlot>();

                    foreach (ItemSlot itemSlot in itemSlots) {
                        if ((itemSlot.itemSlotInfo != null) &&
                            (itemSlot.itemSlotInfo.UniqueId == model.id)
                        ) {
                            itemSlot.SetItemSlotInfo(meteor);

                            GameObject parentObject = itemSlot.transform.parent.gameObject;

                            // Slots inside tooltips, detail views or equip slots are redrawn
                            // without the equipped marker.
                            if ((parentObject.GetComponent<TooltipMeteor>() != null) ||
                                (parentObject.GetComponent<MeteorDetailInfo>() != null) ||
                                (parentObject.GetComponent<MeteorEquipSlot>() != null)
                            ) {
                                itemSlot.SetEquip(false);
                            }

                            LockButtonToggle lockToggle = parentObject.GetComponentInChildren<LockButtonToggle>();
                            if (lockToggle != null) {
                                // The toggle receives the inverse of the lock flag.
                                lockToggle.SetState(!model.isLock);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Guard for requests that need both a target and a material.
        /// </summary>
        private bool isMeteorOrMaterialNull()
        {
            if (selectedMeteor == null) { return true; }
            if (selectedMaterialMeteor == null) { return true; }
            return false;
        }

        /// <summary>
        /// Unlike deleteAndUpdateInventory, this passes MeteorList on without checking it for null
        /// or empty.
        /// </summary>
        private void updateInventory(string response)
        {
            MeteorResponseModel result = JsonMapper.ToObject<MeteorResponseModel>(response);
            InventoryManager.Instance.UpdateInventory(result.MeteorList);
        }

        /// <summary>
        /// Deleted ids are removed before the update, so a reply that both deletes and returns
        /// meteors ends with only the returned ones changed. The update is skipped when MeteorList
        /// is null or empty.
        /// </summary>
        private void deleteAndUpdateInventory(string response)
        {
            MeteorResponseModel result = JsonMapper.ToObject<MeteorResponseModel>(response);

            foreach (long uniqueId in result.DeletedMeteorIdList)
            {
                DeleteItem(uniqueId);
            }

            if (!result.MeteorList.IsNullOrEmpty())
            {
                InventoryManager.Instance.UpdateInventory(result.MeteorList);
            }
        }

        /// <summary>
        /// Returns null for ids not in the inventory instead of throwing.
        /// </summary>
        private SlotData find(long uniqueId)
        {
            if (inven.ContainsKey(uniqueId)) {
                return inven[uniqueId];
            } else {
                return null;
            }
        }

        /// <summary>
        /// The new-item marker is registered before the base update, so only ids not yet in the
        /// inventory count as new. Power is recalculated only if the base call left the entry in
        /// place.
        /// </summary>
        public override void UpdateItem(InventoryModel invenModel, bool sort)
        {
            if (!inven.ContainsKey(invenModel.id)) {
                UINewListManager.Instance.AddIfNewItem(UINewListManager.ItemMeteor, invenModel.id.ToString());
            }

            base.UpdateItem(invenModel, sort);

            if (inven.ContainsKey(invenModel.id)) {
                inven[invenModel.id].UpdatePower();
            }
        }

        /// <summary>
        /// Adds unknown meteors and records them in newItemList. Known meteors are updated field by
        /// field on the existing object, so references held elsewhere, such as equipments or the
        /// selections, see the new values. The temporary SlotData only supplies identifiedStatus
        /// derived from the model.
        /// </summary>
        public void UpdateItem(MeteorResponseModel model)
        {
            if (model.MeteorList.IsNullOrEmpty()) { return; }

            foreach (InventoryModel invenModel in model.MeteorList)
            {
                SlotData existingData = find(invenModel.id);

                if (existingData == null) {
                    existingData = new SlotData(invenModel);

                    Add(existingData, false);

                    this.newItemList.Add(invenModel.id);

                    UINewListManager.Instance.AddIfNewItem(UINewListManager.ItemMeteor, invenModel.id.ToString());
                } else {
                    SlotData slotData = new SlotData(invenModel);

                    existingData.StackCount = invenModel.count;
                    existingData.enhanceLevel = invenModel.enhanceLevel;
                    existingData.level = invenModel.level;
                    existingData.exp = invenModel.exp;
                    existingData.identifiedStatus = slotData.identifiedStatus;
                    existingData.identifyInfo = invenModel.identifyInfo;

                    existingData.UpdatePower();
                }
            }
        }

        /// <summary>
        /// Empties the ids collected by UpdateItem(MeteorResponseModel); nothing shown here clears
        /// them otherwise.
        /// </summary>
        public void ClearNewItemList()
        {
            this.newItemList.Clear();
        }
    }
}
