/*
 * Counts down the time left on the LevelupPackage date saved in player prefs. Init, run from
 * Start, keeps the object active only while that date is at most LEVELUP_PACKAGE_REMAIN_HOUR hours
 * old. Update then writes the remainder to the UILabel each frame and deactivates the object once
 * it turns negative.
 */
using UnityEngine;

public class LevelupPackageTimer : MonoBehaviour 
{
	System.DateTime lastDate;

	System.Text.StringBuilder builder = new System.Text.StringBuilder();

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
			
			if((System.DateTime.Now - lastDate).TotalHours <= StaticData.Constants.LEVELUP_PACKAGE_REMAIN_HOUR)
			{
				gameObject.SetActive(true);
				return;
			}
		}

		gameObject.SetActive(false);
	}

	// Update is called once per frame
	void Update () 
	{
		System.TimeSpan remainTime = 
			new System.TimeSpan(StaticData.Constants.LEVELUP_PACKAGE_REMAIN_HOUR, 0, 0) - 
			(System.DateTime.Now - lastDate);

		UILabel label = GetComponent<UILabel>();
		builder.Length = 0;
		// TotalHours rather than Hours, so 30 hours left shows as 30, not 06.
		builder.Append(((int)remainTime.TotalHours).ToString("D2"));
		builder.Append(":");
		builder.Append(remainTime.Minutes.ToString("D2"));
		builder.Append(":");
		builder.Append(remainTime.Seconds.ToString("D2"));
		label.text = builder.ToString();

		if((remainTime.TotalHours) < 0)
		{
			gameObject.SetActive(false);
		}
	}
}
