/*
 * Forwards popup button results to MessageTarget through Unity messages by method name. The target
 * must have a public field assigned and a matching method for each message it receives.
 */
using UnityEngine;

public class PopupEventMessenger : MonoBehaviour
{
#pragma warning disable 0108
    public GameObject MessageTarget;
#pragma warning restore 0108

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void SendPopupOk()
    {
        MessageTarget.SendMessage("SendPopupOk");
    }

	void SendPopupTitleOk(string title)
	{
		MessageTarget.SendMessage("SendPopupTitleOk", title);
	}
	
    void SendPopupNo()
    {
        // Unlike the two methods above, this one uses QuietSendMessage rather than SendMessage.
        MessageTarget.QuietSendMessage("SendPopupNo");
    }
}
