/*
 * Runs the crafting screen. Init builds a MAKING-type GambleBoxController, and server box data is
 * turned into an ingredient dictionary keyed by part, which is handed to every
 * ManufactureRequiredItemInfo. A craft runs in three steps. UI_RequestOpen records the box and
 * grade. UI_ResultOpen stores the reply's gold, cash and items and starts the open motion.
 * UI_OpenMotionEnd_RequestOpen then shows those items and applies the stored gold and cash, so it
 * must come after a successful UI_ResultOpen. The class also handles level-up of the crafting NPC,
 * level gates, popups and back-key registration.
 */
using KritikaMobile.Network.Model;
using Lobby.GambleBox.UIStruct;
using Lobby.Inventory;
using Locale;
using StaticData;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using GambleBox = Lobby.GambleBox.UIStruct.GambleBox;

/// <summary>
/// 유물제작관련 매니져 파일
/// </summary>
public class UIManufactureManager : SingletonMonoBehaviour<UIManufactureManager>, IBackKeyResponse
{
    #region Private Nested Types
    /// <summary>
    /// Holds a successful open result from the server reply until the open motion ends; gold and
    /// cash are later assigned to the player as they are, not added.
    /// </summary>
    private class ResultOfGambleBox
    {
        public List< Lobby.GambleBox.UIStruct.ResultOfGambleBox > items = new List< Lobby.GambleBox.UIStruct.ResultOfGambleBox >();
        public int gold;
        public int cash;
    }
    #endregion

    #region constants
    /// <summary>
    /// Read by SendPopupOk and SendPopupNo to decide what a popup button does; both reset it to
    /// None, except the pet-level branch of SendPopupNo.
    /// </summary>
    public enum PopupType
    {
        None,
        Error,
        RequestOpenSlot,
        SocketInvenFull,
        RateApp
    }

    /// <summary>
    /// Member names must match the clicked GameObject names exactly, because OnClickButtonEvent
    /// parses the object name into this enum.
    /// </summary>
    public enum ButtonType
    {
        Button_GoLobby,
        Button_Help
    }

    #endregion

    #region public members
    [HideInInspector]
    public PopupType popupType;

    /// <summary>
    /// Each non-null entry receives the rebuilt ingredient dictionary in OnSetBoxInfos; null
    /// entries are skipped.
    /// </summary>
    public List< ManufactureRequiredItemInfo > requiredItemInfoList = new List< ManufactureRequiredItemInfo >();
    public GameObject helpPopup;
    public ManufactureBoxPopup PopupManufactureBox;
    public GambleManufactureGetPopup PopupManufactureGetItem;
    public GambleBoxOpenMotion PopupManufactureBoxOpenMotion;
    public GambleBoxUpGrade gambleBoxUpGrade;
    public UILabel labelNpcMsg;

    [HideInInspector]
    public int level;

    [HideInInspector]
    public string levelType;

    /// <summary>
    /// Assigned only in Init, so later craft clicks use the bag state from when the screen was
    /// initialised.
    /// </summary>
    [HideInInspector]
    public bool isInvenFull;

    [HideInInspector]
    public Dictionary< string , GambleBox > ingredientInfo = new Dictionary< string , GambleBox >();
    #endregion

    #region private members
    /// <summary>
    /// One instance reused for every craft; only its fields are overwritten on each successful
    /// reply.
    /// </summary>
    private readonly ResultOfGambleBox resultGambleBoxOpen = new ResultOfGambleBox();

    private GambleBoxController gambleBoxController;

    /// <summary>
    /// Set by UI_RequestOpen and read by UI_ResultOpen to pick the open motion for the requested
    /// box.
    /// </summary>
    private GambleBoxController.BoxId selectBoxId;

    private List< GambleBox > BoxInfos = new List< GambleBox >();

    /// <summary>
    /// 스트링빌더
    /// </summary>
    private StringBuilder builder = new StringBuilder();
    #endregion



    #region private
    /// <summary>
    /// Initialize
    /// </summary>
    public override void Init( )
    {
        OnSetNpcDialog();
        // The controller is created with the MAKING box type so its requests concern crafting
        // boxes; every later request in this class goes through it.
        gambleBoxController = new GambleBoxController( StaticData.GambleBox.GambleBoxType.MAKING );
        gambleBoxController.OnPopupWindowOpen();
        SingletonMonoBehaviour< TutorialManager >.Instance.OnEnterGambleBox();
        SingletonMonoBehaviour< GoogleAnalytics >.Instance.SetPlayerCustomDimension();
        SingletonMonoBehaviour< GoogleAnalytics >.Instance.analytics.TrackPageView("/Making");
        isInvenFull = GetIsInvenFull();
    }

    /// <summary>
    /// 버튼이벤트
    /// </summary>
    /// <param name="_go">매개변수</param>
    public void OnClickButtonEvent(GameObject _go)
    {
        // Enum.Parse throws ArgumentException if the object's name is not a ButtonType member.
        switch(( ButtonType )Enum.Parse(typeof( ButtonType ) , _go.name))
        {
            case ButtonType.Button_GoLobby:
                // In the shop scene the lobby button does nothing, and the early return also skips
                // the click sound below.
                if(Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
                {
                    return;
                }
                SceneLoader.LoadBack();
                break;
            case ButtonType.Button_Help:
                helpPopup.GetComponent<PopupWindow>().Show();
                break;
        }

        // The sound component is added on first use and reused afterwards; the same pattern plays
        // the other sounds in this class.
        if(!gameObject.GetComponent< UISoundController >())
        {
            gameObject.AddComponent< UISoundController >();
        }
        gameObject.GetComponent< UISoundController >().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent< UISoundController >().Play();
    }

    /// <summary>
    /// 엘라의 기본대사설정
    /// </summary>
    private void OnSetNpcDialog()
    {
        if(labelNpcMsg != null)
        {
            int playerLevel = SingletonMonoBehaviour< PlayerManager >.Instance.level;
            
            // The remainder decides whether the player sits one level below the next multiple of
            // five.
            int setLevelMod = playerLevel % 5; // 정확한수치 출력을 위해
            
            // Integer division already floors, so this rounds down to a multiple of five, e.g.
            // level 23 gives 20.
            int setLevel = Mathf.FloorToInt(playerLevel / 5 ) * 5;
            string getSetLevel = string.Empty;

            if(setLevelMod == 4)
            {
                builder.Length = 0;
                builder.Append(setLevel);
                builder.Append(",");
                builder.Append(setLevel + 5);
                // Level 24 gives remainder 4 and setLevel 20, so the text becomes "20,25"; levels
                // under 5 always show "5".
                getSetLevel = playerLevel < 5 ? "5" : playerLevel % 5 == 0 ? setLevel.ToString() : builder.ToString();
            }
            else
            {
                // Level 23 shows "20"; levels 0 to 3 show "5".
                getSetLevel = playerLevel < 5 ? "5" : setLevel.ToString();
            }
            labelNpcMsg.text = string.Format(Locale.Locale.Localize("UI.Manufacture.NpcMessage") , getSetLevel);
        }
    }

    /// <summary>
    /// 데이터를 경험치 세선터에 바인드합니다.
    /// </summary>
    public void UI_ResultShowWindow(GambleInfo _gambleInfo)
    {
        // Refreshes the ingredient data first, then the NPC exp bar if one is assigned.
        OnSetBoxInfos(_gambleInfo.BoxInfos);
        if(gambleBoxUpGrade != null)
        {
            gambleBoxUpGrade.OnSetDataItem(StaticData.GambleBox.GambleBoxType.MAKING , _gambleInfo.BoxExp , _gambleInfo.BoxTotalExp ,
                                           _gambleInfo.BoxLevel , _gambleInfo.ExpUpGold , _gambleInfo.LevelUpGold);
        }
    }

    /// <summary>
    /// 장비인벤토리가 다 찻는지 확인합니다
    /// </summary>
    private bool GetIsInvenFull()
    {
        var getInventories = SingletonMonoBehaviour< InventoryManager >.Instance.GetInventories();

        foreach(AbstractInventoryController _getInventories in getInventories)
        {
            if(_getInventories.InvenType == StaticData.ItemData.InventoryTabType.EQUIPMENT_TAB)
            {
                // The bag counts as full once it holds Size items. Only the first EQUIPMENT_TAB
                // inventory found is checked.
                return _getInventories.ItemCount >= _getInventories.Size;
            }
        }
        // No equipment-tab inventory means the bag is treated as not full.
        return false;
    }

    /// <summary>
    /// 유물제작에 필요한 유물제작상자 정보 획득
    /// </summary>
    /// <param name="boxInfos">유물제작상자 정보 (UI에 필요한 데이터만 있음)</param>
    private void OnSetBoxInfos(List< GambleBox > boxInfos)
    {
        // The list is kept so UI_OpenMotionEnd_RequestOpen and UpdateByMail can rebuild the
        // ingredients from it later.
        BoxInfos = boxInfos;
        // A fresh dictionary drops entries from earlier calls and gives
        // ManufactureRequiredItemInfo a new instance.
        ingredientInfo = new Dictionary< string , GambleBox >();

        foreach(GambleBox _boxInfos in boxInfos)
        {
            // An ArgumentException skips only that box. It comes from Dictionary.Add on a
            // duplicate key, or from Enum.Parse when the id is not a BoxId name.
            try
            {
                OnSetIngredient(_boxInfos);
            }
            catch(ArgumentException)
            {

            }
        }

        foreach(ManufactureRequiredItemInfo _requiredItemInfoList in requiredItemInfoList)
        {
            if(_requiredItemInfoList == null)
            {
                continue;
            }
            _requiredItemInfoList.OnSetData(ingredientInfo);
        }
    }

    /// <summary>
    /// 유물제작에 필요한 이그레디언트 정보를 설정합니다
    /// </summary>
    /// <param name="info">유물제정 상자정보</param>
    private void OnSetIngredient(GambleBox info)
    {
        // Hero box ids get fixed "hero_" keys. These are added before the Enum.Parse below, so the
        // entry stays even if that parse throws.
        if(info.Id == "HeroWeaponMakingBox")
        {
            ingredientInfo.Add("hero_weapon" , info);
        }
        else if(info.Id == "HeroHeadMakingBox")
        {
            ingredientInfo.Add("hero_armor" , info);
        }
        else if(info.Id == "HeroEaringMakingBox")
        {
            ingredientInfo.Add("hero_accessory" , info);
        }

        // Only the three regular making boxes map to part keys; any other BoxId value adds
        // nothing.
        switch(( GambleBoxController.BoxId )Enum.Parse(typeof( GambleBoxController.BoxId ) , info.Id))
        {
            case GambleBoxController.BoxId.WeaponMakingBox:
                ingredientInfo.Add(ManufactureRequiredItemInfo.Parts.weapon.ToString() , info);
                break;
            case GambleBoxController.BoxId.LowerMakingBox:
                ingredientInfo.Add(ManufactureRequiredItemInfo.Parts.armor.ToString() , info);
                break;
            case GambleBoxController.BoxId.EaringMakingBox:
                ingredientInfo.Add(ManufactureRequiredItemInfo.Parts.accessory.ToString() , info);
                break;
        }
    }

    private GambleBoxController.QualityType currentGrade;
    /// <summary>
    /// 유물제조를 요청합니다
    /// </summary>
    /// <param name="boxId">유물상자 보유 고유아이디</param>
    /// <param name="count">상자보유갯수</param>
    public void UI_RequestOpen(string boxId , int count , GambleBoxController.QualityType grade)
    {
        // Parsing happens before the request, so an unknown id throws here and no request is sent.
        selectBoxId = ( GambleBoxController.BoxId )Enum.Parse(typeof( GambleBoxController.BoxId ) , boxId);
        currentGrade = grade;
        // UI_ResultOpen reads selectBoxId and currentGrade, which must be set before this call.
        gambleBoxController.OpenManufacture(boxId , count , grade);

        if(!gameObject.GetComponent< UISoundController >())
        {
            gameObject.AddComponent< UISoundController >();
        }
        gameObject.GetComponent< UISoundController >().prefabName = "Sound/Prefab/UI/CraftComplete_Start";
        gameObject.GetComponent< UISoundController >().Play();
    }

    /// <summary>
    /// 유물제조 연출 끝난 후 결과얻기를 출력합니다.
    /// </summary>
    public void UI_OpenMotionEnd_RequestOpen()
    {
        // Shows the items stored by the last successful UI_ResultOpen; without one, the list is
        // empty or from an earlier craft.
        PopupManufactureGetItem.OnSetData(resultGambleBoxOpen.items , currentGrade);
        foreach(Lobby.GambleBox.UIStruct.ResultOfGambleBox _resultOfGambleBoxOpen in resultGambleBoxOpen.items)
        {
            ItemData itemData = SingletonMonoBehaviour< StaticDataManager >.Instance.itemInfo[_resultOfGambleBoxOpen.ItemId];
            SingletonMonoBehaviour< SystemManager >.Instance.AddSystemMessage(itemData);
            // Starts one message coroutine per crafted item.
            StartCoroutine(SingletonMonoBehaviour< SystemManager >.Instance.ShowSystemMessage(1));

            // Only items at or above the chat filter grade are broadcast to the room.
            if(itemData.Grade >= Chatting.MessageFilterLevel.GainItemGrade)
            {
                // The event name is built from the grade, e.g. "Manufacture_Hero"; Enum.Parse
                // throws if EventFrom has no such member.
                var chatMessage = new ItemMessage(itemData , ( Chatting.EventFrom )Enum.Parse(typeof( Chatting.EventFrom ) , "Manufacture_" + currentGrade) , 0 , 0);
                SingletonMonoBehaviour< MatriXClient >.Instance.SendRoomMessage(chatMessage.GetSendMessage());
            }
        }

        if(!gameObject.GetComponent< UISoundController >())
        {
            gameObject.AddComponent< UISoundController >();
        }
        gameObject.GetComponent< UISoundController >().prefabName = "Sound/Prefab/UI/CraftComplete_End";
        gameObject.GetComponent< UISoundController >().Play();

        // The server's gold and cash values replace the local ones directly.
        SingletonMonoBehaviour< PlayerManager >.Instance.gold = resultGambleBoxOpen.gold;
        SingletonMonoBehaviour< AccountManager >.Instance.Cash = resultGambleBoxOpen.cash;
        // Rebuilds ingredient counts from the stored BoxInfos list so the required-item displays
        // refresh after the craft.
        OnSetBoxInfos(BoxInfos);
    }

    /// <summary>
    /// 유물상자 얻기 요청후 - 콤바트 서버 인스턴스 응답함수
    /// </summary>
    /// <param name="errorType">에러타입</param>
    /// <param name="result">유물상자 결과 정보(인증 기반 정보)</param>
    public void UI_ResultOpen(GambleBoxController.ErrorType errorType , ResultOfGambleBoxModel result)
    {
        // On success, only the motion and the stored result are prepared here; the item popup
        // waits for the motion to end.
        if(errorType == GambleBoxController.ErrorType.Success)
        {
            PopupManufactureBoxOpenMotion.OnSetData(selectBoxId , currentGrade);

            resultGambleBoxOpen.gold = result.gold;
            resultGambleBoxOpen.cash = result.cash;

            // A new list is built rather than clearing the old one, so a list handed earlier to
            // the get-item popup is not changed.
            List< Lobby.GambleBox.UIStruct.ResultOfGambleBox > _items = new List< Lobby.GambleBox.UIStruct.ResultOfGambleBox >();

            foreach(ResultOfGambleBoxModel.Item _getItemList in result.getItemList)
            {
                _items.Add(new Lobby.GambleBox.UIStruct.ResultOfGambleBox(_getItemList.itemId ,
                                                                          _getItemList.count ,
                                                                          _getItemList.enhanceLevel));
            }
            resultGambleBoxOpen.items = _items;
        }
        else if(errorType == GambleBoxController.ErrorType.NotEnoughGold)
        {
            // Offers to open the gold shop list; the "No" button gets no callback.
            Popup.ShowPopup(Popup.PopupSetType.TwoButton , "Root Panel" , 450 , 300 ,
                            Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestGold") , 20 , string.Empty , Locale.Locale.Localize("UI.Common.Yes") ,
                            Locale.Locale.Localize("UI.Common.No") , delegate
                                                       {
                                                           PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel" ,
                                                                                                           UIShopManager.ShopListType.Gold ,
                                                                                                           100);
                                                       } , null);
        }
        else
        {
            // Other errors show the enum name itself as the popup text.
            UI_OnShowPopup(errorType.ToString());
        }
    }

    /// <summary>
    /// 경험치업요청(엘라)
    /// </summary>
    public void UI_RequestExpUp()
    {
        // Asks for a single exp step for the crafting NPC.
        gambleBoxController.AcquireExp();
    }

    /// <summary>
    /// 레벨업요청(엘라)
    /// </summary>
    public void UI_RequestLevelUp()
    {
        // Asks for the bulk exp gain that levels the crafting NPC up.
        gambleBoxController.AcquireExpInBulk();
    }

    /// <summary>
    /// 유물제작 엘라가 레벨업시
    /// </summary>
    /// <param name="errorType">에러타입</param>
    /// <param name="_gambleInfo">응답받은 데이터</param>
    public void UI_ResultCampaignFund(GambleBoxController.ErrorType errorType , GambleInfo _gambleInfo)
    {
        if(errorType == GambleBoxController.ErrorType.Success)
        {
            // On success the exp bar is redrawn from the returned level and cost values.
            gambleBoxUpGrade.OnSetDataItem(StaticData.GambleBox.GambleBoxType.MAKING , _gambleInfo.BoxExp , _gambleInfo.BoxTotalExp ,
                                           _gambleInfo.BoxLevel , _gambleInfo.ExpUpGold , _gambleInfo.LevelUpGold);

        }
        else if(errorType == GambleBoxController.ErrorType.NotEnoughGold)
        {
            Popup.ShowPopup(Popup.PopupSetType.TwoButton , "Root Panel" , 450 , 300 ,
                            Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestGold") , 20 , string.Empty , Locale.Locale.Localize("UI.Common.Yes") ,
                            Locale.Locale.Localize("UI.Common.No") , delegate
                                                     {
                                                         PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel" ,
                                                                                                         UIShopManager.ShopListType.Gold ,
                                                                                                         100);
                                                     } , null);
        }
        else
        {
            // Other errors are localized by key, e.g. "UI.UIGambleManager.ErrorMessage." followed
            // by the error name.
            UI_OnShowPopup(Locale.Locale.Localize("UI.UIGambleManager.ErrorMessage." + errorType.ToString()));
        }
    }

    /// <summary>
    /// UI데이터를 갱신합니다(엘라버튼)
    /// </summary>
    /// <param name="_gambleInfo"></param>
    public void UI_UpdateGambleInfo(GambleInfo _gambleInfo)
    {
        // Only stores the list; the ingredient views change only when OnSetBoxInfos runs
        // afterwards, as in UpdateByMail.
        BoxInfos = _gambleInfo.BoxInfos;
    }

    /// <summary>
    /// 유물제작 버튼 누를시 동작합니다.
    /// </summary>
    /// <param name="_go"></param>
    private void OnClickGrade(GameObject _go)
    {
        if(!gameObject.GetComponent< UISoundController >())
        {
            gameObject.AddComponent< UISoundController >();
        }
        gameObject.GetComponent< UISoundController >().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent< UISoundController >().Play();

        // A full bag stops the craft before the grade's level checks are made.
        if(isInvenFull)
        {
            Popup.ShowPopupInventoryFull("Root Panel");
            popupType = PopupType.None;
            return;
        }
        ManufactureGrade grade = _go.GetComponent< ManufactureGrade >();

        // Special crafting needs character level 25 and Hero crafting needs level 70, checked
        // against the current character's level.
        if(grade.Grade == GambleBoxController.QualityType.Special &&
           SingletonMonoBehaviour< PlayerManager >.Instance.currentCharacterInfo.level < 25)
        {
            Popup.ShowPopup(Popup.PopupSetType.OneButton , "Root Panel" , 500 , 300 ,
                            Locale.Locale.Localize("UI.Manufacture.Special.LevelLimit") , 16);
            return;
        }

        if(grade.Grade == GambleBoxController.QualityType.Hero &&
           SingletonMonoBehaviour< PlayerManager >.Instance.currentCharacterInfo.level < 70)
        {
            Popup.ShowPopup(Popup.PopupSetType.OneButton , "Root Panel" , 500 , 300 ,
                            Locale.Locale.Localize("UI.Manufacture.Hero.LevelLimit") , 16);
            return;
        }

        // Opens the box popup with the slot's part, grade and ticket count once every check has
        // passed.
        PopupManufactureBox.OnSetData(grade.parts , grade.Grade , grade.ticketCount);
    }

    /// <summary>
    /// 전투력차이를 구합니다
    /// </summary>
    /// <param name="_part"></param>
    /// <param name="_grade"></param>
    /// <returns></returns>
    public int GetPower(string _part , string _grade)
    {
        // Crafting grades are mapped to item grades: Special becomes Legendary and Hero becomes
        // Superior; any other string is parsed as it is.
        if(_grade == "Special")
        {
            _grade = "Legendary";
        }
        else if(_grade == "Hero")
        {
            _grade = "Superior";
        }
        // 무기 칸의 이름은 MAIN_WEAPON 이고 부위는 WEAPON 이다
        if(_part == "MAIN_WEAPON")
        {
            _part = "WEAPON";
        }

        // Both parses throw ArgumentException if the string is not a member of the enum.
        var getGrade = ( ItemData.ItemGrade )Enum.Parse(typeof( ItemData.ItemGrade ) , _grade);
        var getPart = ( ItemData.Equip.PartType )Enum.Parse(typeof( ItemData.Equip.PartType ) , _part);
        // Rounds the player level down to a multiple of five, e.g. 37 gives 35, to pick the level
        // band of the comparison item.
        var setLevel = SingletonMonoBehaviour< PlayerManager >.Instance.level -
                       SingletonMonoBehaviour< PlayerManager >.Instance.level % 5;

        ItemData itemCompare = SingletonMonoBehaviour< StaticDataManager >.Instance.itemDropEquipList.RetrieveRandom(setLevel ,
                                                                                                                     getPart ,
                                                                                                                     getGrade ,
                                                                                                                     ItemData
                                                                                                                         .Equip
                                                                                                                         .EquipmentGroup
                                                                                                                         .
                                                                                                                         NORMAL ,
                                                                                                                     SingletonMonoBehaviour
                                                                                                                         < PlayerManager >
                                                                                                                         .Instance.
                                                                                                                     Player.ClassData.
                                                                                                                     ItemCategoryAbleToEquip);

        // With no comparison item for that band, part and grade, the difference is reported as 0.
        if(itemCompare == null)
        {
            return 0;
        }

        int powerSource = SingletonMonoBehaviour< PlayerManager >.Instance.GetPower();

        // Takes the total status without the current item in that part, then adds the comparison
        // item's status, as if it were equipped.
        StaticData.ClassData.Status status = SingletonMonoBehaviour< PlayerManager >.Instance.GetTotalStatusExceptEquipPart(getPart);
        status += itemCompare.EquipInfo.Status;

        int powerTarget = SingletonMonoBehaviour< PlayerManager >.Instance.CalculateCurrentCharacterPower(status);

        // Positive means a gain; e.g. current power 1200 and target 1350 return 150.
        return powerTarget - powerSource;
    }

    public void UI_GamebleBoxSetEndData()
    {
        gambleBoxUpGrade.OnSetEndData();
    }

    public void UI_OnShowPopup(string message)
    {
        // One-button popup with the message at font size 15.
        Popup.ShowPopup(Popup.PopupSetType.OneButton , "Root Panel" , 450 , 300 , message , 15);
    }

    public void UI_OnShowPopup(Popup.PopupSetType _type, string _str)
    {
        Popup.ShowPopup(_type , "Root Panel" , 500 , 300 , _str , 20);
    }

    static Popup.CallbackFunc defeatCallback;
    static Popup.CallbackFunc petQuestCallback;

    /// <summary>
    /// 팝업 기능 진행 yes 버튼
    /// </summary>
    private void SendPopupOk()
    {
        // Error only closes the popup; the slot and socket cases move to their scenes.
        switch(popupType)
        {
            case PopupType.Error:
                break;

            case PopupType.RequestOpenSlot:
                LoadScence(StaticdataConstants.SCENE_INVENTORY);
                break;

            case PopupType.SocketInvenFull:
                LoadScence(StaticdataConstants.SCENE_SOCKET);
                break;
            case PopupType.RateApp:
                Application.OpenURL(Constants.RATE_GOOGLE);
                break;


            default:
                break;
        }
        popupType = PopupType.None;
    }

    /// <summary>
    /// 팝업 no 기능
    /// </summary>
    private void SendPopupNo()
    {
        switch(popupType)
        {
            case PopupType.RequestOpenSlot:

                // If the account level is below the pet unlock level, a notice is shown instead of
                // loading the pet scene.
                if(SingletonMonoBehaviour< PlayerManager >.Instance.accountMaxLevel < Constants.OPEN_PET_LEVEL)
                {
                    // popupType becomes Error, not None, so the notice's button falls through
                    // SendPopupOk as a plain close.
                    popupType = PopupType.Error;

                    builder.Length = 0;
                    builder.Append("[e10702]");
                    builder.Append(Locale.Locale.Localize("UI.Status.Level"));
                    builder.Append(" ");
                    builder.Append(Constants.OPEN_PET_LEVEL);
                    builder.Append("[-]");

                    string str = string.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton.Pet") ,
                                               "[e10702][" + Locale.Locale.Localize("UI.Lobby.Pet") + "][-]" , builder.ToString());
                    UI_OnShowPopup(Popup.PopupSetType.OneButton , str);
                    return;
                }
                LoadScence(StaticdataConstants.SCENE_PET);
                break;
        }
        popupType = PopupType.None;
    }

    private void LoadScence(string _scene)
    {
        // The shop scene also receives the currently selected shop type as its argument; other
        // scenes get null.
        SceneLoader.Load(_scene ,
                         _scene == StaticdataConstants.SCENE_SHOP ?
                         SingletonMonoBehaviour< UIShopManager >.Instance.selectedType.ToString() : null);
    }

    /// <summary>
    /// Pulls the ticket counts from the inventory, copies the controller's box list, then rebuilds
    /// the ingredients; the order matters because each step reads the one before.
    /// </summary>
    public void UpdateByMail()
    {
        gambleBoxController.UpdateTicketbyInventory();
        UI_UpdateGambleInfo(gambleBoxController.gambleInfo);
        OnSetBoxInfos(BoxInfos);
    }

    #endregion

    #region IBackKeyResponse 멤버

    private void OnEnable()
    {
        // Registers with the back-key stack whenever the screen becomes active.
        PushStack();
    }

    private void OnDisable()
    {
        RemoveStack();
    }

    public void PushStack()
    {
        SingletonMonoBehaviour< BackKeyManager >.Instance.PushPopup(this);
    }

    public void RemoveStack()
    {
        // Removal is skipped if BackKeyManager was never initialised.
        if(SingletonMonoBehaviour< BackKeyManager >.IsInit)
        {
            SingletonMonoBehaviour< BackKeyManager >.Instance.RemovePopup(this);
        }
    }

    public void BackKeyResponse()
    {
        // The back key acts like the lobby button, including doing nothing in the shop scene.
        GameObject go = GameObject.Find("Button_GoLobby");
        OnClickButtonEvent(go);
    }

    #endregion
}
