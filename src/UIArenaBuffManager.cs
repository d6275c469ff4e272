/*
 * Drives the screen shown just before an arena match: it shows the chosen opponent and the reward,
 * lets the player pick stage buffs and, in Normal arena only, how many tickets to spend, then
 * starts the match. Start sets up the panels from ArenaManager's arena type and fills the ticket
 * toggles. The start button runs ticket and inventory checks before calling the start controllers.
 * When a check fails it opens a popup and records its kind in popupType, so SendPopupOk and
 * SendPopupNo know which answer to act on. selectedBuffList is the shared buff selection:
 * UI_SetArenaBuffList and UI_OnCotrolArenaBuff fill it, and it is passed to whichever controller
 * starts the match.
 */
using UnityEngine;
using System.Collections.Generic;
using Lobby;
using KritikaMobile.Network.Model;
using Lobby.Inventory;


public class UIArenaBuffManager : SingletonMonoBehaviour<UIArenaBuffManager>, IBackKeyResponse {

    /// <summary>
    /// Sprite names that setDisableButtons compares with each list entry's iconBuff.spriteName to
    /// find the buff entry to disable.
    /// </summary>
    const string DOUBLE_POINT_BUFF = "STAGEBUFF_PVPPOINTUP";
    const string EX_BUFF = "STAGEBUFF_PVPEXSKILL";

    /// <summary>
    /// Member names must match GameObject names exactly, because OnClickButtonEvent converts
    /// _go.name with Enum.Parse, and a name that is not a member throws. The toggle names also
    /// carry their ticket count after the underscore.
    /// </summary>
    public enum ButtonType {
        Button_GoArenaOpponent,
        Button_GameStart,
        Button_Ticket,
        ToggleSelectTicket_2,
        ToggleSelectTicket_3,
        ToggleSelectTicket_5,
        ToggleSelectTicket_8,
    }

    /// <summary>
    /// Records which popup is open, so SendPopupOk and SendPopupNo can act on the answer.
    /// </summary>
    public enum PopupType {
        None,
        Error,
        RequestOpenSlot,
        RequestOpenSocketSlot,
        RequestArenaTicket,
        NotEnoughRivaleBattleTicket,
        QietGame,
    }


    // 스테이지 BUFF 추가
    public ArenaOpponentContents ArenaOpponentContents;
    public GameObject ArenaInfo;
    public GameObject RivalBattleInfo;
    public StageBuffListController ArenaBuffListController;
    public GameObject iconRewardCash;
    public UILabel labelRewardInfo;
    public UILabel labelTeamArenaRewardInfo;
    public UILabel labelRivalBattlCount;
    /// <summary>
    /// Set by UI_ResultInventoryInfo and read only by the start-button checks in
    /// OnClickButtonEvent.
    /// </summary>
    bool isInvenFull = false;
    bool isSocketInvenFull = false;

    public StartArenaController startArenaController;
    public StartRivalBattleController startRivalBattleController;
    public StartTeamArenaController startTeamArenaController;
    public UISprite bgBuffDesc;
    public UILabel labelBuffDesc;
    public GameObject useTicketInfo;
    public GameObject useTicketTooltip;
    /// <summary>
    /// Unique ids of the chosen buffs. Every add path checks Contains first, so an id appears at
    /// most once.
    /// </summary>
    List<string> selectedBuffList = new List<string>();
	[HideInInspector]
	public List<StageBuffUiModel> buffListData = new List<StageBuffUiModel>();

    /// <summary>
    /// The order matters: entries 0 to 3 stand for 2, 3, 5 and 8 tickets (see getUseTicketIndex),
    /// and OnSetUseTicketToggle enables the first vipCount entries.
    /// </summary>
    public List<UIToggle> useTicketList = new List<UIToggle>();
    [HideInInspector]
    public int selectedUseTicketCount = 2;
	[HideInInspector]
	public PopupType popupType = PopupType.None;

    /// <summary>
    /// Reused for popup text; each use sets Length to 0 first, so no text from an earlier message
    /// remains.
    /// </summary>
    System.Text.StringBuilder builder = new System.Text.StringBuilder();

    /// <summary>
    /// Set just before StartRivalBattle is called, so a second press does not start the rival
    /// battle again. Only the RivalBattle branch reads it.
    /// </summary>
    public bool startButtonPressed { get; set; }

    public override void Init() {

    }

    void Start() {
        OnSetSelectedOpponent();

		// Normal, Revenge and TeamArena show ArenaInfo. RivalBattleInfo appears only for
		// RivalBattle.
		ArenaInfo.SetActive(ArenaManager.Instance.arenaType == ArenaManager.ArenaType.Normal ||
                            ArenaManager.Instance.arenaType == ArenaManager.ArenaType.Revenge ||
                            ArenaManager.Instance.arenaType == ArenaManager.ArenaType.TeamArena);

        RivalBattleInfo.SetActive(ArenaManager.Instance.arenaType == ArenaManager.ArenaType.RivalBattle);
        labelRivalBattlCount.text = PlayerManager.Instance.currentCharacterInfo.rivalBattleCount.ToString();

        // Computes the inventory-full flags once, before the player can press start.
        UI_ResultInventoryInfo();
        setDisableButtons();

        //	default BGM
        SoundManager.Instance.BGMHelper.PlayLobbyBGM();
        // Only Normal arena shows the ticket selector, and the buff description box shrinks to
        // 120/76 to make room for it (180/126 otherwise). The onChange handler is attached first,
        // then every toggle is dimmed, and then OnSetUseTicketToggle enables the ones the VIP
        // level allows and selects the saved count.
        if (ArenaManager.Instance.arenaType == ArenaManager.ArenaType.Normal) {
            useTicketInfo.SetActive(true);
            bgBuffDesc.height = 120;
            labelBuffDesc.height = 76;
            selectedUseTicketCount = PlayerPrefsManager.Instance.GetInt("ArenaKeyFactor", 2);
            foreach (var toggle in useTicketList) {
                EventDelegate.Add(toggle.onChange, OnSelectUseTicketToggle);
                OnSetUseTicketButton(toggle, false);
            }
            OnSetUseTicketToggle();
        } else {
            useTicketInfo.SetActive(false);
            bgBuffDesc.height = 180;
            labelBuffDesc.height = 126;
        }
    }

    /// <summary>
    /// In RivalBattle the double-point buff is disabled. Any character with no skill whose id
    /// contains "EX_" loses the EX-skill buff. Each loop stops at the first matching entry, so only
    /// one entry per buff is disabled.
    /// </summary>
    void setDisableButtons() {
        if (ArenaManager.Instance.arenaType == ArenaManager.ArenaType.RivalBattle) {
            foreach (GameObject listContents in ArenaBuffListController.buffList) {
                if (listContents.GetComponent<StageBuffListContents>().iconBuff.spriteName.Equals(DOUBLE_POINT_BUFF)) {
                    ArenaBuffListController.DisableBuffButton(listContents);
                    break;
                }
            }
        }

        bool hasExSkill = false;
        foreach (var skill in PlayerManager.Instance.currentCharacterInfo.skillContainer.skillList) {
            if (skill.skillId.Contains("EX_")) {
                hasExSkill = true;
                break;
            }
        }

        if (!hasExSkill) {
            foreach (GameObject listContents in ArenaBuffListController.buffList) {
                if (listContents.GetComponent<StageBuffListContents>().iconBuff.spriteName.Equals(EX_BUFF)) {
                    ArenaBuffListController.DisableBuffButton(listContents);
                    break;
                }
            }
        }
    }
    
    /// <summary>
    /// The sound component is added on first use. The click path is the default sound and is played
    /// at the end of the method; branches that return early skip that play.
    /// </summary>
    void OnClickButtonEvent(GameObject _go) {
        if (!gameObject.GetComponent<UISoundController>()) {
            gameObject.AddComponent<UISoundController>();
        }

        string _soundPath = "Sound/Prefab/UI/Button_Click";
        //	default Click Sound

        switch ((ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name)) {
            case ButtonType.Button_GoArenaOpponent:
                SceneLoader.LoadBack();
                break;
            case ButtonType.Button_GameStart:

                // The start sound is played here because the failed checks below return before the
                // play at the end of the method.
                _soundPath = "Sound/Prefab/UI/Button_StageStart";

                gameObject.GetComponent<UISoundController>().prefabName = _soundPath;
                gameObject.GetComponent<UISoundController>().Play();

                // The checks run in this order: the ticket check for the current arena type, then
                // a full equipment inventory, then a full socket inventory. The first failure
                // shows its popup and returns. For example, Normal arena with arenaCount 3 and
                // selectedUseTicketCount 5 gets the RequestArenaTicket popup.
                if (ArenaManager.Instance.arenaType == ArenaManager.ArenaType.RivalBattle &&
                    PlayerManager.Instance.currentCharacterInfo.rivalBattleCount < 1) {
                    popupType = PopupType.NotEnoughRivaleBattleTicket;
                    Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300,
                        Locale.Locale.Localize("UI.Shop.NotEnoughRivaleBattleTicket"), 16);
                    return;
                } else if (ArenaManager.Instance.arenaType == ArenaManager.ArenaType.Normal &&
                    PlayerManager.Instance.arenaCount < selectedUseTicketCount) {
                    popupType = PopupType.RequestArenaTicket;
                    builder.Length = 0;
                    // Wraps the localized ticket name in brackets inside the NGUI colour tag
                    // [7c0000]...[-], and passes it as the second format argument after the plain
                    // name.
                    builder.Append("[7c0000][");
                    builder.Append(Locale.Locale.Localize("UI.Common.ARENA_TICKET"));
                    builder.Append("][-]");
                    string _str = string.Format(Locale.Locale.Localize("UI.Shop.RequestTicket"), Locale.Locale.Localize("UI.Common.ARENA_TICKET"), builder.ToString());
                    Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300,
                        _str, 16);
                    return;
                } else if (ArenaManager.Instance.arenaType == ArenaManager.ArenaType.TeamArena &&
                    PlayerManager.Instance.currentCharacterInfo.teamArenaCount < 1) {
                    popupType = PopupType.RequestArenaTicket;
                    builder.Length = 0;
                    builder.Append("[7c0000][");
                    builder.Append(Locale.Locale.Localize("UI.Common.TEAM_ARENA_TICKET"));
                    builder.Append("][-]");
                    string _str = string.Format(Locale.Locale.Localize("UI.Shop.RequestTicket"), Locale.Locale.Localize("UI.Common.TEAM_ARENA_TICKET"), builder.ToString());
                    Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300,
                        _str, 16);
                    return;
                } else if (isInvenFull) {
                    Popup.ShowPopupInventoryFull("Root Panel");
                    popupType = PopupType.None;
                    return;
                } else if (isSocketInvenFull) {
                    popupType = PopupType.RequestOpenSocketSlot;
                    Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300,
                        "UI.Socket.RequestOpenSlot", 16);
                    return;
                } else {
                    // Reached only when every check passed. Normal and Revenge share StartArena,
                    // and the bool is true only for Revenge.
                    PlayerManager.Instance.ClearPrevSceneStack();
                    if (ArenaManager.Instance.arenaType == ArenaManager.ArenaType.Normal) {
                        startArenaController.StartArena(selectedBuffList, false);
                    } else if (ArenaManager.Instance.arenaType == ArenaManager.ArenaType.Revenge) {
                        startArenaController.StartArena(selectedBuffList, true);
                    } else if (ArenaManager.Instance.arenaType == ArenaManager.ArenaType.TeamArena) {
                        // Team mate ids fall back to string.Empty when the list has fewer than one
                        // or two entries.
                        string firstUserId = ArenaManager.Instance.teamMate.Count > 0 ? ArenaManager.Instance.teamMate[0].id : string.Empty;
                        string secondUserId = ArenaManager.Instance.teamMate.Count > 1 ? ArenaManager.Instance.teamMate[1].id : string.Empty;
                        startTeamArenaController.StartTeamArena(selectedBuffList, firstUserId, secondUserId);
                    } else if (ArenaManager.Instance.arenaType == ArenaManager.ArenaType.RivalBattle && !startButtonPressed) {
                        startButtonPressed = true;
                        startRivalBattleController.StartRivalBattle(selectedBuffList);
                    }
                }
                break;
            // Opens the team arena ticket shop for TeamArena and the arena ticket shop for Normal
            // or Revenge. RivalBattle does nothing here.
            case ButtonType.Button_Ticket:
                if (ArenaManager.Instance.arenaType == ArenaManager.ArenaType.TeamArena) {
                    PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.TEAM_ARENA_TICKET, 100);
                }
                else if (ArenaManager.Instance.arenaType == ArenaManager.ArenaType.Normal ||
                         ArenaManager.Instance.arenaType == ArenaManager.ArenaType.Revenge) {
                    PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.ARENA_TICKET, 100);
                }
                break;
            case ButtonType.ToggleSelectTicket_2:
            case ButtonType.ToggleSelectTicket_3:
            case ButtonType.ToggleSelectTicket_5:
            case ButtonType.ToggleSelectTicket_8:
                // For example, "ToggleSelectTicket_5" splits to "5", which becomes the tooltip key
                // suffix.
                var parseString = _go.name.Split('_');
                OnShowUseTicketTooltip(parseString[1]);
                break;
        }

        gameObject.GetComponent<UISoundController>().prefabName = _soundPath;
        gameObject.GetComponent<UISoundController>().Play();
    }

    /// <summary>
    /// Shows a toggle as enabled or dimmed. The activeSprite's active flag set here also marks
    /// whether the toggle may be chosen, and OnSelectUseTicketToggle reads that flag.
    /// </summary>
    void OnSetUseTicketButton(UIToggle _toggle, bool _isEnabled) {
        var button = _toggle.gameObject.GetComponent<UIButton>();
        button.SetState(UIButtonColor.State.Normal, false);
        button.normalSprite = _isEnabled ? "icon_card_2_spend" : "icon_card_2_spend_dim";
        _toggle.gameObject.GetComponentInChildren<UILabel>().color = _isEnabled ? Color.white : Color.gray;
        _toggle.gameObject.GetComponentInChildren<UILabel>().applyGradient = _isEnabled;
        _toggle.activeSprite.gameObject.SetActive(_isEnabled);
    }

    void OnSetUseTicketToggle() {
        var vipCount = 1;
        // VIP thresholds are checked from the highest down, so vipCount is 1 to 4. For example, a
        // level that meets ArenaX3VipLevel but not ArenaX5VipLevel gives 3, which enables the
        // toggles for 2, 3 and 5 tickets.
        if (AccountManager.Instance.vipLevel >= StaticData.StaticDataManager.Instance.constants.ArenaX5VipLevel) {
            vipCount = 4;
        } else if (AccountManager.Instance.vipLevel >= StaticData.StaticDataManager.Instance.constants.ArenaX3VipLevel) {
            vipCount = 3;
        } else if (AccountManager.Instance.vipLevel >= StaticData.StaticDataManager.Instance.constants.ArenaX2VipLevel) {
            vipCount = 2;
        }

        for (int i = 0; i < vipCount; i++) {
            OnSetUseTicketButton(useTicketList[i], true);
        }

        // Turns on the toggle that matches the saved count. A count outside 2/3/5/8 maps to the
        // first toggle.
        useTicketList[getUseTicketIndex].value = true;
    }

    /// <summary>
    /// Acts only when a toggle turns on. If the toggle is enabled, the count is read from its name
    /// ("ToggleSelectTicket_8" gives 8). If it is dimmed, the toggle for the current count is
    /// turned back on, so the choice is reverted.
    /// </summary>
    void OnSelectUseTicketToggle() {
        if (UIToggle.current.value) {
            var parseString = UIToggle.current.name.Split('_');
            if (UIToggle.current.activeSprite.gameObject.activeSelf) {
                selectedUseTicketCount = System.Convert.ToInt32(parseString[1]);
            } else {
                useTicketList[getUseTicketIndex].value = true;
            }
        }
    }

    /// <summary>
    /// If TryParse fails, count stays 0. When the selected count is at least the tooltip's count,
    /// the UseTicket_ text is shown, otherwise CloseUseTicket_. For example, with 3 selected, the
    /// tooltip for "5" uses UI.Arena.CloseUseTicket_5.
    /// </summary>
    public void OnShowUseTicketTooltip(string _index) {
        useTicketTooltip.SetActive(true);
        int count;
        int.TryParse(_index, out count);
        useTicketTooltip.GetComponentInChildren<UILabel>().text = selectedUseTicketCount >= count ?
            Locale.Locale.Localize("UI.Arena.UseTicket_" + _index) : Locale.Locale.Localize("UI.Arena.CloseUseTicket_" + _index);
    }

    public void OnCloseUseTicketTooltip() {
        useTicketTooltip.GetComponentInChildren<UILabel>().text = string.Empty;
        useTicketTooltip.SetActive(false);
    }

    /// <summary>
    /// Revenge takes its index and data from revengeOpponent. Every other type uses OpponentRank
    /// and opponent.
    /// </summary>
    void OnSetSelectedOpponent() {
        int index = ArenaManager.Instance.arenaType == ArenaManager.ArenaType.Revenge ?
            ArenaManager.Instance.revengeOpponent.grade : (int)ArenaManager.Instance.OpponentRank;

        ArenaOpponentContents.Index = index;
        if (ArenaManager.Instance.arenaType != ArenaManager.ArenaType.Revenge) {
            ArenaOpponentContents.OnSetData(ArenaManager.Instance.opponent);
        } else {
            ArenaOpponentContents.OnSetData(ArenaManager.Instance.revengeOpponent);
        }

        // Both reward labels are cleared first, so only the branch for the current type leaves
        // text behind.
        labelRewardInfo.text = string.Empty;
        labelTeamArenaRewardInfo.text = string.Empty;
        
        // TeamArena hides the icon and writes to its own label. The other types set the icon
        // sprite for their reward.
        iconRewardCash.SetActive(ArenaManager.Instance.arenaType != ArenaManager.ArenaType.TeamArena);
        if (ArenaManager.Instance.arenaType == ArenaManager.ArenaType.RivalBattle) {
            iconRewardCash.GetComponent<UISprite>().spriteName = "icon_CASH";
            // opponent.winCount is used as an index into the rival battle step list, so it must be
            // below that list's length or this line throws.
            var stepData = StaticData.StaticDataManager.Instance.RivalBattleInfo.stepDataList[ArenaManager.Instance.opponent.winCount];
            labelRewardInfo.text = stepData.rewardCash.ToString();
        } else if (ArenaManager.Instance.arenaType == ArenaManager.ArenaType.Normal) {
            iconRewardCash.GetComponent<UISprite>().spriteName = "icon_CASH";
            labelRewardInfo.text = "1 / " + string.Format(Locale.Locale.Localize("UI.Arena.RewardPoint"), ArenaManager.Instance.opponent.winPoint.ToString());
        } else if (ArenaManager.Instance.arenaType == ArenaManager.ArenaType.TeamArena) {
            labelTeamArenaRewardInfo.text = string.Format(Locale.Locale.Localize("UI.Arena.TeamBattleRewardPoint"), ArenaManager.Instance.opponent.winPoint.ToString());
        } else if (ArenaManager.Instance.arenaType == ArenaManager.ArenaType.Revenge) {
            iconRewardCash.GetComponent<UISprite>().spriteName = "icon_revengecoin";
            labelRewardInfo.text = "1 / " + string.Format(Locale.Locale.Localize("UI.Arena.RewardPoint"),
                                                          StaticData.Constants.ARENA_REVENGE_SCORELIST[ArenaManager.Instance.revengeOpponent.grade].ToString());
        }
    }

	/// <summary>
	/// Appends one model per owned buff item to buffListData, using the buffShop entry for its
	/// BuffItemId, and never clears the list first; UpdateByMail clears it before calling. Items
	/// marked UsedBefore are preselected into selectedBuffList. The whole list then goes to the
	/// list controller.
	/// </summary>
	public void UI_SetArenaBuffList(List<BuffItem> _buffItemList) {
		foreach (var item in _buffItemList) {
			var buffData = StaticData.StaticDataManager.Instance.buffShop[item.BuffItemId];
			StageBuffUiModel buffModel = new StageBuffUiModel ();
			buffModel.UniqueId = buffData.Id;
			buffModel.BuffId = buffData.BuffId;
            buffModel.BuffTitle = (string) buffData.BuffTitle;
			buffModel.BuffDescription = buffData.BuffDescription;
			buffModel.Price = buffData.Price;
			buffModel.PaymentType = buffData.PaymentType;
			buffModel.BuffLevel = buffData.BuffLevel;
			buffModel.Count = item.Count;
            buffModel.UsedBefore = item.UsedBefore;

            if (buffModel.UsedBefore && !selectedBuffList.Contains(buffModel.UniqueId)) {
                selectedBuffList.Add(buffModel.UniqueId);
            }

			buffListData.Add(buffModel);
		}

		ArenaBuffListController.OnSetAreanaBuffData (buffListData);
    }

    /// <summary>
    /// Adds or removes one id in response to a buff icon change. The Contains checks keep the list
    /// free of duplicates and make a repeated uncheck harmless.
    /// </summary>
    public void UI_OnCotrolArenaBuff(string uniqueId, bool _isChecked) {
		if (_isChecked) {
			// 버프아이콘을 눌렀을때 checked
			if (!selectedBuffList.Contains(uniqueId)) {
				selectedBuffList.Add(uniqueId);
			}
		} else {
			if (selectedBuffList.Contains(uniqueId)) {
				selectedBuffList.Remove(uniqueId);
			}

		}
		string _strTemp = string.Empty;
		foreach (var str in selectedBuffList) {
			_strTemp = _strTemp + str + " , ";
		}
	}

    /// <summary>
    /// Returns the live list, not a copy, so changes made by the caller change this selection.
    /// </summary>
    public List<string> GetSelectedBuffList() {
        return selectedBuffList;
    }


    /// <summary>
    /// An equipment inventory counts as full only when ItemCount is above Size, but a socket
    /// inventory already counts as full when ItemCount equals Size. For example, with Size 100 and
    /// 100 items, only the socket flag is true. If several inventories share a tab type, the last
    /// one in the list decides.
    /// </summary>
    public void UI_ResultInventoryInfo() {
        List<AbstractInventoryController> _inventories = InventoryManager.Instance.GetInventories();

        foreach (AbstractInventoryController _inventory in _inventories) {
            if (_inventory.InvenType == StaticData.ItemData.InventoryTabType.EQUIPMENT_TAB) {
                isInvenFull = _inventory.ItemCount > _inventory.Size;
            }

            if (_inventory.InvenType == StaticData.ItemData.InventoryTabType.SOCKET_TAB) {
                isSocketInvenFull = _inventory.ItemCount >= _inventory.Size;
            }
        }
    }


    public void UI_UpdateArenaTicket() {

        // Needs an ArenaInfo component on the ArenaInfo object.
        ArenaInfo.GetComponent<ArenaInfo>().UpdateArenaTicket();
    }


    void LoadScence(string _scene) {
        SceneLoader.Load(_scene);
    }

    /// <summary>
    /// 팝업 /////////////////////////////////////////////////////////////////
    /// </summary>
    public void UI_OnShowPopup(Popup.PopupSetType _type, string _str) {
        Popup.ShowPopup(_type, "Root Panel", 450, 300, _str, 20);
    }

    /// <summary>
    /// Runs the action for the recorded popup type, then resets popupType to None. Error and types
    /// without a case just close.
    /// </summary>
    void SendPopupOk() {
        switch (popupType) {
            case PopupType.Error:
                // 에러일때 ok창을 누르면 창을 닫게된다.
                break;
            case PopupType.RequestOpenSlot:
                LoadScence(StaticData.StaticdataConstants.SCENE_INVENTORY);
                break;
            case PopupType.RequestOpenSocketSlot:
                LoadScence(StaticData.StaticdataConstants.SCENE_SOCKET);
                break;
            case PopupType.RequestArenaTicket:
                if (ArenaManager.Instance.arenaType == ArenaManager.ArenaType.TeamArena) {
                    PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.TEAM_ARENA_TICKET, 100);
                } else {
                    PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.ARENA_TICKET, 100);
                }
                break;
			case PopupType.QietGame:
				Application.Quit ();
				break;
        }

        popupType = PopupType.None;
    }

    /// <summary>
    /// For RequestOpenSlot with accountMaxLevel below OPEN_PET_LEVEL, it shows a level-requirement
    /// message and returns with popupType set to Error, so that message's OK does nothing more. A
    /// high enough level loads the pet scene instead. Every other path resets popupType to None.
    /// </summary>
    void SendPopupNo() {
		switch (popupType) {
			case PopupType.RequestOpenSlot:
				if (PlayerManager.Instance.accountMaxLevel < StaticData.Constants.OPEN_PET_LEVEL) {
					popupType = PopupType.Error;
					builder.Length = 0;
					// The builder forms the red, colour-tagged level requirement text used as the
					// second format argument.
					builder.Append("[e10702]");
					builder.Append(Locale.Locale.Localize("UI.Status.Level"));
					builder.Append(" ");
					builder.Append(StaticData.Constants.OPEN_PET_LEVEL);
					builder.Append("[-]");
					string _str = string.Format (Locale.Locale.Localize ("UI.Tutorial.CloseButton.Pet"), "[e10702][" + Locale.Locale.Localize ("UI.Lobby.Pet") + "][-]", builder.ToString ());
					UI_OnShowPopup (Popup.PopupSetType.OneButton, _str);
					return;
				} else {
					LoadScence (StaticData.StaticdataConstants.SCENE_PET);
				}
				break;
		}

		popupType = PopupType.None;
    }

    /// <summary>
    /// Saves the current selection to the local database, rebuilds the buff list from the
    /// character's buff items, refreshes the ticket display, and then calls InitUsedBuffItemList.
    /// buffListData is cleared first because UI_SetArenaBuffList only appends.
    /// </summary>
    public void UpdateByMail(List<InventoryModel> itemList) {
        LocalDatabaseManager.Instance.SaveUsedBuffItemList(selectedBuffList);
        buffListData.Clear();
        UI_SetArenaBuffList(PlayerManager.Instance.currentCharacterInfo.buffItemList);
        UI_UpdateArenaTicket();
        LocalDatabaseManager.Instance.InitUsedBuffItemList();
    }

    /// <summary>
    /// Maps the ticket counts 2, 3, 5 and 8 to toggle indexes 0 to 3. Any other count falls back to
    /// 0.
    /// </summary>
    int getUseTicketIndex {
        get {
            if (selectedUseTicketCount == 2) {
                return 0;
            } else if (selectedUseTicketCount == 3) {
                return 1;
            } else if (selectedUseTicketCount == 5) {
                return 2;
            } else if (selectedUseTicketCount == 8) {
                return 3;
            }

            return 0;
        }
    }

    /// <summary>
    /// While enabled, this screen stays on the back-key stack, so the back key reaches
    /// BackKeyResponse.
    /// </summary>
    void OnEnable() {
        PushStack();
    }

    void OnDisable() {
        RemoveStack();
    }

    #region IBackKeyResponse implementation

    public void PushStack() {
        BackKeyManager.Instance.PushPopup(this);
    }

    public void RemoveStack() {
        // Removes the screen only when BackKeyManager.IsInit is true.
        if (BackKeyManager.IsInit)
            BackKeyManager.Instance.RemovePopup(this);
    }

    /// <summary>
    /// Treats the back key like a press of the object named Button_GoArenaOpponent, which goes back
    /// a scene and plays the click sound. The call needs that object to be active in the scene.
    /// </summary>
    public void BackKeyResponse() {
        var backButton = GameObject.Find("Button_GoArenaOpponent");
        OnClickButtonEvent(backButton);
    }
    #endregion
}
