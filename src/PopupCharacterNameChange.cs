/*
 * Runs the character rename purchase popup: Init shows the product and its price, the player
 * checks a name against the server, and buying sends the rename request. A name can be bought only
 * after a successful duplicate check of that exact text; isCheckedDuplication and
 * selectedCharacterName hold that state, and every result message resets the flag. Rename replies
 * change the local cash and the character list, and they send their popups through UIShopManager's
 * popupType.
 */
using System;
using System.Text;


using KritikaMobile.Network;
using KritikaMobile.Network.Model;

using Locale;

using LitJson;

using Lobby.Shop;
using Lobby.Shop.UIStruct;
using Product = Lobby.Shop.UIStruct.Product;

using UnityEngine;

public class PopupCharacterNameChange : PopupWindow
{
    /// <summary>
    /// Each value must match the name of a button GameObject, because OnClickEvent parses the
    /// clicked object's name into this enum.
    /// </summary>
    public enum ButtonType
    {
        Button_Cancel,
        Button_Buying,
        Button_Close,
        Button_CheckDuplication,
    }

    // 캐릭터 닉네임 중복체크 에러 타입
    public enum ErrorType
    {
        // 사용 가능
        Success = 0,
        // 이미 사용됨
        Preexist = 1,
        // 형식에 어긋남
        OutOfForm = 2,
        // 이름 없음
        EmptyName,
        // 이름 중복 체크 안됨
        IsNotCheckedName,

        /// <summary>
        /// 슬롯에 빈칸 없엄
        /// </summary>
        InvalidSlot = 30021,
        /// <summary>
        /// 캐릭터 없음
        /// </summary>
        NoCharacter = 20013,
        /// <summary>
        /// 클래스 없음
        /// </summary>
        OutOfClass = 30022,
        /// <summary>
        /// 레벨 20 미만
        /// </summary>
        InvalidLevel = 20026,
        /// <summary>
        /// 0이 아닌 값으로 설정
        /// </summary>
        MainAlreadyChanged = 30023,
        /// <summary>
        /// 캐릭터 삭제 후 2일 경과 안했음
        /// </summary>
        CannotDeleteCharacterWithin2Days = 30024,
        /// <summary>
        /// 길드 있음
        /// </summary>
        GuildExist = 30025,

        NameInvalidLength = 30026,
        NameSpecialCharacter = 30027,
        NameInvalidCharset = 30028,
        NameIncompleteKo = 30029,
        NameInvalidWord = 30030,
        NameDuplication = 30031,
        ClassTypeAlreadyExist = 30032,
        InsufficientCash = 30033,

        // 중복체크 실패
        Fail = -1
    }

    /// <summary>
    /// Read from the resultCode of the rename reply by a direct cast.
    /// </summary>
    public enum RenameResult
    {
        SUCCESS = 0,
        DUPLICATED = 1,
        INVALID_NAME = 2,
        UNKNOWN = -1,
    }

    public UILabel labelItem;

    public UILabel labelRequest;

    public UIInput InputText;

    [HideInInspector]
    public string selectedCharacterName = string.Empty;

    /// <summary>
    /// Server error code that marks a name as badly formed rather than already taken.
    /// </summary>
    private const string ErrorOutOfForm = "outofform";

    private StringBuilder strBuilder = new StringBuilder();

    private Product info;

    /// <summary>
    /// True only after a successful duplicate check; any later result message sets it back to
    /// false.
    /// </summary>
    private bool isCheckedDuplication = false;
    
    void Start()
    {
    }

    void Update()
    {
    }

    private void OnClickEvent(GameObject _go)
    {
        // 사운드 출력
        if (!gameObject.GetComponent<UISoundController>())
        {
            gameObject.AddComponent<UISoundController>();
        }
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().Play();


        // Enum.Parse throws if the clicked object's name is not one of the ButtonType values.
        switch ((ButtonType)Enum.Parse(typeof(ButtonType), _go.name))
        {
            case ButtonType.Button_Cancel:
            case ButtonType.Button_Close:
                Hide();
                InputText.value = string.Empty;
                break;

            case ButtonType.Button_Buying:
                // Checks run in order: empty name, name not checked or edited since the check,
                // then cash. The first check that fails shows its message and stops the purchase.
                if (InputText.value == InputText.defaultText || InputText.value == string.Empty)
                {
                    ResultCheckCharacterName(ErrorType.EmptyName);
                    return;
                }

                if (isCheckedDuplication == false || selectedCharacterName != InputText.value)
                {
                    ResultCheckCharacterName(ErrorType.IsNotCheckedName);
                    return;
                }

                if (SingletonMonoBehaviour<AccountManager>.Instance.Cash < info.SalePrice)
                {
                    ResultCheckCharacterName(ErrorType.InsufficientCash);
                    return;
                }

                // The popup hides right after sending, so the result is shown by OnCharacterRename
                // through a separate popup.
                RequestCheckOut();

                Hide();
                break;

            case ButtonType.Button_CheckDuplication:
                CheckName();
                break;
        }
    }

    public void RequestCheckOut()
    {
        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Player/Character/Rename",
                                                                    MessageData.Data(
                                                                        "NewName", selectedCharacterName,
                                                                        "ProductNo", info.ProductId),
                                                                    OnCharacterRename,
                                                                    OnCharacterRenameError);
    }

    void OnCharacterRename(string response)
    {
        CharacterRenameModel _characgterRenameModel = JsonMapper.ToObject<CharacterRenameModel>(response);

        string message = string.Empty;

        switch ((RenameResult)_characgterRenameModel.resultCode)
        {
            case RenameResult.SUCCESS:
                // Cash is lowered locally by the sale price, not set from a server total.
                SingletonMonoBehaviour<AccountManager>.Instance.Cash -= info.SalePrice;
                SingletonMonoBehaviour<PlayerInfoController>.Instance.UpdateAll();

                // The account's character entry is found by the current character's name, not its
                // id, and renamed.
                SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList.Find(obj => obj.name == SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name).name = selectedCharacterName;

                message = Locale.Locale.Localize("UI.Shop.Rename.Ticket") + "\n";
                message += string.Format(Locale.Locale.Localize("UI.Shop.Rename.NewName"), selectedCharacterName);

                SingletonMonoBehaviour<UIShopManager>.Instance.popupType = UIShopManager.PopupType.RenameSuccess;
                Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, message, 20);

                break;
            case RenameResult.DUPLICATED:
                ResultCheckCharacterName(ErrorType.Preexist);
                break;

            // INVALID_NAME and UNKNOWN show no message.
            case RenameResult.INVALID_NAME:
                break;

            case RenameResult.UNKNOWN:
                break;
        }
    }

    /// <summary>
    /// Every rename error reports itself as handled, without showing any message.
    /// </summary>
    private bool OnCharacterRenameError(GeneralErrorModel errorModel)
    {
        return true;
    }

    private void CheckName()
    {
        if (InputText.value == InputText.defaultText || InputText.value == string.Empty)
        {
            ResultCheckCharacterName(ErrorType.EmptyName);
            return;
        }

        // Stored before the request so the result messages can include the name, and so
        // Button_Buying can spot a name edited after the check.
        selectedCharacterName = InputText.value;
        RequestCheckCharacterName(InputText.value);
    }

    private void RequestCheckCharacterName(string _name)
    {
        SingletonMonoBehaviour<NetworkManager>.Instance.Request(
            "Player/Character/DuplicateCheck",
            MessageData.Data(
                "CharacterName", _name),
                OnRequestCheckCharacterName,
                SingletonMonoBehaviour<AccountManager>.Instance.id,
                _name);
    }

    private void OnRequestCheckCharacterName(string response)
    {
        CheckDuplicationNameModel model = JsonMapper.ToObject<CheckDuplicationNameModel>(response);
        bool success = model.success;

        if (success == true)
        {
            ResultCheckCharacterName(ErrorType.Success);
        }
        else
        {
            // Only the "outofform" code counts as a bad format; any other failure, even one with
            // no code, is reported as a name already in use.
            if (model.errorCode != null && model.errorCode == ErrorOutOfForm)
            {
                ResultCheckCharacterName(ErrorType.OutOfForm);
            }
            else
            {
                ResultCheckCharacterName(ErrorType.Preexist);
            }

            isCheckedDuplication = false;
        }
    }

    /// <summary>
    /// Clears isCheckedDuplication on every call; only Success sets it again. The shop's popupType
    /// is set to Error before the one-button popup opens.
    /// </summary>
    private void ResultCheckCharacterName(ErrorType _errorType)
    {
        string message = string.Empty;
        isCheckedDuplication = false;
        SingletonMonoBehaviour<UIShopManager>.Instance.popupType = UIShopManager.PopupType.Error;

        switch (_errorType)
        {
            case ErrorType.Success:
                message = string.Format(Locale.Locale.Localize("UI.Hall.CharacterCreate.ErroType.Success"), selectedCharacterName);
                isCheckedDuplication = true;
                break;
            case ErrorType.OutOfForm:
                message = Locale.Locale.Localize("UI.Hall.CharacterCreate.ErroType.OutOfForm");
                break;
            case ErrorType.Preexist:
                message = string.Format(Locale.Locale.Localize("UI.Hall.CharacterCreate.ErroType.Preexist"), selectedCharacterName);
                break;
            case ErrorType.EmptyName:
                message = "UI.Hall.CharacterCreate.ErroType.EmptyName";
                break;
            case ErrorType.IsNotCheckedName:
                message = "UI.Hall.CharacterCreate.ErroType.IsNotCheckedName";
                break;
            // Hands the low-cash case to UIShopManager and returns without opening this method's
            // own popup.
            case ErrorType.InsufficientCash:
                message = "UI.Shop.NotEnoughCash";
                
                SingletonMonoBehaviour<UIShopManager>.Instance.UI_ResultBuyItem(UIShopManager.ErrorType.NotEnoughCash, null);
                return;
        }

        Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, message, 20);
    }

    public void Init(Product _info)
    {            
        info = _info;

        // The price key is built from the payment type: "Cash" gives "UI.Shop.CashValue".
        StringBuilder builder = new StringBuilder();
        builder.Append("UI.Shop.");
        builder.Append(_info.PaymentType);
        builder.Append("Value");

        string price = "[990a0a]" + string.Format(Locale.Locale.Localize(builder.ToString()), _info.Price.ToString());
        string salePrice = "[990a0a]" + string.Format(Locale.Locale.Localize(builder.ToString()), _info.SalePrice.ToString());

        builder.Length = 0;
        builder.Append("[200606][ ");
        builder.Append(_info.Name);
        builder.Append(" ][-]\n");

        // The sale price is shown unless it is -1 or equal to the normal price.
        builder.Append(_info.SalePrice == -1 || _info.SalePrice == _info.Price ? 
                                price : salePrice);

        labelItem.text = builder.ToString();

        if (labelRequest != null)
        {
            strBuilder.Length = 0;
            strBuilder.Append("[200606]");
            strBuilder.Append(Locale.Locale.Localize("UI.Shop.RequestBuying"));
            strBuilder.Append("[-]");

            labelRequest.text = strBuilder.ToString();
        }
        
        // A new product always needs a new duplicate check before buying.
        isCheckedDuplication = false;
    }
}
