/*
 * Small team arena portrait showing class icon, level, awakening effects and a win or lose marker.
 * Both SetIcon overloads clear the marker and fill the portrait from static class data. SetResult
 * later shows one marker of the pair.
 */
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;

public class TeamArenaIconController : MonoBehaviour {
	
	public UISprite classIcon;
	public GameObject awakenEffect;
	public GameObject superAwakenEffect;

	
	public GameObject win;
	public GameObject lose;

	public UILabel levelLabel;

	public void SetIcon(CharInfo info)
	{
		win.SetActive(false);
		lose.SetActive(false);
		classIcon.spriteName = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[info.classTypeString].ingameSpriteName;
		levelLabel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), info.level.ToString());
		// Class type values from 100 to 199 count as awakened and 200 or more as super awakened. A
		// value of 150 lights only the first effect, and 210 only the second.
		awakenEffect.SetActive(info.classType >= (StaticData.ClassData.ClassType)100 && info.classType < (StaticData.ClassData.ClassType)200);
		superAwakenEffect.SetActive(info.classType >= (StaticData.ClassData.ClassType)200);
	}


	public void SetIcon(CharacterInfoModel info)
	{
		win.SetActive(false);
		lose.SetActive(false);

		// This overload looks up ClassInfo by the enum's string form, while the CharInfo overload
		// uses classTypeString.
		classIcon.spriteName = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[info.classType.ToString()].ingameSpriteName;
		levelLabel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), info.level.ToString());
		awakenEffect.SetActive(info.classType >= (StaticData.ClassData.ClassType)100 && info.classType < (StaticData.ClassData.ClassType)200);
		superAwakenEffect.SetActive(info.classType >= (StaticData.ClassData.ClassType)200);
	}
	
	public void SetResult(bool isWon)
	{		
		// Exactly one of the two markers is active after this call.
		win.SetActive(isWon);
		lose.SetActive(!isWon);
	}

}
