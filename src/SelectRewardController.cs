/*
 * Runs the reward screen shown after a stage as a timed state machine. Init lays out three rewards
 * and starts a chain of delayed GoNextStep calls that hide the items under three boxes; the player
 * opens one box for the first reward, may pay for a second pick from the other two, and then picks
 * how to leave the screen. currentStep is the shared state: GoNextStep raises it by one and plays
 * that step's animation, while OnSelectReward and OnClickButtonEvent handle taps according to it.
 * OnSetButton shows and enables the exit buttons for each step. The paid pick is confirmed by a
 * server request, and the exit buttons write flags into PlayerManager.temporarySceneInitValues
 * before loading the next scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using KritikaMobile.Network.Model;
using SecureTypeForUnity;
using System;
using KritikaMobile.Network;
using StaticData;
using LitJson;

using Locale;

public class SelectRewardController : MonoBehaviour
{
	/// <summary>
	/// Handlers find buttons by GameObject name, but autoStartStage clicks the entry at index 5, so
	/// the order of this list matters.
	/// </summary>
	public List<UIButton> buttons;															// 버튼들
	public GameObject panelReward;															// 리워드
	public UILabel labelMessage;															// 메시지
	public UISprite blackBG;																// 블랙 배경
	public GameObject forceLabel2, forceLabel3;												// 강제 터치영역
	public GameObject fullScreenVideo;														// 풀스크린 비디오
	/// <summary>
	/// Receives the after-video callback only when PlayVideo returns true; PlayVideo here always
	/// returns false, so the direct path runs.
	/// </summary>
	public MediaPlayerFullScreenCtrl androidVideoPlayer;									// 안드로이드인경우 동영상 player 형식으로 불러옴.
	
	/// <summary>
	/// Read by GoNextStep, OnSelectReward, OnSetButton and RecoverState. GoNextStep moves it with
	/// ++, so the order of Step defines the sequence.
	/// </summary>
	private Step currentStep;                                       						// 현재 스텝
	/// <summary>
	/// Filled by Init in the order received. Entry 0 is the free reward announced when a box is
	/// opened; entry 1 is the paid reward announced after the selectReward response.
	/// </summary>
	private List<Lobby.Inventory.SlotData> rewardItemList;                            		// 보상 목록
	/// <summary>
	/// selectedItemIndex is the box (0-2) opened for the free reward. selectedCashIndex is the box
	/// picked in the paid round; OnSelectReward never lets it equal selectedItemIndex.
	/// </summary>
	private int selectedItemIndex, selectedCashIndex;                           			// 선택된 인덱스
	/// <summary>
	/// Shown as a system message after the first box is opened.
	/// </summary>
	private List<string> overflowItemIdList;												// 초과 아이템 리스트
	/// <summary>
	/// Origin of the first row; slot k is placed at StartPos.x + k*300.
	/// </summary>
	public Vector2 StartPos = new Vector2();												// 시작 위치
	/// <summary>
	/// Several steps index 0-2 directly, so this list is expected to hold three boxes whose names
	/// parse as BoxIndex.
	/// </summary>
	public List<GameObject> Boxes = new List<GameObject>();									// 박스 게임오브젝트
	/// <summary>
	/// Init binds Items[i] to rewardItemList[i]; the Last step relies on that pairing.
	/// </summary>
	public List<GameObject> Items = new List<GameObject>(); 								// 보상 아이템 게임 오브젝트
	/// <summary>
	/// Holds the same objects as Items. OnSelectReward reorders it so that rewardList[b] is the
	/// item shown above box b.
	/// </summary>
	private List<GameObject> rewardList = new List<GameObject>();							// 보상을 담은 리스트
	/// <summary>
	/// When GoNextStep lands on SelectItem or SelectCashItem, no case runs and the screen waits for
	/// a box tap. Only OnSelectReward sets SelectItemResult.
	/// </summary>
	private enum Step                                               						// 스텝
	{
		ShowItem, MoveItem, MoveBox, SelectItem, SelectItemResult,
		SelectCash, SelectCashMoveItem, SelectCashMoveBoxReset, SelectCashMoveBox, SelectCashItem,
		Last
	}
	
	/// <summary>
	/// Box GameObjects must be named Box1, Box2 or Box3. Enum.Parse maps the name to 0, 1 or 2 and
	/// throws on any other name.
	/// </summary>
	private enum BoxIndex																	// 박스 인덱스
	{
		Box1 = 0, Box2 = 1, Box3 = 2
	}
	/// <summary>
	/// 초기화
	/// </summary>
	/// <param name="list">아이템 리스트 </param>
	public void Init(List<ItemModel> list, List<string> _overflowItemIdList)
	{
		// Turns each ItemModel into an inventory slot carrying id, enhance level and count, in the
		// form ItemSlot displays.
		rewardItemList = new List<Lobby.Inventory.SlotData>();
		overflowItemIdList = _overflowItemIdList;
		
		foreach (ItemModel i in list)
		{
			Lobby.Inventory.SlotData newSlotData = new Lobby.Inventory.SlotData(i.itemId);
			newSlotData.enhanceLevel = i.enhanceLevel;
			newSlotData.StackCount = i.count;
			
			rewardItemList.Add(newSlotData);
		}
		
		// Cleared so that a repeated Init does not keep items from an earlier round.
		rewardList.Clear();

		currentStep = Step.ShowItem;
		gameObject.SetActive(true);
		
		// With fewer than three rewards, the screen is shown but no item is laid out, the buttons
		// are not hidden and no step timer starts.
		if (rewardItemList.Count < 3)
		{
			return;
		}

		// Pool of free slots. Each item takes a random slot and removes it, so the three items
		// land in a random order over slots 0-2.
		List<int> position = new List<int>();
		position.Add(0); position.Add(1); position.Add(2);
		for (int i =0; i<3; ++i)
		{
			Vector3 startPosition;
			startPosition = new Vector3();
			GameObject item = Items[i];
			item.transform.parent = transform;
			item.transform.localScale = Vector3.one;
			ItemSlot itemSlot = item.GetComponentInChildren<ItemSlot>();
			itemSlot.SetItemSlotInfo(rewardItemList[i]);
			itemSlot.SetCount((int)rewardItemList[i].StackCount);
			// Example: on the first pass the pool is {0,1,2}; Range(0,3) giving 1 puts item 0 in
			// slot 1 at StartPos.x+300, and the pool becomes {0,2}.
			int randomint = UnityEngine.Random.Range(0, position.Count);
			int index = position[randomint];
			position.Remove(index);
			
			startPosition.x = StartPos.x + index * 300;
			startPosition.y = StartPos.y;
			startPosition.z =  0;
			
			item.transform.localPosition = startPosition;
			
			UILabel[] labels = item.GetComponentsInChildren<UILabel>();
			foreach (UILabel label in labels)
			{
				// Only the child named Label_Name gets the grade colour tag followed by the item
				// name.
				if (label.name == "Label_Name")
				{
					label.text = GetColorItemGrade(rewardItemList[i].itemData.Grade)+ rewardItemList[i].itemData.Name;
				}
			}
			rewardList.Add(item);
		}
		
		// The exit buttons stay hidden until OnSetButton reveals them in a later step.
		foreach (UIButton btn in buttons)
		{
			btn.gameObject.SetActive(false);
		}
		
		OnSetBoxScale(true);
		
		// Started by string name so that RecoverState can stop and restart this timer with
		// StopCoroutine("WaitAndGoNextStep").
		StartCoroutine("WaitAndGoNextStep", 2.3f);
	}
	
	public void GoNextStep()
	{
		// Each case plays the animation for the new step and usually schedules the next one, so
		// the calls chain until a step waits for input.
		currentStep++;
		
		switch (currentStep)
		{
		// The items slide together to the centre and fade out.
		case Step.MoveItem:
			
			foreach ( GameObject i in rewardList)
			{
				TweenPosition.Begin (i.gameObject, 0.6F, new Vector3 (0.0f, 0.0f, 0.0f)).method = UITweener.Method.EaseIn;
				TweenAlpha.Begin (i.gameObject, 0.6f, 0f).method = UITweener.Method.EaseIn;
			}
			// The sound component is added the first time it is needed and reused afterwards; only
			// prefabName changes between plays.
			if (!gameObject.GetComponent<UISoundController> ())
				gameObject.AddComponent<UISoundController> ();
			
			gameObject.GetComponent<UISoundController> ().prefabName = "Sound/Prefab/UI/System_StageClearTextOut";
			gameObject.GetComponent<UISoundController> ().Play ();
			
			StartCoroutine(WaitAndGoNextStep(1.4f));
			break;
		case Step.MoveBox:

			OnSetBoxScale(true);

			// The outer boxes spread to -300 and +300 while Boxes[1] stays in place.
			// OnSelectReward later uses the same three slots as (i-1)*300.
			if (Boxes.Count == 3)
			{
				TweenPosition.Begin (Boxes[0], 0.4F, new Vector3 (-300.0f, 0.0f, 0.0f)).method = UITweener.Method.EaseOut;
				TweenPosition.Begin (Boxes[2], 0.4F,  new Vector3 (300.0f, 0.0f, 0.0f)).method = UITweener.Method.EaseOut;
			}
			
			if (!gameObject.GetComponent<UISoundController> ())
				gameObject.AddComponent<UISoundController> ();
			
			gameObject.GetComponent<UISoundController> ().prefabName = "Sound/Prefab/UI/System_StageClearTextOut";
			gameObject.GetComponent<UISoundController> ().Play ();
			
			StartCoroutine(WaitAndGoNextStep(1f));
			forceLabel2.SetActive(true);
			break;
		// Reached from the timer that OnSelectReward starts. This step only offers the
		// OneMore/Pass choice and then waits.
		case Step.SelectCash:

			OnSetBoxScale(false);
			OnSetButton();
			forceLabel3.SetActive(true);

			break;
		// Entered when the OneMore popup is confirmed. It removes the opened box and its item,
		// sinks and fades the other two items, and shows the remaining boxes closed.
		case Step.SelectCashMoveItem:

			OnSetBoxScale(true);
			OnSetButton();
			
			// After the swap in OnSelectReward, rewardList[selectedItemIndex] holds Items[0], the
			// free reward.
			Boxes[selectedItemIndex].gameObject.SetActive(false);
			rewardList[selectedItemIndex].gameObject.SetActive(false);
			foreach ( GameObject i in rewardList) 
			{
				if (i.activeSelf)
				{
					Vector3 startPosition = new Vector3(0, -60, 0);
					TweenPosition.Begin (i, 0.6F,  i.transform.localPosition + startPosition ).method = UITweener.Method.EaseOut;
					TweenAlpha.Begin (i.gameObject, 0.6f, 0f).method = UITweener.Method.EaseIn;
				}
			}
			foreach ( GameObject i in Boxes) 
			{
				if (i.activeSelf)
				{
					UIWidget widget = i.GetComponent<UIWidget>();
					UISprite sprite = widget as UISprite;
					
					if (sprite != null)
					{
						sprite.spriteName = "button_box_close";
						sprite.GetComponent<UIButton>().normalSprite = sprite.spriteName;
					}
				}
			}
			
			if (!gameObject.GetComponent<UISoundController>())
				gameObject.AddComponent<UISoundController>();
			
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/System_StageClearTextOut";
			gameObject.GetComponent<UISoundController>().Play();
			
			StartCoroutine(WaitAndGoNextStep(1f));
			break;
		// Gathers the two remaining boxes at the centre.
		case Step.SelectCashMoveBoxReset:
			OnSetBoxScale(true);
			
			foreach ( GameObject i in Boxes) 
			{
				if (i.activeSelf)
				{
					TweenPosition.Begin (i, 0.4F, new Vector3(0.0f, 0.0f, 0.0f) ).method = UITweener.Method.EaseOut;
				}
			}
			
			if (!gameObject.GetComponent<UISoundController>())
				gameObject.AddComponent<UISoundController>();
			
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/System_StageClearTextOut";
			gameObject.GetComponent<UISoundController>().Play();
			
			StartCoroutine(WaitAndGoNextStep(1f));
			break;
		// Splits the two remaining boxes: the first active one in list order goes to -150 and
		// every later one to +150.
		case Step.SelectCashMoveBox:
			OnSetBoxScale(true);
			
			Boxes[selectedItemIndex].gameObject.SetActive(false);
			
			int direction = -1;
			
			foreach ( GameObject i in Boxes) 
			{
				if (i.activeSelf)
				{
					TweenPosition.Begin (i, 0.4F, new Vector3(150 * direction , 0.0f, 0.0f)).method = UITweener.Method.EaseOut;
					direction = 1;
				}
			}
			
			// The next step is SelectCashItem, which has no case and waits for OnSelectReward.
			StartCoroutine(WaitAndGoNextStep(0.5f));
			break;
		// Reached from OnSelectReward once the paid box is picked, before the server has replied.
		case Step.Last:
	
			OnSetBoxScale(false);
			
			// Puts Items[1], the paid reward, over the picked box and Items[2] over the other.
			// Example: a picked box at x=-150 puts Items[1] at -150 and Items[2] at +150.
			float posX = Boxes[selectedCashIndex].transform.localPosition.x;
			float posX2 = posX > 0 ? -150 : 150;
			
			Items[1].transform.localPosition = new Vector3(posX, 0, 0);
			Items[2].transform.localPosition = new Vector3(posX2, 0, 0);
			
			// Boxes[selectedItemIndex] is inactive by now, so only the two remaining boxes get
			// sprites: the picked one open and the other closed-inactive.
			for ( int i = 0 ; i < 3 ; ++i ) 
			{
				if (Boxes[i].activeSelf)
				{
					UIWidget widget = Boxes[i].GetComponent<UIWidget>();
					
					UISprite sprite = widget as UISprite;
					
					if (sprite != null)
					{
						string spriteName = "button_box_close";
						
						if (i == selectedCashIndex)
						{
							spriteName = "button_box_open";
						}
						else if (i != selectedItemIndex)
						{
							spriteName = "button_box_close_inactive";
						}
						
						sprite.spriteName = spriteName;

						if(sprite.gameObject.GetComponent<UIButton>() != null)
						{
							sprite.gameObject.GetComponent<UIButton>().normalSprite = spriteName;
						}
						
						sprite.MakePixelPerfect();
					}
				}

				// Items[0] was deactivated earlier, so only the two items of the paid round fade
				// in and rise 60 units.
				if (Items[i].gameObject.activeSelf)
				{
					Vector3 startPosition = new Vector3(0, 60, 0);
					TweenAlpha.Begin (Items[i], 0.4f, 1f).method = UITweener.Method.EaseIn;
					TweenPosition.Begin (Items[i], 0.4F,  Items[i].transform.localPosition + startPosition).method = UITweener.Method.EaseIn;
				}
			}
			
			if (!gameObject.GetComponent<UISoundController>())
				gameObject.AddComponent<UISoundController>();
			
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/System_StageClearTextOut";
			gameObject.GetComponent<UISoundController>().Play();
			
			OnSetButton();
			
			break;
		}
	}
	
	/// <summary>
	/// WaitForSeconds counts scaled time, so multiplying by Time.timeScale keeps the real wait near
	/// delay. At timeScale 2, a delay of 1 waits 2 scaled seconds, which is one real second.
	/// </summary>
	public IEnumerator WaitAndGoNextStep(float delay)
	{
		yield return new WaitForSeconds(delay*Time.timeScale);
		GoNextStep();
	}
	
	/// <summary>
	/// Dispatches on the clicked button's GameObject name. A name no branch matches only disables
	/// the buttons and plays the click sound.
	/// </summary>
	public void OnClickButtonEvent(GameObject button)
	{
		// 버튼을 누르면 둘다 비활성 시킨다. 
		foreach (UIButton btn in buttons)
		{
			// Every button is disabled first so a second tap cannot act while a scene load or
			// popup is pending. Branches that stay on this screen re-enable them.
			btn.isEnabled = false;
		}
		SingletonMonoBehaviour<TutorialManager>.Instance.OnClearStage();

		// Clears any earlier retry flag; only the TryAgain branch writes it back.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey("StageTryAgain"))
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Remove("StageTryAgain");
		}

		if (button.name == "Button_SelectStage")
		{						
			if(PlayVideo())
			{
				androidVideoPlayer.callBackMethods = OnSelectStage;
			}
			else
			{
				OnSelectStage();
			}
		}
		else if (button.name == "Button_NextStage")
		{
			// At the last stage of an episode, this moves to the first stage of the next episode
			// by its position in episodeInfo. Otherwise it takes the next id in the current
			// episode's stageList.
			if (StaticFunctions.IsLastStage(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID))
			{
				int nextEpisodeIndex = StaticFunctions.GetEpisodeIndex(StaticFunctions.GetEpisodeData(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID).Id) +1;
				SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID = SingletonMonoBehaviour<StaticDataManager>.Instance.episodeInfo.Values.ElementAt(nextEpisodeIndex).stageList[0];
			}
			else
			{
				EpisodeStaticData sd = StaticFunctions.GetEpisodeData(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID);
				// Example: with stageList 101,102,103 and current stage 102, FindIndex gives 1,
				// plus one is 2, so the next stage is 103.
				int nextIndex = sd.stageList.FindIndex(obj => SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID == obj.ToString()) +1;
				SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID = SingletonMonoBehaviour<StaticDataManager>.Instance.episodeInfo[sd.Id].stageList[nextIndex];
			}

			storeStageInfo();
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateFriendList();

			SingletonMonoBehaviour<UIStageManager>.Instance.AutoStart.OnClick();

			// Sets the flag to "true" whether or not the key already exists.
			if(SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey("NextStage"))
			{
				SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues["NextStage"] = "true";
			}
			else
			{
				SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Add("NextStage","true");
			}
			
			LoadSelectStage();
		}
		else if (button.name == "Button_TryAgain")
		{
			//DayDungeonTryAgain true값을 넘겨줌.
			if (isCurrentStageWeeklyStage())
			{
				if(SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey("DayDungeonTryAgain"))
				{
					SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues["DayDungeonTryAgain"] = "true";
				}
				else
				{
					SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Add("DayDungeonTryAgain","true");
				}
			}
			else
			{
				storeStageInfo();
				SingletonMonoBehaviour<PlayerManager>.Instance.UpdateFriendList();
				
				if(SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey("StageTryAgain"))
				{
					SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues["StageTryAgain"] = "true";
				}
				else
				{
					SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Add("StageTryAgain","true");
				}
			}
			
			SingletonMonoBehaviour<UIStageManager>.Instance.AutoStart.OnClick();
			
			LoadSelectStage();
		}
		else if (button.name == "Button_GotoLobby")
		{
			if( PlayVideo() )
			{
				androidVideoPlayer.callBackMethods = OnGotoLobby;
			}
			else
			{
				// OnClearStage runs a second time here, after the call at the top of this method.
				SingletonMonoBehaviour<TutorialManager>.Instance.OnClearStage();
				OnGotoLobby();
			}
		}
		else if (button.name == "Button_GoMainQuest")
		{
		}
		else if (button.name == "Button_OneMore")
		{
			// A second pick needs at least 7 cash. With less, the buttons are re-enabled and the
			// cash shop opens.
			if (SingletonMonoBehaviour<AccountManager>.Instance.Cash < 7)
			{
				foreach (UIButton btn in buttons)
				{
					btn.isEnabled = true;
				}
				Popup.ShowShop(UIShopManager.ShopListType.Cash);
			}
			else
			{
				// Yes moves from SelectCash to SelectCashMoveItem; Close only re-enables the
				// buttons and leaves the step at SelectCash.
				Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Result.Reward.OnMoreConfirm"), 105, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.Close"),
				                () =>
				{
					GoNextStep();
				}, 
				                () =>
				{
					foreach (UIButton btn in buttons)
					{
						btn.isEnabled = true;
					}
				}
				                );
			} 
			forceLabel3.SetActive(false);
		}
		else if (button.name == "Button_Pass")
		{
			// Skips the paid round. OnSetButton for SelectCashMoveItem reveals the exit buttons
			// and OnSetButton for Last enables them, with no box animation and no server request;
			// currentStep stays at Last.
			currentStep = Step.SelectCashMoveItem;
			OnSetButton();
			currentStep = Step.Last;
			OnSetButton();
			
			SelectStageButtonEnable( );
		}
		else if (button.name == "Button_FastStart")
		{		
			// The first press shows the fast-start tooltip and records that in prefs. Later
			// presses, or any press while auto start is on, take the fast-start path.
			if (SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetString("IsFastStartToolTipShown", "false") == "true" || SingletonMonoBehaviour<InventoryOverflowManager>.Instance.AutoStart)
			{				
				if (isCurrentStageWeeklyStage())
				{
					if(SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey("DayDungeonTryAgain"))
					{
						SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues["DayDungeonTryAgain"] = "true";
					}
					else
					{
						SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Add("DayDungeonTryAgain","true");
					}
				}
				else
				{
					storeStageInfo();
					SingletonMonoBehaviour<PlayerManager>.Instance.UpdateFriendList();
					
					if(SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey("StageFastStart"))
					{
						SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues["StageFastStart"] = "true";
					}
					else
					{
						SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Add("StageFastStart","true");
					}
				}
				
				LoadSelectStage();
			}
			else
			{
				foreach (UIButton btn in buttons)
				{
					btn.isEnabled = true;
					
					if(btn.name == "Button_FastStart")
					{
						btn.gameObject.GetComponent<FastStartButtonController>().OnOpenFastStartToolTip();
						SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetString("IsFastStartToolTipShown", "true");
					}
				}
			}
		}
		
		// Plays for every branch, including the ones that start a scene load.
		if (!gameObject.GetComponent<UISoundController>())
			gameObject.AddComponent<UISoundController>();
		
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();
	}
	
	/// <summary>
	/// Saves the stage as last selected unless it is weekly, then loads the lobby scene. It is also
	/// the target of the video callback.
	/// </summary>
	public void OnGotoLobby()
	{
		if (!isCurrentStageWeeklyStage())
		{
			storeStageInfo();
		}
		
		SingletonMonoBehaviour<UIStageManager>.Instance.AutoStart.OnClick();
		
		LoadStage(StaticData.StaticdataConstants.SCENE_LOBBY);
	}
	
	/// <summary>
	/// Same flow as OnGotoLobby, but it refreshes the friend list and loads the stage-select scene.
	/// </summary>
	public void OnSelectStage()
	{
		if (!isCurrentStageWeeklyStage())
		{
			storeStageInfo();
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateFriendList();
		}
		
		SingletonMonoBehaviour<UIStageManager>.Instance.AutoStart.OnClick();
		
		LoadSelectStage();
	}
	
	private void LoadStage(string sceneName)
	{
		SceneLoader.Load(sceneName, SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID);
	}
	
	/// <summary>
	/// Handles the selectReward reply. LitJson maps it to SelectedRewardModel, the inventory, cash,
	/// gold and counters are overwritten with the server's values, and rewardItemList[1] is
	/// announced as the paid reward.
	/// </summary>
	private void OnSelectRewardResponse(string response)
	{
		SelectedRewardModel resultModel = JsonMapper.ToObject<SelectedRewardModel>(response);

		SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(resultModel.inventoryList);

		// 버프 카드 갱신
		SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(ItemData.InventoryTabType.STAGE_BUFF_TAB, resultModel.inventoryList, true);
		
		SingletonMonoBehaviour <AccountManager>.Instance.Cash = resultModel.cash;
		SingletonMonoBehaviour <PlayerManager>.Instance.gold = resultModel.gold;
		SingletonMonoBehaviour<PlayerManager>.Instance.monsterWaveCount = resultModel.monsterWaveCount;
		SingletonMonoBehaviour <PlayerManager>.Instance.currentCharacterInfo.teamArenaCount = resultModel.teamArenaCount;
		
		if (!resultModel.overflowItemIdList.IsNullOrEmpty())
		{
			UISystemMessage.UI_OnSetOverflowItemList("Root Panel", resultModel.overflowItemIdList);
		}
		
		Item item = new Item();
		
		item.itemData = rewardItemList[1].itemData;
		item.StackCount = (int)rewardItemList[1].StackCount;
		
		SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnShowMsgAcquiredItem(item, 0);
		
		GoNextStep();
	}
	
	/// <summary>
	/// Handles box taps. It acts only in SelectItem and SelectCashItem; in any other step the tap
	/// is ignored.
	/// </summary>
	public void OnSelectReward(GameObject box)
	{
		switch (currentStep)
		{
		case Step.SelectItem:
			
			OnSetBoxScale(false);
			selectedItemIndex = (int)Enum.Parse(typeof(BoxIndex), box.name );
			
			for ( int i= 0 ; i < 3 ; ++i ) 
			{
				UIWidget widget = Boxes[i].GetComponent<UIWidget>();
				
				UISprite sprite = widget as UISprite;
				
				if (sprite != null)
				{
					string spriteName = "button_box_close";
					
					if (selectedItemIndex == i)
					{
						spriteName = "button_box_open";
						// Child 0 of the tapped box is made visible only for the opened box.
						box.transform.GetChild(0).gameObject.SetActive(true);
					}
					else
					{
						spriteName = "button_box_close_inactive";
					}
					
					sprite.spriteName = spriteName;
					
					if(sprite.gameObject.GetComponent<UIButton>() != null)
					{
						sprite.gameObject.GetComponent<UIButton>().normalSprite = spriteName;
					}
					
					sprite.MakePixelPerfect();
				}
			}
			
			Item item = new Item();
			
			item.itemData = rewardItemList[0].itemData;
			item.StackCount = (int)rewardItemList[0].StackCount;

			SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnShowMsgAcquiredItem(item, 0);
			// The timer starts before currentStep becomes SelectItemResult, so a second tap hits
			// the default case and is ignored. After 2 seconds, GoNextStep lands on SelectCash.
			StartCoroutine(WaitAndGoNextStep(2.0f));
			currentStep = currentStep + 1;
			

			// Swaps entries so rewardList[selectedItemIndex] holds Items[0], the free reward just
			// announced. Example: opening box 2 puts Items[0] at index 2 and Items[2] at index 0.
			GameObject newItem = rewardList[selectedItemIndex];
			rewardList[selectedItemIndex] = rewardList[0];
			rewardList[0] = newItem;
			
			// The two other indices are swapped with a chance of one half, so the unpicked items
			// are shuffled between the unpicked boxes.
			List<int> index = new List<int>();
			index.Add(0); index.Add(1); index.Add(2); index.Remove(selectedItemIndex);
			int randomint = UnityEngine.Random.Range(0, 2);
			
			if ( randomint == 0)
			{
			}
			else 
			{
				GameObject newItem2 = rewardList[index[0]];
				rewardList[index[0]] = rewardList[index[1]];
				rewardList[index[1]] = newItem2;
			}
			
			// Places each item above its box: x = (i-1)*300 gives -300, 0 and +300, matching the
			// spread from MoveBox. Each item then fades in and rises 60.
			for ( int i = 0 ; i < rewardList.Count ; ++i ) 
			{
				rewardList[i].gameObject.SetActive(true);
				Vector3 startPos;
				startPos = new Vector3();
				startPos.x = (i - 1) * 300.0f;
				startPos.y = 0.0f;
				startPos.z = 0.0f;
				
				rewardList[i].transform.localPosition = startPos;
				
				Vector3 tweenPos = new Vector3(0, 60, 0);
				TweenAlpha.Begin (rewardList[i], 0.4f, 1f).method = UITweener.Method.EaseIn;
				TweenPosition.Begin (rewardList[i], 0.4F, startPos + tweenPos).method = UITweener.Method.EaseIn;
			}
			if (!overflowItemIdList.IsNullOrEmpty())
			{
				UISystemMessage.UI_OnSetOverflowItemList("Root Panel", overflowItemIdList);
			}
		
			if (SingletonMonoBehaviour<TutorialManager>.Instance.IsCurrentTutorial(TutorialManager.SelectStage))
			{
				SingletonMonoBehaviour<TutorialManager>.Instance.NextStep();
			}
			
			if (!gameObject.GetComponent<UISoundController>())
				gameObject.AddComponent<UISoundController>();
			
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/System_StageClearSelectReward";
			gameObject.GetComponent<UISoundController>().Play();
			break;
			
		case Step.SelectCashItem:
			// A tap on the box that was already opened is ignored.
			int boxIndex = (int)Enum.Parse(typeof(BoxIndex), box.name);
			
			if (boxIndex == selectedItemIndex)
			{
				break;
			}
			
			selectedCashIndex = boxIndex;
			// GoNextStep moves to Last and lays out the result before the request is sent; the
			// response handler then announces the reward.
			OnSetButton();
			GoNextStep();
			
			MessageData message = MessageData.Data( new object[] 
			{"StageId", SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID,
				"StageDifficulty", (int) SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty});
			
			// Sends the stage id and difficulty; OnSelectRewardResponse receives the reply.
			SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Player/Character/selectReward", message, OnSelectRewardResponse );

			if (!gameObject.GetComponent<UISoundController>())
				gameObject.AddComponent<UISoundController>();
			
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/System_StageClearSelectReward";
			gameObject.GetComponent<UISoundController>().Play();
			
			break;
		default:
			break;
		}
	}
	
	
	/// <summary>
	/// Shows, hides and enables buttons for currentStep. Steps without a case leave the buttons as
	/// they are.
	/// </summary>
	private void OnSetButton()
	{
		switch (currentStep)
		{
		case Step.SelectCash:
			
			if (labelMessage != null)
			{
				labelMessage.text = Locale.Locale.Localize("UI.Result.Reward.SelectCash");
			}
			
			foreach (UIButton btn in buttons)
			{
				if (btn.name == "Button_OneMore")
				{
					btn.gameObject.SetActive(true);
					btn.isEnabled = true;
				}
				
				if (btn.name == "Button_Pass")
				{
					btn.gameObject.SetActive(true);
				}
			}
			
			break;
		// Every button becomes visible but disabled, the OneMore/Pass pair is hidden, and
		// NextStage is hidden on daily stages. The Last case enables them later.
		case Step.SelectCashMoveItem:
			foreach (UIButton btn in buttons)
			{
				btn.gameObject.SetActive(true);
				btn.isEnabled = false;
				
				if (btn.name == "Button_OneMore")
				{
					btn.gameObject.SetActive(false);
				}
				
				if (btn.name == "Button_Pass")
				{
					btn.gameObject.SetActive(false);
				}
				
				if (btn.name == "Button_SelectStage")
				{
					btn.gameObject.SetActive(true);
				}
				
				if(btn.name == "Button_NextStage")
				{
					btn.gameObject.SetActive(!StaticFunctions.IsDailyStage(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID));
				}
			}
			
			if(SingletonMonoBehaviour<TutorialManager>.Instance.IsCurrentTutorial(TutorialManager.CreateTutorial) 
			   || SingletonMonoBehaviour<TutorialManager>.Instance.IsCurrentTutorial(TutorialManager.SelectStage))
			{
				SingletonMonoBehaviour<TutorialManager>.Instance.NextStep();
			}
			
			SelectStageButtonEnable();
			
			break;
			
		// Only buttons that are already active are changed here.
		case Step.Last:
			
			if (labelMessage != null)
			{
				labelMessage.text = Locale.Locale.Localize("UI.Result.Reward.Finish");
			}
			
			foreach (UIButton btn in buttons)
			{
				if (btn.gameObject.activeSelf)
				{
					// Once the normal-difficulty tutorial is done, every active button is enabled.
					// If a lobby tutorial is pending, only the lobby button stays usable and is
					// drawn above blackBG; the others are disabled.
					if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorialDone(TutorialManager.NormalDifficultyTutorial))
					{
						btn.isEnabled = true;
						SingletonMonoBehaviour<TutorialManager>.Instance.SetLobbyTutorialList();
						
						if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorialPending())
						{
							if (btn.name == "Button_GotoLobby")
							{
								
								btn.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
								blackBG.depth = 200;

								LobbyButtonController lbtn = btn.GetComponent<LobbyButtonController>();

								if(lbtn != null)
								{
									// Depths 201, 202 and 203 put the lobby button's background,
									// icon and label above blackBG at depth 200.
									lbtn.buttonBG.depth = blackBG.depth + 1;
									lbtn.buttonIcon.depth = blackBG.depth + 2;
									lbtn.buttonLabel.depth = blackBG.depth + 3;
									
									lbtn.newTutorialBG.gameObject.SetActive(true);
									lbtn.newTutorialLabel.gameObject.SetActive(true);
									lbtn.maoIcon.gameObject.SetActive(true);
								}
							}
							else
							{
								btn.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
								btn.GetComponent<BoxCollider>().enabled = false;
							}
						}
					}
					else if (btn.name == "Button_GotoLobby")
					{
						btn.isEnabled = true;
					}
					else
					{
						btn.gameObject.SetActive(false);
					}
					
					if (btn.name == "Button_FastStart")
					{
						if (StaticFunctions.IsDailyStage(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID))
						{
							btn.gameObject.SetActive(false);
						}
					}
					else if (btn.name == "Button_NextStage")
					{
						if (StaticFunctions.IsLastStage(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID))
						{
							btn.isEnabled = false;
						}
						else if(StaticFunctions.IsDailyStage(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID))
						{
							btn.gameObject.SetActive(false);
						}
					}
				}
			}
			
			// With inventory-overflow auto start on, an automatic click follows after one second.
			if (SingletonMonoBehaviour<InventoryOverflowManager>.Instance.AutoStart)
			{
				StartCoroutine(autoStartStage());
			}
			
			break;
		}
	}
	
	/// <summary>
	/// Returns an NGUI colour tag in [RRGGBB] form that is put in front of the item name. Grades
	/// without a case get the same tag as Low.
	/// </summary>
	private string GetColorItemGrade(ItemData.ItemGrade _grade)
	{ 	
		string result = "[FFFFFF]";
		
		switch(_grade)
		{
		case ItemData.ItemGrade.Low:
			result = "[FFFFFF]";
			break;
		case ItemData.ItemGrade.Middle:
			result = "[05c700]";
			break;
		case ItemData.ItemGrade.High:
			result = "[006fc7]";
			break;
		case ItemData.ItemGrade.Rare:
			result = "[8b00d7]";
			break;
		case ItemData.ItemGrade.Legendary:
			result = "[c6450d]";
			break;
		default:
			result = "[FFFFFF]";
			break;
		}
		
		return result;
	}
	
	private void LoadSelectStage()
	{
		SceneLoader.Load(StaticdataConstants.SELECT_STAGE, SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID);
	}
	
	private bool PlayVideo()
	{
		return false;
	}
	
	/// <summary>
	/// Looks up the last episode by position; ElementAt throws if episodeInfo is empty.
	/// </summary>
	private void SelectStageButtonEnable()
	{
		EpisodeStaticData episodeData = SingletonMonoBehaviour<StaticDataManager>.Instance.episodeInfo.Values.ElementAt(SingletonMonoBehaviour<StaticDataManager>.Instance.episodeInfo.Values.Count - 1);
		
		if (episodeData == null) 
		{ 
			return; 
		}
		
	}
	
	/// <summary>
	/// Resumes the sequence from currentStep. ShowItem restarts the first timer, MoveItem and
	/// MoveBox step back one and replay, SelectItemResult jumps to SelectCash, and other steps are
	/// left as they are.
	/// </summary>
	public void RecoverState()
	{
		switch (currentStep)
		{
		case Step.ShowItem:
			StopCoroutine("WaitAndGoNextStep");
			StartCoroutine("WaitAndGoNextStep", 2.3f);
			break;
		case Step.MoveItem:
		case Step.MoveBox:
			currentStep--;
			GoNextStep();
			break;
		case Step.SelectItem:
			break;
		case Step.SelectItemResult:
			GoNextStep();
			break;
		}
	}
	
	/// <summary>
	/// Boxes are shown at 1.4 scale during animations and at 1 while the screen waits for taps.
	/// </summary>
	private void OnSetBoxScale(bool _isBig)
	{
		foreach (GameObject box in Boxes)
		{
			box.transform.localScale = _isBig ? new Vector3(1.4f, 1.4f, 1f) : Vector3.one;
		}
	}
	
	/// <summary>
	/// Waits one second and clicks the sixth entry of buttons, but only if auto start is still on.
	/// </summary>
	private IEnumerator autoStartStage()
	{
		yield return new WaitForSeconds(1f);
		if (SingletonMonoBehaviour<InventoryOverflowManager>.Instance.AutoStart)
		{
			OnClickButtonEvent(buttons[5].gameObject);
		}
	}
	
	/// <summary>
	/// A stage counts as weekly when its static Weekdays field is non-empty.
	/// </summary>
	private bool isCurrentStageWeeklyStage()
	{
		return !String.IsNullOrEmpty(SingletonMonoBehaviour<StaticDataManager>.Instance.stageInfo[SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID].Weekdays);
	}
	
	/// <summary>
	/// Saves the stage id and difficulty in prefs as the last selected stage; weekly stages are
	/// never saved.
	/// </summary>
	private void storeStageInfo()
	{
		if (!isCurrentStageWeeklyStage())
		{
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetString("SelectedStageId", SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID);
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetInt("SelectedStageDifficulty", (int)SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty);
		}
	}
}
