/*
 * A chat popup with three tabs: All, Whisper and Guild. OnMessage only raises a flag, and Update
 * then rebuilds the message field from the MatriXClient queue of the selected tab, at most once
 * per frame. Start hooks every tab toggle and calls OnSetTab to set titles and the starting tab. A
 * toggle change then runs OnSelectTab, OnSetPage, FillMessageField and channel.SetPage in that
 * order. OnSubmit sends the input to the room, the guild or a whisper target, chosen by the tab.
 * strWhisperTarget keeps the whisper target while other tabs clear the target input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Locale;
using UnityEngine;

public class PopupChattingWindow : PopupWindow
{
    /// <summary>
    /// The callback is static, so it is shared by all windows and raised from each window's Awake.
    /// </summary>
    [SerializeField]
    public static Action OnChatWinInit;

    public UILabel messageField;

    public UIScrollView messageFieldPanel;

    public UIInput inputControl;
    public UILabel inputLabel;

    public UIInput messageTarget;

    public UILabel messageTargetField;

    public TabMenuType selectedType = TabMenuType.All;

    public ChattingComponent chattingComponent;

    public ChattingChannelController channel;

    public List<UIToggle> tabs = new List<UIToggle>();

    /// <summary>
    /// Set by OnMessage and cleared by Update, so any number of messages in one frame cause a
    /// single redraw.
    /// </summary>
    private bool updateMessageField;

    /// <summary>
    /// Holds the whisper target typed or used last; FillMessageField puts it back when the Whisper
    /// tab is filled.
    /// </summary>
    private string strWhisperTarget;

    public enum ButtonType
    {
        Button_Send_Temp = 0
    }

    /// <summary>
    /// OnSetPage parses these names from TabButtonController.Type strings, so the names must match
    /// exactly.
    /// </summary>
    public enum TabMenuType
    {
        All = 0,
        Whisper = 1,
        Guild = 2
    }

    private void Awake()
    {
        OnChatWinInit?.Invoke();
    }

    public void OnSubmit()
    {
        // blank message을 전송하지 않도록 한다.
        var currentMessage = NGUIText.StripSymbols(inputControl.value);
        var targetMessage = NGUIText.StripSymbols(messageTarget.value);
        // Input is dropped when it is empty after NGUI symbols are stripped, reads as a system
        // message, or targets the player's own character name. The input is cleared in each of
        // these cases.
        if (string.IsNullOrEmpty(currentMessage)
            || Chatting.IsSystemMessage(currentMessage)
            || targetMessage == SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name)
        {
            inputLabel.text = string.Empty;
            inputControl.value = string.Empty;
            return;
        }

        // Update: 2016.11.03 guild page 추가
        if (selectedType == TabMenuType.All)
        {
            SingletonMonoBehaviour<MatriXClient>.Instance.SendRoomMessage(currentMessage);
        }
        else if (selectedType == TabMenuType.Guild)
        {
            SingletonMonoBehaviour<MatriXClient>.Instance.SendGuildMessage(currentMessage);
        }
        else
        {
            // A whisper needs a non-empty target; without one nothing is sent, but the input is
            // still cleared below. The sent text is also passed to chattingComponent as the
            // player's own whisper.
            if (!string.IsNullOrEmpty(targetMessage))
            {
                strWhisperTarget = targetMessage;
                SingletonMonoBehaviour<MatriXClient>.Instance.SendMessage(targetMessage, currentMessage);
                chattingComponent.OnMessage(MatriXClient.KM_MessageType.WhisperMyMessage, null, targetMessage,
                    currentMessage);
            }
        }

        // 입력창을 비워준다.
        inputLabel.text = string.Empty;
        inputControl.value = string.Empty;
    }

    protected override void OnClickButtonEvent(GameObject _go)
    {
        // Only buttons whose GameObject name is a ButtonType name are handled here; any other name
        // goes to the base PopupWindow handler.
        if (Enum.IsDefined(typeof(ButtonType), _go.name) == true)
        {
            var buttonType = (ButtonType)Enum.Parse(typeof(ButtonType), _go.name);
            switch (buttonType)
            {
                case ButtonType.Button_Send_Temp:
                {
                    // This path sends the raw label text to the room, without the stripping and
                    // checks that OnSubmit applies.
                    if (string.IsNullOrEmpty(inputLabel.text) == false)
                    {
                        SingletonMonoBehaviour<MatriXClient>.Instance.SendRoomMessage(inputLabel.text);
                        // Prevent Duplicated
                        inputLabel.text = string.Empty;
                        inputControl.value = string.Empty;
                    }
                }
                    break;
            }
        }
        else
        {
            base.OnClickButtonEvent(_go);
        }
    }

    public void OnMessage()
    {
        updateMessageField = true;
    }

    public void OnPressedButtonClosed()
    {
        Hide();
    }

    public void FillMessageField()
    {
        // The buffer belongs to the shared UIStringBuilder singleton, and its contents are
        // overwritten on each call.
        var sb = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
        sb.Length = 0;

        switch (selectedType)
        {
            case TabMenuType.All:
            {
                foreach (var message in SingletonMonoBehaviour<MatriXClient>.Instance.messageQueue)
                    sb.Append(message);

                // The label check spots the first fill after entering this tab. If the target
                // input was editable, as it is on the Whisper tab, its value is saved before
                // clearing.
                if (messageTargetField.text != Locale.Locale.Localize("UI.Chatting.All"))
                {
                    if (messageTarget.enabled)
                        strWhisperTarget = messageTarget.value;
                    messageTarget.value = string.Empty;
                    messageTargetField.text = Locale.Locale.Localize("UI.Chatting.All");
                }

                messageTarget.enabled = false;
                messageTarget.GetComponent<BoxCollider>().enabled = false;

                messageField.text = sb.ToString();
            }
                break;
            case TabMenuType.Whisper:
            {
                foreach (var message in SingletonMonoBehaviour<MatriXClient>.Instance.whisperMessageQueue)
                    sb.Append(message);

                // Restores the saved target; the label shows the target or a placeholder when none
                // is set.
                if (strWhisperTarget != null)
                    messageTarget.value = strWhisperTarget;
                messageTargetField.text = !string.IsNullOrEmpty(messageTarget.value)
                    ? messageTarget.value
                    : Locale.Locale.Localize("UI.Chatting.Target");
                messageTarget.enabled = true;
                messageTarget.GetComponent<BoxCollider>().enabled = true;

                messageField.text = sb.ToString();
            }
                break;
            case TabMenuType.Guild:
            {
                foreach (var message in SingletonMonoBehaviour<MatriXClient>.Instance.guildMessageQueue)
                    sb.Append(message);

                if (messageTargetField.text != Locale.Locale.Localize("UI.Chatting.Guild"))
                {
                    if (messageTarget.enabled)
                        strWhisperTarget = messageTarget.value;
                    messageTarget.value = string.Empty;
                    messageTargetField.text = Locale.Locale.Localize("UI.Chatting.Guild");
                }

                messageTarget.enabled = false;
                messageTarget.GetComponent<BoxCollider>().enabled = false;

                messageField.text = sb.ToString();
            }
                break;
        }

        // The input's placeholder mirrors the label, showing the tab name or whisper target.
        messageTarget.defaultText = messageTargetField.text;
    }

    private void OnSetPage(string _selectedTabType)
    {
        // Enum.Parse throws when the string is not a TabMenuType name.
        selectedType = (TabMenuType)Enum.Parse(typeof(TabMenuType), _selectedTabType);
        FillMessageField();

        channel.SetPage(selectedType);
    }

    private void OnSelectTab()
    {
        // onChange fires for toggles turning off as well as on; only the toggle that became active
        // changes the page.
        if (UIToggle.current.value)
        {
            var selectedTabType = UIToggle.current.GetComponent<TabButtonController>().Type;
            OnSetPage(selectedTabType);
        }
    }

    public void OnSetTab()
    {
        messageTarget.enabled = false;
        // The tabs list must hold at least three entries, in the order All, Whisper, Guild.
        tabs[0].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.All.ToString();
        tabs[0].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize("UI.Chatting.All");
        tabs[1].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.Whisper.ToString();
        tabs[1].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize("UI.Chatting.Whisper");
        tabs[2].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.Guild.ToString();
        tabs[2].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize("UI.Chatting.Guild");


        // The guild status is requested before myGuildMember is read. The guild tab is enabled
        // only for an ACCEPT member.
        SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.GetMyGuildStatus();
        var member = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember;
        tabs[2].gameObject.GetComponent<UIButton>().isEnabled = member != null &&
                                                                member.status == GuildMember.StatusType.ACCEPT;

        // In the guild scene the guild tab starts active only for accepted members, so no tab is
        // marked here otherwise. In other scenes the All tab starts active.
        if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_GUILD)
        {
            if (member != null && member.status == GuildMember.StatusType.ACCEPT)
                tabs[2].startsActive = true;
        }
        else
        {
            tabs[0].startsActive = true;
            messageTargetField.text = Locale.Locale.Localize("UI.Chatting.All");
        }
    }

    private void Start()
    {
        // Null entries are skipped here, but OnSetTab still indexes tabs 0 to 2 directly.
        foreach (var tab in tabs)
        {
            if (tab != null)
                EventDelegate.Add(tab.onChange, OnSelectTab);
        }
        OnSetTab();
    }

    private void Update()
    {
        if (updateMessageField)
        {
            updateMessageField = false;
            FillMessageField();
        }
    }
}
