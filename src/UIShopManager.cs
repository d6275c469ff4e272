/*
 * Nested enums of the shop screen's partial class: tab and button identifiers, avatar part slots,
 * purchasable resource kinds, result codes of shop and inventory requests, and the popup kinds
 * that SendPopupOk and SendPopupNo dispatch on.
 */
using UnityEngine;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using StaticData;

public partial class UIShopManager : SingletonMonoBehaviour<UIShopManager>, IBackKeyResponse
{
    // UI가 활성화 되는 부분
    public enum TabMenuType
    {
        /// <summary>
        /// Order and names both matter. OnSetPage builds the title key from "UI.Shop.Tab" plus the
        /// member's integer (Cash is 5, so "UI.Shop.Tab5"). SetTabIcons indexes slot 2 for Avatar,
        /// 3 for Equipments and 8 for Common. Tab objects are found as "Tab_" plus the name.
        /// </summary>
        None,
        SpecialOffers,
        Avatar,
        Equipments,
        Manufacture,
        Cash,
        Tickets,
        Gamble,
        Common
    }

    // UI 버튼들
    public enum ButtonType
    {
        /// <summary>
        /// Names must equal the button GameObjects' names, since OnClickButtonEvent parses the
        /// clicked object's name with Enum.Parse, which throws for any other name.
        /// </summary>
        Button_GoLobby,
        Button_BuyAll,
        Button_AvatarStatus,
        Button_BackAgain,
        Button_Help,
        Button_EventLimit,
        Button_VIP,
        Button_EventPackage,
        Button_EventMonthly,
        Button_Inven,
        Button_BodyCount,
        Button_WeaponCount,
        Button_AccCount,
        Button_HideAwaken
    }

    // 아바타 컨트롤 리스트
    public enum SubAvatarType
    {
        Avatar_Body,
        Avatar_Weapon,
        Avatar_Accessory
    }

    public enum ShopListType
    {
        STAMINA,
        ARENA_TICKET,
        TEAM_ARENA_TICKET,
        MONSTER_WAVE_TICKET,
        TOWER_TRIAL_TICKET,
        Gold, 
        Cash,
        MaoCoin
    }

    public enum ErrorType
    {
        Succeess,
        NotSupport,
        NotExist,
        CantBuyByGold,
        CantBuyByCash,
        NotEnoughGold,
        NotEnoughCash,
        NotEnoughSlot,
        InvalidEquippedAvatarItemInfo,
        WrongPart,
        AlreadyWeared,
        DisalbleToEquip,
        OverFlow,
        ClassWasNotMatch,
        NotEquipment,
        NotEnoughLevel,
        EquippedItemCantSell,
        EquippedItemCantMove,
        NotEnoughStackCount,
        PageWasNostExist,
        PageCannotAccess,
        LimitCount,
        LimitTime,          // 구매시간 제한
        InvalidDate,        // 구매일자 제한
    }

    public enum PopupType
    {
        None,
        Error,
        NotEnoughGold,
        NotEnoughCash,
        NotEnoughSlot,
        RequestOpenSlot,
        SocketInvenFull,
        AvataPurchaseSucceeded,
        OverFlow,
        CloseTabPet,
        ShowMonthlyPackageRemainDays,
        ShowMonthlyPackageLastDays,
        OpenMonthlyPackageLastDays,
        TransferEquipment,
        TransferSocket,
        RenameSuccess
    }
}
