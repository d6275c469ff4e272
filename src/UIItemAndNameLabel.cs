/*
 * Fills an item icon slot and a name label, either from an inventory slot or from a ranking
 * reward. For cash, gold, guild shop point and lapis rewards, it builds a slot for that item id
 * with a stack count of 1. It then writes a localized description from the item's name and the
 * reward count. Drop-rule rewards get a fixed sprite and that drop rule's item description
 * instead.
 */
using SecureTypeForUnity;
public class UIItemAndNameLabel : UnityEngine.MonoBehaviour {
    public ItemSlot itemSlot;
    public UILabel labelName;
    public UIItemAndNameLabel() {
    }
    public void Set(Lobby.Inventory.SlotData slotData) {
        itemSlot.SetItemSlotInfo(slotData);
        // slotData and its itemData must be non-null.
        labelName.text = (string)slotData.itemData.Name;
    }
    public void SetRankRewardItem(StaticData.RankingReward reward) {
        // Reward types without a case leave both the icon and the label unchanged.
        switch (reward.Type) {
        case StaticData.RankingReward.RewardType.CASH:
            Lobby.Inventory.SlotData rewardSlot = new Lobby.Inventory.SlotData(StaticData.StaticdataConstants.CASH);
            // The icon always shows a stack of 1; the reward amount appears only in the label
            // text.
            rewardSlot.StackCount = (SecureInt)1;
            itemSlot.SetItemSlotInfo(rewardSlot);
            // The localized item name and reward.Count are passed as the first and second format
            // arguments.
            labelName.text = string.Format(Locale.Locale.Localize("UI.Rank.RewardItem.Desc"), Locale.Locale.Localize((string)rewardSlot.itemData.Name), reward.Count);
            break;
        case StaticData.RankingReward.RewardType.GOLD:
            rewardSlot = new Lobby.Inventory.SlotData(StaticData.StaticdataConstants.GOLD);
            rewardSlot.StackCount = (SecureInt)1;
            itemSlot.SetItemSlotInfo(rewardSlot);
            labelName.text = string.Format(Locale.Locale.Localize("UI.Rank.RewardItem.Desc"), Locale.Locale.Localize((string)rewardSlot.itemData.Name), reward.Count);
            break;
        case StaticData.RankingReward.RewardType.GSP:
            rewardSlot = new Lobby.Inventory.SlotData(StaticData.Constants.ITEM_GUILD_SHOP_POINT);
            rewardSlot.StackCount = (SecureInt)1;
            itemSlot.SetItemSlotInfo(rewardSlot);
            labelName.text = string.Format(Locale.Locale.Localize("UI.Rank.RewardItem.Desc"), Locale.Locale.Localize((string)rewardSlot.itemData.Name), reward.Count);
            break;
        case StaticData.RankingReward.RewardType.LAPIS:
            rewardSlot = new Lobby.Inventory.SlotData("LAPIS");
            rewardSlot.StackCount = (SecureInt)1;
            itemSlot.SetItemSlotInfo(rewardSlot);
            labelName.text = string.Format(Locale.Locale.Localize("UI.Rank.RewardItem.Desc"), Locale.Locale.Localize((string)rewardSlot.itemData.Name), reward.Count);
            break;
        case StaticData.RankingReward.RewardType.DROP_RULE:
            // The sprite depends only on whether the UIGuildWarManager singleton is initialized.
            if (SingletonMonoBehaviour<UIGuildWarManager>.IsInit) {
                itemSlot.SetSlotSprite("icon_lapis", null);
            } else {
                itemSlot.SetSlotSprite("EventBox_CommonBox", null);
            }
            labelName.text = (string)SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemDropRuleInfo[reward.DropRuleId].ItemDescription;
            break;
        }
    }
}
