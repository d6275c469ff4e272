/*
 * Confirmation popup for paying gold for an enhance, reidentify or revaluation. Setting
 * SelectedMaterialmData shows the item, picks the gold cost for the current tab and shows the
 * success chance, while Init sets the button text. A click on the gold button plays a sound and
 * checks the player's gold. It then either asks UIEnhanceManager to run the request or shows a
 * not-enough-gold popup, and closes in both cases.
 */
using System.Text;
using UnityEngine;
using Lobby.Inventory;
using Locale;

public class PopupEnhanceConfirmGold : PopupWindow
{
    //--------------------------------------------------
    // 강화 확인창 버튼 타입
    //--------------------------------------------------
    public enum ButtonType
    {
        /// <summary>
        /// Member names must match the button GameObject names, since OnClickEvent parses the
        /// clicked object's name.
        /// </summary>
        Button_Gold,
    };

    public ItemSlot itemSlot;
    public UILabel labelGold;
    public UILabel labelProbability;
    public UILabel labelButton;

    private int goldValue;

    private Lobby.Inventory.SlotData selectedMaterialData;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public SlotData SelectedMaterialmData {
        get {
            return selectedMaterialData;
        }
        set {
            selectedMaterialData = value;
            itemSlot.SetItemSlotInfo(value);
            // Reidentify and Revaluation share the ReidentifyCostData gold, and any other tab
            // keeps the previous goldValue.
            switch (SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType)
            {
            case UIEnhanceManager.TabMenuType.Enhance:
                goldValue = value.EnhanceTargetItemData.EnhanceGold;
                break;
            case UIEnhanceManager.TabMenuType.Reidentify:
                goldValue = value.ReidentifyCostData.Gold;
                break;
            case UIEnhanceManager.TabMenuType.Revaluation:
                goldValue = value.ReidentifyCostData.Gold;
                break;
            }
            // The chance always comes from EnhanceTargetItemData, floored to a whole percent:
            // 0.755 gives "75%".
            labelProbability.text = Mathf.FloorToInt(value.EnhanceTargetItemData.Probability * 100).ToString() + "%";
            labelGold.text = goldValue.ToString();
        }
    }
    public void Init()
    {
        StringBuilder buffer = new StringBuilder();
        buffer.Append("UI.Enhance.");
        // Appends the tab enum's name, so the Enhance tab gives the key
        // "UI.Enhance.EnhanceButton".
        buffer.Append(SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType);
        buffer.Append("Button");
        labelButton.text = Locale.Locale.Localize(buffer.ToString());
    }

    private void OnClickEvent(GameObject _go)
    {
        // Adds the sound component on the first click and reuses it afterwards.
        if (!this.gameObject.GetComponent<UISoundController>())
        {
            this.gameObject.AddComponent<UISoundController>();
        }
        this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        this.gameObject.GetComponent<UISoundController>().Play();

        ButtonType currentButton = (ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name);

        switch (currentButton)
        {
            case ButtonType.Button_Gold:
                // Gold equal to the cost is enough. The popup hides after either outcome.
                if (goldValue > SingletonMonoBehaviour<PlayerManager>.Instance.gold)
                {
                    SingletonMonoBehaviour<UIEnhanceManager>.Instance.popupType = UIEnhanceManager.PopupType.NotEnoughRequestGold;
                    SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.TwoButton, "UI.SelectStage.NotEnoughRequestGold");
                }
                else
                {
                    SingletonMonoBehaviour<UIEnhanceManager>.Instance.OnRequestEnhanceGold();
                }
                Hide();
                break;
        }
    }

    private void OnPressedButtonClosed()
    {
        Hide();
    }
}
