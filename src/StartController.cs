/*
 * Drives the title/login screen. Start plays the start BGM and fires an auto-login when
 * RalratiaManager asks for one. It also shows the privacy button only for the "en" service
 * language and fills in the version label. Each Update picks one of two UI states: Step1 shows the
 * connecting label with all buttons hidden, and Step2 shows the login buttons. Once
 * SceneInitializationManager reports a login, the hall scene is loaded through Step3, Next and
 * LoadHallLevel. Escape toggles a quit confirmation tracked in popupType.
 */
using StaticData;
using KritikaMobile.Network;
using UnityEngine;

public class StartController : MonoBehaviour {
  public UIButton touchBtn;
  public UIButton loginBtn;
  public UIButton loginGuestBtn;
  public UIButton privacyBtn;
  public UILabel labelVersion;
  public UILabel connectingLabel;
  public UITitleAnimation logo;
  private bool logoStarted = false;
  
  /// <summary>
  /// Guards Step3 so the hall load is requested once even though isLogin stays true across frames.
  /// </summary>
  private bool loadNext = false;
  
  [HideInInspector]
  public PopupType popupType = PopupType.None;
  
  public enum PopupType {
    None,
    Error,
    QietGame,
  }
  
	private void Awake() {
    if(connectingLabel) {
      connectingLabel.text = Locale.Locale.Localize("UI.Loading.Network");
    }
	}
  
  private void Start() {
    SingletonMonoBehaviour<SoundManager>.Instance.ClearSfx();
    SingletonMonoBehaviour<SoundManager>.Instance.PlayBgm("Sound/BGM/bgm_Start");
    
    // A guest in China is logged in as a non-guest (Login(false)); otherwise the stored guest flag
    // picks the login mode.
    if(RalratiaManager.Instance.isAutoLogin) {
      if(RalratiaManager.Instance.isGuestInChina()) {
        RalratiaManager.Instance.Login(false);
      }
      else {
        RalratiaManager.Instance.Login(RalratiaManager.Instance.isGuestLogin);
      }
    }
          privacyBtn.gameObject.SetActive(Locale.Locale.CurrentServiceLanguage() == "en");
    labelVersion.text = "v " + StaticData.Constants.VERSION;    
  }
  
  
  private void Update() {
    // On a disk error the screen is held in the connecting state and the frame ends early, so
    // Escape and login progress are not processed.
    if(AssetBundleManagerInternal.Instance.diskError) {
      Step1();
      return;
    }
  
    if(Application.platform == RuntimePlatform.Android ||
       Application.platform == RuntimePlatform.WindowsEditor) {
      if(Input.GetKeyDown(KeyCode.Escape)) {
        if(popupType != PopupType.None) {
          Popup.HidePopup("Popup");
          popupType = PopupType.None;
        }
        else {
          popupType = PopupType.QietGame;
          Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Back.QuitGame"), 100);
        }
      }
    }
    
    if(logo && !logoStarted) {
      logoStarted = true;
      logo.StartAnimation();
    }

    // Step1 is shown while Ralratia is not initialised or an auto-login is pending; login buttons
    // appear only after init without auto-login.
    if(SceneInitializationManager.Instance.isLogin && !loadNext) {
      loadNext = true;
      Step3();
    }
    else {
      if(RalratiaManager.Instance.isInit) {
        if(!RalratiaManager.Instance.isAutoLogin) {
          string loginType = RalratiaManager.Instance.GetLoginType();
          if(!string.IsNullOrEmpty(loginType)) {
            // A stored "platform" or "authorized" type (any case) hides the guest button. An empty
            // or other type offers it.
            if("platform".Equals(loginType, System.StringComparison.InvariantCultureIgnoreCase) || "authorized".Equals(loginType, System.StringComparison.InvariantCultureIgnoreCase)) {
              Step2(false);
            }
            else {
              Step2(true);
            }
          }
          else {
            Step2(true);
          }
        }
        else {
          Step1();
        }
      }
      else {
        Step1();
      }
    }
  }
  

  private void Step1() {
    if(connectingLabel) {
      connectingLabel.gameObject.SetActive(true);
    }
    if(loginBtn) {
      loginBtn.gameObject.SetActive(false);
    }
    if(loginGuestBtn) {
      loginGuestBtn.gameObject.SetActive(false);
    }
    if(touchBtn) {
      touchBtn.gameObject.SetActive(false);
    }
  }
  
  private void Step2(bool guest) {
    if(connectingLabel) {
      connectingLabel.gameObject.SetActive(false);
    }
    if(loginBtn) {
      loginBtn.gameObject.SetActive(true);
    }
    if(loginGuestBtn) {
      // Region "cn_1" never shows the guest button regardless of the guest argument.
      if(NetworkManager.Instance.GetRegion() != "cn_1") {
        loginGuestBtn.gameObject.SetActive(guest);
      }
      else {
        loginGuestBtn.gameObject.SetActive(false);
      }
    }
    if(touchBtn) {
      touchBtn.gameObject.SetActive(false);
    }
  }
  
  private void Step3() {
    Next();
  }
  
  public void Next() {
    LoadHallLevel();
  }
  
  /// <summary>
  /// Does nothing until logged in. On a first-time setup it also queries push and notice settings
  /// before loading the hall scene.
  /// </summary>
  private void LoadHallLevel() {
    if(SceneInitializationManager.Instance.isLogin) {
      if(RalratiaManager.Instance.IsFirstSet()) {
        RalratiaManager.Instance.GetPushEnable();
        RalratiaManager.Instance.GetNoticeEnable();
      }
      
      SceneLoader.Load(StaticData.StaticdataConstants.SCENE_HALL, null);
    }
  }
  
  public void ShowService() {
    RalratiaManager.Instance.ShowService();
  }
  
  public void ShowLogin() {
    RalratiaManager.Instance.Login(false);
  }
  
  public void GuestLogin() {
    // Guest login only proceeds through the Yes callback; No passes a null action and leaves the
    // screen as is.
    Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Start.GuestWarning"), 100, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"), 
                      () => { RalratiaManager.Instance.Login(true); return; },
                      null);
  }
  
  public void ShowLogout() {
    RalratiaManager.Instance.Logout();
  }

  public void OnClickPrivacy() {
    string url = Locale.Locale.Localize("UI.Url.Privacy");
    Application.OpenURL(url);
  }
  
  /// <summary>
  /// Only QietGame quits. Every path resets popupType so the next Escape opens a fresh prompt.
  /// </summary>
  private void SendPopupOk() {
    switch(popupType) {
      case PopupType.Error:
      break;
      
      case PopupType.QietGame:
      Application.Quit();
      break;
    }
    popupType = PopupType.None;
  }
  
  private void SendPopupNo() {
    popupType = PopupType.None;
  }
}
