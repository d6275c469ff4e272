/*
 * Fills the summary shown after combining all pets of one grade: a title with the grade and count,
 * the eggs of the next grade obtained, any gold or ticket received, and the gold spent. It then
 * chooses which of the two result panes to show and where to place them. Init does all of this in
 * one pass, reusing the shared UIStringBuilder buffer for every text.
 */
using System.Linq;
using StaticData;
using Lobby.Inventory;
using UnityEngine;

using Locale;
using Lobby;

public class PopupPetCombineAllResult : MonoBehaviour
{
    public UILabel labelResultTitle;
    public UILabel labelSpentGold;
    public UILabel labelAcquiredPet;
    public UILabel labelFailItem;
    public ItemSlot acquiredItemSlot;

    public UISprite iconAcquiredPet;
    public UISprite iconAcquiredPetGrade;
    public UISprite iconAcquiredPetGradeBG;
    public UILabel labelAcquiredPetCount;

    public UISprite iconMainAcquiredPet;
    public UISprite iconMainAcquiredPetGrade;
    public UISprite iconMainAcquiredPetGradeBG;
    public UILabel labelMainAcquiredPetCount;

    public GameObject gameObjCenterLine;
    public GameObject gameObjLeftPane;
    public GameObject gameObjRightPane;

    public void Init(int totalCount, ItemData.ItemGrade targetGrade, int acquiredPet, int spentGold, int acquiredGold, string ticketId, int acquiredTicketCount)
    {
        // Shared singleton buffer: every text below resets Length to 0 before building, or it
        // would carry over the previous text.
        var builder = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
        
        builder.Length = 0;
        builder.Append("UI.Pet.");
        builder.Append( targetGrade.ToString() );
        var gradeName = Locale.Locale.Localize( builder.ToString() );
        builder.Length = 0;
        // The text is wrapped in the grade's color code and closed with [-], the NGUI tag that
        // ends a color.
        builder.Append(StaticFunctions.GetColorItemGrade(targetGrade));
        builder.Append(string.Format(Locale.Locale.Localize("UI.Pet.CombineAll.Result"), gradeName.ToString(), totalCount));
        builder.Append("[-]");

        labelResultTitle.text = builder.ToString();
        
        // The next grade is the enum value one above targetGrade; example: Middle gives High,
        // whose egg sprite is icon_egg_s02 and whose grade sprites are itemgrade_High and
        // itembg_High.
        var nextGrade = (ItemData.ItemGrade)((int)targetGrade + 1);
        
        builder.Length = 0;
        builder.Append("UI.Pet.");
        builder.Append( nextGrade.ToString() );
        var nextGradeName = Locale.Locale.Localize( builder.ToString() );
        builder.Length = 0;
        builder.Append(StaticFunctions.GetColorItemGrade(nextGrade));
        builder.Append(string.Format(Locale.Locale.Localize("UI.Pet.CombineAll.Result.AcquiredPet"), nextGradeName.ToString(), acquiredPet));
        builder.Append("[-]");
        labelAcquiredPet.text = builder.ToString();

        // Only Middle through Legendary set an egg sprite; any other next grade leaves both egg
        // sprites as they were.
        switch (nextGrade)
        {
            case ItemData.ItemGrade.Middle:
                iconAcquiredPet.spriteName = "icon_egg_s01";
                iconMainAcquiredPet.spriteName = "icon_egg_s01";
                break;
            case ItemData.ItemGrade.High:
                iconAcquiredPet.spriteName = "icon_egg_s02";
                iconMainAcquiredPet.spriteName = "icon_egg_s02";
                break;
            case ItemData.ItemGrade.Rare:
                iconAcquiredPet.spriteName = "icon_egg_s03";
                iconMainAcquiredPet.spriteName = "icon_egg_s03";
                break;
            case ItemData.ItemGrade.Legendary:
                iconAcquiredPet.spriteName = "icon_egg_s04";
                iconMainAcquiredPet.spriteName = "icon_egg_s04";
                break;
        }
        iconAcquiredPet.MakePixelPerfect();
        iconMainAcquiredPet.MakePixelPerfect();
        iconMainAcquiredPet.gameObject.SetActive(true);

        iconAcquiredPetGrade.spriteName = "itemgrade_" + nextGrade.ToString();
        iconAcquiredPetGrade.MakePixelPerfect();
        iconMainAcquiredPetGrade.spriteName = "itemgrade_" + nextGrade.ToString();
        iconMainAcquiredPetGrade.MakePixelPerfect();
        iconMainAcquiredPetGrade.gameObject.SetActive(true);

        iconAcquiredPetGradeBG.spriteName = "itembg_" + nextGrade.ToString();
        iconAcquiredPetGradeBG.MakePixelPerfect();
        iconMainAcquiredPetGradeBG.spriteName = "itembg_" + nextGrade.ToString();
        iconMainAcquiredPetGradeBG.MakePixelPerfect();
        iconMainAcquiredPetGradeBG.gameObject.SetActive(true);

        labelAcquiredPetCount.text = acquiredPet.ToString();
        labelMainAcquiredPetCount.text = acquiredPet.ToString();
        labelMainAcquiredPetCount.gameObject.SetActive(true);

        // Gold takes precedence over a ticket: the ticket is shown only when acquiredGold is zero
        // or less and ticketId is non-empty, and with neither the slot and label are cleared.
        if (acquiredGold > 0)
        {
            SlotData data = new SlotData(StaticdataConstants.GOLD);
            // The slot shows a single gold icon while the label carries the formatted amount.
            data.StackCount = 1;
            acquiredItemSlot.SetItemSlotInfo(data);

            builder.Length = 0;
            builder.Append("[");
            builder.Append(data.itemData.Name.Localize());
            builder.Append("] ");
            builder.Append(Locale.Locale.GetFormattedNumber(acquiredGold));
            labelFailItem.text = builder.ToString();
        }
        else if (!string.IsNullOrEmpty(ticketId))
        {
            SlotData data = new SlotData(ticketId);
            data.StackCount = acquiredTicketCount;
            acquiredItemSlot.SetItemSlotInfo(data);
            builder.Length = 0;
            builder.Append(StaticFunctions.GetColorItemGrade(data.itemData.Grade));
            builder.Append(string.Format(Locale.Locale.Localize("UI.Pet.CombineAll.Result.AcquiredPet"), data.itemData.Name.Localize(), acquiredTicketCount));
            builder.Append("[-]");
            labelFailItem.text = builder.ToString();
        }
        else
        {
            acquiredItemSlot.SetItemSlotInfo(null);
            labelFailItem.text = string.Empty;
        }

        labelSpentGold.text = Locale.Locale.GetFormattedNumber(spentGold);

        // With no pets gained only the right pane shows, moved to x -124; with pets but no gold or
        // ticket only the left pane shows, at x 122; otherwise both panes show at the origin with
        // the dividing line.
        if(acquiredPet == 0)
        {
            gameObjLeftPane.SetActive(false);
            gameObjRightPane.SetActive(true);
            gameObjCenterLine.SetActive(false);
            gameObjRightPane.transform.localPosition = new UnityEngine.Vector3(-124f, 0f, 0f);
        }
        else if (acquiredGold <= 0 && string.IsNullOrEmpty(ticketId))
        {
            gameObjLeftPane.SetActive(true);
            gameObjRightPane.SetActive(false);
            gameObjCenterLine.SetActive(false);
            gameObjLeftPane.transform.localPosition = new UnityEngine.Vector3(122f, 0f, 0f);
        }
        else
        {
            gameObjLeftPane.SetActive(true);
            gameObjRightPane.SetActive(true);
            gameObjCenterLine.SetActive(true);
            gameObjLeftPane.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);
            gameObjRightPane.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);
        }
    }
}
