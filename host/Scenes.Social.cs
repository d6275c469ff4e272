using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 친구, 메일, 채팅, 랭킹: 로비 씬이 가진 친구·메일 창과 채팅 창, 그리고 랭킹 씬 (Rank).
/// </summary>
public static partial class Scenes
{
	// 로비 씬의 친구 창, 메일 창, 채팅 (BuildLobby 가 부른다)
	static void BuildLobbySocial(GameObject root, UILobbyManager lobby)
	{
		FriendWindow(lobby, lobby.PopupFriendWindow);
		MailWindow(lobby.PopupMailWindow);
		ChatWindow(root);
	}

	// 친구 창: 현재 친구·추천 친구·받은 신청 탭, 한 목록 (행은 FriendListContents 프리팹), 아래의 두 종류 버튼, 고른 친구의 정보,
	// 친구 찾기 창과 상세 정보 창 (처음엔 꺼져 있다). 창의 패널 이름 "6. Panel_Friend" 에 메시지 상자가 붙어 창에 답한다.
	static void FriendWindow(UILobbyManager lobby, PopupFriendWindow window)
	{
		window.name = "6. Panel_Friend";
		Give(window, "PopupFriendSearch", "friendList:UIScrollViewExternal:UIPanel", "buttonType_0:UIButton", "buttonType_1:UIButton", "labelFriendNum", "labelRemainGiftNum",
			"labelCharacterName", "labelCharacterClass", "labelCharacterInfo", "popupCharDetailInfo", "tabs*3:TabButtonController");
		// 창의 버튼들: 누르면 창의 OnClickEvent 가 이름 (ButtonType) 으로 가른다. 모두 받기 버튼은 로비의 FriendAcceptAll 을 부른다.
		window.SendStaminaAllButton = Button(window.gameObject, PopupFriendWindow.ButtonType.Button_SendStaminaAll.ToString(), window, "OnClickEvent").gameObject;
		Button(window.gameObject, PopupFriendWindow.ButtonType.Button_FriendSearch.ToString(), window, "OnClickEvent");
		Button(window.gameObject, PopupFriendWindow.ButtonType.Button_InviteFacebook.ToString(), window, "OnClickEvent");
		Child<UIButton>(window.gameObject, "Button_AcceptAll").onClick.Add(new EventDelegate(lobby, "FriendAcceptAll"));
		// 목록 옆의 위·아래 화살표: 누르면 목록을 맨 위 (ClickMoveUp) 와 맨 아래 (ClickMoveDown) 로 옮긴다
		ClickTo(window.gameObject, "Button_MoveUp", window, "ClickMoveUp").gameObject.AddComponent<BoxCollider>();
		ClickTo(window.gameObject, "Button_MoveDown", window, "ClickMoveDown").gameObject.AddComponent<BoxCollider>();
		foreach (UIToggle tab in window.tabs)
		{
			tab.group = 32;   // 3 은 상세 정보 창의 탭
			GiveAll(tab.GetComponent<TabButtonController>());
		}
		// 종류 버튼: 누르면 (TypeButtonContoller.OnClick) 창의 OnClickTypeButton 에 종류를 보낸다. 글은 버튼 안의 라벨이다.
		foreach (TypeButtonContoller button in new[] { window.buttonType_0, window.buttonType_1 })
		{
			button.EventReceiver = window.gameObject;
			Child<UILabel>(button.gameObject, "Label");
		}
		window.friendList.FriendButton = EngineHost.CreatePrefab("FriendButton");
		FriendListContents row = window.friendList.FriendButton.AddComponent<FriendListContents>();
		row.buttonFriendListContents = Button(row.gameObject, FriendListContents.ButtonType.Button_FriendListContents.ToString(), row, "OnClickButtonEvent");
		GiveAll(row);
		PopupFriendSearch search = window.PopupFriendSearch;
		search.gameObject.SetActive(false);
		Give(search, "inputId", "labelCharacterName", "labelCharacterClass", "labelCharacterInfo", "friendInfo", "friendInfo/FriendListContents");
		Give(search.inputId, "label");
		Button(search.gameObject, PopupFriendSearch.ButtonSearchType.Button_Search.ToString(), search, "OnClickButtonEvent");
		Button(search.gameObject, PopupFriendSearch.ButtonSearchType.Button_Friend.ToString(), search, "OnClickButtonEvent");
		Button(search.gameObject, "Button_Close", search, "OnClickButtonEvent");   // 창의 OnClickButtonEvent 가 OnPressedButtonClosed 로
		GiveAll(search.FriendListContents);
		CharDetailInfoParts(window.popupCharDetailInfo);
	}

	// 메일 창: 계정·캐릭터·스트라이커·스태미나 탭, 메일 목록 (행은 MailBotton 프리팹: 보낸 이, 날짜, 글, 받기·삭제·보내기 버튼, 보상 칸 둘),
	// 모두 받기·모두 지우기 버튼, 탭마다 새 메일 표시, 받은 아이템 창, 닫기 (창의 OnClickButtonEvent 가 OnPressedButtonClosed 로).
	static void MailWindow(PopupMailWindow window)
	{
		Give(window, "mailListController:UIScrollViewExternal", "tabs*4:TabButtonController", "PopupItemWindow", "gainAll", "deleteAll", "accountNew", "characterNew", "strikerNew", "staminaNew");
		foreach (UIToggle tab in window.tabs)
		{
			tab.group = 4;
			GiveAll(tab.GetComponent<TabButtonController>());
		}
		window.tabs[0].startsActive = true;
		UIMailListController list = window.mailListController;
		Give(list, "Label_TotalCount");
		list.MailBotton = EngineHost.CreatePrefab("MailBotton");
		UIMaillistContents row = list.MailBotton.AddComponent<UIMaillistContents>();
		GiveAll(row);
		row.okButton.AddComponent<UIButton>().onClick.Add(new EventDelegate(row, "OnPressButtonOk"));
		row.deleteButton.AddComponent<UIButton>().onClick.Add(new EventDelegate(row, "OnPressButtonDelete"));
		row.sendButton.AddComponent<UIButton>().onClick.Add(new EventDelegate(row, "OnPressButtonSend"));
		// 보상 칸: 아이템 칸과 받았음을 보이는 체크 그림
		foreach (GameObject reward in new[] { row.rewardItem1, row.rewardItem2 })
		{
			ItemSlotParts(Child<ItemSlot>(reward, "ItemSlot"));
			Child<UISprite>(reward, "Check").spriteName = "common_check";
		}
		window.gainAll.AddComponent<UIButton>().onClick.Add(new EventDelegate(window, "OnPressedButtonGainAll"));
		window.deleteAll.AddComponent<UIButton>().onClick.Add(new EventDelegate(window, "OnPressedButtonAllRemove"));
		window.PopupItemWindow.gameObject.SetActive(false);
		GiveAll(window.PopupItemWindow);
		Button(window.gameObject, "Button_Close", window, "OnClickButtonEvent");
	}

	// 채팅: 로비 아래의 채팅 버튼과 마지막 메시지 한 줄, 누르면 여는 채팅 창 (처음엔 꺼져 있다): 전체·귓속말·길드 탭, 메시지 글,
	// 입력칸과 귓속말 대상 칸, 채널 입력칸과 채널 글.
	static void ChatWindow(GameObject root)
	{
		ChattingComponent chat = Child<ChattingComponent>(root, "Chatting");
		chat.gameObject.AddComponent<UISoundController>();
		Give(chat, "buttonChat:UIButton", "display", "labelChat", "chattingWindow");
		chat.buttonChat.GetComponent<UIButton>().onClick.Add(new EventDelegate(chat, "OnClickButtonEvent"));
		ChattingWindowParts(chat.chattingWindow);
	}

	// 채팅 창 (처음엔 꺼져 있다): 로비와 전투 UI 가 같이 쓴다.
	static void ChattingWindowParts(PopupChattingWindow window)
	{
		window.gameObject.SetActive(false);
		Give(window, "messageField", "messageFieldPanel", "inputControl", "messageTarget:BoxCollider", "messageTargetField", "channel", "tabs*3:TabButtonController:UIButton");
		Give(window.inputControl, "label");
		window.inputLabel = window.inputControl.label;
		Give(window.messageTarget, "label");
		foreach (UIToggle tab in window.tabs)
		{
			tab.group = 5;
			GiveAll(tab.GetComponent<TabButtonController>());
		}
		Give(window.channel, "inputChannel", "labelChannel");
		Give(window.channel.inputChannel, "label");
		// 입력칸의 보내기 (submit) 는 OnSubmit, 채널 입력칸은 채널의 OnChangeChannel, 보내기 버튼은 창의 OnClickButtonEvent
		window.inputControl.onSubmit.Add(new EventDelegate(window, "OnSubmit"));
		window.channel.inputChannel.onSubmit.Add(new EventDelegate(window.channel, "OnChangeChannel"));
		Button(window.gameObject, PopupChattingWindow.ButtonType.Button_Send_Temp.ToString(), window, "OnClickButtonEvent");
	}
}
