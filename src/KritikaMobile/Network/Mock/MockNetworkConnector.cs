/*
 * Answers the client's server requests locally. A coroutine waits one frame, picks a handler by
 * matching the URL against path patterns, and passes that handler's JSON, built with LitJson, to
 * onResponse. Routing tries login first, then a chain of static handler classes, then the
 * connector's own fixed routes, then its instance handlers, and the first one that claims the URL
 * wins. Most handlers read and change the shared MockDatabase singleton, so a change made by one
 * request, such as to stamina or gold, is seen by the next. MatchUrl treats braced segments as
 * wildcards, and GetPathVariable takes the value from such a segment, usually the character id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using KritikaMobile.Network.Model;
using System;

namespace KritikaMobile.Network.Mock
{
	public class MockNetworkConnector : INetworkConnector
	{
        /// <summary>
        /// These instance handlers are made with the connector. Request consults mailHandler among
        /// the other handlers, and the remaining three only after every fixed route has failed.
        /// </summary>
        private MockFriendNetworkHandler friendHandler = new MockFriendNetworkHandler();
        private MockArenaHandler arenaHandler = new MockArenaHandler();
        private MockAssetBundleNetworkHandler assetBundleHandler = new MockAssetBundleNetworkHandler();
        private MockMailNetworkHandler mailHandler = new MockMailNetworkHandler();

        /// <summary>
        /// Order matters: the first handler that claims the URL wins. The answer comes on the
        /// frame after the request, as a server's would.
        /// </summary>
        public System.Collections.IEnumerator Request(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			// 답은 네트워크처럼 요청한 다음 프레임에 온다 (요청한 쪽이 요청 뒤에 하는 일을 마친 뒤).
			yield return null;
			// Login is matched first and needs exactly the single segment "login".
			// account/{0}/login has three segments and goes to HandlePlayerGetAccount instead.
			if (MatchUrl(url, "login"))
			{
				HandleAuthLogin(param, onResponse, onError);
			}
			else if (MockHallNetworkHandler.Do(url, param, onResponse, onError, MatchUrl))
			{

			}
			else if (MockAccountNetworkHandler.Do(url, param, onResponse, onError, MatchUrl))
			{

			}
			else if (MockQuestNetworkHandler.Do(url, param, onResponse, onError, MatchUrl))
			{

			}
			else if (MockStageNetworkHandler.Do(url, param, onResponse, onError, MatchUrl))
			{

			}
			// 모드 (아레나, 랭킹, 몬스터 웨이브, 타워, 월드 레이드, 원정, 시즌 보상) 와 길드: 아래의 ranking/get,
			// monsterwave/start, monsterwave/finish 보다 먼저 받는다.
			else if (MockArenaHandler.Do(url, param, onResponse, onError, MatchUrl) || MockRankingHandler.Do(url, param, onResponse, onError, MatchUrl)
				|| MockCommonNetworkHandler.Do(url, param, onResponse, onError, MatchUrl) || MockMonsterWaveHandler.Do(url, param, onResponse, onError, MatchUrl)
				|| MockTowerHandler.Do(url, param, onResponse, onError, MatchUrl) || MockWorldRaidHandler.Do(url, param, onResponse, onError, MatchUrl)
				|| MockExpeditionHandler.Do(url, param, onResponse, onError, MatchUrl) || MockSeasonRewardHandler.Do(url, param, onResponse, onError, MatchUrl)
				|| MockGuildHandler.Do(url, param, onResponse, onError, MatchUrl) || MockGuildTowerHandler.Do(url, param, onResponse, onError, MatchUrl)
				|| MockGuildWarHandler.Do(url, param, onResponse, onError, MatchUrl) || MockPackageNetworkHandler.Do(url, param, onResponse, onError, MatchUrl))
			{

			}
			else if (MockInventoryNetworkHandler.Do(url, param, onResponse, onError, MatchUrl))
			{

			}
			else if (MockItemNetworkHandler.Do(url, param, onResponse, onError, MatchUrl) || MockPetNetworkHandler.Do(url, param, onResponse, onError, MatchUrl)
				|| MockMeteorNetworkHandler.Do(url, param, onResponse, onError, MatchUrl) || MockSkillNetworkHandler.Do(url, param, onResponse, onError, MatchUrl))
			{

			}
			else if (MockShopNetworkHandler.Do(url, param, onResponse, onError, MatchUrl))
			{

			}
			else if (MockGambleBoxNetworkHandler.Do(url, param, onResponse, onError, MatchUrl) || mailHandler.Handle(url, param, onResponse))
			{

			}
            else if (MatchUrl(url, "account/{0}/character/{1}/select"))
            {
                // The fixed routes from here on are reached only when no handler class above
                // claimed the URL.
                HandleSelectCharacter(url, onResponse, onError);
            }
            else if (MatchUrl(url, "account/{0}/login"))
            {
                HandlePlayerGetAccount(url, onResponse, onError);
            }
            else if (MatchUrl(url, "account/{0}/createCharacter"))
            {
                HandleCreateCharacter(url, param, onResponse, onError);
            }
            else if (MatchUrl(url, "account/{0}/character/{1}/update"))
            {
                HandleUpdateCharacter(url, param, onResponse);
            }
            else if (MatchUrl(url, "account/{0}/character/{1}/monsterwave/finish"))
            {
                HandleMonsterWaveUpdateCharacter(url, param, onResponse);
            }
            else if (MatchUrl(url, "account/{0}/character/{1}/delete"))
            {
                HandleDeleteCharacter(url, param, onResponse);
            }
            else if (MatchUrl(url, "account/{0}/checkDuplicateName"))
            {
                HandleDuplicateCheckCharacter(url, param, onResponse);
            }
            else if(MatchUrl(url, "account/{0}/character/{1}/selectReward"))
            {
                HandleSelectReward(url, param, onResponse);
            }
            else if(MatchUrl(url, "account/{0}/character/{1}/start"))
            {
                HandleStartStage(url, param, onResponse);
            }
            else if(MatchUrl(url, "account/{0}/character/{1}/monsterwave/start"))
            {
                HandleStartMonsterWave(url, param, onResponse);
            }
            else if (MatchUrl(url, "account/{0}/character/{1}/skill/add"))
            {
                HandleSkillLevelUp(url, param, onResponse);
            }
            else if (MatchUrl(url, "account/{0}/character/{1}/skill/setSlots"))
            {
                HandleSkillSlot(url, param, onResponse);
            }
			else if (MatchUrl(url, "account/{0}/character/{1}/inventory/enhance"))
            {
                HandleEnchantItem(url, param, onResponse);
            }
			else if (MatchUrl(url, "account/{0}/character/{1}/inventory/identify"))
            {
                HandleReidentifyItem(url, param, onResponse);
            }
			else if (MatchUrl(url, "account/{0}/character/{1}/inventory/revaluate"))
            {
                HandleRevaluateItem(url, param, onResponse);
            }
            else if (MatchUrl(url, "account/{0}/character/{1}/ranking/get"))
            {
                // ranking/get, ranking/list/league and ranking/list differ in segment count or
                // text, so each URL fits at most one of them.
                HandleMyRanking(url, param, onResponse);
            }
            else if (MatchUrl(url, "account/{0}/character/{1}/ranking/list/league"))
            {
                HandleLeagueRanking(url, param, onResponse);
            }
            else if (MatchUrl(url, "account/{0}/character/{1}/ranking/list"))
            {
                HandleTotalRanking(url, param, onResponse);
            }
            else if (MatchUrl(url, "account/{0}/prepareLogin"))
            {
                HandlePrepareLogin(onResponse);
            }
            else if (arenaHandler.Handle(url, param, onResponse, MatchUrl))
            {

            }
            else if (friendHandler.Handle(url, param, onResponse, onError, MatchUrl))
            {

            }
            else if (assetBundleHandler.Handle(url, param, onResponse))
            {

            }
			else
		    {
			    // An unmatched URL still gets a response, an empty string, and onError is not
			    // called.
			    onResponse(string.Empty);
		    }
			// The coroutine yields once more after answering, so it ends on the frame after the
			// reply.
			yield return null;
		}

        /// <summary>
        /// This always replies with the same fixed seed string.
        /// </summary>
        private void HandlePrepareLogin(NetworkManager.OnResponse onResponse)
        {
            PrepareLoginModel data = new PrepareLoginModel();
            data.seed = "test";
            onResponse(LitJson.JsonMapper.ToJson(data));
        }

	    private void HandleEnchantItem(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
        {
            string id = GetPathVariable("account/{0}/character/{1}/inventory/enhance", url, 1);
			// The cast unboxes, so ItemUniqueId must hold a boxed int; any other numeric type
			// throws InvalidCastException.
			int itemId = (int)param["ItemUniqueId"];
            var characterInfo = MockDatabase.Instance.accountModel.characters
                .Find(obj => { return obj.id == id; });
			InventoryModel item = characterInfo.inventory.Find(obj => { return obj.id == itemId;});
			ItemEnhanceModel ItemEnhanceData = new ItemEnhanceModel();
			ItemEnhanceData.resultItem = item;
			// The reply reports 10 gold and 1 cash on its own fields. This handler does not change
			// the character's gold or cash.
			ItemEnhanceData.gold += 10;
			ItemEnhanceData.cash++;
			
			// The int overload of Random.Range excludes the upper bound and gives 0 or 1. So half
			// the attempts raise enhanceLevel by one, and a failure leaves the item unchanged.
			if(UnityEngine.Random.Range(0, 2) == 0)
			{
				item.enhanceLevel ++;
				ItemEnhanceData.success = true;
			}
			else
			{
				ItemEnhanceData.success = false;
			}

			onResponse(LitJson.JsonMapper.ToJson(ItemEnhanceData));
        }

	    private void HandleReidentifyItem(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
        {
            string id = GetPathVariable("account/{0}/character/{1}/inventory/enhance", url, 1);
			int itemId = (int)param["ItemUniqueId"];
            var characterInfo = MockDatabase.Instance.accountModel.characters
                .Find(obj => { return obj.id == id; });
			InventoryModel item = characterInfo.inventory.Find(obj => { return obj.id == itemId;});
			++item.reidentifyCount;
			// Count is read first, so identifyInfo must already be a list, possibly empty.
			// Re-identifying flips the first stat: a name containing "Attack", such as
			// "AttackPower", becomes "HealthPoint", any other name becomes "AttackPower", and the
			// value is kept.
			if(item.identifyInfo.Count > 0)
			{
				if(item.identifyInfo[0].statusName.Contains("Attack"))
				{
					item.identifyInfo[0].statusName = "HealthPoint";
				}
				else
				{
					item.identifyInfo[0].statusName = "AttackPower";
				}
			}
			else
			{
				// An item with no stats yet gets a new list holding a single AttackPower of 1.
				item.identifyInfo = new List<ItemIdentifyModel>();
				ItemIdentifyModel info = new ItemIdentifyModel();
				info.statusName = "AttackPower";
				info.value = 1;
				item.identifyInfo.Add(info);
			}

			ItemEnhanceModel ItemEnhanceData = new ItemEnhanceModel();
			ItemEnhanceData.resultItem = item;
			ItemEnhanceData.gold += 10;
			ItemEnhanceData.cash++;
			ItemEnhanceData.success = true;

			onResponse(LitJson.JsonMapper.ToJson(ItemEnhanceData));
        }

        private void HandleRevaluateItem(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
        {
            string id = GetPathVariable("account/{0}/character/{1}/inventory/enhance", url, 1);
			int itemId = (int)param["ItemUniqueId"];
            var characterInfo = MockDatabase.Instance.accountModel.characters
                .Find(obj => { return obj.id == id; });
			InventoryModel item = characterInfo.inventory.Find(obj => { return obj.id == itemId;});
			++item.revaluationCount;
			if(item.identifyInfo.Count > 0)
			{
				// The float overload of Random.Range includes both ends, so the new value lies
				// from 5 to 20. Only the first stat is rerolled, and its name stays.
				item.identifyInfo[0].value = UnityEngine.Random.Range(5f, 20f);
			}
			else
			{
				item.identifyInfo = new List<ItemIdentifyModel>();
				ItemIdentifyModel info = new ItemIdentifyModel();
				info.statusName = "AttackPower";
				info.value = UnityEngine.Random.Range(5f, 20f);
				item.identifyInfo.Add(info);
			}
			ItemEnhanceModel ItemEnhanceData = new ItemEnhanceModel();
			ItemEnhanceData.resultItem = item;
			ItemEnhanceData.gold += 10;
			ItemEnhanceData.cash++;
			ItemEnhanceData.success = true;

			onResponse(LitJson.JsonMapper.ToJson(ItemEnhanceData));
        }

        private void HandleSkillLevelUp(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
        {
            string id = GetPathVariable("account/{0}/character/{1}/skill/add", url, 1);
            string skillId = param["SkillId"] as string;
            var characterInfo = MockDatabase.Instance.accountModel.characters
                .Find(obj => { return obj.id == id; });
            // An unlearned skill is added at level 1, and a learned one goes up one level with no
            // cap applied here. The whole character is returned in the reply.
            CharInfo.Skill learnedSkill = characterInfo.skillList.Find(obj => { return obj.skillId == skillId; });
            if (learnedSkill == null)
            {
                learnedSkill = new CharInfo.Skill();
                learnedSkill.skillId = skillId;
                learnedSkill.skillLevel = 1;
                characterInfo.skillList.Add(learnedSkill);
            }
            else
            {
                learnedSkill.skillLevel = learnedSkill.skillLevel + 1;
            }

            onResponse(LitJson.JsonMapper.ToJson(characterInfo));
        }

        private void HandleSkillSlot(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
        {
            string id = GetPathVariable("account/{0}/character/{1}/skill/add", url, 1);
            // The as cast gives null when SkillSlots isn't a List<string>, and that null then
            // replaces the character's slots.
            List<string> skillSlots = param["SkillSlots"] as List<string>;
            var characterInfo = MockDatabase.Instance.accountModel.characters
                .Find(obj => { return obj.id == id; });
            characterInfo.skillSlots = skillSlots;
            onResponse(LitJson.JsonMapper.ToJson(characterInfo));
        }

        private void HandleStartStage(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
        {
            string id = GetPathVariable("account/{0}/character/{1}/update", url, 1);

            StageStartModel startModel = new StageStartModel();
            var charModel = MockDatabase.Instance.accountModel.characters
                .Find(obj => { return obj.id == id; });

            // Selected buffs are read from the client's stage-mode UI manager, not from the
            // request parameters.
            updateStageBuff(ref startModel);

            // StageId must be a key of stageInfo, and that stage's Fatigue is taken from the
            // character's stamina.
            charModel.stamina -=
                StaticData.StaticDataManager.Instance.stageInfo[param["StageId"] as string].Fatigue;

            startModel.updatedCharacterInfo = charModel;

            onResponse(LitJson.JsonMapper.ToJson(startModel));
        }

        private void HandleStartMonsterWave(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
        {
            string id = GetPathVariable("account/{0}/character/{1}/monsterwave/start", url, 1);

            var charModel = MockDatabase.Instance.accountModel.characters.Find(obj => { return obj.id == id; });
            StageStartModel startModel = new StageStartModel();

            updateStageBuff(ref startModel);

            // PaymentType is compared with the enum names. KEY_ITEM takes the group's Ticket count
            // from monsterWaveCount, CASH takes its Cash price from AccountManager.Instance.Cash
            // rather than from the mock account, and any other value charges nothing.
            if (param["PaymentType"] as string == StageData.PaymentType.KEY_ITEM.ToString())
            {
                charModel.monsterWaveCount -= StaticData.StaticDataManager.Instance.monsterWaveGroupInfo[param["StageId"] as string].Ticket;
            }
            else if (param["PaymentType"] as string == StageData.PaymentType.CASH.ToString())
            {
                AccountManager.Instance.Cash -= StaticData.StaticDataManager.Instance.monsterWaveGroupInfo[param["StageId"] as string].Cash;
            }

            startModel.updatedCharacterInfo = charModel;
            onResponse(LitJson.JsonMapper.ToJson(startModel));
        }

        void updateStageBuff(ref StageStartModel startModel)
        {
            // stageBuffList stays null when no buff is selected and is created with the first
            // buff.
            foreach(string key in UISelectStageModeManager.Instance.GetSelectedBuffList())
            {
                var row = StaticData.StaticDataManager.Instance.buffShop[key];
                StageBuffModel buffData = new StageBuffModel();
                buffData.id = row.BuffId;
                buffData.level = row.BuffLevel;
                if(startModel.stageBuffList == null)
                {
                    startModel.stageBuffList = new List<StageBuffModel>();
                }
                startModel.stageBuffList.Add(buffData);
            }
        }

        private void HandleSelectReward(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
        {
            // This always answers with the same reward and leaves the database unchanged.
            SelectedRewardModel rewardModel = new SelectedRewardModel();

            //Load test item
            ItemModel test_item = new ItemModel();
            test_item.itemId = "TestHeavyArmorHead1";
            test_item.count = 1;
            rewardModel.rewardItem = test_item;

            InventoryModel test_inventory = new InventoryModel();
            test_inventory.count = 1;
            test_inventory.id = 10;
            test_inventory.equipPart = 0;
            test_inventory.itemId = "TestHeavyArmorHead1";

            rewardModel.inventoryList = new List<InventoryModel>();
            rewardModel.inventoryList.Add(test_inventory);
            rewardModel.cash = 5;
            rewardModel.gold = 10000;

            onResponse(LitJson.JsonMapper.ToJson(rewardModel));
        }

        private void HandleCreateCharacter(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
        {
            CharacterModel character = new CharacterModel();
            List<CharacterModel> characters = MockDatabase.Instance.accountModel.characters;
            int classType = Convert.ToInt32(param["ClassType"]);

            // 이름 규칙, 같은 이름, 같은 직업, 빈 슬롯을 서버처럼 검사한다 (UICharacterManager.ErrorType의 코드).
            int errorCode = CreateCharacterError(param["CharacterName"] as string, classType, characters);
            // Any nonzero code refuses before the character is built or added, so a refused
            // request changes nothing.
            if (errorCode != 0)
            {
                onError(MockModeRecords.Error(errorCode, "createCharacter refused"));
                return;
            }

            // The id is one more than the largest numeric id of the account's characters.
            character.id = (characters.Select(obj => { int n; return int.TryParse(obj.id, out n) ? n : 0; }).DefaultIfEmpty(0).Max() + 1).ToString();
            character.name = param["CharacterName"] as string;
            character.classType = (StaticData.ClassData.ClassType)classType;
            character.level = 1;
            character.exp = 0;
            character.totalExp = 0;
            character.gold = 0;
            character.stamina = 10;
            character.inventorySlotSize = 20;
            // Four empty skill slots (the battle screen's buttons 1-4) and three empty slot sets.
            character.skillSlots = Enumerable.Repeat("", 4).ToList();
            character.skillSlotLists = Enumerable.Range(0, 3).Select(set => Enumerable.Repeat("", 4).ToList()).ToList();
            MockDatabase.Instance.accountModel.characters.Add(character);
            onResponse(LitJson.JsonMapper.ToJson(character));
        }

        private static int CreateCharacterError(string name, int classType, List<CharacterModel> characters)
        {
            // The checks run in this order and the first failure is reported, so a badly formed
            // name that is also taken reports the form error. A CheckNameForm result not listed
            // falls through to the later checks, and zero means the character may be created.
            switch (MockHallNetworkHandler.CheckNameForm(name))
            {
                case MockHallNetworkHandler.NameErrorInvalidLength: return (int)UICharacterManager.ErrorType.NameInvalidLength;
                case MockHallNetworkHandler.NameErrorSpecialCharacter: return (int)UICharacterManager.ErrorType.NameSpecialCharacter;
                case MockHallNetworkHandler.NameErrorInvalidCharset: return (int)UICharacterManager.ErrorType.NameInvalidCharset;
                case MockHallNetworkHandler.NameErrorIncompleteKo: return (int)UICharacterManager.ErrorType.NameIncompleteKo;
                case MockHallNetworkHandler.NameErrorInvalidWord: return (int)UICharacterManager.ErrorType.NameInvalidWord;
            }
            if (MockHallNetworkHandler.IsNameTaken(name))
            {
                return (int)UICharacterManager.ErrorType.NameDuplication;
            }
            // Only one character per class type is allowed on the account.
            if (characters.Exists(obj => (int)obj.classType == classType))
            {
                return (int)UICharacterManager.ErrorType.ClassTypeAlreadyExist;
            }
            // A full account reports the slot error only after all the name and class checks have
            // passed.
            if (characters.Count >= MockDatabase.Instance.accountModel.characterSlotSize)
            {
                return (int)ERROR_CODE.ALREADY_USED_SLOT;
            }
            return 0;
        }

        private void HandleUpdateCharacter(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
        {
            string id = GetPathVariable("account/{0}/character/{1}/update", url, 1);
            CharacterModel resultCharacterModel = MockDatabase.Instance.accountModel.characters
                .Find(obj => { return obj.id == id; });

            // Exp goes to totalExp alone, and exp and level are not recomputed here. The casts
            // unbox, so Exp, Gold and StageDifficulty must be boxed ints.
            resultCharacterModel.totalExp += (int)param["Exp"];
            resultCharacterModel.gold += (int)param["Gold"];

            UpdateStageLicense(param["StageId"] as string, (StageData.StageDifficultyType)(int)param["StageDifficulty"], resultCharacterModel);

            StageResultModel stageResultModel = new StageResultModel();
            stageResultModel.updatedCharacterInfo = resultCharacterModel;
            stageResultModel.rewardItemIdList = new List<ItemModel>();

            //Load test item
            var model = new ItemModel();
            model.itemId = "TestHeavyArmorHead1";
            model.count = 1;
            stageResultModel.rewardItemIdList.Add(model);
            // The same ItemModel object is added three times, so the reply lists three identical
            // rewards.
            stageResultModel.rewardItemIdList.Add(model);
            stageResultModel.rewardItemIdList.Add(model);

            onResponse(LitJson.JsonMapper.ToJson(stageResultModel));
        }

        private void HandleMonsterWaveUpdateCharacter(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
        {
            string id = GetPathVariable("account/{0}/character/{1}/monsterwave/finish", url, 1);
            CharacterModel resultCharacterModel = MockDatabase.Instance.accountModel.characters
                .Find(obj => { return obj.id == id; });

            // Only gold changes after a monster wave, and the reply reuses StageStartModel to
            // carry the character.
            resultCharacterModel.gold += (int)param["Gold"];

            StageStartModel startModel = new StageStartModel();
            startModel.updatedCharacterInfo = resultCharacterModel;

            onResponse(LitJson.JsonMapper.ToJson(startModel));
        }

        private void HandleDeleteCharacter(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
        {
            string characterId = GetPathVariable("account/{0}/character/{1}/delete", url, 1);
            CharacterModel characterModel = MockDatabase.Instance.accountModel.characters
                .Find(obj => { return obj.id == characterId; });


            // List.Remove with a missing or null entry just returns false, and the reply is "true"
            // either way.
            MockDatabase.Instance.accountModel.characters.Remove(characterModel);
            onResponse("true");
        }

        public void HandleDuplicateCheckCharacter(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
        {
            string characterName = param["CharacterName"] as string;
            // "true" means no character of this account has the name. Unlike character creation,
            // this check does not consult MockHallNetworkHandler.IsNameTaken.
            CharacterModel characterModel = MockDatabase.Instance.accountModel.characters.Find(obj => { return obj.name == characterName; });
            if (characterModel == null)
            {
                onResponse("true");
            }
            else
            {
                onResponse("false");
            }
        }

        private void HandlePlayerGetAccount(string url, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
        {
            // The account id is the second segment of account/{id}/login. Attendance and invite
            // rewards run on every such login before the account is serialized, so the reply
            // already includes their effects.
            string[] urlElements = url.Split(new [] { '/' });

            MockDatabase.Instance.accountModel.id = urlElements[1];
            MockAccountNetworkHandler.Attend(MockDatabase.Instance);
            MockAccountNetworkHandler.InviteReward(MockDatabase.Instance);
            onResponse(LitJson.JsonMapper.ToJson(MockDatabase.Instance.accountModel));
        }

        private void HandleAuthLogin(System.Collections.Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
        {
            MockDatabase.Instance.userId = param["id"] as string;
            MockDatabase.Instance.userPw = param["password"] as string;
            
            // The login model is created once and then reused. Each login only replaces its id
            // with the key that MockAuthServer derives from the submitted id and password.
            if (MockDatabase.Instance.loginModel == null)
            {
                MockDatabase.Instance.loginModel = new LoginModel();
            }
            MockDatabase.Instance.loginModel.id = MockAuthServer.GetUserKey(MockDatabase.Instance.userId, MockDatabase.Instance.userPw);
            onResponse(LitJson.JsonMapper.ToJson(MockDatabase.Instance.loginModel));
        }

        private void HandleSelectCharacter(string url, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
        {
            string characterId = GetPathVariable("account/{0}/character/{1}/select", url, 1);
            CharacterModel characterModel = MockDatabase.Instance.accountModel.characters
                .Find(obj => { return obj.id == characterId; });

            onResponse(LitJson.JsonMapper.ToJson(characterModel));
        }

        private void UpdateStageLicense(string stageId, StageData.StageDifficultyType difficulty, CharacterModel characterModel)
        {
            // There is one license entry per stage id. A repeat clear overwrites the difficulty
            // with the latest one, whether lower or higher.
            StageLicenseModel model = characterModel.stageLicense.Find(obj => { return obj.stageId == stageId; });
            if (model == null)
            {
                model = new StageLicenseModel();
                model.stageId = stageId;
                model.diffcult = difficulty;
                characterModel.stageLicense.Add(model);
            }
            else
            {
                model.diffcult = difficulty;
            }
        }

        private void HandleMyRanking(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
        {
            // These are fixed values that ignore the URL and parameters.
            RankingModel rankingData = new RankingModel();
            rankingData.rank = 11;
            rankingData.rankLeague = 1;
            rankingData.name = "TestGradi";
            rankingData.point = 234;
            rankingData.level = 11;
            rankingData.power = 382;

            onResponse(LitJson.JsonMapper.ToJson(rankingData));
        }

        private void HandleLeagueRanking(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
        {
            // These are two fixed league entries that ignore the request.
            List<RankingModel> leagueRankingDataList = new List<RankingModel>();

            RankingModel leagueRankingData = new RankingModel();
            leagueRankingData.league = 1;
            leagueRankingData.rankLeague = 23;

            RankingModel leagueRankingData2 = new RankingModel();
            leagueRankingData2.league = 1;
            leagueRankingData2.rankLeague = 35;

            leagueRankingDataList.Add(leagueRankingData);
            leagueRankingDataList.Add(leagueRankingData2);
            onResponse(LitJson.JsonMapper.ToJson(leagueRankingDataList));
        }

        private void HandleTotalRanking(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
        {
            // These are three fixed entries, ranked 1 to 3, that ignore the request.
            List<RankingModel> totalRankingDataList = new List<RankingModel>();

            RankingModel totalRankingData = new RankingModel();
            totalRankingData.rank = 1;
            totalRankingData.name = "Ranking No.1";
            totalRankingData.point = 0;
            totalRankingData.level = 60;
            totalRankingData.power = 8990;

            RankingModel totalRankingData2 = new RankingModel();
            totalRankingData2.rank = 2;
            totalRankingData2.name = "Ranking No.2";
            totalRankingData2.point = 0;
            totalRankingData2.level = 42;
            totalRankingData2.power = 890;

            RankingModel totalRankingData3 = new RankingModel();
            totalRankingData3.rank = 3;
            totalRankingData3.name = "Ranking No.3";
            totalRankingData3.point = 25;
            totalRankingData3.level = 20;
            totalRankingData3.power = 290;

            totalRankingDataList.Add(totalRankingData);
            totalRankingDataList.Add(totalRankingData2);
            totalRankingDataList.Add(totalRankingData3);
            onResponse(LitJson.JsonMapper.ToJson(totalRankingDataList));
        }

		public static string GetPathVariable(string pattern, string url, int index )
		{
			// index counts placeholders, not segments. For the pattern
			// account/{0}/character/{1}/update and the URL account/7/character/3/update, index 0
			// gives "7" and index 1 gives "3". Literal segments are not compared, and the result
			// is null when the segment counts differ or index is past the last placeholder.
			string[] patternElements = pattern.Split(new [] { '/' });
			string[] urlElements = url.Split(new [] { '/' });

			if (patternElements.Length != urlElements.Length)
			{
				return null;
			}

			int matchIndex = 0;
			string result = null;

			for (int i = 0; i < patternElements.Length; ++i)
			{
				if (patternElements[i].StartsWith("{"))
				{
					if (matchIndex == index)
					{
						result = urlElements[i];
						break;
					}
					else
					{
						matchIndex += 1;
					}
				}
			}

			return result;
		}

		public static bool MatchUrl(string url1, string url2)
		{
			if (url1 == null || url2 == null)
			{
				return false;
			}

			// Identical strings match without being split.
			if (url1 == url2)
			{
				return true;
			}

            string[] url1Elements = url1.Split(new [] { '/' });
            string[] url2Elements = url2.Split(new [] { '/' });

			// A URL with an extra segment, such as mail/delete/read, therefore never matches the
			// shorter mail/delete pattern.
			if (url1Elements.Length != url2Elements.Length)
			{
				return false;
			}

			for (int i = 0; i < url1Elements.Length; ++i)
			{
				// url2 is the pattern: a segment wrapped in braces matches any text, and every
				// other segment must be equal. So account/7/character/3/mail/list matches
				// account/{0}/character/{1}/mail/list.
				if (url2Elements[i].StartsWith("{") && url2Elements[i].EndsWith("}"))
				{
					continue;
				}

				if (url2Elements[i] != url1Elements[i])
				{
					return false;
				}
			}

			return true;
		}

		public System.Collections.IEnumerator Request(string url, NetworkManager.OnResponse onResponse)
		{
			// This overload answers at once, with the URL itself as the response, when the
			// coroutine first advances, and then yields a single frame.
			onResponse(url);
			yield return null;
		}
	}
}
