/*
 * Drives one lobby mode button. OnSetData picks which of three mode panels to show for the given
 * StageModeType, fills that panel's labels and sprite, and attaches the click sound that OnClick
 * and OnHideCloseButton later play. The monster wave and arena panels are either locked behind a
 * level gate, shown through closeButton, or show ticket counts as current/max text. The current
 * count is wrapped in red color markup once it reaches the maximum. UpdateTickets and
 * UpdateStamina refresh those counts later, choosing what to update from which panel is active and
 * whether the lock is showing. One shared StringBuilder is cleared before every use. The monster
 * wave path also requests world raid ranking data and shows its display while a season is running.
 */
using UnityEngine;
using System.Text;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;

public class ModeListContents : MonoBehaviour
{
    public GameObject stageModeType;
    public GameObject monsterWaveType;
    public GameObject arenaType;
    public GameObject closeButton;
    public GameObject newMark;
    public UISprite modeSprite;
    public UILabel labelType;
    public UILabel labelCloseButton;
    public UILabel labelStaminaTimer;
    public LobbySupportBuffDisplayController supportBuff;
	public WorldRaidDisplayController worldRaidDisplay;
    /// <summary>
    /// Set by OnSetData and read by OnClick, and by ModeListController when it routes calls to the
    /// entry for one specific mode.
    /// </summary>
    public ModeListController.StageModeType type;

    /// <summary>
    /// Reused by every method here; each use starts by setting Length to 0 so text built for one
    /// label never leaks into the next.
    /// </summary>
    private StringBuilder builder = new StringBuilder();

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Must run before OnClick or OnHideCloseButton, because it adds the UISoundController those
    /// methods call without a null check. All three panels are hidden first, so calling it again
    /// with another type leaves only the new type's panel active.
    /// </summary>
    public void OnSetData(ModeListController.StageModeType _type)
    {
        if (!gameObject.GetComponent<UISoundController>())
        {
            gameObject.AddComponent<UISoundController>();
        }
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";

        stageModeType.SetActive(false);
        monsterWaveType.SetActive(false);
        arenaType.SetActive(false);

        type = _type;
        switch (type)
        {
            case ModeListController.StageModeType.STAGEMODE:
                OnSetStageModeInfo();
                break;
            case ModeListController.StageModeType.MONSTERWAVE:
                OnSetMonsterWaveInfo();
                break;
            case ModeListController.StageModeType.ARENA:
                OnSetArenaInfo();
                break;
        }
        // The sprite name is built from the enum member name, so STAGEMODE maps to the sprite
        // Mode_STAGEMODE; renaming an enum member needs a matching sprite.
        builder.Length = 0;
        builder.Append("Mode_");
        builder.Append(type);
        modeSprite.spriteName = builder.ToString();

        supportBuff.SetData(_type);
    }

    /// <summary>
    /// Pushes the current character's stamina and next refresh time into the stage panel's
    /// StaminaController. It does nothing when there is no current character, no stage panel, an
    /// inactive stage panel or no such controller.
    /// </summary>
    public void UpdateStamina()
    {
        if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo != null)
        {
            if (stageModeType)
            {
                if (stageModeType.activeSelf)
                {
                    StaminaController controller = stageModeType.GetComponent<StaminaController>();
                    if (controller)
                    {
                        controller.Set(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.stamina, SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.nextStaminaUpdateTime);
                    }
                }
            }
        }
    }

    // Update is called once per frame
    public void Update()
    {
    }

    /// <summary>
    /// Refreshes only the active panel. Monster wave and arena counts are skipped while the level
    /// lock overlay is up, so the label that was cleared for the locked state is not overwritten.
    /// </summary>
    public void UpdateTickets()
    {
        if (stageModeType.activeSelf)
        {
            UpdateStamina();
        }
        else if (monsterWaveType.activeSelf && !closeButton.activeSelf)
        {
            int current = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveCount;
            builder.Length = 0;
            builder.Append("[FF0000]");
            builder.Append(current);
            builder.Append("[-]");
            // Example: a count of 5 with a max of 5 gives [FF0000]5[-]/5, shown in red; a count of
            // 3 with a max of 5 gives the plain text 3/5.
            string currentColor = current >= SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveMax ? builder.ToString() : current.ToString();

            builder.Length = 0;
            builder.Append(currentColor);
            builder.Append("/");
            builder.Append(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveMax);
            monsterWaveType.GetComponentInChildren<UILabel>().text = builder.ToString();
        }
        else if (arenaType.activeSelf && !closeButton.activeSelf)
        {
            // The arena panel has two ticket labels told apart by object name. Label_Ticket gets
            // the solo arena count, read from PlayerManager itself, and Label_Ticket2 gets the
            // team arena count from the current character.
            UILabel[] labels = arenaType.GetComponentsInChildren<UILabel>();
            int current = SingletonMonoBehaviour<PlayerManager>.Instance.arenaCount;
            builder.Length = 0;
            builder.Append("[FF0000]");
            builder.Append(current);
            builder.Append("[-]");
            string currentColor = current >= SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.arenaMax ? builder.ToString() : current.ToString();
            builder.Length = 0;
            builder.Append(currentColor);
            builder.Append("/");
            builder.Append(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.arenaMax);
            string arenaTickets = builder.ToString();

            current = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.teamArenaCount;
            builder.Length = 0;
            builder.Append("[FF0000]");
            builder.Append(current);
            builder.Append("[-]");
            currentColor = current >= SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.teamArenaMax ? builder.ToString() : current.ToString();
            builder.Length = 0;
            builder.Append(currentColor);
            builder.Append("/");
            builder.Append(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.teamArenaMax);
            string teamArenaTickets = builder.ToString();
            // Labels with any other name are left untouched.
            foreach (UILabel label in labels)
            {
                if (label.name == "Label_Ticket")
                {
                    label.text = arenaTickets;
                }
                else if (label.name == "Label_Ticket2")
                {
                    label.text = teamArenaTickets;
                }
            }
        }
    }

    private void OnSetStageModeInfo()
    {
        stageModeType.SetActive(true);
        labelType.text = Locale.Locale.Localize("UI.Lobby.StageMode");
    }

    private void OnSetMonsterWaveInfo()
    {
        monsterWaveType.SetActive(true);
       
        // The mode is locked when the level stored in dicTut under MonsterWave is above the player
        // level. For a required level of 10 and a player level of 8, the close button shows with
        // the formatted level text. At equal levels the mode is open.
        closeButton.SetActive((SingletonMonoBehaviour<UILobbyManager>.Instance.dicTut["MonsterWave"] > SingletonMonoBehaviour<PlayerManager>.Instance.level));

        if (closeButton.activeSelf)
        {
            labelType.text = string.Empty;
            labelCloseButton.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), SingletonMonoBehaviour<UILobbyManager>.Instance.dicTut["MonsterWave"].ToString());
            
            // Clears the ticket text so a locked panel shows no counts.
            monsterWaveType.GetComponentInChildren<UILabel>().text = string.Empty;
        }
        else
        {
            labelType.text = Locale.Locale.Localize("UI.Lobby.ChallengeMode");
            int current = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveCount;
            builder.Length = 0;
            builder.Append("[FF0000]");
            builder.Append(current);
            builder.Append("[-]");
            string currentColor = current >= SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveMax ? builder.ToString() : current.ToString();

            builder.Length = 0;
            builder.Append(currentColor);
            builder.Append("/");
            builder.Append(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveMax);
            monsterWaveType.GetComponentInChildren<UILabel>().text = builder.ToString();

            // Hands this button's new mark object to the lobby manager so it can toggle it, then
            // asks the server for world raid ranking data; the reply arrives as a string in
            // OnGetWorldRaidMyRankingInfo.
            SingletonMonoBehaviour<UILobbyManager>.Instance.MonsterWaveNewSeasonMark = newMark;
            NetworkManager.Instance.RequestAuto("WorldRaid/RankingInfo", MessageData.Data
            (),OnGetWorldRaidMyRankingInfo);
        }
    }

    private void OnSetArenaInfo()
    {
        arenaType.SetActive(true);

        // Same level gate as monster wave, using the Arena entry of dicTut.
        closeButton.SetActive((SingletonMonoBehaviour<UILobbyManager>.Instance.dicTut["Arena"] > SingletonMonoBehaviour<PlayerManager>.Instance.level));

        if (closeButton.activeSelf)
        {
            labelType.text = string.Empty;
            labelCloseButton.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), SingletonMonoBehaviour<UILobbyManager>.Instance.dicTut["Arena"].ToString());
            
            arenaType.GetComponentInChildren<UILabel>().text = string.Empty;
        }
        else
        {
            labelType.text = Locale.Locale.Localize("UI.Lobby.ArenaMode");
            int current = SingletonMonoBehaviour<PlayerManager>.Instance.arenaCount;
            builder.Length = 0;
            builder.Append("[FF0000]");
            builder.Append(current);
            builder.Append("[-]");
            string currentColor = current >= SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.arenaMax ? builder.ToString() : current.ToString();

            builder.Length = 0;
            builder.Append(currentColor);
            builder.Append("/");
            builder.Append(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.arenaMax);
            // Writes the solo count into the first child label found; the named-label pass below
            // then sets both ticket labels.
            arenaType.GetComponentInChildren<UILabel>().text = builder.ToString();

            labelType.text = Locale.Locale.Localize("UI.Lobby.ArenaMode");
            UILabel[] labels = arenaType.GetComponentsInChildren<UILabel>();
            current = SingletonMonoBehaviour<PlayerManager>.Instance.arenaCount;
            builder.Length = 0;
            builder.Append("[FF0000]");
            builder.Append(current);
            builder.Append("[-]");
            currentColor = current >= SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.arenaMax ? builder.ToString() : current.ToString();
            builder.Length = 0;
            builder.Append(currentColor);
            builder.Append("/");
            builder.Append(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.arenaMax);
            string arenaTickets = builder.ToString();

            current = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.teamArenaCount;
            builder.Length = 0;
            builder.Append("[FF0000]");
            builder.Append(current);
            builder.Append("[-]");
            currentColor = current >= SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.teamArenaMax ? builder.ToString() : current.ToString();
            builder.Length = 0;
            builder.Append(currentColor);
            builder.Append("/");
            builder.Append(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.teamArenaMax);
            string teamArenaTickets = builder.ToString();
            foreach (UILabel label in labels)
            {
                if (label.name == "Label_Ticket")
                {
                    label.text = arenaTickets;
                }
                else if (label.name == "Label_Ticket2")
                {
                    label.text = teamArenaTickets;
                }
            }

            // The new mark is registered only for an unlocked arena, as with monster wave.
            SingletonMonoBehaviour<UILobbyManager>.Instance.ArenaNewSeasonMark = newMark;
        }
    }

	/// <summary>
	/// Network callback: maps the JSON reply onto WRRankingInfoModel with LitJson and passes it to
	/// the overload below.
	/// </summary>
	private void OnGetWorldRaidMyRankingInfo(string res)
	{
		WRRankingInfoModel model = LitJson.JsonMapper.ToObject<WRRankingInfoModel>(res);
		OnGetWorldRaidMyRankingInfo(model);
	}
	
	/// <summary>
	/// A seasonFinishTime of 0 or less hides the world raid display and skips filling it; without
	/// an assigned display nothing happens.
	/// </summary>
	private void OnGetWorldRaidMyRankingInfo(WRRankingInfoModel info)
	{
		if (worldRaidDisplay == null)	return;
		worldRaidDisplay.gameObject.SetActive(info.seasonFinishTime > 0);
		if (worldRaidDisplay.gameObject.activeSelf)
			worldRaidDisplay.OnSetData(info);
	}
    #region Button Event
    /// <summary>
    /// Plays the click sound and asks the lobby manager to enter the mode stored in type.
    /// </summary>
    private void OnClick()
    {
        gameObject.GetComponent<UISoundController>().Play();
        SingletonMonoBehaviour<UILobbyManager>.Instance.UI_EnterModeType(type);
    }

    /// <summary>
    /// Removes the level lock overlay; once it is hidden, UpdateTickets starts refreshing this
    /// panel's ticket counts.
    /// </summary>
    public void OnHideCloseButton()
    {
        gameObject.GetComponent<UISoundController>().Play();
        closeButton.SetActive(false);
    }
    #endregion
}
