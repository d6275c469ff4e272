/*
 * Popup whose buttons start video recording or open the achievements or leaderboard board through
 * GooglePlayManager, then deactivate the popup. Enabling pushes it onto BackKeyManager's popup
 * stack and disabling removes it, so the back key simply hides it.
 */
using UnityEngine;

public class GooglePlayButtonController : MonoBehaviour, IBackKeyResponse
{

	public void RecordVideo(){
		SingletonMonoBehaviour<GooglePlayManager>.Instance.StartGameVideoRecording();
		this.Hide();
	}

	public void ShowAchievement(){
		SingletonMonoBehaviour<GooglePlayManager>.Instance.showGooglePlayServiceBoard(GooglePlayManager.BOARD_TYPE_ACHIEVEMENT);
		this.Hide();
	}
	
	public void ShowLeaderboard(){
		SingletonMonoBehaviour<GooglePlayManager>.Instance.showGooglePlayServiceBoard(GooglePlayManager.BOARD_TYPE_LEADERBOARD);
		this.Hide();
	}
	
	private void OnClick(){
		this.Hide();
	}
	
	public void Hide(){
		this.gameObject.SetActive (false);
	}
	
	void OnEnable(){
		this.PushStack();
	}
	
	void OnDisable(){
		this.RemoveStack();
	}
	
	public void PushStack(){
		SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
	}
	
	public void RemoveStack(){
		// Removal is skipped unless the BackKeyManager singleton reports it is initialised.
		if (SingletonMonoBehaviour<BackKeyManager>.IsInit) {
			SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup (this);
		}
	}
	
	public void BackKeyResponse(){
		this.Hide 	();
	}

}
