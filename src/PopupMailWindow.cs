/*
 * Mail popup with four tabs (account, character, striker, stamina), each showing one of the
 * current character's mail lists from PlayerManager's mail container. Start hooks every tab toggle
 * to OnSelectTab and then labels the tabs. Selecting a tab runs OnSetPage, which sets the bulk
 * buttons, tells the container which mail type is shown, sorts that list by send time and hands it
 * to mailListController, then refreshes the four "new" badges. selectedTab is the shared state
 * that lets OnUpdateMailList and the gain-all button act on whichever tab is showing.
 */
using System.Collections.Generic;
using UnityEngine;
using Locale;
using KritikaMobile.Network.Model;
using StaticData;
using Lobby.Inventory;
using System.Linq;

public class PopupMailWindow : PopupWindow
{
	public enum TabMenus
    {
        Tab_strMail,
		Tab_staminaMail,
        Tab_AccountMail,
        Tab_CharacterMail,
    }
	
    /// <summary>
    /// Prefix for localisation keys; joined with a tab name it gives e.g.
    /// "UI.Mail.Tab_AccountMail".
    /// </summary>
    private string MailTag = "UI.Mail.";

    public UIMailListController mailListController;

    //Tab
    public List<UIToggle> tabs;
    /// <summary>
    /// Holds a TabMenus name as a string, so it must parse back into the enum. It starts on the
    /// account tab, so OnUpdateMailList before any tab change reloads account mail.
    /// </summary>
    private string selectedTab = TabMenus.Tab_AccountMail.ToString();

    public PopupItemWindow PopupItemWindow;

    public GameObject gainAll;
    public GameObject deleteAll;

    [SerializeField]
    private GameObject accountNew;
    [SerializeField]
    private GameObject characterNew;
    public GameObject strikerNew;
    public GameObject staminaNew;

	/// <summary>
	/// Null entries in tabs get no handler; OnSetTab then assigns every tab its type and title.
	/// </summary>
	private void Start()
    {
        foreach (UIToggle tab in tabs)
        {
            if (tab != null)
            {
                EventDelegate.Add(tab.onChange, OnSelectTab);
            }
        }

        OnSetTab();
    }

    /// <summary>
    /// Indexes tabs 0 to 3 directly, so the list needs at least four entries, each carrying a
    /// TabButtonController. The visual order is account, character, striker, stamina, which differs
    /// from the enum order. The Type string set here is what OnSelectTab later passes to OnSetPage.
    /// </summary>
    private void OnSetTab()
    {
      tabs[0].gameObject.GetComponent<TabButtonController>().Type = TabMenus.Tab_AccountMail.ToString();
      tabs[1].gameObject.GetComponent<TabButtonController>().Type = TabMenus.Tab_CharacterMail.ToString();
      tabs[2].gameObject.GetComponent<TabButtonController>().Type = TabMenus.Tab_strMail.ToString();
      tabs[3].gameObject.GetComponent<TabButtonController>().Type = TabMenus.Tab_staminaMail.ToString();

      tabs[0].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize(MailTag + TabMenus.Tab_AccountMail.ToString());
      tabs[1].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize(MailTag + TabMenus.Tab_CharacterMail.ToString());
      tabs[2].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize(MailTag + TabMenus.Tab_strMail.ToString());
      tabs[3].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize(MailTag + TabMenus.Tab_staminaMail.ToString());
    }

    /// <summary>
    /// onChange fires on the toggle being switched off as well as the one switched on; checking
    /// value makes only the newly selected tab load its page.
    /// </summary>
    private void OnSelectTab()
    {
        if (UIToggle.current.value)
        {
            string type = UIToggle.current.GetComponent<TabButtonController>().Type;

            OnSetPage(type);
        }
    }

    private void OnSetPage(string _selectedTabType)
    {
		selectedTab = _selectedTabType;
		List<Mail> list = new List<Mail>();

		// Enum.Parse throws if the string is not a TabMenus name; the strings come from OnSetTab
		// or the default, so they match.
		switch((TabMenus)System.Enum.Parse(typeof(TabMenus), selectedTab))
        {
			// Only the striker and stamina tabs show the gain-all button; delete-all is shown at
			// the same position on every tab.
			case TabMenus.Tab_strMail:
				{
					gainAll.SetActive(true);
					deleteAll.SetActive(true);
					deleteAll.transform.localPosition = new Vector3(-441,107,1);
					list = PlayerManager.Instance.currentCharacterInfo.mailContainer.strikerMailList;
					PlayerManager.Instance.currentCharacterInfo.mailContainer.SetMail(Mail.Type.STRIKER);
					break;
				}
			case TabMenus.Tab_staminaMail:
				{
					gainAll.SetActive(true);
					deleteAll.SetActive(true);
					deleteAll.transform.localPosition = new Vector3(-441,107,1);
					list = PlayerManager.Instance.currentCharacterInfo.mailContainer.staminaMailList;
					PlayerManager.Instance.currentCharacterInfo.mailContainer.SetMail(Mail.Type.STAMINA);
					break;
				}
            case TabMenus.Tab_AccountMail:
                {
					gainAll.SetActive(false);
					deleteAll.SetActive(true);
					deleteAll.transform.localPosition = new Vector3(-441,107,1);
                    list = PlayerManager.Instance.currentCharacterInfo.mailContainer.accountMailList;
                    PlayerManager.Instance.currentCharacterInfo.mailContainer.SetMail(Mail.Type.ACCOUNT);
                    break;
                }
            case TabMenus.Tab_CharacterMail:
                {
					gainAll.SetActive(false);
					deleteAll.SetActive(true);
					deleteAll.transform.localPosition = new Vector3(-441,107,1);
                    list = PlayerManager.Instance.currentCharacterInfo.mailContainer.characterMailList;
                    // The character tab passes Mail.Type.EVENT to SetMail.
                    PlayerManager.Instance.currentCharacterInfo.mailContainer.SetMail(Mail.Type.EVENT);
                    break;
                }
        }
		// OrderBy builds a new list in ascending send time, oldest first, leaving the container's
		// list order untouched; mails with equal times keep their stored order. A null list skips
		// sorting and reaches the controller as null.
		if(list != null) {
			list = list.OrderBy(mail => TimeUtil.GetDateTime( mail.sendTime )).ToList();
		}
        mailListController.OnSetListData(list);

		// The badges are read after SetMail has run for the shown tab, and all four are refreshed
		// on every page load, not only the selected one.
		accountNew.SetActive(PlayerManager.Instance.currentCharacterInfo.mailContainer.accountNew);
		characterNew.SetActive(PlayerManager.Instance.currentCharacterInfo.mailContainer.characterNew);
		staminaNew.SetActive(PlayerManager.Instance.currentCharacterInfo.mailContainer.staminaNew);
		strikerNew.SetActive(PlayerManager.Instance.currentCharacterInfo.mailContainer.strikerNew);
    }

    /// <summary>
    /// Re-runs OnSetPage for selectedTab, rebuilding the sorted list and badges from the
    /// container's current data.
    /// </summary>
    public void OnUpdateMailList()
    {
        OnSetPage(selectedTab);
    }

    /// <summary>
    /// These handlers pass the mail id, and any gained items, straight to mailListController; this
    /// window keeps no per-mail state.
    /// </summary>
    public void OnMailDelete(string mailId)
    {
        mailListController.OnMailDelete(mailId);
    }

    public void OnMailRead(string mailId, List<InventoryModel> gainItemList)
    {
        mailListController.OnMailRead(mailId, gainItemList);
    }

    public void OnMailRead(string mailId)
    {
        mailListController.OnMailRead(mailId);
    }

    public void OnMailSend(string mailId)
    {
        mailListController.OnMailSend(mailId);
    }

    public void OnPressedButtonClosed()
    {
        Hide();
    }

    public void OnPressedButtonAllRemove()
    {
        mailListController.OnRemoveAll();
    }

    /// <summary>
    /// The stamina tab reads all its mail through ReadAll(STAMINA); any other tab uses OnGainAll.
    /// As gainAll is only shown on the striker and stamina tabs, this button reaches OnGainAll from
    /// the striker tab.
    /// </summary>
    public void OnPressedButtonGainAll()
    {
	    if(selectedTab.Equals (TabMenus.Tab_staminaMail.ToString ())) {
			mailListController.ReadAll(Mail.Type.STAMINA);
		} else {
        	mailListController.OnGainAll();
		}
    }

}
