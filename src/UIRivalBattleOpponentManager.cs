/*
 * Runs the rival battle opponent screen. SelectRivalController, found under the
 * GameController-tagged object, loads opponents, and the results come back through
 * UI_RequestRivalBattleOppenent and the expiry-time call. A one-second countdown coroutine shows
 * the time left and loads a fresh list when it runs out. The refresh button asks for confirmation
 * through a two-button popup, and on OK popupType decides whether a reload flagged as a cash
 * update follows. Choosing an opponent stores it in ArenaManager and loads the arena buff scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using KritikaMobile.Network.Model;
using UnityEngine;

public class UIRivalBattleOpponentManager : SingletonMonoBehaviour<UIRivalBattleOpponentManager>, IBackKeyResponse
{
    public enum ButtonType
    {
        Button_GoLobby,
        Button_Refresh,
        Button_Help,
    }

    public List<RivalBattleListContents> battleList = new List<RivalBattleListContents>();
    public ArenaOpponentRefreshButtonController ArenaOpponentRefreshButtonController;
    public UILabel labelTimer;

    public UILabel labelTicket;

    public GameObject	helpPopup;

    private SelectRivalController selectRivalController;

    [HideInInspector]
    public PopupType popupType;
    
    public enum PopupType
    {
        None,
        Error,
        RequestRefresh,
    }

    public override void Init()
    {
        // Without a GameController-tagged object, selectRivalController stays null and
        // UpdateRivalBattle does nothing.
        GameObject _target = GameObject.FindGameObjectWithTag("GameController");
        if (_target)
            selectRivalController = _target.GetComponentInChildren<SelectRivalController>();
        UpdateRivalBattle(false);
    }

    void Start()
    {

        if (SingletonMonoBehaviour<SoundManager>.Instance.BGMHelper != null)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.BGMHelper.PlayLobbyBGM();
        }

        // Falls back to the object named Button_TicketLabel_Ticket when no label is assigned. The
        // count shown is the current character's rivalBattleCount.
        if (labelTicket == null)
        {
            GameObject obj = GameObject.Find("Button_TicketLabel_Ticket");
            if (obj != null)
            {
                labelTicket = obj.GetComponent<UILabel>();
            }
        }

        if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo != null)
        {
            if (labelTicket != null)
            {
                labelTicket.text = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.rivalBattleCount.ToString();
            }
        }
    }
    
    private void OnPlaySound()
    {
        if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().Play();
    }

    public void OnClickButtonEvent(GameObject _go)
    {
        if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().Play();

        // Button names must match ButtonType members, because Enum.Parse throws on any other name.
        ButtonType buttonType = (ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name);
        switch (buttonType)
        {
            case ButtonType.Button_GoLobby:
                SceneLoader.LoadBack();
                break;

            case ButtonType.Button_Refresh:
                // Any cash above zero opens the confirmation with CAMBIO_AMOUNT_BY_REFRESH filled
                // into the localized text. popupType remembers which request the popup's OK
                // belongs to.
                if (SingletonMonoBehaviour<AccountManager>.Instance.Cash > 0)
                {
                    popupType = PopupType.RequestRefresh;
                    string _string = string.Format(Locale.Locale.Localize("UI.Arena.RefreshOpponent"), CAMBIO_AMOUNT_BY_REFRESH);
                    UI_OnShowPopup(Popup.PopupSetType.TwoButton, _string);
                }
                else
                {
                    popupType = PopupType.Error;
                    UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.SelectStage.NotEnoughCash");
                }
                break;

            case ButtonType.Button_Help:
                helpPopup.GetComponent<PopupWindow>().Show();
                break;
        }
    }

    public void UpdateRivalBattle(bool isCashUpdate)
    {
        //  different behavior depending on auto-refresh or manual-refresh
        if(selectRivalController)
            selectRivalController.LoadOpponent(isCashUpdate);
    }

    /// <summary>
    /// Fills each slot in battleList from the opponent at the same index, so opponentList must hold
    /// at least battleList.Count entries.
    /// </summary>
    public void UI_RequestRivalBattleOppenent(OpponentModel arenaOpponentModel)
    {
        for (int i = 0; i < battleList.Count; i++)
        {
            var opponentInfo = arenaOpponentModel.opponentList[i];
            
            battleList[i].Index = i;
            battleList[i].OnSetData(opponentInfo);
        }
    }

    public void UI_RequestRivalBattletUpdateTime(int expireTime)
    {
        // expireTime is in milliseconds, and integer division drops the remainder: 125500 gives
        // 125 seconds.
        int sec = expireTime / 1000;
        OnSetTimer(sec);
    }

    private void OnSetTimer(int _sec)
    {
        // StopAllCoroutines ends any running countdown before a new one starts, so only one timer
        // updates the label.
        StopAllCoroutines();
        OnSetTimeLabel(_sec);
        if (_sec > 0)
        {
            StartCoroutine(UpdateDateTimer(_sec));
        }
    }

    /// <summary>
    /// Counts down to zero inclusive: for 3 it shows 3, 2, 1 and 0 one second apart. After one more
    /// second, it requests a new opponent list without the cash flag.
    /// </summary>
    IEnumerator UpdateDateTimer(int _sec)
    {
        var waitCheck = new WaitForSeconds(1);
        int min = _sec;

        while (min > -1)
        {
            OnSetTimeLabel(min);
            yield return waitCheck;
            min--;
        }
        UpdateRivalBattle(false);
    }

    /// <summary>
    /// TimeSpan.Minutes holds only the minutes part, so hours are dropped: 125 shows 02:05, and
    /// 3725 also shows 02:05.
    /// </summary>
    private void OnSetTimeLabel(int _sec)
    {

		System.TimeSpan t = new System.TimeSpan(0,0,_sec);
		
		StringBuilder content = new StringBuilder();

		content.Append(GetAddZero(Mathf.FloorToInt((float)t.Minutes)));
		content.Append(":");
		content.Append(GetAddZero(Mathf.FloorToInt((float)t.Seconds)));
		
		labelTimer.text = content.ToString();
    }

    private string GetAddZero(int _num)
    {
        string str = "";
        if (_num < 10)
        {
            str = "0" + _num.ToString();
        }
        else
        {
            str = _num.ToString();
        }

        return str;
    }

    /// <summary>
    /// Only the local cash value changes here, and the player info display is refreshed to match.
    /// </summary>
    public void UI_RequestCashDecrement(int value)
    {
        SingletonMonoBehaviour<AccountManager>.Instance.Cash -= value;
		SingletonMonoBehaviour<PlayerInfoController>.Instance.UpdateAll();
    }

    /// <summary>
    /// ArenaManager receives the opponent and the RivalBattle type before the scene load starts.
    /// </summary>
    public void UI_SelectRivalBattleOpponent(OpponentModel.Opponent opponent)
    {
        SingletonMonoBehaviour<ArenaManager>.Instance.opponent = opponent;
        SingletonMonoBehaviour<ArenaManager>.Instance.arenaType = ArenaManager.ArenaType.RivalBattle;

        LoadScene(StaticData.StaticdataConstants.ARENA_BUFF);
    }

    public void UI_SetArenaResetTime(System.DateTime time)
    {
        
    }

    private const string CAMBIO_AMOUNT_BY_REFRESH = "1";
    public void OnSelectRivalBattle(OpponentModel.Opponent _info)
    {
        UI_SelectRivalBattleOpponent(_info);
    }

    private void LoadScene(string sceneName)
    {
        SceneLoader.Load(sceneName);
    }

    public void UI_OnShowPopup(Popup.PopupSetType _type, string _str)
    {
        Popup.ShowPopup(_type, "Root Panel", 450, 300, _str, 20);
    }

    /// <summary>
    /// Only a RequestRefresh popup does work on OK, and every reply resets popupType to None.
    /// </summary>
    private void SendPopupOk()
    {
        switch (popupType)
        {
            case PopupType.RequestRefresh:
                UpdateRivalBattle(true);
                break;
        }

        popupType = PopupType.None;
    }

    private void SendPopupNo()
    {
        popupType = PopupType.None;
    }

    void OnEnable()
    {
        PushStack();
    }

    void OnDisable()
    {
        RemoveStack();
    }

    public void PushStack()
    {
        SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
    }

    public void RemoveStack()
    {
        if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
        {
            SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
        }
    }

    /// <summary>
    /// The back key behaves like pressing Button_GoLobby, which is found by name.
    /// </summary>
    public void BackKeyResponse()
    {
        var go = GameObject.Find("Button_GoLobby");
        OnClickButtonEvent(go);
    }
}
