/*
 * Runs the environment settings popup, which has three pages: settings, info and staff. Start
 * wires the tab toggles to OnSelectTab and opens the Info page through OnSetTab. It then checks
 * the option toggle that matches each stored setting, fills the labels, and shows or hides buttons
 * based on locale, links and guest login. Option clicks go through OnClickEvent, which the shared
 * firstCall flag silences until half a second after the Settings page opens. In the push section,
 * the All toggle drives the server and local toggles through ToggleTogether, and each server or
 * local change runs CheckPushButtons to bring All back in line.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using KritikaMobile.Network;
using StaticData;
using Locale;

public class PopupEnvironmentSettingWindow : PopupWindow
{
    /// <summary>
    /// OnSetTab writes these names as strings into TabButtonController.Type, and OnSetPage compares
    /// against the same strings, so renaming a member changes which page a tab opens.
    /// </summary>
    public enum TabMenus
    {
        Tab_Setting,// 설정
        Tab_Info,   // 정보
        Tab_Maker,  // staff
    }
    /// <summary>
    /// OnClickButton parses the clicked GameObject's name into this enum, and GetButton matches on
    /// the same name, so each button object must be named exactly as one of these members.
    /// </summary>
    public enum Buttons
    {
        Button_ContactUs,       // 문의하기
        Button_Provision,       // 약관 조회
        Button_GoCharacterSelect,   // 캐릭터 선택 가기
        Button_Help,            // 도움 말
        Button_LogIn,           //로그인
        Button_LogOut,          //로그아웃
        Button_GoHIVE,          // 게임 계정정보창(internal) 게임씬가기
        Button_Community,       // 커뮤니티 버튼
    }

#region file variables
    /// <summary>
    /// Holds the tab type string last passed to OnSetPage.
    /// </summary>
    private string selectedTab;

    /// <summary>
    /// Shared by Start and FillVersionLabel; each use first resets Length to 0 so text from an
    /// earlier build does not carry over.
    /// </summary>
    private StringBuilder builder = new StringBuilder();
#endregion

    /// <summary>
    /// OnSetTab indexes entries 0 to 2 directly, so at least three entries, each with a
    /// TabButtonController, are required; index 0 is Info, 1 is Settings and 2 is Staff, which is
    /// not the enum order.
    /// </summary>
    public List<UIToggle> tabs;

    public GameObject Setting;
    public GameObject Info;
    public GameObject InfoCN;   // 중국전용 - Notice, Homepage, Community, Help 있음
    public GameObject Maker;



    public GameObject firstLogInReward;
    /// <summary>
    /// 로그인/로그아웃
    /// </summary>
    public GameObject LoginButton;
    public GameObject LogOutButton;
    public GameObject ContactUsButton;
    public GameObject ProvisionButton;
    public GameObject CommunityButton;

    public GameObject AllNotice;
    public GameObject ServerPushGameObj;
    public GameObject LocalPushGameObj;

    public GameObject BottomPushDescription;

    /// <summary>
    /// While true, OnClickEvent ignores every option toggle, so the onChange calls raised by
    /// LoadCurrentEnvironmentSetting or by re-showing the Settings page do not re-apply settings;
    /// AddToggleEvent clears it and OnSetPage sets it again for any other tab.
    /// </summary>
    private bool firstCall = true;

    /// <summary>
    /// Each list holds the radio-style options of one setting: the CheckBox component says which
    /// value an entry stands for, and its UIToggle says whether it is chosen.
    /// </summary>
    public List<PopupEnvironmentSettingWindowCheckBox> Graphic;
    public List<PopupEnvironmentSettingWindowCheckBox> BgSound;
    public List<PopupEnvironmentSettingWindowCheckBox> EffectSound;
    public List<PopupEnvironmentSettingWindowCheckBox> MissionNavigation;
    public List<PopupEnvironmentSettingWindowCheckBox> ForceTouch;
    public List<PopupEnvironmentSettingWindowCheckBox> AllPush;
    public List<PopupEnvironmentSettingWindowCheckBox> ServerPush;
    public List<PopupEnvironmentSettingWindowCheckBox> LocalPush;
    
    public UILabel cscodeLabel;
    public UILabel versionLabel;

    public GameObject CNobjStaffInformation;
    public UILabel   CNlabelBuildVersion;
    public UILabel   CNlabelServerInfo;

    public GameObject CNLogInButton;
    public GameObject CNLogOutButton;
    /// <summary>
    /// Tab events are added first, OnSetTab then shows the Info page, and
    /// LoadCurrentEnvironmentSetting sets firstCall before it changes any toggle, so OnClickEvent
    /// calls caused by that loading return early.
    /// </summary>
    void Start()
    {
        InfoCN.SetActive(false);

        foreach (UIToggle tab in tabs)
        {
            if (tab != null)
            {
                EventDelegate.Add(tab.onChange, OnSelectTab);
            }
        }

        OnSetTab();
        LoadCurrentEnvironmentSetting();

        // Unity's bool conversion on a UnityEngine.Object is false when the reference is null or
        // destroyed, so an unassigned label just skips this text.
        if (cscodeLabel)
        {
            builder.Length = 0;
            builder.Append(Locale.Locale.Localize("UI.EnvrionmentSetting.Info.maker.Desc"));
            builder.Append("\nCScode : ");
            builder.Append(SingletonMonoBehaviour<RalratiaManager>.Instance.vid);
            cscodeLabel.text = builder.ToString();
        }

        FillVersionLabel();

        // A localized link of exactly one space counts as "no link" here and hides the button; the
        // contact link below follows the same rule.
        string tmpLink = Locale.Locale.Localize("UI.EnvrionmentSetting.Info.Community.Link");
        if (CommunityButton != null)
        {
            CommunityButton.SetActive(tmpLink != " ");
        }

        string tmpCurrentLanguage = Locale.Locale.CurrentLanguage();
        if (ProvisionButton != null)
        {
            // The terms button shows only when the current language code is "ko", "en" or "ja".
            ProvisionButton.SetActive(tmpCurrentLanguage == "ko" || tmpCurrentLanguage == "en" || tmpCurrentLanguage == "ja");
        }

        string tmpLink2 = Locale.Locale.Localize("UI.EnvrionmentSetting.Info.ContactUs.Link");
        if (ContactUsButton != null)
        {
            ContactUsButton.SetActive(tmpLink2 != " ");
        }

        // A guest sees the login button and the first-login reward, and any other account sees the
        // logout button; unlike the buttons above, these three references have no null check and
        // must be assigned.
        if (SingletonMonoBehaviour<RalratiaManager>.Instance.isGuestLogin == true)
        {
            LoginButton.SetActive(true);
            LogOutButton.SetActive(false);
            firstLogInReward.SetActive(true);
        }
        else
        {
            LoginButton.SetActive(false);
            LogOutButton.SetActive(true);
            firstLogInReward.SetActive(false);
        }

        AllNotice.SetActive(true);
    }

    /// <summary>
    /// Gives each tab its type and localized title by fixed index, then opens the page of tabs[0],
    /// which is Info, by calling OnSetPage directly without changing any toggle value.
    /// </summary>
    private void OnSetTab()
    {
        tabs[1].gameObject.GetComponent<TabButtonController>().Type = TabMenus.Tab_Setting.ToString();
        tabs[0].gameObject.GetComponent<TabButtonController>().Type = TabMenus.Tab_Info.ToString();
        tabs[2].gameObject.GetComponent<TabButtonController>().Type = TabMenus.Tab_Maker.ToString();

        tabs[1].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize("UI.EnvrionmentSetting.Tab.Setting.Title");
        tabs[0].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize("UI.EnvrionmentSetting.Tab.Info.TItle");
        tabs[2].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize("UI.EnvrionmentSetting.Tab.Tab_Maker.TItle");

        string selectedTabType = tabs[0].gameObject.GetComponent<TabButtonController>().Type;
        OnSetPage(selectedTabType);
    }

    #region ResetEevironmentSetting
    /// <summary>
    /// Every block reads one current value from a manager or an account preference and walks its
    /// list. It sets true only on the first entry whose CheckBoxValue matches, then stops. It never
    /// sets any toggle to false, and an empty or non-matching list leaves the toggles as they are.
    /// For example, GraphicsQuality.Medium checks the entry marked Middle.
    /// </summary>
    private void LoadCurrentEnvironmentSetting()
    {
        firstCall = true;

        // Graphic
        UserSettingManager.GraphicsQuality graphicVal = SingletonMonoBehaviour<UserSettingManager>.Instance.graphicsQuality;
        // GraphicsQuality Medium pairs with CheckBoxValue.Middle; High and Low use matching names.
        foreach (PopupEnvironmentSettingWindowCheckBox tmpGraphic in Graphic)
        {
            // Graphic Setting 팝업에 있는 라디오 버튼 정보를 가져옴
            PopupEnvironmentSettingWindowCheckBox valueInfo = tmpGraphic.GetComponent<PopupEnvironmentSettingWindowCheckBox>();
            UIToggle checkValue = tmpGraphic.GetComponent<UIToggle>();

            // 버튼의 정보와 저장되어 있는 Option정보가 같은 경우 버튼 Toggle을 server로 부터 가져온 옵션으로 설정
            if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.High && graphicVal == UserSettingManager.GraphicsQuality.High)
            {
                checkValue.value = true;
                break;
            }
            else if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.Middle && graphicVal == UserSettingManager.GraphicsQuality.Medium)
            {
                checkValue.value = true;
                break;
            }
            else if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.Low && graphicVal == UserSettingManager.GraphicsQuality.Low)
            {
                checkValue.value = true;
                break;
            }
        }


        // BgSound
        bool bgSoundValue = SingletonMonoBehaviour<SoundManager>.Instance.MuteBgm;
        // MuteBgm is the inverse of the option: false (not muted) checks On, and true checks Off;
        // the effect sound block below does the same with MuteSfx.
        foreach (PopupEnvironmentSettingWindowCheckBox t in BgSound)
        {
            PopupEnvironmentSettingWindowCheckBox valueInfo = t.GetComponent<PopupEnvironmentSettingWindowCheckBox>();
            UIToggle checkValue = t.GetComponent<UIToggle>();

            if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.On && bgSoundValue == false)
            {
                checkValue.value = true;
                break;
            }
            else if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.Off && bgSoundValue == true)
            {
                checkValue.value = true;
                break;
            }
        }

        // Effect
        bool effectSoundValue = SingletonMonoBehaviour<SoundManager>.Instance.MuteSfx;
        foreach (PopupEnvironmentSettingWindowCheckBox e in EffectSound)
        {
            PopupEnvironmentSettingWindowCheckBox valueInfo = e.GetComponent<PopupEnvironmentSettingWindowCheckBox>();
            UIToggle checkValue = e.GetComponent<UIToggle>();

            if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.On && effectSoundValue == false)
            {
                checkValue.value = true;
                break;
            }
            else if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.Off && effectSoundValue == true)
            {
                checkValue.value = true;
                break;
            }
        }
         
        // 미션 화살표
        bool missionNavigationvalue = bool.Parse(SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetStringAccount("MissionNavigationSetting", "true"));
        // bool.Parse accepts only "true" or "false" in any letter case and throws FormatException
        // on anything else; the default "true" applies when the account has no stored value.
        foreach (PopupEnvironmentSettingWindowCheckBox e in MissionNavigation)
        {
            PopupEnvironmentSettingWindowCheckBox valueInfo = e.GetComponent<PopupEnvironmentSettingWindowCheckBox>();
            UIToggle checkValue = e.GetComponent<UIToggle>();

            if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.On && missionNavigationvalue == true)
            {
                checkValue.value = true;
                break;
            }
            else if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.Off && missionNavigationvalue == false)
            {
                checkValue.value = true;
                break;
            }
        }
        
        // Force Toouch
        bool forceTouchvalue = bool.Parse(SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetStringAccount("ForceTouchSetting2", "false"));
        // Unlike the mission arrow setting, this preference key defaults to "false", so a new
        // account starts with the Off entry checked.
        foreach (PopupEnvironmentSettingWindowCheckBox e in ForceTouch)
        {
            PopupEnvironmentSettingWindowCheckBox valueInfo = e.GetComponent<PopupEnvironmentSettingWindowCheckBox>();
            UIToggle checkValue = e.GetComponent<UIToggle>();

            if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.On && forceTouchvalue == true)
            {
                checkValue.value = true;
                break;
            }
            else if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.Off && forceTouchvalue == false)
            {
                checkValue.value = true;
                break;
            }
        }

        // All Push Notices
        bool allPushvalue = SingletonMonoBehaviour<RalratiaManager>.Instance.IsUsingPush;
        // The All option reflects IsUsingPush directly rather than being worked out from the
        // server and local values.
        foreach (PopupEnvironmentSettingWindowCheckBox p in AllPush)
        {
            PopupEnvironmentSettingWindowCheckBox valueInfo = p.GetComponent<PopupEnvironmentSettingWindowCheckBox>();
            UIToggle checkValue = p.GetComponent<UIToggle>();

            if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.On && allPushvalue == true)
            {
                checkValue.value = true;
                break;
            }
            else if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.Off && allPushvalue == false)
            {
                checkValue.value = true;
                break;
            }
        }
        
        // Server Push Notices
        bool serverPushvalue = SingletonMonoBehaviour<RalratiaManager>.Instance.IsUsingNotice;
        // Server push reflects IsUsingNotice, which ToggleServerPush changes through
        // SetNoticeEnable.
        foreach (PopupEnvironmentSettingWindowCheckBox s in ServerPush)
        {
            PopupEnvironmentSettingWindowCheckBox valueInfo = s.GetComponent<PopupEnvironmentSettingWindowCheckBox>();
            UIToggle checkValue = s.GetComponent<UIToggle>();

            if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.On && serverPushvalue == true)
            {
                checkValue.value = true;
                break;
            }
            else if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.Off && serverPushvalue == false)
            {
                checkValue.value = true;
                break;
            }
        } 
        
        // Local Push Notice
        bool localPushvalue = bool.Parse(SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetStringAccount("LocalPushNoticeSetting", "true"));
        // Local push defaults to "true" and is the same key that ToggleLocalPush writes.
        foreach (PopupEnvironmentSettingWindowCheckBox e in LocalPush)
        {
            PopupEnvironmentSettingWindowCheckBox valueInfo = e.GetComponent<PopupEnvironmentSettingWindowCheckBox>();
            UIToggle checkValue = e.GetComponent<UIToggle>();

            if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.On && localPushvalue == true)
            {
                checkValue.value = true;
                break;
            }
            else if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.Off && localPushvalue == false)
            {
                checkValue.value = true;
                break;
            }
        }
    }

    /// <summary>
    /// WaitForSeconds counts scaled game time, so firstCall stays true until 0.5 seconds of
    /// Time.timeScale-adjusted time have passed after the Settings page is shown.
    /// </summary>
    private IEnumerator AddToggleEvent()
    {
        yield return new WaitForSeconds(0.5f); // 메인화면에 다시 들어오면서 Onclick이벤트가 처리되면서 불필요한, 이벤트가 실행됨
        firstCall = false;
    }
    #endregion

    /// <summary>
    /// Builds "&lt;title&gt;: v &lt;VERSION&gt; (&lt;r&gt;) &lt;server&gt;", where r is the first
    /// character of the region ("n" when the region is null or empty). The server name is added
    /// only when the server isn't CDN_SERVICE. For example, region "kr" on CDN_SERVICE gives "(k) "
    /// with nothing after it.
    /// </summary>
    public void FillVersionLabel()
    {
        if (versionLabel)
        {
            string envStr = SingletonMonoBehaviour<NetworkManager>.Instance.GetRegion();
            if (string.IsNullOrEmpty(envStr))
            {
                envStr = "n";
            }
            bool isReal = true;

            if (SingletonMonoBehaviour<NetworkManager>.Instance.Server != NetworkManager.ServerType.CDN_SERVICE)
            {
                isReal = false;
            }

            builder.Length = 0;
            builder.Append(Locale.Locale.Localize("UI.EnvrionmentSetting.Info.Version.TItle"));
            builder.Append(": v ");
            builder.Append(Constants.VERSION);
            // envStr[0] is safe here because the empty case was replaced by "n" above.
            builder.Append(string.Format(" ({0}) {1}", envStr[0], (isReal == true ? string.Empty : SingletonMonoBehaviour<NetworkManager>.Instance.Server.ToString())));
            versionLabel.text = builder.ToString();
        }
    }

    /// <summary>
    /// UIToggle.current is the toggle whose onChange is firing. Both the tab turning off and the
    /// tab turning on raise it, so only the one now on opens its page.
    /// </summary>
    private void OnSelectTab()
    {
        if (UIToggle.current.value == true)
        {
            string selectedTabType = UIToggle.current.GetComponent<TabButtonController>().Type;
            OnSetPage(selectedTabType);
        }
    }

    /// <summary>
    /// Activates only the page whose type matches; the push description appears only with Settings.
    /// The version label is refreshed whenever Info is assigned, whichever tab is chosen.
    /// </summary>
    private void OnSetPage(string _selectedTabType)
    {
        selectedTab = _selectedTabType;

        if (Setting != null)
        {
            Setting.SetActive(TabMenus.Tab_Setting.ToString() == selectedTab ? true : false);
        }

        if (Info != null)
        {
            Info.SetActive(TabMenus.Tab_Info.ToString() == selectedTab ? true : false);
            FillVersionLabel();
        }

        if (Maker != null)
        {
            Maker.SetActive(TabMenus.Tab_Maker.ToString() == selectedTab ? true : false);
        }

        if (BottomPushDescription != null)
        {
            BottomPushDescription.SetActive(TabMenus.Tab_Setting.ToString() == selectedTab ? true : false);
        }

        // Opening Settings starts the delay that re-enables OnClickEvent; leaving for another page
        // blocks it again at once.
        if (TabMenus.Tab_Setting.ToString() == selectedTab)
        {
            StartCoroutine(AddToggleEvent());
        }
        else
        {
            firstCall = true;
        }
    }

    /// <summary>
    /// Checks the server and local entries that match isOn and applies each through its Toggle
    /// method with isCheck false. That way CheckPushButtons does not run and does not rewrite the
    /// All toggle this call came from. A list with no matching entry applies nothing for that
    /// channel.
    /// </summary>
    private void ToggleTogether(bool isOn)
    {
        foreach (PopupEnvironmentSettingWindowCheckBox s in ServerPush)
        {
            PopupEnvironmentSettingWindowCheckBox valueInfo = s.GetComponent<PopupEnvironmentSettingWindowCheckBox>();
            UIToggle checkValue = s.GetComponent<UIToggle>();

            if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.On && isOn == true)
            {
                checkValue.value = true;

                ToggleServerPush(isOn, false);
                break;
            }
            else if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.Off && isOn == false)
            {
                checkValue.value = true;

                ToggleServerPush(isOn, false);
                break;
            }
        }

        foreach (PopupEnvironmentSettingWindowCheckBox l in LocalPush)
        {
            PopupEnvironmentSettingWindowCheckBox valueInfo = l.GetComponent<PopupEnvironmentSettingWindowCheckBox>();
            UIToggle checkValue = l.GetComponent<UIToggle>();

            if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.On && isOn == true)
            {
                checkValue.value = true;

                ToggleLocalPush(isOn, false);
                break;
            }
            else if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.Off && isOn == false)
            {
                checkValue.value = true;

                ToggleLocalPush(isOn, false);
                break;
            }
        }
    }

    /// <summary>
    /// Applies the server notice flag; only in the "ko" locale it also queues and shows a system
    /// message whose {0} is today's date in yyyy.MM.dd form. With isCheck it then syncs the All
    /// toggle.
    /// </summary>
    private void ToggleServerPush(bool isOn, bool isCheck)
    {
        SingletonMonoBehaviour<RalratiaManager>.Instance.SetNoticeEnable(isOn);

        if (Locale.Locale.CurrentLanguage().Equals("ko"))
        {
            string serverOptionMsg = Locale.Locale.Localize("UI.EnvrionmentSetting.ServerPushNotice.Value.Off");
            if (isOn)
            {
                serverOptionMsg = Locale.Locale.Localize("UI.EnvrionmentSetting.ServerPushNotice.Value.On");
            }

            string systemMsg = string.Format(serverOptionMsg, System.DateTime.Now.ToString("yyyy.MM.dd"));
            SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(systemMsg);
            SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessageForNoneMonoBehaviour();
        }

        if (isCheck)
        {
            CheckPushButtons();
        }
    }

    /// <summary>
    /// Stores the choice as the account string "true" or "false". Turning it off also removes all
    /// local pushes, while turning it on only stores the flag here.
    /// </summary>
    private void ToggleLocalPush(bool isOn, bool isCheck)
    {
        if (isOn)
        {
            SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetStringAccount("LocalPushNoticeSetting", "true");
        }
        else
        {
            SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetStringAccount("LocalPushNoticeSetting", "false");
            SingletonMonoBehaviour<RalratiaManager>.Instance.RemoveAllLocalPush();
        }

        if (isCheck)
        {
            CheckPushButtons();
        }
    }

    /// <summary>
    /// Reads the toggle states, not the managers. When server or local is on but All is off, it
    /// checks All's On entry and enables push. When both are off but All is on, it checks All's Off
    /// entry and disables push. For example, with All on, local off and server just turned off, All
    /// flips to Off and SetPushEnable(false) runs.
    /// </summary>
    private void CheckPushButtons()
    {
        bool currentAll = false;

        foreach (PopupEnvironmentSettingWindowCheckBox p in AllPush)
        {
            PopupEnvironmentSettingWindowCheckBox valueInfo = p.GetComponent<PopupEnvironmentSettingWindowCheckBox>();
            UIToggle checkValue = p.GetComponent<UIToggle>();

            if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.On && checkValue.value == true)
            {
                currentAll = true;
                break;
            }
        }

        bool currentServer = false;
        foreach (PopupEnvironmentSettingWindowCheckBox s in ServerPush)
        {
            PopupEnvironmentSettingWindowCheckBox valueInfo = s.GetComponent<PopupEnvironmentSettingWindowCheckBox>();
            UIToggle checkValue = s.GetComponent<UIToggle>();

            if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.On && checkValue.value == true)
            {
                currentServer = true;
                break;
            }
        }

        bool currentLocal = false;
        foreach (PopupEnvironmentSettingWindowCheckBox l in LocalPush)
        {
            PopupEnvironmentSettingWindowCheckBox valueInfo = l.GetComponent<PopupEnvironmentSettingWindowCheckBox>();
            UIToggle checkValue = l.GetComponent<UIToggle>();

            if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.On && checkValue.value == true)
            {
                currentLocal = true;
                break;
            }
        }

        // 서버 or 로컬한쪽이 켜져있는경우 올푸시도 켜줌
        if (currentServer == true || currentLocal == true)
        {
            // 이미 올 푸시가 켜져있지 않다면.
            if (currentAll == false)
            {
                foreach (PopupEnvironmentSettingWindowCheckBox p in AllPush)
                {
                    PopupEnvironmentSettingWindowCheckBox valueInfo = p.GetComponent<PopupEnvironmentSettingWindowCheckBox>();
                    UIToggle checkValue = p.GetComponent<UIToggle>();

                    if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.On)
                    {
                        checkValue.value = true;

                        break;
                    }
                }

                SingletonMonoBehaviour<RalratiaManager>.Instance.SetPushEnable(true);
            }
        }

        // 둘다 꺼진경우에는 올푸시도 꺼줌
        if (currentServer == false && currentLocal == false)
        {
            // 올푸시가 state로자 켜져있다면
            if (currentAll == true)
            {
                foreach (PopupEnvironmentSettingWindowCheckBox p in AllPush)
                {
                    PopupEnvironmentSettingWindowCheckBox valueInfo = p.GetComponent<PopupEnvironmentSettingWindowCheckBox>();
                    UIToggle checkValue = p.GetComponent<UIToggle>();

                    if (valueInfo.value == PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.Off)
                    {
                        checkValue.value = true;

                        break;
                    }
                }

                SingletonMonoBehaviour<RalratiaManager>.Instance.SetPushEnable(false);
            }
        }
    }
    #region BottomButtons
    /// <summary>
    /// 환경설정의 Environment 중에서 어떤부분을 클릭하였나 판단하고 혹시나 할 수 있는 동작을 처리하는 메서드
    /// </summary>
    /// <param name="obj">CheckBox가 들어옴</param>
    public void OnClickEvent(GameObject obj)
    {
        // A change fires for the entry turning off as well as the one turning on; returning on
        // false means each choice is handled once, through the entry that became checked.
        UIToggle tmpToggle1 = obj.GetComponent<UIToggle>();
        if (tmpToggle1.value == false)
            return;
        if (firstCall == true) // 클릭을 했어도 메인화면에 다시 들어오면서 Onclick이벤트가 처리되면서 불필요한, 이벤트가 실행됨을 방지함
        {
            return;
        }
        // The click sound component is added the first time it is needed and reused after that.
        if (!base.gameObject.GetComponent<UISoundController>())
        {
            base.gameObject.AddComponent<UISoundController>();
        }
        base.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        base.gameObject.GetComponent<UISoundController>().Play();

        PopupEnvironmentSettingWindowCheckBox ck = obj.GetComponent<PopupEnvironmentSettingWindowCheckBox>();
        PopupEnvironmentSettingWindowCheckBox.Environment t = ck.environment;
        PopupEnvironmentSettingWindowCheckBox.CheckBoxValue s = ck.value;

        // Dispatches on the clicked entry's setting and value; pairs not listed here, such as the
        // AllNotice setting or Graphic with On, do nothing.
        switch (t)
        {
            case PopupEnvironmentSettingWindowCheckBox.Environment.Graphic:

                switch (s)
                {
                    case PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.High:
                        SingletonMonoBehaviour<UserSettingManager>.Instance.SetGraphicsQuality(UserSettingManager.GraphicsQuality.High, true);
                        break;
                    case PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.Middle:
                        SingletonMonoBehaviour<UserSettingManager>.Instance.SetGraphicsQuality(UserSettingManager.GraphicsQuality.Medium, true);
                        break;
                    case PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.Low:
                        SingletonMonoBehaviour<UserSettingManager>.Instance.SetGraphicsQuality(UserSettingManager.GraphicsQuality.Low, true);
                        break;

                }
                break;
            case PopupEnvironmentSettingWindowCheckBox.Environment.BgSound:

                switch (s)
                {
                    case PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.On:
                        // The option is the inverse of mute: On unmutes and Off mutes, both here
                        // and for effect sounds below.
                        SingletonMonoBehaviour<SoundManager>.Instance.SetBgmMute(false);
                        break;
                    case PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.Off:
                        SingletonMonoBehaviour<SoundManager>.Instance.SetBgmMute(true);
                        break;

                }
                break;
            case PopupEnvironmentSettingWindowCheckBox.Environment.EffectSound:

                switch (s)
                {
                    case PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.On:
                        SingletonMonoBehaviour<SoundManager>.Instance.SetSoundEffectMute(false);
                        break;
                    case PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.Off:
                        SingletonMonoBehaviour<SoundManager>.Instance.SetSoundEffectMute(true);
                        break;
                }
                break;
            case PopupEnvironmentSettingWindowCheckBox.Environment.MissionNavigation:

                switch (s)
                {
                    // Updates the live manager flag, stores the choice for
                    // LoadCurrentEnvironmentSetting, and refreshes mission data so the change
                    // shows at once.
                    case PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.On:
                        SingletonMonoBehaviour<MissionNavigationMananger>.Instance.On = true;
                        SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetStringAccount("MissionNavigationSetting", "true");
                        SingletonMonoBehaviour<MissionNavigationMananger>.Instance.RefreshMissionData();
                        break;
                    case PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.Off:
                        SingletonMonoBehaviour<MissionNavigationMananger>.Instance.On = false;
                        SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetStringAccount("MissionNavigationSetting", "false");
                        SingletonMonoBehaviour<MissionNavigationMananger>.Instance.RefreshMissionData();
                        break;
                }
                break;

            case PopupEnvironmentSettingWindowCheckBox.Environment.ForceTouch:

                switch (s)
                {
                    case PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.On:
                        // This setting is only written to the account preference; nothing else
                        // here reacts to it.
                        SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetStringAccount("ForceTouchSetting2", "true");
                        break;
                    case PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.Off:
                        SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetStringAccount("ForceTouchSetting2", "false");
                        break;

                }
                break;

            case PopupEnvironmentSettingWindowCheckBox.Environment.AllPushNotice:

                switch (s)
                {
                    case PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.On:
                        // Sets the overall push flag first, then ToggleTogether moves both server
                        // and local to the same state.
                        SingletonMonoBehaviour<RalratiaManager>.Instance.SetPushEnable(true);
                        ToggleTogether(true);
                        break;
                    case PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.Off:
                        SingletonMonoBehaviour<RalratiaManager>.Instance.SetPushEnable(false);
                        ToggleTogether(false);
                        break;
                }
                break;

            case PopupEnvironmentSettingWindowCheckBox.Environment.ServerPushNotice:
                switch (s)
                {
                    case PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.On:
                        // isCheck true makes ToggleServerPush run CheckPushButtons, so the All
                        // toggle follows the new state; the local cases below do the same.
                        ToggleServerPush(true, true);
                        break;
                    case PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.Off:
                        ToggleServerPush(false, true);
                        break;
                }
                break;

            case PopupEnvironmentSettingWindowCheckBox.Environment.LocalPushNotice:
                switch (s)
                {
                    case PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.On:
                        ToggleLocalPush(true, true);
                        break;
                    case PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.Off:
                        ToggleLocalPush(false, true);
                        break;
                }
                break;
        }
    }

    public void OnClickButton(GameObject obj)
    {
        // Enum.Parse throws ArgumentException when the object's name is not a Buttons member name.
        Buttons button = (Buttons)System.Enum.Parse(typeof(Buttons), obj.name);
        switch (button)
        {
            case Buttons.Button_LogIn:
                SingletonMonoBehaviour<RalratiaManager>.Instance.Login(false);
                break;

            case Buttons.Button_LogOut:
                // Signs out of Google Play services before the account logout.
                SingletonMonoBehaviour<GooglePlayManager>.Instance.setGooglePlayServiceSignOut();
                SingletonMonoBehaviour<RalratiaManager>.Instance.Logout();
                break;
            case Buttons.Button_GoCharacterSelect:
                // Orders the character list by last play and closes the client connection before
                // the hall scene loads.
                SingletonMonoBehaviour<AccountManager>.Instance.OrderCharacterListByLastPlay();
                SingletonMonoBehaviour<MatriXClient>.Instance.Close(true);
                SceneLoader.Load(StaticdataConstants.SCENE_HALL, null, false, true, null);
                break;
            case Buttons.Button_GoHIVE:
                // A guest is sent to login instead of the account service screen.
                if (SingletonMonoBehaviour<RalratiaManager>.Instance.isGuestLogin == true)
                {
                    SingletonMonoBehaviour<RalratiaManager>.Instance.Login(false);
                }
                else
                {
                    SingletonMonoBehaviour<RalratiaManager>.Instance.ShowService();
                }
                break;
            case Buttons.Button_Help:
                SingletonMonoBehaviour<RalratiaManager>.Instance.ShowCustomWebView(300001);
                break;
            case Buttons.Button_Provision:
                SingletonMonoBehaviour<RalratiaManager>.Instance.ShowTerms();
                break;
            case Buttons.Button_ContactUs:
                string linkContactUs = Locale.Locale.Localize("UI.EnvrionmentSetting.Info.ContactUs.Link");

                // The literal "Ralratia" as the localized link sends the user to the in-app inquiry
                // instead of a URL.
                if (linkContactUs == "Ralratia")
                    SingletonMonoBehaviour<RalratiaManager>.Instance.Inquire();
                else
                    Application.OpenURL(linkContactUs);
                break;
            case Buttons.Button_Community:
                // Start hides this button when the localized link is a single space, so the link
                // opened here is expected to be a real URL.
                Application.OpenURL(Locale.Locale.Localize("UI.EnvrionmentSetting.Info.Community.Link"));
                break;
        }
    }

    /// <summary>
    /// Returns the first child UIButton whose GameObject name equals the enum name, or null if none
    /// does. GetComponentsInChildren without includeInactive skips inactive children.
    /// </summary>
    private GameObject GetButton(Buttons button)
    {
        UIButton[] buttons = GetComponentsInChildren<UIButton>();
        for (int i = 0; i < buttons.Length; i++)
        {
            UIButton uiButton = buttons[i];

            if (button.ToString() == uiButton.gameObject.name)
                return uiButton.gameObject;
        }

        return null;
    }
    #endregion

    /// <summary>
    /// 팝업창을 닫는 메서드
    /// </summary>
    public void OnPressedButtonClosed()
    {
        Hide();
    }

    #region 중국전용 버튼 이벤트

    public void OnClickNotice_CN()
    {
    }

    public void OnClickHomepage_CN()
    {
    }

    public void OnClickCommunity_CN()
    {
    }

    public void OnClickHelp_CN()
    {
    }
    #endregion

}
