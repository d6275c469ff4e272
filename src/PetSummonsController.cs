using KritikaMobile.Network.Model;
using Lobby.Inventory;
using StaticData;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class PetSummonsController : MonoBehaviour, IPetPage
{
    public enum SummonsType
    {
        Low,
        Middle,
        Rare,
        High,
        Highest,
        HighestAttack,
        HighestAbility,
        HighestDefense
    };

    public enum ButtonType
    {
        Button_Low = 0,
        Button_Middle,
        Button_Rare,
        Button_Legendary,
        Button_Superior,
        Button_Superior_Attack,
        Button_Superior_Ability,
        Button_Superior_Defense,
        Button_OneMore
    }

    private SummonsType summonsType;

    public PopupPetSummonsResult popupPetSummonsResult;
    public PopupPetSummonsResult popupShowRareGradeOverPetAni;
    public List<GameObject> buttonList = new List<GameObject>();

    public GameObject popupSummonTooltipPanel;
    public GameObject deactivatedTooltip;
    public UILabel deactivatedTooltipLabel;

    private StringBuilder builder = new StringBuilder();

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetSummonsType(SummonsType type)
    {
        summonsType = type;
    }


    public void OnResultSummons(List<SlotData> petList, string summonBoxId = "")
    {
        // 가이드 미션 갱신 (소환 단계 심화)
        if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission != null &&
            !SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission.isDone)
        {
            int currentCount = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission.current;
            SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission.guideMission.CompleteCondition[0].IsDone(ref currentCount, summonsType, petList.Count);
            SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission.current = currentCount;

            // 미션 리스트에서 달성도 갱신
            GuideMissionModel data = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guideMissionModelList.Find(obj => obj.guideMission.Id == SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission.guideMission.Id);
            data.current = currentCount;

            SingletonMonoBehaviour<PlayerManager>.Instance.UpdateGuideMissionComplete();
        }

        for (int i = 0; i < buttonList.Count; ++i)
        {
            buttonList[i].GetComponent<SummonsButton>().SetPrice((ButtonType)i);
        }
        SetSummonsButtonEnable();

        SingletonMonoBehaviour<UIPetManager>.Instance.DestoryPetModel(GameObject.Find("SummonsPet"));

        foreach (SlotData pet in petList)
        {
            if (pet.itemData.Grade >= Chatting.MessageFilterLevel.GainItemGrade ||
                summonBoxId == "PetSummonBox_Middle" && (int)pet.itemData.Grade >= 3) // 에픽이상 고등급소환서만 3등급팻 대화그룹!
            {
                builder.Length = 0;
                builder.Append("PetSummons_");
                builder.Append(summonsType);
                ItemMessage chatMsg = new ItemMessage(pet.itemData, (Chatting.EventFrom)System.Enum.Parse(typeof(Chatting.EventFrom), builder.ToString()), pet.enhanceLevel);
                SingletonMonoBehaviour<MatriXClient>.Instance.SendRoomMessage(chatMsg.GetSendMessage());
            }
        }

        // 소환 사운드!
        if (!gameObject.GetComponent<UISoundController>())
            gameObject.AddComponent<UISoundController>();

        gameObject.GetComponent<UISoundController>().prefabName = @"Sound/Prefab/UI/Pet_Summons_Start";
        gameObject.GetComponent<UISoundController>().Play();

        if (popupPetSummonsResult.gameObject.activeSelf)
        {
            popupPetSummonsResult.Restart();
            popupPetSummonsResult.Init(summonsType, petList);
        }
        else
        {
            popupPetSummonsResult.Show();
            popupPetSummonsResult.Init(summonsType, petList);
        }

        StopCoroutine("ShowSummonsDirecting");
        StartCoroutine("ShowSummonsDirecting");
    }

    void OnClickButtonEvent(GameObject _go)
    {
        ButtonType type = (ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name);

        if (_go.GetComponent<SummonsButton>() != null && _go.GetComponent<SummonsButton>().IsEnable == false)
        {
            string count = "0";
            string price = "0";
            GambleBox gambleBox = null;
            popupSummonTooltipPanel.SetActive(true);
            deactivatedTooltip.SetActive(true);

            switch (type)
            {
                case ButtonType.Button_Rare:
                    gambleBox = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Rare");
                    count = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("Pet_Summon_Rare_Ticket").ToString();
                    break;

                case ButtonType.Button_Legendary:
                    gambleBox = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Legendary");
                    count = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("Pet_Summon_Legendary_Ticket").ToString();
                    break;

                case ButtonType.Button_Superior:
                    gambleBox = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Superior");
                    count = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("Pet_Summon_Superior_Ticket").ToString();
                    break;

                case ButtonType.Button_Superior_Attack:
                    gambleBox = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Superior_Attack");
                    count = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("Pet_Summon_Superior_Attack_Ticket").ToString();
                    break;

                case ButtonType.Button_Superior_Defense:
                    gambleBox = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Superior_Defense");
                    count = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("Pet_Summon_Superior_Defense_Ticket").ToString();
                    break;

                case ButtonType.Button_Superior_Ability:
                    gambleBox = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Superior_Ability");
                    count = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("Pet_Summon_Superior_Ability_Ticket").ToString();
                    break;

                default:
                    break;
            }

            if (gambleBox != null)
            {
                if (type == ButtonType.Button_Superior_Ability || type == ButtonType.Button_Superior_Attack || type == ButtonType.Button_Superior_Defense)
                {
                    price = gambleBox.RequiredItemCount.ToString();
                }
                else if (type == ButtonType.Button_Rare || type == ButtonType.Button_Legendary || type == ButtonType.Button_Superior)
                {
                    price = Mathf.FloorToInt((float)SingletonMonoBehaviour<UIPetManager>.Instance.PetSummonStoneDiscountRatio * gambleBox.RequiredItemCount).ToString();
                }
                else
                {
                    price = Mathf.FloorToInt((float)SingletonMonoBehaviour<UIPetManager>.Instance.PetDiscountRatio * gambleBox.RequiredItemCount).ToString();
                }


            }
            deactivatedTooltipLabel.text = string.Format(Locale.Locale.Localize("UI.Pet.Summons.Tooltip"), count, price);
            return;
        }

        if (!_go.GetComponent<UISoundController>())
            _go.AddComponent<UISoundController>();
        _go.GetComponent<UISoundController>().prefabName = @"Sound/Prefab/UI/Button_Click";
        _go.GetComponent<UISoundController>().Play();

        string summonName = string.Empty;
        string price1 = "40";
        string priceUnit = Locale.Locale.Localize("UI.Common.Gold");
        GambleBox summonBox = null;

        //인벤토리가 꽉찼는지 체크
        Lobby.Inventory.AbstractInventoryController petInventoryController = SingletonMonoBehaviour<InventoryManager>.Instance.GetInventory(StaticData.ItemData.InventoryTabType.PET_TAB);
        if (petInventoryController.ItemCount >= petInventoryController.Size)
        {
            SingletonMonoBehaviour<UIPetManager>.Instance.popupType = UIPetManager.PopupType.NotEnoughInvenSlot;
            SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.TwoButton, "UI.Pet.PetInvenFull");
            //팻 다시하기 창이 켜져있으면 꺼줌
            if (popupPetSummonsResult.gameObject.activeSelf)
            {
                popupPetSummonsResult.Clear();
            }
            return;
        }

        string messageKeyPostFix = string.Empty;

        if (type == ButtonType.Button_OneMore)
        {
            if (summonsType == SummonsType.Low)
            {
                type = ButtonType.Button_Low;
            }
            else if (summonsType == SummonsType.Middle)
            {
                type = ButtonType.Button_Middle;
            }
            else
                return;
        }

        switch (type)
        {
            case ButtonType.Button_Low:
                summonBox = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Low");
                if (summonBox == null)
                    return;

                summonsType = SummonsType.Low;
                summonName = Locale.Locale.Localize("UI.Pet.Summons.Low");

                SingletonMonoBehaviour<UIPetManager>.Instance.popupType = UIPetManager.PopupType.Summon_Gold;

                int lowTicketCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("PetSummonBox_Low_Ticket");
                if (lowTicketCount > 0)
                {
                    StaticData.ItemData lowTicket = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo["PetSummonBox_Low_Ticket"];
                    setTicketData(lowTicket, ref price1, ref priceUnit, lowTicketCount);
                    messageKeyPostFix = "UI.Pet.PopupNotice.Message.SummonsByMaterial";
                }
                else
                {
                    SingletonMonoBehaviour<UIPetManager>.Instance.useTicket = false;
                    if (SingletonMonoBehaviour<PlayerManager>.Instance.gold < summonBox.RequiredGold)
                    {
                        SingletonMonoBehaviour<UIPetManager>.Instance.popupType = UIPetManager.PopupType.NotEnoughRequestGold;
                        SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.TwoButton, "UI.SelectStage.NotEnoughRequestGold");
                        return;
                    }
                    if (SingletonMonoBehaviour<UIPetManager>.Instance.SummonCount > 1)
                    {
                        SingletonMonoBehaviour<UIPetManager>.Instance.SummonCount = SingletonMonoBehaviour<PlayerManager>.Instance.gold / summonBox.RequiredGold < 10 ? SingletonMonoBehaviour<PlayerManager>.Instance.gold / summonBox.RequiredGold : 10;
                    }
                    price1 = summonBox.RequiredGold.ToString();
                    priceUnit = Locale.Locale.Localize("UI.Common.Gold");
                    messageKeyPostFix = "UI.Pet.PopupNotice.Message.Summons";
                }
                break;

            case ButtonType.Button_Middle:
                summonBox = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Middle");
                if (summonBox == null)
                    return;

                summonsType = SummonsType.Middle;
                summonName = Locale.Locale.Localize("UI.Pet.Summons.Middle");
                int middleTicketCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("PetSummonBox_Middle_Ticket");
                if (middleTicketCount > 0)
                {
                    StaticData.ItemData middleTicket = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo["PetSummonBox_Middle_Ticket"];
                    setTicketData(middleTicket, ref price1, ref priceUnit, middleTicketCount);
                    messageKeyPostFix = "UI.Pet.PopupNotice.Message.SummonsByMaterial";
                }
                else
                {
                    SingletonMonoBehaviour<UIPetManager>.Instance.useTicket = false;
                    int requiredPrice = Mathf.FloorToInt(summonBox.RequiredCash * buttonList[(int)ButtonType.Button_Middle].GetComponent<SummonsButton>().GetDiscountRatio());
                    if (SingletonMonoBehaviour<AccountManager>.Instance.Cash < requiredPrice)
                    {
                        SingletonMonoBehaviour<UIPetManager>.Instance.popupType = UIPetManager.PopupType.NotEnoughRequestCash;
                        SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.TwoButton, "UI.SelectStage.NotEnoughRequestCash");
                        return;
                    }
                    if (SingletonMonoBehaviour<UIPetManager>.Instance.SummonCount > 1)
                    {
                        SingletonMonoBehaviour<UIPetManager>.Instance.SummonCount = SingletonMonoBehaviour<AccountManager>.Instance.Cash / requiredPrice < 10 ? SingletonMonoBehaviour<AccountManager>.Instance.Cash / requiredPrice : 10;
                    }
                    price1 = requiredPrice.ToString();
                    priceUnit = Locale.Locale.Localize("UI.Common.Cash");
                    messageKeyPostFix = "UI.Pet.PopupNotice.Message.Summons";
                }
                SingletonMonoBehaviour<UIPetManager>.Instance.popupType = UIPetManager.PopupType.Summon_Cash;
                break;

            case ButtonType.Button_Rare:
                summonBox = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Rare");
                if (summonBox == null)
                    return;

                summonsType = SummonsType.Rare;
                summonName = Locale.Locale.Localize("UI.Pet.Summons.Rare");
                int rareTicketCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("PetSummonBox_Rare_Ticket");
                if (rareTicketCount > 0)
                {
                    StaticData.ItemData rareTicket = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo["PetSummonBox_Rare_Ticket"];
                    setTicketData(rareTicket, ref price1, ref priceUnit, rareTicketCount);
                }
                else
                {
                    SingletonMonoBehaviour<UIPetManager>.Instance.useTicket = false;
                    price1 = Mathf.FloorToInt(summonBox.RequiredItemCount * (float)SingletonMonoBehaviour<UIPetManager>.Instance.PetSummonStoneDiscountRatio).ToString();
                    priceUnit = Locale.Locale.Localize("UI.Pet.Summons.Material.Rare");
                }
                messageKeyPostFix = "UI.Pet.PopupNotice.Message.SummonsByMaterial";
                SingletonMonoBehaviour<UIPetManager>.Instance.popupType = UIPetManager.PopupType.Summon_Rare;
                SingletonMonoBehaviour<UIPetManager>.Instance.SummonCount = 1;
                break;

            case ButtonType.Button_Legendary:
                summonBox = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Legendary");
                if (summonBox == null)
                    return;

                summonsType = SummonsType.High;
                summonName = Locale.Locale.Localize("UI.Pet.Summons.High");
                int legendaryTicketCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("PetSummonBox_Legendary_Ticket");
                if (legendaryTicketCount > 0)
                {
                    StaticData.ItemData legendaryTicket = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo["PetSummonBox_Legendary_Ticket"];
                    setTicketData(legendaryTicket, ref price1, ref priceUnit, legendaryTicketCount);
                }
                else
                {
                    SingletonMonoBehaviour<UIPetManager>.Instance.useTicket = false;
                    price1 = Mathf.FloorToInt(summonBox.RequiredItemCount * (float)SingletonMonoBehaviour<UIPetManager>.Instance.PetSummonStoneDiscountRatio).ToString();
                    priceUnit = Locale.Locale.Localize("UI.Pet.Summons.Material.High");
                }
                messageKeyPostFix = "UI.Pet.PopupNotice.Message.SummonsByMaterial";
                SingletonMonoBehaviour<UIPetManager>.Instance.popupType = UIPetManager.PopupType.Summon_Legendary;
                SingletonMonoBehaviour<UIPetManager>.Instance.SummonCount = 1;
                break;

            case ButtonType.Button_Superior:
                summonBox = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Superior");
                if (summonBox == null)
                    return;

                summonsType = SummonsType.Highest;
                summonName = Locale.Locale.Localize("UI.Pet.Summons.Highest");
                int superiorTicketCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("PetSummonBox_Superior_Ticket");
                if (superiorTicketCount > 0)
                {
                    StaticData.ItemData superiorTicket = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo["PetSummonBox_Superior_Ticket"];
                    setTicketData(superiorTicket, ref price1, ref priceUnit, superiorTicketCount);
                }
                else
                {
                    SingletonMonoBehaviour<UIPetManager>.Instance.useTicket = false;
                    price1 = Mathf.FloorToInt(summonBox.RequiredItemCount * (float)SingletonMonoBehaviour<UIPetManager>.Instance.PetSummonStoneDiscountRatio).ToString();
                    priceUnit = Locale.Locale.Localize("UI.Pet.Summons.Material.Highest");
                }
                messageKeyPostFix = "UI.Pet.PopupNotice.Message.SummonsByMaterial";
                SingletonMonoBehaviour<UIPetManager>.Instance.popupType = UIPetManager.PopupType.Summon_Superior;
                SingletonMonoBehaviour<UIPetManager>.Instance.SummonCount = 1;
                break;

            case ButtonType.Button_Superior_Attack:
                summonBox = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Superior_Attack");
                if (summonBox == null)
                    return;

                summonsType = SummonsType.HighestAttack;
                summonName = Locale.Locale.Localize("UI.Pet.Summons.Superior.Attack");
                int superiorAttackTicketCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("PetSummonBox_Superior_Attack_Ticket");
                if (superiorAttackTicketCount > 0)
                {
                    StaticData.ItemData superiorAttackTicket = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo["PetSummonBox_Superior_Attack_Ticket"];
                    setTicketData(superiorAttackTicket, ref price1, ref priceUnit, superiorAttackTicketCount);
                }
                else
                {
                    SingletonMonoBehaviour<UIPetManager>.Instance.useTicket = false;
                    price1 = summonBox.RequiredItemCount.ToString();
                    priceUnit = Locale.Locale.Localize("UI.Pet.Summons.Material.Superior.Attack");
                }
                messageKeyPostFix = "UI.Pet.PopupNotice.Message.SummonsByMaterial";
                SingletonMonoBehaviour<UIPetManager>.Instance.popupType = UIPetManager.PopupType.Summon_Superior_Attack;
                SingletonMonoBehaviour<UIPetManager>.Instance.SummonCount = 1;
                break;

            case ButtonType.Button_Superior_Ability:
                summonBox = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Superior_Ability");
                if (summonBox == null)
                    return;

                summonsType = SummonsType.HighestAbility;
                summonName = Locale.Locale.Localize("UI.Pet.Summons.Superior.Ability");
                int superiorAbilityTicketCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("PetSummonBox_Superior_Ability_Ticket");
                if (superiorAbilityTicketCount > 0)
                {
                    StaticData.ItemData superiorAbilityTicket = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo["PetSummonBox_Superior_Ability_Ticket"];
                    setTicketData(superiorAbilityTicket, ref price1, ref priceUnit, superiorAbilityTicketCount);
                }
                else
                {
                    SingletonMonoBehaviour<UIPetManager>.Instance.useTicket = false;
                    price1 = summonBox.RequiredItemCount.ToString();
                    priceUnit = Locale.Locale.Localize("UI.Pet.Summons.Material.Superior.Ability");
                }
                messageKeyPostFix = "UI.Pet.PopupNotice.Message.SummonsByMaterial";
                SingletonMonoBehaviour<UIPetManager>.Instance.popupType = UIPetManager.PopupType.Summon_Superior_Ability;
                SingletonMonoBehaviour<UIPetManager>.Instance.SummonCount = 1;
                break;

            case ButtonType.Button_Superior_Defense:
                summonBox = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Superior_Defense");
                if (summonBox == null)
                    return;

                summonsType = SummonsType.HighestDefense;
                summonName = Locale.Locale.Localize("UI.Pet.Summons.Superior.Defense");
                int superiorDefenseTicketCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("PetSummonBox_Superior_Defense_Ticket");
                if (superiorDefenseTicketCount > 0)
                {
                    StaticData.ItemData superiorDefenseTicket = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo["PetSummonBox_Superior_Defense_Ticket"];
                    setTicketData(superiorDefenseTicket, ref price1, ref priceUnit, superiorDefenseTicketCount);
                }
                else
                {
                    SingletonMonoBehaviour<UIPetManager>.Instance.useTicket = false;
                    price1 = summonBox.RequiredItemCount.ToString();
                    priceUnit = Locale.Locale.Localize("UI.Pet.Summons.Material.Superior.Defense");
                }
                messageKeyPostFix = "UI.Pet.PopupNotice.Message.SummonsByMaterial";
                SingletonMonoBehaviour<UIPetManager>.Instance.popupType = UIPetManager.PopupType.Summon_Superior_Defense;
                SingletonMonoBehaviour<UIPetManager>.Instance.SummonCount = 1;
                break;
        }

        if (SingletonMonoBehaviour<UIPetManager>.Instance.SummonCount > 1)
        {
            messageKeyPostFix += ".Many";
            price1 = (int.Parse(price1) * SingletonMonoBehaviour<UIPetManager>.Instance.SummonCount).ToString();
            if (type == ButtonType.Button_Low)
            {
                SingletonMonoBehaviour<UIPetManager>.Instance.SendPopupOk();
            }
            else if (type == ButtonType.Button_Middle)
            {
                SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.TwoButton, string.Format(Locale.Locale.Localize(messageKeyPostFix), summonName, SingletonMonoBehaviour<UIPetManager>.Instance.SummonCount, price1, priceUnit));
            }
        }
        else
        {
            SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.TwoButton, string.Format(Locale.Locale.Localize(messageKeyPostFix), summonName, price1, priceUnit));
        }
    }

    void setTicketData(ItemData itemData, ref string price, ref string priceUnit, int ticketCount)
    {
        SingletonMonoBehaviour<UIPetManager>.Instance.useTicket = true;
        if (SingletonMonoBehaviour<UIPetManager>.Instance.SummonCount > 1)
        {
            SingletonMonoBehaviour<UIPetManager>.Instance.SummonCount = ticketCount < 10 ? ticketCount : 10;
        }
        price = "1";
        if (itemData != null)
            priceUnit = Locale.Locale.Localize(itemData.Name);
        else
            priceUnit = string.Empty;
    }

    IEnumerator ShowSummonsDirecting()
    {
        if (popupPetSummonsResult && popupPetSummonsResult.gameObject.activeSelf)
            popupPetSummonsResult.OnSetResult(summonsType);

        yield return new WaitForEndOfFrame();
    }

    public void SetSummonsButtonEnable()
    {
        GambleBox gambleBox = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Rare");
        if (gambleBox != null)
        {
            if (SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("Pet_Summon_Rare_Ticket") >= Mathf.FloorToInt(gambleBox.RequiredItemCount * SingletonMonoBehaviour<UIPetManager>.Instance.PetSummonStoneDiscountRatio) ||
                SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("PetSummonBox_Rare_Ticket") > 0)
            {
                buttonList[2].GetComponent<SummonsButton>().SetEnable(true);
            }
            else
            {
                buttonList[2].GetComponent<SummonsButton>().SetEnable(false);
            }
        }

        gambleBox = null;
        gambleBox = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Legendary");
        if (gambleBox != null)
        {
            if (SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("Pet_Summon_Legendary_Ticket") >= Mathf.FloorToInt(gambleBox.RequiredItemCount * SingletonMonoBehaviour<UIPetManager>.Instance.PetSummonStoneDiscountRatio) ||
                SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("PetSummonBox_Legendary_Ticket") > 0)
            {
                buttonList[3].GetComponent<SummonsButton>().SetEnable(true);
            }
            else
            {
                buttonList[3].GetComponent<SummonsButton>().SetEnable(false);
            }
        }

        gambleBox = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Superior");
        if (gambleBox != null)
        {
            if (SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("Pet_Summon_Superior_Ticket") >= Mathf.FloorToInt(gambleBox.RequiredItemCount * SingletonMonoBehaviour<UIPetManager>.Instance.PetSummonStoneDiscountRatio) ||
                    SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("PetSummonBox_Superior_Ticket") > 0)
            {
                buttonList[4].GetComponent<SummonsButton>().SetEnable(true);
            }
            else
            {
                buttonList[4].GetComponent<SummonsButton>().SetEnable(false);
            }
        }

        gambleBox = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Superior_Attack");
        if (gambleBox != null)
        {
            if (SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("Pet_Summon_Superior_Attack_Ticket") >= gambleBox.RequiredItemCount ||
                SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("PetSummonBox_Superior_Attack_Ticket") > 0)
            {
                buttonList[5].GetComponent<SummonsButton>().SetEnable(true);
            }
            else
            {
                buttonList[5].GetComponent<SummonsButton>().SetEnable(false);
            }
        }

        gambleBox = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Superior_Ability");
        if (gambleBox != null)
        {
            if (SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("Pet_Summon_Superior_Ability_Ticket") >= gambleBox.RequiredItemCount ||
                SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("PetSummonBox_Superior_Ability_Ticket") > 0)
            {
                buttonList[6].GetComponent<SummonsButton>().SetEnable(true);
            }
            else
            {
                buttonList[6].GetComponent<SummonsButton>().SetEnable(false);
            }
        }

        gambleBox = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Superior_Defense");
        if (gambleBox != null)
        {
            if (SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("Pet_Summon_Superior_Defense_Ticket") >= gambleBox.RequiredItemCount ||
                SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("PetSummonBox_Superior_Defense_Ticket") > 0)
            {
                buttonList[7].GetComponent<SummonsButton>().SetEnable(true);
            }
            else
            {
                buttonList[7].GetComponent<SummonsButton>().SetEnable(false);
            }
        }
    }

    public void ShowRareGradeOverPetAni(SlotData _petData)
    {
        List<SlotData> petDataList = new List<SlotData>();
        petDataList.Add(_petData);

        popupShowRareGradeOverPetAni.Show();
        popupShowRareGradeOverPetAni.OnSetResult(SummonsType.High, petDataList);
    }

    public void OnCloseTooltip()
    {
        popupSummonTooltipPanel.SetActive(false);
        deactivatedTooltip.SetActive(false);
    }

    #region IPetPage 자식에서 활성화된 IPetPage 호출 (조상에서는 호출 불가)
    public void UpdateByMail()
    {
        for (int i = 0; i < buttonList.Count; ++i)
        {
            buttonList[i].GetComponent<SummonsButton>().SetPrice((ButtonType)i);
        }
        SetSummonsButtonEnable();
    }

    public void Activated()
    {
        for (int i = 0; i < buttonList.Count; ++i)
        {
            buttonList[i].GetComponent<SummonsButton>().SetPrice((ButtonType)i);
        }

        SingletonMonoBehaviour<UIPetManager>.Instance.UpdateSaleEvent();
        SetSummonsButtonEnable();
    }
    #endregion

    #region IPetPage 구현
    public void ShowEnhanceResult(bool success)
    {

    }

    public void Canceled()
    {

    }

    public void PetSelected(SlotData pet)
    {

    }

    public void SetMaterialList(List<SlotData> materialList)
    {

    }

    public void ResultPetEnhanceData(StaticData.ClassData.Status originalStatus, StaticData.ClassData.Status currentStatus, StaticData.ClassData.Status nextStatus)
    {

    }

    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }

    public void SetPetList(List<SlotData> petList)
    {

    }

    public void PetCombineResult(bool success)
    {

    }

    public void PetEnhanceResult(SlotData result, bool success)
    {

    }

    public void PetEquiped(SlotData pet, bool isActived)
    {

    }

    public void SpecialTypePetEquipped(PetInventoryController.PetEquipType type)
    {

    }

    public void SpecialTypePetUnequipped(PetInventoryController.PetEquipType type)
    {

    }

    public void UpdateEssenceAndLapis()
    {
    }
    #endregion
}
