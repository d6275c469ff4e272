/*
 * Start plays a full-screen movie, then swaps the logo objects, sets the server type and starts
 * the NetworkManager data coroutine. Update does the rest frame by frame. Every two seconds it
 * hides one more logo until the sequence is marked shown. After that it runs a one-time Google
 * Play prompt and starts RalratiaManager once the network is ready. When both managers report
 * init, it loads the patch scene. Escape toggles a quit popup once the logos are done.
 */
using StaticData;
using KritikaMobile.Network;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Startup scene driver: shows the logo sequence, waits for the network and the Ralratia service to
/// initialise, offers Google Play sign-in once, then loads the patch scene.
/// </summary>
public class LoadStartScene : SingletonMonoBehaviour<LoadStartScene> {
  public NetworkManager.ServerType serverType;

  /// <summary>
  /// Seconds between logo steps; logoTime counts up to it and is reset on each ShowLogo call.
  /// </summary>
  private float delay = 2;
  public List<GameObject> textureLogoList;
  public UILabel loadingLabel;
  public enum PopupType {
    None,
    Error,
    QietGame,
    Maintenance,
  }
  private bool ralratiaeInitStarted = false;
  bool logoShowed = false;
	bool isGooglePlayConnected = false;
  
  [HideInInspector]
  public PopupType popupType = PopupType.None;
  
  public override void Init() {
  }

  private int logoCnt = 0;
  private float logoTime = 0f;
  /// <summary>
  /// Hides element 0 and enables every later logo, so ShowLogo can peel them off one at a time from
  /// index 1.
  /// </summary>
  private void StartLogo() {
    logoCnt = 1;
    textureLogoList[0].SetActive(false);
    for(int i = logoCnt; i < textureLogoList.Count; i++) {
      textureLogoList[i].SetActive(true);
    }
  }

  /// <summary>
  /// Each call hides textureLogoList[logoCnt] until logoCnt reaches Count-2. Example with 5 logos:
  /// it hides 1, then 2, then hides 3 and sets logoShowed, so element 4 stays visible behind the
  /// loading label.
  /// </summary>
  private void ShowLogo() {
    if(textureLogoList != null) {
      if(logoCnt >= textureLogoList.Count-2) {
        logoShowed = true;
        textureLogoList[textureLogoList.Count-2].SetActive(false);        
        if(loadingLabel) {
          loadingLabel.text = Locale.Locale.Localize("UI.Loading.Network");
        }
      }
      else {
      textureLogoList[logoCnt].SetActive(false);        
      }
    }
    ++logoCnt;
  }
  
  /// <summary>
  /// Quits for QietGame and Maintenance; Error only clears the state, and every case ends with
  /// popupType back to None.
  /// </summary>
  private void SendPopupOk() {
    switch(popupType) {
      case PopupType.Error:
      break;
      case PopupType.QietGame:
      Application.Quit();
      break;
      case PopupType.Maintenance:
      Application.Quit();
      break;
    }
    popupType = PopupType.None;
  }
  
  private void SendPopupNo() {
    popupType = PopupType.None;
  }
	
  IEnumerator Start() {
    Handheld.PlayFullScreenMovie("downloaded_from_play_splash_final_low1920_1080.mp4", Color.black, FullScreenMovieControlMode.Hidden);
    yield return null;
    
    StartLogo();
    // The server must be set before InitData runs, since the coroutine starts on the next line.
    NetworkManager.Instance.Server = this.serverType;
    StartCoroutine(NetworkManager.Instance.InitData());
    yield return null;
  }

  private void Update() {
    logoTime += Time.deltaTime;
    if(logoShowed) {
		   // The stored counter makes the sign-in prompt happen once per install. It stays 0 until
		   // a notified attempt bumps it, after which this branch is skipped for good.
		   int googlePlayManagerCheckCount = PlayerPrefsManager.Instance.GetInt ("PopupGooglePlayerLogin");
			if (GooglePlayManager.Instance.getGooglePlayServiceSigned () == false && googlePlayManagerCheckCount == 0) 
			{
				// First frame starts the Google Play activity and connection; later frames just
				// poll isNotifyed.
				if (isGooglePlayConnected == false) 
				{
					GooglePlayManager.Instance.InitGooglePlayServiceActivity ();
					GooglePlayManager.Instance.setGooglePlayServiceConnect ();
					isGooglePlayConnected = true;
				}
				else if (GooglePlayManager.Instance.isNotifyed () == true) 
				{
					PlayerPrefsManager.Instance.SetInt ("PopupGooglePlayerLogin", ++googlePlayManagerCheckCount);
				}
			}
			else if(NetworkManager.Instance.isInit && !ralratiaeInitStarted) {
        ralratiaeInitStarted = true;
        RalratiaManager.Instance.Initialize();
      }
    }
    else if(logoTime > delay) {
      logoTime = 0f;
      this.ShowLogo();
    }
    
    // The scene only changes when Ralratia init, network init and the logo sequence have all
    // finished, in any order.
    if(RalratiaManager.Instance.isInit) {
      if(NetworkManager.Instance.isInit) {
        if(logoShowed) {
          this.LoadStart();
        }
      }
    }

    if(Application.platform == RuntimePlatform.Android ||
       Application.platform == RuntimePlatform.WindowsEditor) {
      if(Input.GetKeyDown(KeyCode.Escape)) {
        // Escape does nothing while logos are still playing; afterwards it closes an open popup or
        // opens the quit prompt.
        if(logoShowed) {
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
    }
  }
  
  private void LoadStart() {
    Application.LoadLevel(StaticdataConstants.SCENE_PATCH);
  }
}
