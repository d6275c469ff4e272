/*
 * Runs the in-game chat bar. Button clicks open or close the chatting window, or expand or
 * collapse the one-line preview. Opening the window also connects the chat client when a character
 * exists. Each frame, Update drains queued chat messages through OnMessage. OnMessage forwards
 * each message to the window and keeps the latest formatted text in newMessage, which Update then
 * copies to the preview label.
 */
using System;
using UnityEngine;

public class InGameChatController : MonoBehaviour
{
    public enum ButtonType
    {
        Button_OpenChatWindow,
        Button_Expand,
        Button_Hide
    }

    public GameObject expandButton;
    public GameObject hideButton;
    public GameObject messageField;
    public PopupChattingWindow chattingWindow;
    public UILabel messageLabel;

    private string newMessage;

    /// <summary>
    /// The clicked object's name must match a ButtonType member exactly, because Enum.Parse throws
    /// for any other name.
    /// </summary>
    private void OnClickButtonEvent(GameObject _go)
    {
        switch ((InGameChatController.ButtonType)(int)Enum.Parse(typeof(InGameChatController.ButtonType), _go.name))
        {
            case InGameChatController.ButtonType.Button_OpenChatWindow:  //채팅창 열기 or 닫기
                if (chattingWindow.gameObject.activeSelf)
                {
                    chattingWindow.gameObject.SetActive(false);
                }
                else
                {
                    chattingWindow.gameObject.SetActive(true);
                    var character = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo;
                    // A connection is only attempted when the window is being opened, a character
                    // is selected and the client is not already connected.
                    if (character != null && !SingletonMonoBehaviour<MatriXClient>.Instance.connected)
                        SingletonMonoBehaviour<MatriXClient>.Instance.Connect(character.name);
                }
                break;

            case InGameChatController.ButtonType.Button_Expand:  //채팅 한줄보이카 or 숨기기
                ToggleExpansion(true);
                break;

            case InGameChatController.ButtonType.Button_Hide:  //채팅 한줄여부
                ToggleExpansion(false);
                break;
        }
    }

    /// <summary>
    /// The hide and expand buttons are always in opposite states, so only one of them shows. The
    /// message field follows the hide button.
    /// </summary>
    public void ToggleExpansion(bool show)
    {
        hideButton.SetActive(show);
        expandButton.SetActive(!show);
        messageField.SetActive(show);
    }

    /// <summary>
    /// Starts collapsed: the expand button shows, and the hide button and message field are hidden.
    /// </summary>
    void Start()
    {
        ToggleExpansion(false);
    }

    void OnMessage(MatriXClient.KM_MessageType msgType, string conference, string from, string message)
    {
        // A group system message is parsed as a tower message or, failing that, as an item
        // message. The window receives the raw text, while the preview gets the parsed chat text.
        if (msgType == MatriXClient.KM_MessageType.Group && Chatting.IsSystemMessage(message)) //system message
        {
            string _systemMessage;
            if (TowerMessage.IsTowerMessage(message))
            {
                TowerMessage data = new TowerMessage(message);
                _systemMessage = data.GetChattingMessage(from);
            }
            else
            {
                ItemMessage data = new ItemMessage(message);
                _systemMessage = data.GetChattingMessage(from);
            }

            if (chattingWindow != null)
                chattingWindow.chattingComponent.OnMessage(msgType, conference, from, message);

            if (messageLabel != null)
                newMessage = _systemMessage;
        }
        else
        {
            // Forbidden check
            message = Chatting.ProcessForbiddenWords(message);

            if (chattingWindow != null)
                chattingWindow.chattingComponent.OnMessage(msgType, conference, from, message);

            if (messageLabel != null)
            {
                // The colour prefix is looked up by the message type's integer value, and "[-]"
                // closes that colour. A later message overwrites an earlier one that has not been
                // shown yet.
                newMessage = Chatting.MessageColors[(int)msgType] + Chatting.GetSender(msgType, from) + message + "\n[-]";
            }
        }
    }

    void Update()
    {
        // Each queued message is delivered to OnMessage here, in Update.
        Chatting.ProcessMessage(new Chatting.OnMessageFunc(OnMessage));

        // Show a preview (this is just to make sure we only set the label on the main thread)
        if (newMessage != null && messageLabel.transform.parent.gameObject.activeSelf)
        {
            messageLabel.text = newMessage;
            newMessage = null;
        }
    }
}
