/*
 * Puts a level into the level-up package title, or hides the parent object when the saved
 * LevelupPackage date is missing or older than LEVELUP_PACKAGE_REMAIN_HOUR hours.
 */
using UnityEngine;

public class LevelupPackageTitle : MonoBehaviour {
	
	System.DateTime lastDate;
	
	// Use this for initialization
	void Start () 
	{
		Init();
	}

	public void Init()
	{
		if(SingletonMonoBehaviour<PlayerPrefsManager>.Instance.HasKey("LevelupPackage"))
		{
			lastDate = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Get<System.DateTime>("LevelupPackage");

			System.TimeSpan remainTime = System.DateTime.Now - lastDate;
			
			if(remainTime.TotalHours <= StaticData.Constants.LEVELUP_PACKAGE_REMAIN_HOUR)
			{
				int level = (int)PlayerManager.Instance.currentCharacterInfo.level;

				// Rounds the character level down to a multiple of 5, so 23 becomes 20; a level at
				// or above the package cap drops to the cap minus 5.
				if (level % 5 != 0)	
					level -= level % 5;
				
				if(level >= StaticData.Constants.MAX_LEVELUP_PACKAGE_LEVEL)	
					level = StaticData.Constants.MAX_LEVELUP_PACKAGE_LEVEL - 5;

				GetComponent<UILabel>().text = string.Format(Locale.Locale.Localize("UI.EventPackage.Title"), level);

				return;
			}
		}
		transform.parent.gameObject.SetActive(false);
	}
}
