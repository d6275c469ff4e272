using System;
using UnityEngine;

/// <summary>
/// 전투 중 채팅 (LoadingStage 의 전투 UI 가 가진 InGameChatController) 과 친구 초대 창 (UI/PopupFriendInvite 프리팹).
/// </summary>
public static partial class Scenes
{
	// 전투 UI 의 채팅 (BuildStageUi 가 부른다): 채팅 창 열기, 마지막 메시지 한 줄을 펼치고 접는 버튼 (누르면 이름으로 가르는 OnClickButtonEvent),
	// 한 줄 칸 (접혀 있으면 글을 바꾸지 않는다) 과 그 글, 로비와 같은 채팅 창. 받은 메시지는 InGameChatController 가 꺼내
	// 창의 ChattingComponent 에 넘긴다: 창에 붙은 그것은 꺼져 있어 (씬에서 끈 것) 메시지를 스스로 꺼내지 않고 목록만 쌓는다.
	static void InGameChat(GameObject panel)
	{
		InGameChatController chat = Child<InGameChatController>(panel, "InGameChat");
		foreach (string name in Enum.GetNames(typeof(InGameChatController.ButtonType)))
			Button(chat.gameObject, name, chat, "OnClickButtonEvent");
		chat.expandButton = chat.transform.Find(InGameChatController.ButtonType.Button_Expand.ToString()).gameObject;
		chat.hideButton = chat.transform.Find(InGameChatController.ButtonType.Button_Hide.ToString()).gameObject;
		chat.messageField = Child<Transform>(chat.gameObject, "MessageField").gameObject;
		chat.messageLabel = Child<UILabel>(chat.messageField, "Label_Message");
		chat.chattingWindow = Child<PopupChattingWindow>(chat.gameObject, "PopupChattingWindow");
		ChattingComponent messages = chat.chattingWindow.gameObject.AddComponent<ChattingComponent>();
		messages.enabled = false;
		messages.chattingWindow = chat.chattingWindow;
		chat.chattingWindow.chattingComponent = messages;
		ChattingWindowParts(chat.chattingWindow);
	}

	// 친구 초대 창 (UI/PopupFriendInvite, 꺼진 채 만들어 Show 로 켠다): 닫기 버튼 (창의 OnClickButtonEvent 가 OnPressedButtonClosed 로) 과
	// 페이스북으로 초대하기 버튼 (OnPressedGoFacebook).
	// 바로 가기 메뉴가 여는 메일 창 (UI/5. Panel_Mail, 꺼진 채 만들어 Show 로 켠다) 은 로비의 메일 창과 같다.
	static GameObject SocialPrefab(string path)
	{
		if (path == "UI/5. Panel_Mail")
		{
			GameObject mail = EngineHost.CreatePrefab("5. Panel_Mail");
			mail.SetActive(false);
			MailWindow(mail.AddComponent<PopupMailWindow>());
			return mail;
		}
		if (path != "UI/PopupFriendInvite")
			return null;
		GameObject prefab = EngineHost.CreatePrefab("PopupFriendInvite");
		prefab.SetActive(false);
		prefab.AddComponent<UIPanel>();
		PopupFriendInvite popup = prefab.AddComponent<PopupFriendInvite>();
		Button(prefab, PopupWindow.ButtonType.Button_Close.ToString(), popup, "OnClickButtonEvent");
		UIButton invite = Child<UIButton>(prefab, "Button_GoFacebook");
		invite.gameObject.AddComponent<BoxCollider>();
		invite.onClick.Add(new EventDelegate(popup, "OnPressedGoFacebook"));
		return prefab;
	}
}
