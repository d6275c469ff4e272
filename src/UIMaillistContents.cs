/*
 * Shows one mail's details: the sender, the time left before the mail expires, a message built
 * from a '#'-separated text, up to two reward slots, and the Ok, Delete and Send buttons.
 * OnSetData fills all of these, starting with SetButtonStates, which resets the reward slots and
 * check marks and picks Ok for unread mail or Delete for read mail. The buttons forward to the
 * character's mail container or to the lobby manager. When the read result arrives, OnRead(List)
 * reports the gained items and calls OnRead(), which marks the mail read and runs OnSetData again
 * so the check marks and Delete appear.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using KritikaMobile.Network.Model;
using Locale;
using Lobby;
using StaticData;

using Lobby.Inventory;

public class UIMaillistContents : MonoBehaviour
{
    public new GameObject selected;

    public GameObject okButton;
    public GameObject deleteButton;
    public GameObject sendButton;

    public GameObject rewardItem1;
    public GameObject rewardItem2;
    /// <summary>
    /// These are the check marks inside the reward slots. GetSprite finds each one once and it is
    /// cached, but it stays null if a slot has no sprite named "common_check".
    /// </summary>
    UISprite checkIcon_item1 = null;
    UISprite checkIcon_item2 = null;

    public UILabel labelSender;
    public UILabel labelDate;
    public UILabel labelMessage;

    /// <summary>
    /// Kept together with mailItemList so OnRead can redraw the same mail after it is marked read.
    /// </summary>
    public Mail mailData = new Mail();

    List<SlotData> mailItemList = new List<SlotData>();

    public string mailId;

    /// <summary>
    /// The expiry time is three days after the send time and is exposed through Date.
    /// </summary>
    DateTime date;

    /// <summary>
    /// Shared buffer; every use clears it with Length = 0 first.
    /// </summary>
    StringBuilder builder = new StringBuilder();

    public DateTime Date
    {
        get { return date; }
    }

    /// <summary>
    /// Returns the first child sprite named "common_check", or null when there is none.
    /// </summary>
    UISprite GetSprite(GameObject obj)
    {
        UISprite[] sprites = obj.GetComponentsInChildren<UISprite>();
        foreach (var sprite in sprites)
        {
            if (sprite.spriteName == "common_check")
            {
                return sprite;
            }
        }
        return null;
    }

    /// <summary>
    /// 메일 내용 로드 후 출력부분
    /// </summary>
    public void OnSetData(Mail _mail, List<SlotData> _mailItemList)
    {
        // SetButtonStates runs first so that reward slots and check marks left from the previous
        // mail are hidden before this one is drawn.
        SetButtonStates(_mail);
        mailId = _mail.mailId;
        mailData = _mail;
        mailItemList = _mailItemList;

        labelSender.text = Locale.Locale.Localize(_mail.fromCharacterName);

        // The days and hours shown are components of expiry minus now. For example, mail sent one
        // day and five hours ago shows 1 day 19 hours, and after expiry both values are negative.
        var now = TimeUtil.NowUtc();  
        date = TimeUtil.GetDateTime(_mail.sendTime, true).AddDays(3);
        var difference = date.Subtract(now);

        builder.Length = 0;
        builder.Append(difference.Days);
        builder.Append(Locale.Locale.Localize("UI.Common.Day"));
        var daysText = builder.ToString();
        // Remaining time is written for every expiry a mail can have; only an expiry in the last
        // year DateTime holds leaves the label blank.
        if (date.Year < DateTime.MaxValue.Year)
        {
            builder.Length = 0;
            builder.Append(Locale.Locale.Localize("UI.MailContents.limitTime"));
            builder.Append(daysText);
            builder.Append(" ");
            builder.Append(difference.Hours);
            builder.Append(Locale.Locale.Localize("UI.Common.Hour"));
            labelDate.text = builder.ToString();
        }
        else
        {
            labelDate.text = string.Empty;
        }

        string messeageString = string.Empty;

        // A message containing '#' is a locale key followed by its arguments; without '#', the
        // whole message is the key.
        string[] str = _mail.message.ToString().Split('#');
        if (str.Length > 1)
        {
            // Daily package rewards add a counter. For example,
            // "UI.Mail.Message.Package7Daily.Reward#3" gives the localized text followed by "
            // (3/7)", while the two 30-day keys end in "/15)".
            if (str[0] == "UI.Mail.Message.Package30Daily.Reward" || 
               str[0] == "UI.Mail.Message.Package7Daily.Reward" ||
               str[0] == "UI.Mail.Message.PremiumPackage30Daily.Reward")
            {
                builder.Length = 0;
                builder.Append(Locale.Locale.Localize(str[0]));
                builder.Append(" (");
                builder.Append(str[1]);
                if (str[0] == "UI.Mail.Message.Package30Daily.Reward" || 
                    str[0] == "UI.Mail.Message.PremiumPackage30Daily.Reward")
                    builder.Append("/15)");
                else
                    builder.Append("/7)");
                messeageString = builder.ToString();    
            }
            else if(str[0].StartsWith("UI.Mail.Message.GuildTower."))
            {
                // Guild tower keys get the tower name from guildTowerData, looked up by the second
                // part. They also get a floor number when the third part parses as an integer.
                int floor = -1;
                if (str.Length >= 3 && int.TryParse(str[2], out floor))
                {
                    messeageString = string.Format(Locale.Locale.Localize(str[0]), Locale.Locale.Localize(SingletonMonoBehaviour<StaticDataManager>.Instance.guildTowerData[str[1]].Name), floor);
                }
                else
                {
                    messeageString = string.Format(Locale.Locale.Localize(str[0]), Locale.Locale.Localize(SingletonMonoBehaviour<StaticDataManager>.Instance.guildTowerData[str[1]].Name));
                }
            }
            else if (str[0].StartsWith("UI.Mail.Message.Guild.Attendance"))
            {
                messeageString = string.Format(Locale.Locale.Localize(str[0]), str[1]);
            }
            else if (str[0].StartsWith("UI.Mail.WorldRaid.Message.Rank"))
            {
                // This branch and the rank and season branches below need at least three parts and
                // pass the second and third parts as format arguments. A key that matches no
                // branch leaves the message empty.
                messeageString = string.Format(Locale.Locale.Localize(str[0]), str[1], str[2]);
            }
            else if (str[0].StartsWith("UI.Mail.WorldRaid.Message.RankLeague"))
            {
                messeageString = string.Format(Locale.Locale.Localize(str[0]), str[1], str[2]);
            }
            else if (str[0].StartsWith("UI.Mail.TeamArena.Message.Rank"))
            {
                messeageString = string.Format(Locale.Locale.Localize(str[0]), str[1], str[2]);
            }
            else if (str[0].StartsWith("UI.Mail.Arena.Message.Rank"))
            {
                messeageString = string.Format(Locale.Locale.Localize(str[0]), str[1], str[2]);
            }
            else if (str[0].StartsWith("UI.Mail.Arena.Message.Rank.League"))
            {
                messeageString = string.Format(Locale.Locale.Localize(str[0]), str[1], str[2]);
            }
            else if (str[0].StartsWith("UI.Mail.GuildWar.Message.Season"))
            {
                messeageString = string.Format(Locale.Locale.Localize(str[0]), str[1], str[2]);
            }
        }
        else
        {
            // If the localized text contains both {0} and {1}, they are filled with the first
            // reward item's localized name and stack count, so such mail needs at least one item.
            var tmpLocalMessage = SingletonMonoBehaviour<LocaleManager>.Instance.Get(_mail.message);
            if (tmpLocalMessage.Contains("{0}") && tmpLocalMessage.Contains("{1}"))
            {
                messeageString = string.Format(Locale.Locale.Localize(str[0]), Locale.Locale.Localize(mailItemList[0].itemData.Name), mailItemList[0].StackCount);
            }
            else
            {
                messeageString = Locale.Locale.Localize(_mail.message);
            }
        }
        labelMessage.text = messeageString;
        OnSetRewardItem();
    }

    //메일 내용에 따라서 메일 버튼 표시
    public void SetButtonStates(Mail mailData)
    {
        // Hides the reward slots, their check marks and the Send button. A null mail hides Ok and
        // Delete as well; otherwise exactly one of them shows, Ok while the mail is unread and
        // Delete once it is read.
        if (checkIcon_item1 == null)
        {
            checkIcon_item1 = GetSprite(rewardItem1);
        }
        if (checkIcon_item2 == null)
        {
            checkIcon_item2 = GetSprite(rewardItem2);
        }
        rewardItem1.SetActive(false);
        rewardItem2.SetActive(false);
        sendButton.SetActive(false);

        if (checkIcon_item1 != null)
        {
            checkIcon_item1.gameObject.SetActive(false);
        }
        if (checkIcon_item2 != null)
        {
            checkIcon_item2.gameObject.SetActive(false);
        }

        if (mailData == null)
        {
            okButton.SetActive(false);
            deleteButton.SetActive(false);

            return;
        }

        okButton.SetActive(!mailData.read);
        deleteButton.SetActive(mailData.read);
    }

    /// <summary>
    /// 삭제 버튼
    /// </summary>
    public void OnPressButtonDelete()
    {
        // Plays the click sound, adding a sound component if there is none, then asks the mail
        // container to delete this mail by id and type.
        if (!gameObject.GetComponent<UISoundController>())
        {
            gameObject.AddComponent<UISoundController>();
        }

        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().Play();

        PlayerManager.Instance.currentCharacterInfo.mailContainer.Delete(mailId, mailData.mailType);
    }

    /// <summary>
    /// Read 버튼
    /// </summary>
    public void OnPressButtonOk()
    {
        // Mail that carries guild shop points is read only when the character is an accepted guild
        // member; otherwise a system message is shown and the method stops. Reading also requires
        // OnCheckOverflowItem to return true.
        foreach (var item in mailItemList)
        {
            if (item.itemData.Id == Constants.ITEM_GUILD_SHOP_POINT)
            {
                if (PlayerManager.Instance.currentCharacterInfo.guildController == null ||
                    PlayerManager.Instance.currentCharacterInfo.guildController.myGuildMember == null ||
                    PlayerManager.Instance.currentCharacterInfo.guildController.myGuildMember.status != GuildMember.StatusType.ACCEPT)
                {
                    UISystemMessage.UI_OnSetMessage("Root Panel", Locale.Locale.Localize("UI.Mail.Message.Guild.NoGuild"));
                    return;
                }
                    
            }
        }

        if (UIMailListController.OnCheckOverflowItem(mailData, mailItemList))
            PlayerManager.Instance.currentCharacterInfo.mailContainer.Read(mailData.mailId, mailData.mailType);
    }

    /// <summary>
    /// Send 버튼
    /// </summary>
    public void OnPressButtonSend()
    {
        // Plays the click sound, then sends stamina to the mail's sender through the lobby
        // manager.
        if (!gameObject.GetComponent<UISoundController>())
        {
            gameObject.AddComponent<UISoundController>();
        }

        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().Play();

        UILobbyManager.Instance.MailStaminaSend(mailData.fromCharacterId);
    }

    /// <summary>
    /// 메일 읽고나서 실행됨
    /// </summary>
    public void OnRead( List<InventoryModel> gainItemList )
    {
        // Queues a system message for each gained item, then starts showing them. Items whose data
        // has Empty grade are reported only for the three ticket constants checked below.
        if ( !gainItemList.IsNullOrEmpty() )
        {
            foreach ( var gainItem in gainItemList )
            {
                SlotData slotData = new SlotData(gainItem.itemId);
                slotData.StackCount = gainItem.count;

                if (slotData.itemData.Grade == ItemData.ItemGrade.Empty)
                {
                    if (gainItem.itemId == Constants.ITEM_ARENA_TICKET_STRING
                        || gainItem.itemId == Constants.ITEM_MONSTERWAVE_SWEEP_TICKET
                        || gainItem.itemId == Constants.ITEM_MAO_SUPPORT_TICKET)
                        SystemManager.Instance.AddSystemMessage(slotData);
                }
                else
                    SystemManager.Instance.AddSystemMessage(slotData);
            }
            StartCoroutine(SystemManager.Instance.ShowSystemMessage());
        }

        // In the lobby's stage view, the screen returns to the world map after one second.
        if (UILobbyManager.IsInit && UILobbyManager.Instance.currentViewMode == UILobbyManager.ViewMode.STAGE)
            StartCoroutine(UILobbyManager.Instance.GotoWorldMapScence(1.0f));

        OnRead();
    }

    /// <summary>
    /// Marks the mail read and redraws it, which swaps Ok for Delete and shows the reward check
    /// marks.
    /// </summary>
    public void OnRead()
    {
        this.mailData.read = true;
        OnSetData(this.mailData, this.mailItemList);
    }

    public void OnSend()
    {
        sendButton.SetActive(false);
    }

    public void OnSetRewardItem()
    {
        // Meteor special rewards get MeteorSlot set to 0 before display, and this changes the
        // entries in mailItemList itself.
        foreach ( var item in mailItemList )
        {
            if ( item.itemData.EquipInfo.Category == ItemData.Equip.CategoryType.METEOR_SPECIAL )
                item.MeteorSlot = 0;
        }


        // Only the first two items get slots, so any further items are not shown.
        rewardItem1.gameObject.SetActive(mailItemList.Count >= 1);
        rewardItem2.gameObject.SetActive(mailItemList.Count >= 2);

        if (rewardItem1.gameObject.activeSelf)
        {
            if (rewardItem1.GetComponentInChildren<ItemSlot>() != null)
            {
                rewardItem1.GetComponentInChildren<ItemSlot>().SetItemSlotInfo(mailItemList[0]);
                rewardItem1.GetComponentInChildren<ItemSlot>().SetCount((int)mailItemList[0].StackCount);
            }
            // The cached check mark must exist here; SetButtonStates, which OnSetData runs first,
            // looks it up.
            checkIcon_item1.gameObject.SetActive(mailData.read);
        }

        if (rewardItem2.gameObject.activeSelf)
        {
            if (rewardItem2.GetComponentInChildren<ItemSlot>() != null)
            {
                rewardItem2.GetComponentInChildren<ItemSlot>().SetItemSlotInfo(mailItemList[1]);
                rewardItem2.GetComponentInChildren<ItemSlot>().SetCount((int)mailItemList[1].StackCount);
            }
            checkIcon_item2.gameObject.SetActive(mailData.read);
        }
    }
}
